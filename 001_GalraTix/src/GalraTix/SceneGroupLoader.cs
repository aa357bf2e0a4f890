/*
 * Switches the game from one group of scenes to another inside one long coroutine, while a loading
 * panel covers the screen. SwitchSceneGroups starts SwitchSceneGroupsRoutine, which shows the
 * panel, runs the pre-load actions, unloads the old group, then loads the always-included scenes,
 * the new active scene and the remaining scenes, and finally runs post-load actions, hides the
 * panel and unloads the loading scene. Progress is reported through BPLoadProgressor as the
 * routine goes. Scene initializers wait in a static list, and each scene's load waits until its
 * initializer reports itself initialized. A second switch requested during a load first tears the
 * current one down through InterruptLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraTix
{
    /// <summary>
    /// Loader
    /// </summary>
    public class SceneGroupLoader : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy and RemoveSceneGroupLoader, so the static
        /// accessors below return non-null values only between those points.
        /// </summary>
        internal static SceneGroupLoader            ActiveLoader        = null;
        
        public static SceneGroupTemplate            ActiveFromTemplate  { get { return (ActiveLoader != null) ? ActiveLoader.currentFrom : null; } }
        public static SceneGroupTemplate            ActiveToTemplate    { get { return (ActiveLoader != null) ? ActiveLoader.currentTo : null; } }
        /// <summary>
        /// True from Awake until the loader clears itself at the end of a switch, not only while
        /// scenes are streaming.
        /// </summary>
        public static bool                          IsLoading           { get { return ActiveLoader != null; } }

        [SerializeField]
        protected SceneGroupLoadingObject           loadingObject       = null;

        [SerializeField]
        private string                              loadingSceneName;

        [SerializeField]
        private SceneGroupTemplate                  alwaysIncludedTemplate  = null;

        /// <summary>
        /// Static so initializers can register before the loader looks them up.
        /// WaitForSceneLoadRoutine removes each entry once its scene is done, and
        /// AddSceneInitializer rejects duplicates.
        /// </summary>
        static List<SceneInitializer>               activeSceneInitializers = new List<SceneInitializer>();

        protected SceneGroupTemplate                currentFrom         = null;
        protected SceneGroupTemplate                currentTo           = null;
        /// <summary>
        /// Handle of the running SwitchSceneGroupsRoutine, kept so that InterruptLoading can stop
        /// it.
        /// </summary>
        Coroutine                                   mainLoadRoutine     = null;

        /// <summary>
        /// Panel animations and load-flow steps run on separate managers, so an interrupt can stop
        /// every flow step while leaving the panel routines running.
        /// </summary>
        RoutineManager                              loadPanelRoutines;
        RoutineManager                              loadFlowRoutines;

        LoadingPanelState                           loadingPanelState;
        bool                                        isInLoadingFlow         = false;
        bool                                        isInterruptingLoad      = false;

        /// <summary>
        /// Because None is set to -1, a field that was never assigned holds 0, which is
        /// ShowTransition.
        /// </summary>
        enum LoadingPanelState
        {
            None = -1,
            ShowTransition,
            HideTransition,
            Shown,
            Hidden
        }

        protected virtual void Awake()
        {
            // Each Awake overwrites ActiveLoader, so the loader that woke most recently becomes
            // the active one.
            ActiveLoader = this;
            loadPanelRoutines = new RoutineManager(this);
            loadFlowRoutines = new RoutineManager(this);
        }

        void OnDestroy()
        {
            isInLoadingFlow = false;
            ActiveLoader = null;
        }

        /// <summary>
        /// A duplicate is logged as an error and not added, so each initializer appears in the list
        /// at most once.
        /// </summary>
        internal static void AddSceneInitializer(SceneInitializer initializer)
        {
            if (activeSceneInitializers.Contains(initializer))
                Debug.LogError("SceneGroupLoader::AddSceneInitializer: Trying to add initializer that has already been added, something is seriously wrong at this point.");
            else
                activeSceneInitializers.Add(initializer);
        }

        /// <summary>
        /// toTemplate is required. fromTemplate may be null, and in that case the unload step of
        /// the routine is skipped.
        /// </summary>
        internal void SwitchSceneGroups(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate, Action<SceneGroupTemplate, Action>[] preLoadActions)
        {
            if (toTemplate == null)
            {
                Debug.LogError("Cannot load to nothing! (toTemplate == null)");
                return;
            }

            // The interrupt check comes first, so a call made while an interrupt is running is
            // dropped instead of starting a second interrupt.
            if (isInterruptingLoad)
            {
                Debug.LogError("Already interuptting a load and starting a new one, cannot interrupt interruption!");
                return;
            }
            else if (isInLoadingFlow)
            {
                Debug.LogWarning("Already in loading flow, stopping current loading process and switching to new");
                // InterruptLoading clears isInLoadingFlow before calling back, so the retried call
                // falls through and starts a fresh SwitchSceneGroupsRoutine.
                StartCoroutine(InterruptLoading(() =>
                {
                    SwitchSceneGroups(fromTemplate, toTemplate, preLoadActions);
                }));
                return;
            }
            mainLoadRoutine = StartCoroutine(SwitchSceneGroupsRoutine(fromTemplate, toTemplate, preLoadActions));
        }

        // Will ignore scenes that have not been added to build settings!
        void UnloadScenesNotInTemplates(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate, Action callback)
        {
            // Despite its name, this starts unloading every loaded scene listed in either
            // template, then waits for all of them before calling back.
            List<KeyValuePair<string, AsyncOperation>> unloadOperations = new List<KeyValuePair<string, AsyncOperation>>();
            unloadOperations.AddRange(fromTemplate.StartUnloadingScenes());
            unloadOperations.AddRange(toTemplate.StartUnloadingScenes());

            StartCoroutine(UnloadScenesRoutine(unloadOperations, callback));
        }

        /// <summary>
        /// Checks each scene in turn every 0.1 real-time seconds until it is no longer reported as
        /// loaded. The callback may be null.
        /// </summary>
        IEnumerator UnloadScenesRoutine(List<KeyValuePair<string, AsyncOperation>> unloadOperations, Action callback)
        {
            for (int i = 0; i < unloadOperations.Count; i++)
            {
                while (GalraTixManager.GetIsSceneLoaded(unloadOperations[i].Key))
                {
                    yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
                }
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Skips only when the panel is fully Shown. A call made during a hide transition stops
        /// that transition and fades the panel in again from the start.
        /// </summary>
        IEnumerator ShowLoadingRoutine()
        {
            if (loadingPanelState == LoadingPanelState.Shown)
                yield break;

            loadPanelRoutines.StopAllRoutines();

            loadingPanelState = LoadingPanelState.ShowTransition;

            // Background, logos and spinner play one after another, and each is waited on before
            // the next one starts.
            yield return loadPanelRoutines.StartRoutine(loadingObject.FadeInBackgroundRoutine(true));
            yield return loadPanelRoutines.StartRoutine(loadingObject.PlayLogoRoutine(true));
            yield return loadPanelRoutines.StartRoutine(loadingObject.FadeInSpinner(true));

            loadingPanelState = LoadingPanelState.Shown;
            loadPanelRoutines.StopAllRoutines();
        }

        /// <summary>
        /// Mirrors ShowLoadingRoutine: it skips only when the panel is fully Hidden, and otherwise
        /// stops any running panel routine before fading out the spinner and then the background.
        /// </summary>
        IEnumerator HideLoadingRoutine()
        {
            if (loadingPanelState == LoadingPanelState.Hidden)
                yield break;

            loadPanelRoutines.StopAllRoutines();

            loadingPanelState = LoadingPanelState.HideTransition;

            yield return loadPanelRoutines.StartRoutine(loadingObject.FadeOutSpinner(true));
            yield return loadPanelRoutines.StartRoutine(loadingObject.FadeOutBackgroundRoutine(true));

            loadingPanelState = LoadingPanelState.Hidden;
            loadPanelRoutines.StopAllRoutines();
        }

        /// <summary>
        /// Tears down the running switch so a new one can start. It stops the main routine and
        /// every flow step, makes sure the panel is fully shown, destroys the objects in the
        /// current from and to groups, clears the flow flags and then calls readyToLoadNew.
        /// </summary>
        IEnumerator InterruptLoading(Action readyToLoadNew)
        {
            Log("Starting load interrupt");
            isInterruptingLoad = true;

            Log("Stopping the main load flow routine");
            if (mainLoadRoutine != null)
                StopCoroutine(mainLoadRoutine);

            Log("Stopping all coroutines that are about the loading flow");
            loadFlowRoutines.StopAllRoutines();

            Log("Make sure we are showing loading panel before deletion");
            // Waiting out any running transition first means ShowLoadingRoutine starts from a
            // settled state. If the panel is already Shown, the show call returns at once.
            yield return WaitForLoadingPanel();
            yield return loadFlowRoutines.StartRoutine(ShowLoadingRoutine());

            Log("Waiting 2 secs for debugging");
            yield return new WaitForSecondsRealtime(2.0f);

            Log("Deleting all objects in existing scenes that are part of from/to templates");
            DeleteAllObjectsInExistingTemplates();

            Log("Stopping load");
            // This flag must be cleared before readyToLoadNew runs; otherwise the retried
            // SwitchSceneGroups would see a load in progress and interrupt again.
            isInLoadingFlow = false;

            isInterruptingLoad = false;
            readyToLoadNew();
        }

        IEnumerator WaitForLoadingPanel()
        {
            while (loadingPanelState == LoadingPanelState.ShowTransition || loadingPanelState == LoadingPanelState.HideTransition)
            {
                yield return null;
            }
        }

        void DeleteAllObjectsInExistingTemplates()
        {
            if (currentFrom != null)
                currentFrom.DeleteAllObjectsInLoadedTemplate();
            if (currentTo != null)
                currentTo.DeleteAllObjectsInLoadedTemplate();
        }

        IEnumerator SwitchSceneGroupsRoutine(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate, Action<SceneGroupTemplate, Action>[] preLoadActions)
        {
            // The progress checkpoints add up to 1.0. The run adds 0.1 after the pre-load actions,
            // 0.1 after unloading, 0.2 for the always-included scenes, 0.2 for the active scene
            // and 0.4 for the remaining scenes. That gives readings of 0.1, 0.2, 0.4 and 0.6, then
            // 1.0 at the end.
            float loadProgressorProgress = 0;
            float alwaysIncludedProgressBudget = 0.2f;
            float activeSceneProgressBudget = 0.2f;
            float normalScenesProgressBudget = 0.4f;

            // These are recorded before the first yield, so ActiveFromTemplate, ActiveToTemplate
            // and an interrupt all see the targets from the start.
            isInLoadingFlow = true;
            currentFrom = fromTemplate;
            currentTo = toTemplate;

            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Inform SceneManager we started the switch routine");
            GalraTixManager.RaiseOnSwitchStarted(fromTemplate, toTemplate);

            Log("Show loading routine");
            yield return loadPanelRoutines.StartRoutine(ShowLoadingRoutine());

            Log("Keep track of how long this takes to see if we need to add the minimum later on");
            // The start time is taken after the panel is shown, so the minimum show time checked
            // below counts only the loading work.
            float startWaitTime = Time.unscaledTime;
            
            Log("Do any pre-load actions passed with SwitchToTemplate now");
            yield return loadFlowRoutines.StartRoutine(DoPreLoadActionsOfFunction(toTemplate, preLoadActions));

            Log("Do pre-load actions of virtual function DoPreLoadActions override now");
            yield return loadFlowRoutines.StartRoutine(DoPreLoadActions(fromTemplate, toTemplate));
            loadProgressorProgress += 0.1f;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Setting loading scene as active scene");
            // The loading scene becomes active before the old scenes unload, so the active scene
            // is never one of the scenes being unloaded.
            SetNewActiveScene(loadingSceneName);

            Log("Start unload scenes");
            if (fromTemplate != null)
            {
                List<KeyValuePair<string, AsyncOperation>> asyncUnloadingOperations = fromTemplate.StartUnloadingScenes();
                for (int i = 0; i < asyncUnloadingOperations.Count; i++)
                {
                    string sceneName = asyncUnloadingOperations[i].Key;
                    while (GalraTixManager.GetIsSceneLoaded(sceneName))
                    {
                        yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
                    }
                    // RemoveAt(i--) removes the finished entry and steps the index back, so i
                    // stays at 0 while the list shrinks. Each scene is waited on and announced in
                    // list order until the list is empty.
                    asyncUnloadingOperations.RemoveAt(i--);
                    GalraTixManager.RaiseSingleUnloadComplete(sceneName);
                }
            }

            Log("Doing cleanup operation 1");
            CleanupRuntime();
            loadProgressorProgress += 0.1f;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Start loading alwaysIncludedTemplate first, because other scenes might have dependencies on it");
            // alwaysIncludedTemplate is used without a null check, so it must be assigned.
            List<KeyValuePair<string, AsyncOperation>> alwaysIncludedLoadOps = alwaysIncludedTemplate.StartLoadingNormalScenes();
            for (int i = 0; i < alwaysIncludedLoadOps.Count; i++)
            {
                // The budget is split evenly across the operations: with four of them, each gets
                // 0.2 / 4 = 0.05. Entries for scenes that were already loaded still count, and
                // their share simply jumps to full.
                float budgetForSingle = alwaysIncludedProgressBudget / (float)(alwaysIncludedLoadOps.Count);
                yield return loadFlowRoutines.StartRoutine(WaitForSceneLoadRoutine(alwaysIncludedLoadOps[i].Key, alwaysIncludedLoadOps[i].Value, loadProgressorProgress, budgetForSingle));
            }

            loadProgressorProgress += alwaysIncludedProgressBudget;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Done loading alwaysIncludedTemplate, get activescene load toTemplate");
            // The key is empty when the template has no active scene. The operation is null when
            // the scene was already loaded or could not be found.
            var activeSceneLoad = toTemplate.StartLoadingActiveScene();

            Log("Start loading first scene, and set it to be the new active scene");
            if (string.IsNullOrEmpty(activeSceneLoad.Key) == false)
            {
                string activeSceneName = activeSceneLoad.Key;
                Log("Wait for first scene to finish loading");
                yield return loadFlowRoutines.StartRoutine(WaitForSceneLoadRoutine(activeSceneName, activeSceneLoad.Value, loadProgressorProgress, activeSceneProgressBudget));

                Log("Set the newly loaded scene to be the active scene");
                SetNewActiveScene(activeSceneName);

                Log("Wait one frame to ensure active scene is set");
                yield return null;
            }

            loadProgressorProgress += activeSceneProgressBudget;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Load remaining scenes");
            List<KeyValuePair<string, AsyncOperation>> asyncLoadingOperations = toTemplate.StartLoadingNormalScenes();
            for (int i = 0; i < asyncLoadingOperations.Count; i++)
            {
                float budgetForSingle = normalScenesProgressBudget / (float)(asyncLoadingOperations.Count);
                yield return loadFlowRoutines.StartRoutine(WaitForSceneLoadRoutine(asyncLoadingOperations[i].Key, asyncLoadingOperations[i].Value, loadProgressorProgress, budgetForSingle));
            }
            // Progress is set straight to 1.0 rather than adding the normal-scene budget, so the
            // bar still reads full when the loop had no scenes to run.
            loadProgressorProgress = 1.0f;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);

            Log("Do any post-load actions implemented by game now");
            yield return loadFlowRoutines.StartRoutine(DoPostLoadActions(fromTemplate, toTemplate));

            Log("Ensure minimal showing time has been reached");
            // Example: with a showDuration of 3 and 1.2 seconds spent since the panel was shown,
            // the routine waits a further 1.8 seconds. A negative result skips the wait.
            var minWaitTimeRemaining = loadingObject.backgroundObject.showDuration - (Time.unscaledTime - startWaitTime);
            if (minWaitTimeRemaining > 0)
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(minWaitTimeRemaining);
            }

            Log("Doing cleanup operation 2");
            CleanupRuntime();

            Log("Wait .5 seconds after finishing any load to prevent hitching");
            yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

            Log("Raise OnSwitchComplete so things can start");
            GalraTixManager.RaiseOnSwitchComplete(fromTemplate, toTemplate);

            Log("Start hide loading routine");
            // Switch-complete has already been raised while the panel still covers the screen;
            // only now does the panel fade out.
            yield return loadPanelRoutines.StartRoutine(HideLoadingRoutine());

            Log("Loading scene can now be unloaded");
            RemoveSceneGroupLoader();

            mainLoadRoutine = null;
        }

        /// <summary>
        /// Waits for one scene. It moves progress from startingProgress toward startingProgress
        /// plus the budget as the operation advances. It then waits for that scene's initializer,
        /// if one registered, before raising the single-load-complete event.
        /// </summary>
        IEnumerator WaitForSceneLoadRoutine(string sceneName, AsyncOperation op, float startingProgress, float loadProgressorBudget)
        {
            Log("SceneGroupLoader::WaitForSceneLoadRoutine: Loading scene " + sceneName);

            float loadProgressorProgress = startingProgress;
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, startingProgress);

            if (op != null)
            {
                float prevProgress = 0;
                while (!op.isDone)
                {
                    // Only the change in op.progress since the last frame is added, scaled by the
                    // budget. For example, a start of 0.6 with a budget of 0.1, and progress
                    // moving from 0 to 0.5, gives 0.65.
                    float diff = op.progress - prevProgress;
                    loadProgressorProgress += loadProgressorBudget * diff;
                    BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, loadProgressorProgress);
                    prevProgress = op.progress;
                    yield return null;
                }
            }
            // Progress snaps to the full share whether or not op.progress reached 1. This also
            // covers a null operation, which skips the loop above.
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, startingProgress + loadProgressorBudget);

            Log("SceneGroupLoader::WaitForSceneLoadRoutine: Unity scene loaded, waiting for initializer");
            // One frame of wait so the new scene's initializer can register before it is looked
            // up.
            yield return null;

            SceneInitializer initializer = null;
            // The first initializer whose SceneName matches is used. If none matches, the routine
            // does not wait at all.
            for (int i = 0; i < activeSceneInitializers.Count; i++)
            {
                if (activeSceneInitializers[i].SceneName == sceneName)
                {
                    initializer = activeSceneInitializers[i];
                    break;
                }
            }

            float startWaitTimestamp = Time.unscaledTime;
            bool didLogTimeout = false;
            // There is no time limit here. After 20 real seconds the routine only logs, once, and
            // only when scene logs are enabled.
            while (initializer != null && !initializer.IsInitialized)
            {
                if (GalraTixManager.SceneLogsEnabled && didLogTimeout == false && Time.unscaledTime > startWaitTimestamp + 20)
                {
                    didLogTimeout = true;
                    Log("SceneGroupLoader::WaitForSceneLoadRoutine: Waiting for initializer took more than 20 seconds, logging initializer for debug purposes...");
                    initializer.Log();
                }
                yield return null;
            }

            Log("SceneGroupLoader::WaitForSceneLoadRoutine: Done loading scene" + sceneName);

            // Removing the entry stops a later load of the same scene from matching this
            // already-initialized initializer.
            if (initializer != null)
                activeSceneInitializers.Remove(initializer);
            GalraTixManager.RaiseSingleLoadComplete(sceneName);
        }

        void SetNewActiveScene(string sceneName)
        {
            // Scans backwards from the last loaded scene, so the most recently added scene with
            // that name is chosen. If no scene matches, the active scene stays as it is.
            for (int i = (SceneManager.sceneCount - 1); i >= 0; --i)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.name == sceneName)
                {
                    if (scene.isLoaded == false)
                        Debug.LogError("Active scene is loaded, but not loaded?!");
                    SceneManager.SetActiveScene(scene);
                    break;
                }
            }
        }

        void CleanupRuntime()
        {
            // Resources.UnloadUnusedAssets returns an operation that is not waited on here.
            // GC.Collect then runs, followed by the subclass hook.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            CleanupRuntimeExtra();
        }

        void RemoveSceneGroupLoader()
        {
            // Clearing ActiveLoader here makes IsLoading return false.
            ActiveLoader = null;
            
            if(GalraTixManager.GetIsSceneLoaded(loadingSceneName))
                GalraTixManager.UnloadScene(loadingSceneName);
            
            isInLoadingFlow = false;
        }

        protected virtual void CleanupRuntimeExtra()
        {

        }

        protected virtual IEnumerator DoPreLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
        {
            yield break;
        }

        protected virtual IEnumerator DoPostLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
        {
            yield break;
        }

        /// <summary>
        /// Runs each array entry in order. All of an entry's subscribers share one callback, and
        /// the routine waits until every subscriber in that entry's invocation list has called it
        /// once. preLoadActions must not be null.
        /// </summary>
        protected virtual IEnumerator DoPreLoadActionsOfFunction(SceneGroupTemplate toTemplate, Action<SceneGroupTemplate, Action>[] preLoadActions)
        {
            for (int i = 0; i < preLoadActions.Length; i++)
            {
                var action = preLoadActions[i];
                if (action != null)
                {
                    // Example: an entry with three subscribers starts the count at 3. The wait
                    // ends after the third call to the callback, whether those calls happen at
                    // once or frames later.
                    int delegatesCount = action.GetInvocationList().Length;

                    action(toTemplate, () =>
                    {
                        delegatesCount--;
                    });

                    while (delegatesCount > 0)
                    {
                        yield return null;
                    }
                }
            }
        }
        #region Logs
        void Log(string val)
        {
            if (GalraTixManager.SceneLogsEnabled == false)
                return;
            Debug.Log("SceneGroupLoader: "  + val);
        }
        #endregion
    }
}
