using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace TSAssetBundle
{
    /// <summary>
    /// This asset bundle manager is built to support cross platform loading of asset bundles, and is built to support bundle types shaped like an enum.
    /// The custom extension is used to append extension to each bundle file, so that bundle files will not be confused for regular asset files / directories.
    /// </summary>
    internal class TSAssetBundleManager<BundleFolderType, ABSettings> : TSAssetBundleManagerBase<BundleFolderType, ABSettings>
                                                                        where BundleFolderType : struct, IConvertible
                                                                        where ABSettings : TSAssetBundleSettings<BundleFolderType>, new()
    {
        internal TSAssetBundleManager(MonoBehaviour unity, ABSettings abSettings) : base(unity, abSettings)
        {
        }


        /// <summary>
        /// Keyed by bundle name alone, not by bundle type, so two types holding a bundle of the
        /// same name share one entry. A name is added only once its load succeeded, and removed on
        /// unload.
        /// </summary>
        private Dictionary<string, AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Callbacks waiting for a scene, keyed by the scene file name without extension. They are
        /// fired and cleared in OnSceneLoaded, so a scene that never loads keeps its callbacks
        /// here.
        /// </summary>
        private Dictionary<string, List<Action>> cachedSceneLoadWaits = new Dictionary<string, List<Action>>();




        #region Bundle Check API Calls

        /// <summary>
        /// Checks if a bundle exists. Returns true in the callback if the bundle exists, false otherwise.
        /// </summary>
        internal override void CheckBundleExistsAsync(BundleFolderType bundleType, string bundleName, Action<bool> callback)
        {
            // An empty name would make the path point at the type folder, so it is reported as
            // missing without sending a request.
            if (string.IsNullOrEmpty(bundleName))
            {
                if (callback != null)
                    callback(false);

                return;
            }

            //Setup the path to have an extension
            string bundlePath = GetAssetBundlePath(bundleType, bundleName, true);

            //Make a dummy Action to happen after CheckBundleExistsWWW() finishes...
            Action<bool> requestFinished = delegate (bool exists)
            {
                LogInfo("CheckBundleExistsAsync", string.Format("Bundle {0} exists? {1}", bundleName, exists));
                if(callback != null)
                    callback(exists);
            };

            //Start the coroutine -- load a reference to the bundle, and when it has finished try to use the callback data
            unity.StartCoroutine(CheckBundleExistsWWW(bundlePath, requestFinished));
        }

        /// <summary>
        /// Any request error counts as "does not exist", so a read failure and a missing file look
        /// the same to the caller.
        /// </summary>
        private IEnumerator CheckBundleExistsWWW(string bundlePath, Action<bool> callback)
        {
            //Create a web request to target the bundle URL and send 
            UnityWebRequest www = UnityWebRequest.Get(bundlePath);
            yield return www.SendWebRequest();

            if (!string.IsNullOrEmpty(www.error))
            {
                callback(false);
                yield break;
            }

            //When successful, report in the callback that the bundle exists
            callback(true);
        }

        #endregion


        #region Bundle Load API Calls

        /// <summary>
        /// Returns an empty dictionary when the manifest or its bundle list cannot be read. Every
        /// bundle named in the manifest is loaded and stays loaded until it is unloaded.
        /// </summary>
        internal override Dictionary<string, string[]> LoadAllAssetBundlesOfType(BundleFolderType bundleType)
        {
            AssetBundleManifest manifestAsset = null;
            if (!TryLoadManifestBundle(bundleType, out manifestAsset))
                return new Dictionary<string, string[]>();

            //Get all bundle names from the manifest
            string[] allBundleNames = manifestAsset.GetAllAssetBundles();

            // The names are already copied out, so the manifest bundle is unloaded before the
            // content bundles load. This keeps it out of the loaded set, and a later load reads it
            // again.
            UnloadManifestBundle(bundleType);

            if (allBundleNames == null || allBundleNames.Length == 0)
            {
                LogError("LoadAllAssetBundlesOfType", "Unable to find bundle names of group " + bundleType);
                return new Dictionary<string, string[]>();
            }

            return LoadAssetBundlesOfType(bundleType, allBundleNames);
        }

        /// <summary>
        /// Returns bundle name to asset names. A bundle that fails to load still gets an entry with
        /// an empty array, so callers can tell "requested" from "loaded" only by the array length.
        /// </summary>
        internal override Dictionary<string, string[]> LoadAssetBundlesOfType(BundleFolderType bundleType, string[] bundlesToLoad)
        {
            if (bundlesToLoad == null || bundlesToLoad.Length == 0)
                return new Dictionary<string, string[]>();

            //Load a collection where each bundle is paired to an array containing the assets stored at the bundle
            Dictionary<string, string[]> bundleAssetCollection = new Dictionary<string, string[]>(bundlesToLoad.Length);
            for (int i = 0; i < bundlesToLoad.Length; i++)
            {
                //This dictionary doesn't allow duplicate bundle names
                if (bundleAssetCollection.ContainsKey(bundlesToLoad[i]))
                {
                    LogWarning("LoadAssetBundlesOfType", "Found duplicate bundle in array, skipping this instance of: " + bundlesToLoad[i]);
                    continue;
                }

                //Load the bundle, then use it to list the names of the assets it holds
                AssetBundle loadedBundle = LoadAssetBundleInternal(bundleType, bundlesToLoad[i]);
                if (loadedBundle == null)
                {
                    // The entry is kept even on failure, so the result always has one key per
                    // distinct requested name.
                    bundleAssetCollection.Add(bundlesToLoad[i], new string[0]);
                    continue;
                }
                string[] bundleAssets = loadedBundle.GetAllAssetNames();
                bundleAssetCollection.Add(bundlesToLoad[i], bundleAssets);
            }

            return bundleAssetCollection;
        }



        /// <summary>
        /// The callback is always called: with an empty dictionary when the manifest fails or lists
        /// no bundles, otherwise with the result of LoadAssetBundlesOfTypeAsync.
        /// </summary>
        internal override void LoadAllAssetBundlesOfTypeAsync(BundleFolderType bundleType, Action<Dictionary<string, string[]>> callback)
        {

            //First load the manifest bundle asynchronously
            //Once manifesst bundle is loaded asynchronously, load its asset to get the manifest file, then list all bundles from it
            TryLoadManifestBundleAsync(bundleType, delegate (bool success, AssetBundleManifest manifestAsset)
            {
                if(!success)
                {
                    if (callback != null)
                        callback(new Dictionary<string, string[]>());

                    return;
                }

                //Get all bundle names from the manifest
                string[] allBundleNames = manifestAsset.GetAllAssetBundles();

                UnloadManifestBundle(bundleType);

                if (allBundleNames == null || allBundleNames.Length == 0)
                {
                    LogError("LoadAllAssetBundlesOfTypeAsync", "Unable to find bundle names of group " + bundleType);
                    if (callback != null)
                        callback(new Dictionary<string, string[]>());

                    return;
                }

                LoadAssetBundlesOfTypeAsync(bundleType, allBundleNames, callback);
                return;
            });
        }


        /// <summary>
        /// The callback fires once, after every distinct bundle has reported back. With a null or
        /// empty array it never fires, because no load reports back and the counter never runs out.
        /// </summary>
        internal override void LoadAssetBundlesOfTypeAsync(BundleFolderType bundleType, string[] bundlesToLoad, Action<Dictionary<string, string[]>> callback)
        {
            Dictionary<string, string[]> bundleAssetCollection = new Dictionary<string, string[]>();

            int totalBundles = bundlesToLoad.Length;
            // Counts down once per duplicate skipped and once per load callback. For example,
            // ["a","a","b"] skips the second "a" (3 becomes 2), and then the two loads bring it to
            // 0.
            int bundlesRemaining = totalBundles;

            for (int i = 0; i < totalBundles; i++)
            {
                string currentBundle = bundlesToLoad[i];
                //This dictionary doesn't allow duplicate bundle names
                if (bundleAssetCollection.ContainsKey(currentBundle))
                {
                    LogWarning("LoadAssetBundlesOfTypeAsync", "Found duplicate bundle in array, skipping this instance of: " + currentBundle);
                    bundlesRemaining--;
                    if (bundlesRemaining == 0 && callback != null)
                        callback(bundleAssetCollection);
                    continue;
                }

                // An empty placeholder is added before the load starts. This lets a failed load
                // leave an empty entry, and lets a cached bundle's synchronous callback find its
                // key.
                bundleAssetCollection.Add(currentBundle, new string[0]);

                LoadAssetBundleAsyncInternal(bundleType, currentBundle, delegate (AssetBundle bundle)
                {
                    if (bundle != null)
                    {
                        // The result is written under bundle.name, not currentBundle, and only if
                        // that key already exists. If the two names differ, the asset list is
                        // dropped and the empty placeholder stays.
                        string[] bundleAssets = bundle.GetAllAssetNames();

                        //Loading may have been called for a bundle that cannot be loaded, so check for the bundle's name in there
                        if (bundleAssetCollection.ContainsKey(bundle.name))
                            bundleAssetCollection[bundle.name] = bundleAssets;
                    }

                    bundlesRemaining--;


                    //If this is the last bundle to load, then return the result with the callback
                    if (bundlesRemaining == 0)
                    {
                        // A bundle that is already loaded calls back synchronously. If every
                        // bundle is cached, the callback runs before this method returns.
                        if (callback != null)
                            callback(bundleAssetCollection);
                    }
                });
            }
        }

        #endregion


        #region Bundle Unload API Calls

        /// <summary>
        /// Loads the manifest only to list the names, then unloads it before unloading the bundles
        /// themselves.
        /// </summary>
        internal override void UnloadAllAssetBundlesOfType(BundleFolderType bundleType)
        {
            AssetBundleManifest manifestAsset = null;
            if (!TryLoadManifestBundle(bundleType, out manifestAsset))
                return;

            //Get all bundle names from the manifest
            string[] allBundleNames = manifestAsset.GetAllAssetBundles();

            UnloadManifestBundle(bundleType);

            //Unload all bundles (providing false so bundles that are not loaded are not reported)
            UnloadAssetBundlesOfType(bundleType, allBundleNames, false);
        }

        internal override void UnloadAssetBundlesOfType(BundleFolderType bundleType, string[] bundlesToUnload, bool logIfNotLoaded)
        {
            if (bundlesToUnload == null || bundlesToUnload.Length == 0)
                return;

            for (int i = 0; i < bundlesToUnload.Length; i++)
            {
                // Unload(true) also destroys the objects already loaded from each bundle, so any
                // asset still in use from these bundles becomes invalid.
                UnloadAssetBundle(bundlesToUnload[i], true, logIfNotLoaded);
            }
        }

        internal override void UnloadAssetBundle(string bundleName, bool unloadAllLoadedAssets, bool logIfNotLoaded)
        {
            UnloadAssetBundleInternal(bundleName, unloadAllLoadedAssets, logIfNotLoaded);
        }

        #endregion


        #region Asset Bundle Core

        /// <summary>
        /// Loads the bundle if it is not cached, and leaves it loaded afterward. Returns null on an
        /// empty asset name, a missing bundle or a missing asset.
        /// </summary>
        internal override T LoadAsset<T>(BundleFolderType bundleType, string bundleName, string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                LogError("LoadAsset", "Unable to load, assetName is null!");
                return null;
            }

            //Retrieve the bundle that the asset is stored in
            AssetBundle bundle = LoadAssetBundleInternal(bundleType, bundleName);
            if (bundle == null)
                return null;

            //Process the result before returning it.
            T result = LoadAssetInternal<T>(bundle, assetName);
            return result;
        }

        /// <summary>
        /// The callback is always called exactly once, with null on any failure, including an empty
        /// asset name.
        /// </summary>
        internal override void LoadAssetAsync<T>(BundleFolderType bundleType, string bundleName, string assetFromBundle, Action<T> callback)
        {
            //Retrieve the bundle that the asset is stored in
            LoadAssetBundleAsyncInternal(bundleType, bundleName, delegate (AssetBundle bundle)
            {
                if(bundle == null)
                {
                    if (callback != null)
                        callback(null);

                    return;
                }


                //Process the result before returning it.
                LoadAssetAsyncInternal(bundle, assetFromBundle, delegate (T loadedAsset)
                {
                    if (callback != null)
                        callback(loadedAsset);
                });
            });
        }



        internal override void UnloadAsset(UnityEngine.Object asset)
        {
            UnloadAssetInternal(asset);
        }




        /// <summary>
        /// The callback receives the loaded scene name and true. On failure it receives null and
        /// false.
        /// </summary>
        internal override void LoadSceneAsync(BundleFolderType bundleType, string bundleName, Action<string, bool> callback)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                Debug.LogError("Invalid bundle name: \"" + bundleName + "\"");

                //If callback is not null, then return the error result
                if (callback != null)
                    callback(null, false);

                return;
            }

            //Load the bundle by name and use it to load the scene, if the bundle can be loaded
            LoadAssetBundleAsyncInternal(bundleType, bundleName, delegate (AssetBundle bundle) { LoadSceneFromBundleInternal(bundle, callback); });
        }
        #endregion






        #region Asset Bundle Internal
        #region Load Core

        /// <summary>
        /// Bundles are cached by name. A second call returns the same instance without checking
        /// that the bundle type matches.
        /// </summary>
        private AssetBundle LoadAssetBundleInternal(BundleFolderType bundleType, string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                LogError("LoadAssetBundleInternal", "Failed to load: bundleName is null or empty!");
                return null;
            }

            //Bundle is already loaded, return it now
            if (loadedAssetBundles.ContainsKey(bundleName))
            {
                return loadedAssetBundles[bundleName];
            }

            string bundlePath = GetAssetBundlePath(bundleType, bundleName, true);


            //Load the bundle from path
            AssetBundle result = AssetBundle.LoadFromFile(bundlePath);
            if(result == null)
            {
                LogError("LoadAssetBundleInternal", "Failed to load: AssetBundle.LoadFromFile, bundle == null");
                return null;
            }

            loadedAssetBundles.Add(bundleName, result);
            LogInfo("LoadAssetBundle", string.Format("Bundle loaded successfully from path {0}", bundlePath));

            return result;
        }

        /// <summary>
        /// Two async loads of the same uncached name that overlap both start a file load, because
        /// the cache is filled only on completion. The second Add would then throw on the duplicate
        /// key.
        /// </summary>
        private void LoadAssetBundleAsyncInternal(BundleFolderType bundleType, string bundleName, Action<AssetBundle> callback)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                LogError("LoadAssetBundleAsyncInternal", "Failed to load: bundleName is null or empty!");
                if (callback != null)
                    callback(null);

                return;
            }

            //Bundle is already loaded, return it now
            if (loadedAssetBundles.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(loadedAssetBundles[bundleName]);

                return;
            }

            string bundlePath = GetAssetBundlePath(bundleType, bundleName, true);
            AssetBundleCreateRequest loadRequest = AssetBundle.LoadFromFileAsync(bundlePath);
            if(loadRequest == null)
            {
                LogError("LoadAssetBundleAsyncInternal", "Failed to start AssetBundle.LoadFromFileAsync request at path " + bundlePath);
                if (callback != null)
                    callback(null);

                return ;
            }

            // Completion is reported only when UnityUpdate polls the waiter, so the callback runs
            // on a later frame.
            routineWaiter.FinishBundleRequest(loadRequest, delegate (AssetBundle bundle)
            {
                if (bundle == null)
                {
                    LogError("LoadAssetBundleAsyncInternal", "Failed to load: AssetBundle.LoadFromFileAsync, bundle == null");
                    if (callback != null)
                        callback(null);

                    return;
                }

                loadedAssetBundles.Add(bundleName, bundle);
                LogInfo("LoadAssetBundleAsync", string.Format("Bundle loaded successfully from path {0}", bundlePath));

                if (callback != null)
                    callback(bundle);
            });
        }


        /// <summary>
        /// Returns null rather than throwing on a null bundle or an empty name.
        /// </summary>
        private T LoadAssetInternal<T>(AssetBundle bundle, string assetName) where T : UnityEngine.Object
        {
            bool validBundle = bundle != null;
            bool validAssetName = !string.IsNullOrEmpty(assetName);
            if (!validBundle || !validAssetName)
                return null;

            //Load the result from the bundle
            T result = bundle.LoadAsset<T>(assetName);
            return result;
        }
        private void LoadAssetAsyncInternal<T>(AssetBundle bundle, string assetName, Action<T> callback) where T : UnityEngine.Object
        {
            bool validBundle = bundle != null;
            bool validAssetName = !string.IsNullOrEmpty(assetName);
            if (!validBundle || !validAssetName)
            {
                if (callback != null)
                    callback(null);

                return;
            }

            //Load the result from the bundle
            AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetName);

            if(request == null)
            {
                LogError("LoadAssetAsyncInternal", "Failed to start bundle.LoadAssetAsync for asset name " + assetName);
                if (callback != null)
                    callback(null);

                return;
            }

            routineWaiter.FinishAssetRequest(request, delegate (UnityEngine.Object loadedAsset)
            {
                if (loadedAsset == null)
                {
                    LogError("LoadAssetAsyncInternal", "Failed to load: bundle.LoadAssetAsync, loadedAsset == null");
                    if (callback != null)
                        callback(null);

                    return;
                }

                // The load is typed, but the waiter returns a plain Object, so a failed cast is
                // logged and reported as null.
                T result = loadedAsset as T;
                if(result == null)
                {
                    LogError("LoadAssetAsyncInternal", "Load success, but failed to cast asset to type " + typeof(T).FullName);

                    if (callback != null)
                        callback(null);

                    return;
                }

                if (callback != null)
                    callback(result);
            });
        }
        #endregion

        #region Unload Core

        /// <summary>
        /// A name that is not loaded is ignored silently. logIfNotLoaded is accepted but not used
        /// here.
        /// </summary>
        private void UnloadAssetBundleInternal(string bundleName, bool unloadAllLoadedAssets, bool logIfNotLoaded)
        {
            //Bundle exists, then unload it
            if (loadedAssetBundles.ContainsKey(bundleName))
            {
                //Unload the bundle, and its loaded assets too if requested
                loadedAssetBundles[bundleName].Unload(unloadAllLoadedAssets);
                loadedAssetBundles.Remove(bundleName);
            }
        }
        
        private void UnloadAssetInternal(UnityEngine.Object asset)
        {
            if(asset != null)
            {
                // Resources.UnloadAsset works on non-GameObject assets only. It is skipped for
                // null.
                Resources.UnloadAsset(asset);
            }
        }
        #endregion

        #region Scene Specific Core

        private void LoadSceneFromBundleInternal(AssetBundle bundle, Action<string, bool> callback)
        {
            if(bundle == null)
            {
                LogError("LoadSceneFromBundleInternal", "Unable to load scene because bundle == null");

                if (callback != null)
                    callback(null, false);

                return;
            }

            string[] scenePaths = bundle.GetAllScenePaths();

            // A scene bundle must hold exactly one scene. The scene is loaded by name, so the
            // bundle must already be loaded when the scene loads.
            if(scenePaths == null ||scenePaths.Length != 1)
            {
                LogError("LoadSceneFromBundleInternal", "Unabled to load scene because bundle has either 0 or more than 1 scene paths! ");
                if (callback != null)
                    callback(null, false);

                return;
            }

            string sceneToLoad = scenePaths[0];
            // SceneManager reports a loaded scene by its bare name, so the same form is used as
            // the wait key.
            sceneToLoad = Path.GetFileNameWithoutExtension(sceneToLoad);
            LogInfo("LoadSceneFromBundleInternal", "Loading scene from bundle: " + sceneToLoad);
            // Requests for the same scene share one list, and all of them fire on the first load
            // of that name.
            if (!cachedSceneLoadWaits.ContainsKey(sceneToLoad))
                cachedSceneLoadWaits.Add(sceneToLoad, new List<Action>());

            //Once scene is loaded we want to trigger the callback
            cachedSceneLoadWaits[sceneToLoad].Add(delegate ()
            {
                if (callback != null)
                    callback(sceneToLoad, true);
            });

            //Select the first scene and load it
            GalraTix.GalraTixManager.LoadScene(sceneToLoad, true, LoadSceneMode.Additive);
        }


        /// <summary>
        /// Subscribed to SceneManager.sceneLoaded by the base constructor. It fires for every scene
        /// load, including ones not started here.
        /// </summary>
        protected override void OnSceneLoaded(Scene loadedScene, LoadSceneMode mode)
        {
            string sceneName = loadedScene.name;

            //If any callbacks are waiting on the scene to load, then invoke the callback
            if (cachedSceneLoadWaits.ContainsKey(sceneName))
            {
                List<Action> callbacks = cachedSceneLoadWaits[sceneName];
                // The entry is removed before the callbacks run. A callback that requests the same
                // scene again therefore starts a fresh list instead of changing the one being
                // iterated.
                cachedSceneLoadWaits.Remove(sceneName);
                foreach (Action actionToCall in callbacks)
                {
                    if(actionToCall != null)
                        actionToCall();
                }
            }
        }
        #endregion
        #endregion






        #region Paths

        /// <summary>
        /// Uses the ABType of the given group enum to determine a path, starting from the parent directory 'AssetBundles',
        /// which all bundles will follow.
        /// </summary>
        private string GetAssetBundlePath(BundleFolderType bundleType, string bundleName, bool includeExtension)
        {
            string bundlePath = BundleTypeToPath(bundleType);

            if (!string.IsNullOrEmpty(bundleName))
            {
                bundlePath += "/" + bundleName;
                if (includeExtension)
                    bundlePath += BUNDLE_CUSTOM_EXTENSION;
            }

            return bundlePath;
        }

        private string BundleTypeToPath(BundleFolderType bundleType)
        {
            //Bundles ship inside the application package, so load them from there rather than from the persistent data path
            string bundleLoadDirectory = Application.streamingAssetsPath;

            // If the type has no configured name, the result is null and the path ends in that
            // null.
            string bundleTypeName = abSettings.GetAssetBundleTypeName(bundleType);
            return bundleLoadDirectory + "/AssetBundles/" + bundleTypeName;
        }

        #endregion


        #region Manifest Bundle Helper Methods

        /// <summary>
        /// The manifest bundle has the same name as its type folder, so its path is folder/folder
        /// plus the extension. It is loaded through the shared cache and must be unloaded by the
        /// caller.
        /// </summary>
        private bool TryLoadManifestBundle(BundleFolderType bundleType, out AssetBundleManifest manifest)
        {
            manifest = null;
            string manifestBundleName = abSettings.GetAssetBundleTypeName(bundleType);

            //Load the manifest file bundle from its location, which is handed in as param @bundleType
            //This manifest file lives at the root directory for each bundle type, so load from the directory named @bundleType (no target file param)
            AssetBundle bundle = LoadAssetBundleInternal(bundleType, manifestBundleName);
            if (bundle == null)
            {
                return false;
            }

            //Load the manifest file from the bundle by listing all asset names in the bundle, then loading the asset from its name.
            //this saves having to track the manifest file name correctly.
            string[] assetNames = bundle.GetAllAssetNames();
            if (assetNames != null && assetNames.Length > 0)
                manifest = bundle.LoadAsset<AssetBundleManifest>(assetNames[0]);

            if (manifest == null)
            {
                LogError("TryLoadManifestBundle", "Failed to AssetBundleManifest from bundle " + manifestBundleName);
                return false;
            }

            return true;
        }

        private void TryLoadManifestBundleAsync(BundleFolderType bundleType, Action<bool, AssetBundleManifest> callback)
        {
            string manifestBundleName = abSettings.GetAssetBundleTypeName(bundleType);

            //Load the manifest bundle first
            LoadAssetBundleAsyncInternal(bundleType, manifestBundleName, delegate (AssetBundle manifestBundle)
            {
                //Make sure the bundle loaded
                if (manifestBundle == null)
                {

                    LogError("TryLoadManifestBundleAsync", "Failed to load manifest bundle of type " + bundleType);
                    if (callback != null)
                        callback(false, null);

                    return;
                }

                //Bundle has loaded succesfully, so try to access the AssetBundleManifest by getting its name
                string[] assetNames = manifestBundle.GetAllAssetNames();
                if(assetNames== null || assetNames.Length == 0)
                {
                    LogError("TryLoadManifestBundleAsync", "Failed to get manifest name from bundle " + manifestBundleName);
                    if (callback != null)
                        callback(false, null);

                    return;
                }

                //Load the manifest file from the manifest bundle
                LoadAssetAsyncInternal(manifestBundle, assetNames[0], delegate (AssetBundleManifest manifest)
                {
                    if(manifest == null)
                    {
                        LogError("TryLoadManifestBundleAsync", "Failed to AssetBundleManifest from bundle " + manifestBundleName);
                        if (callback != null)
                            callback(false, null);

                        return;
                    }

                    if (callback != null)
                        callback(true, manifest);
                });
            });
        }


        private void UnloadManifestBundle(BundleFolderType bundleType)
        {
            string manifestBundleName = abSettings.GetAssetBundleTypeName(bundleType);
            // Called with true, which also destroys the manifest object, so the manifest must not
            // be used after this call.
            UnloadAssetBundle(manifestBundleName, true, true);
        }
        #endregion
    }
}
