/*
 * Describes a group of scenes by name, one active scene plus any number of normal ones, as an
 * editor asset. It starts additive loads and unloads and returns pairs of scene name and operation
 * for SceneGroupLoader to wait on. It can also test whether a scene belongs to the group, or tear
 * a loaded group down at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraTix
{
    [CreateAssetMenu(menuName = "Example Games/GalraTixManagement/Scene Group Template", fileName = "Scene Group Template")]
    public class SceneGroupTemplate : ScriptableObject
    {
        public string           ActiveScene;

        [SerializeField]
        string[]        normalScenes = new string[] { };

        /// <summary>
        /// Returns the scene name with a null operation when the name is empty, the scene is
        /// already loaded or the load could not start, so callers only wait on real operations.
        /// </summary>
        public KeyValuePair<string, AsyncOperation> StartLoadingActiveScene()
        {
            if (string.IsNullOrEmpty(ActiveScene))
                return new KeyValuePair<string, AsyncOperation>(ActiveScene, null);
            
            if (GalraTixManager.GetIsSceneLoaded(ActiveScene) == false)
            {
                var asyncOperation = SceneManager.LoadSceneAsync(ActiveScene, LoadSceneMode.Additive);
                if (asyncOperation != null)
                    return new KeyValuePair<string, AsyncOperation>(ActiveScene, asyncOperation);
                else
                    Debug.LogError("SceneGroupTemplate::Could not find scene \"" + ActiveScene + "\", did you add it to build settings?");
            }

            return new KeyValuePair<string, AsyncOperation>(ActiveScene, null);
        }

        public List<KeyValuePair<string, AsyncOperation>> StartLoadingNormalScenes()
        {
            List<KeyValuePair<string, AsyncOperation>> asyncOperations = new List<KeyValuePair<string, AsyncOperation>>();

            for (int i = 0; i < normalScenes.Length; i++)
            {
                // Empty entries are skipped and get no pair in the result.
                if (string.IsNullOrEmpty(normalScenes[i]))
                    continue;

                AsyncOperation operation = null;
                if (GalraTixManager.GetIsSceneLoaded(normalScenes[i]) == false)
                {
                    operation = SceneManager.LoadSceneAsync(normalScenes[i], LoadSceneMode.Additive);
                    if (operation != null)
                    {
                        asyncOperations.Add(new KeyValuePair<string, AsyncOperation>(normalScenes[i], operation));
                    }
                    else
                    {
                        Debug.LogError("SceneGroupTemplate::Could not find scene \"" + normalScenes[i] + "\", did you add it to build settings?");
                    }
                }
                // Scenes that are already loaded or were not found still get a pair with a null
                // operation, so the list has one entry per non-empty name. The loader divides its
                // progress budget by this count.
                if (operation == null)
                    asyncOperations.Add(new KeyValuePair<string, AsyncOperation>(normalScenes[i], null));
            }

            return asyncOperations;
        }

        public List<KeyValuePair<string, AsyncOperation>> StartUnloadingScenes()
        {
            List<KeyValuePair<string, AsyncOperation>> asyncOperations = new List<KeyValuePair<string, AsyncOperation>>();

            // The active scene goes first, then the normal scenes, which is why the capacity is
            // one more than the normal list. Only scenes that are currently loaded get an unload
            // operation.
            List<string> scenesToDelete = new List<string>(normalScenes.Length + 1);
            scenesToDelete.Add(ActiveScene);
            scenesToDelete.AddRange(normalScenes);

            for (int i = 0; i < scenesToDelete.Count; i++)
            {
                var sceneName = scenesToDelete[i];
                if (string.IsNullOrEmpty(sceneName))
                    continue;

                Scene scene = SceneManager.GetSceneByName(sceneName);
                if (scene != default(Scene) && scene.isLoaded)
                {
                    AsyncOperation operation = SceneManager.UnloadSceneAsync(scene);
                    asyncOperations.Add(new KeyValuePair<string, AsyncOperation>(scene.name, operation));
                }
            }
            return asyncOperations;
        }

        /// <summary>
        /// Returns true when the name exactly matches the active scene or any normal scene.
        /// </summary>
        public bool WillLoadScene(string startingScene)
        {
            if (ActiveScene == startingScene)
                return true;

            for (int i = 0; i < normalScenes.Length; i++)
            {
                if (normalScenes[i] == startingScene)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Destroys every root object of each loaded scene in the group at once, then starts
        /// unloading that scene by build index without waiting. Normal scenes go first, then the
        /// active scene.
        /// </summary>
        public void DeleteAllObjectsInLoadedTemplate()
        {
            for (int i = 0; i < normalScenes.Length; i++)
            {
                var currentScene = SceneManager.GetSceneByName(normalScenes[i]);
                if (currentScene.isLoaded)
                {
                    var rootObjects = currentScene.GetRootGameObjects();
                    for (int a = 0; a < rootObjects.Length; a++)
                    {
                        // DestroyImmediate removes the object within this frame, so the scene is
                        // already empty when its unload starts.
                        DestroyImmediate(rootObjects[a]);
                    }
                    SceneManager.UnloadSceneAsync(currentScene.buildIndex);
                }
            }
            var activeScene = SceneManager.GetSceneByName(ActiveScene);
            if (activeScene.isLoaded)
            {
                var rootObjects = activeScene.GetRootGameObjects();
                for (int a = 0; a < rootObjects.Length; a++)
                {
                    DestroyImmediate(rootObjects[a]);
                }
                SceneManager.UnloadSceneAsync(activeScene.buildIndex);
            }
        }
    }
}
