/*
 * Tracks, per scene name, one initializer that holds string identifiers other code registers as
 * pending and later completes. Awake registers the component in a static dictionary and calls
 * GalraTixManager.OnSceneInitializeStarted. Callers find the initializer through
 * GetInitializerForObject, call WaitForCompletion before their work and Complete after it. The
 * scene counts as initialized once one Update frame has passed and the pending list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalraTix
{
    /// <summary>
    /// A negative order runs this component's Awake ahead of default-order scripts, so the scene is
    /// registered before they look up its initializer.
    /// </summary>
    [UnityEngine.DefaultExecutionOrder(-100)]
    public class SceneInitializer : MonoBehaviour
    {
        /// <summary>
        /// Shared by all scenes and keyed by scene name; Add throws if the name is already present,
        /// so two loaded scenes with one name cannot both register.
        /// </summary>
        private static Dictionary<string, SceneInitializer> existingSceneInitializers = new Dictionary<string, SceneInitializer> ();
        private string sceneName;
        private bool didWaitFrame;
        private List<string> objectsToWaitfor = new List<string> ();

        private void Awake ()
        {
            sceneName = gameObject.scene.name;
            existingSceneInitializers.Add (sceneName, this);
            GalraTixManager.OnSceneInitializeStarted (this);
        }

        private void OnDestroy ()
        {
             // The identity check keeps a destroyed initializer from removing an entry that now
             // belongs to another initializer.
             if (existingSceneInitializers.ContainsKey (sceneName) && existingSceneInitializers [sceneName] == this) {
                 existingSceneInitializers.Remove (sceneName);
             }
             objectsToWaitfor.Clear ();
        }

        private void Update ()
        {
            // Wait one frame before we initialize, that allows other scripts to add initializer before we check if "there is nothing to wait for".
            if (!didWaitFrame) {
                didWaitFrame = true;
                return;
            }
            // Disabling stops Update, but IsInitialized still reads the live list.
            if (objectsToWaitfor.Count == 0) {
                enabled = false;
            }
        }

        public static SceneInitializer GetInitializerForObject (GameObject gameObject)
        {
            string sceneName = gameObject.scene.name;
            if (existingSceneInitializers.ContainsKey (sceneName)) {
                return existingSceneInitializers [sceneName];
            } else {
                Debug.LogError ("Requesting initializer for object, but none exists! Did you add a SceneInitializer object to this scene? " + sceneName);
                return null;
            }
        }

        /// <summary>
        /// Duplicates are kept: waiting on "a" twice needs two Complete("a") calls before the list
        /// empties, since Remove drops one occurrence per call.
        /// </summary>
        public void WaitForCompletion (string identifierToWaitFor)
        {
            objectsToWaitfor.Add (identifierToWaitFor);
        }

        public void Complete (string identifierToWaitFor)
        {
            bool didRemove = objectsToWaitfor.Remove (identifierToWaitFor);
            if (!didRemove) {
                Debug.LogWarning ("Completing identifier failed to remove, most likely because it isn't part of objects to wait for! " + identifierToWaitFor);
            }
        }

        public void Log ()
        {
            string str = string.Format ("SceneInitializer::Log SceneName: {0}  IsInitialized: {1}  objectsToWaitFor: ", sceneName, IsInitialized);
            for (int i = 0; i < objectsToWaitfor.Count; i++) {
                str += "  " + objectsToWaitfor [i];
            }
            Debug.Log (str);
        }

        public bool IsInitialized {
            get {
                // Reads live state, so a WaitForCompletion after the component disabled itself
                // turns this false again until that identifier completes.
                return didWaitFrame && objectsToWaitfor.Count == 0;
            }
        }

        public string SceneName {
            get {
                return sceneName;
            }
        }
    }
}
