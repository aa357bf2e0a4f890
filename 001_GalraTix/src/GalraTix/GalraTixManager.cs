using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraTix
{
    /// <summary>
    /// Static front of the scene-group library: single scene loads and unloads, scene-group switches
    /// through the SceneGroupLoader of a loading scene, and the events the loader and the scene
    /// initializers raise through it.
    /// </summary>
    public static class GalraTixManager
    {
        /// <summary>
        /// Turns on the step-by-step logs of the loader and of this class.
        /// </summary>
        public static bool SceneLogsEnabled { get; set; }

        /// <summary>
        /// False while only the first scene is open; true once any scene or scene group has been
        /// loaded through this class, so objects can tell a scene opened directly from one loaded
        /// by the game's flow.
        /// </summary>
        public static bool DidLoadFromOtherScene { get; private set; }

        public static event Action<SceneGroupTemplate, SceneGroupTemplate> OnSwitchStarted;
        public static event Action<SceneGroupTemplate, SceneGroupTemplate> OnSwitchCompleted;

        /// <summary>
        /// Raised with the scene name once a scene loaded through LoadScene, or a scene of a
        /// switch, has finished loading (for a switch: once its initializer is done).
        /// </summary>
        public static event Action<string> OnSceneLoaded;

        /// <summary>
        /// Coroutine host of the loads; kept across scene loads, so a load outlives the scene that
        /// asked for it. Made again when it has been destroyed.
        /// </summary>
        private static SceneLoadRunner runner;

        private static MonoBehaviour Runner
        {
            get
            {
                if (runner == null)
                {
                    GameObject go = new GameObject("GalraTixManager");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<SceneLoadRunner>();
                }
                return runner;
            }
        }

        private class SceneLoadRunner : MonoBehaviour
        {
        }

        public static void LoadScene(string sceneName, bool loadAsync, LoadSceneMode loadSceneMode)
        {
            Log("LoadScene " + sceneName);
            DidLoadFromOtherScene = true;
            InternalSceneLoader.LoadScene(Runner, sceneName, loadAsync, loadSceneMode, RaiseSingleLoadComplete);
        }

        public static void UnloadScene(string sceneName)
        {
            Log("UnloadScene " + sceneName);
            InternalSceneLoader.UnloadScene(Runner, sceneName, RaiseSingleUnloadComplete);
        }

        public static bool GetIsSceneLoaded(string sceneName)
        {
            return SceneManager.GetSceneByName(sceneName).isLoaded;
        }

        public static bool IsActiveScene(string sceneName)
        {
            return SceneManager.GetActiveScene().name == sceneName;
        }

        /// <summary>
        /// Switches from one scene group to another. The loading scene is loaded when it is not
        /// loaded yet; once its SceneGroupLoader is awake, the switch is handed to it together
        /// with the pre-load actions (each gets the target template and a callback it must call
        /// once). When the loader is already there, the switch starts within this call.
        /// </summary>
        public static void SwitchToTemplate(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate, string loadingSceneName = "GUI_LoadingScreen", params Action<SceneGroupTemplate, Action>[] preLoadActions)
        {
            Log("SwitchToTemplate " + (fromTemplate != null ? fromTemplate.name : "none") + " -> " + (toTemplate != null ? toTemplate.name : "none") + " through " + loadingSceneName);
            Runner.StartCoroutine(SwitchToTemplateRoutine(fromTemplate, toTemplate, loadingSceneName, preLoadActions ?? new Action<SceneGroupTemplate, Action>[0]));
        }

        private static IEnumerator SwitchToTemplateRoutine(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate, string loadingSceneName, Action<SceneGroupTemplate, Action>[] preLoadActions)
        {
            bool didRequestLoad = false;
            // A loading scene that is still unloading after the previous switch reports loaded
            // until it is gone; it is loaded again only after that.
            while (SceneGroupLoader.ActiveLoader == null)
            {
                if (!didRequestLoad && !GetIsSceneLoaded(loadingSceneName))
                {
                    LoadScene(loadingSceneName, true, LoadSceneMode.Additive);
                    didRequestLoad = true;
                }
                yield return null;
            }

            SceneGroupLoader.ActiveLoader.SwitchSceneGroups(fromTemplate, toTemplate, preLoadActions);
        }

        /// <summary>
        /// Called by every SceneInitializer in its Awake, so the loader can wait for its scene.
        /// </summary>
        internal static void OnSceneInitializeStarted(SceneInitializer initializer)
        {
            SceneGroupLoader.AddSceneInitializer(initializer);
        }

        internal static void RaiseOnSwitchStarted(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
        {
            DidLoadFromOtherScene = true;
            if (OnSwitchStarted != null)
                OnSwitchStarted(fromTemplate, toTemplate);
        }

        internal static void RaiseOnSwitchComplete(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
        {
            if (OnSwitchCompleted != null)
                OnSwitchCompleted(fromTemplate, toTemplate);
        }

        internal static void RaiseSingleLoadComplete(string sceneName)
        {
            Log("Scene loaded " + sceneName);
            if (OnSceneLoaded != null)
                OnSceneLoaded(sceneName);
        }

        internal static void RaiseSingleUnloadComplete(string sceneName)
        {
            Log("Scene unloaded " + sceneName);
        }

        private static void Log(string message)
        {
            if (SceneLogsEnabled)
                Debug.Log("GalraTixManager: " + message);
        }
    }
}
