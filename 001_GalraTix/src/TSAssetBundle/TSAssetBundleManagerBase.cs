/*
 * Defines the shared shell of the asset bundle manager: it keeps the MonoBehaviour host, the
 * settings object and a request poller, and declares the load, unload, asset and scene operations
 * a subclass fills in. The constructor subscribes OnSceneLoaded to SceneManager.sceneLoaded and
 * Dispose removes that subscription, so an instance that is dropped without Dispose keeps
 * receiving scene events. Asynchronous results only arrive while the owner calls UnityUpdate,
 * because that call polls pending bundle and asset requests and fires their callbacks. Log helpers
 * route messages through the settings object with a common prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace TSAssetBundle
{
    internal abstract class TSAssetBundleManagerBase<BundleFolderType, ABSettings>
                                                                        where BundleFolderType : struct, IConvertible
        where ABSettings : TSAssetBundleSettings<BundleFolderType>, new()
    {
        /// <summary>
        /// Suffix added after the bundle name in a bundle's file path, so a bundle named maps is
        /// read from maps.tsbundle.
        /// </summary>
        protected const string BUNDLE_CUSTOM_EXTENSION = ".tsbundle";


        internal TSAssetBundleManagerBase(MonoBehaviour unity, ABSettings abSettings)
        {
            this.unity = unity;
            this.abSettings = abSettings;

            routineWaiter = new TSAssetBundleRoutineWaiter();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        /// <summary>
        /// Host used to start coroutines, such as the web request in the bundle existence check.
        /// </summary>
        protected MonoBehaviour unity { get; private set; }

        protected ABSettings abSettings { get; private set; }
        protected TSAssetBundleRoutineWaiter routineWaiter { get; private set; }


        internal void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        internal void UnityUpdate()
        {
            routineWaiter.CheckRoutines();
        }





        #region Bundle Check

        internal abstract void CheckBundleExistsAsync(BundleFolderType bundleType, string bundleName, Action<bool> callback);

        #endregion



        #region Bundle Load

        internal abstract Dictionary<string, string[]> LoadAllAssetBundlesOfType(BundleFolderType bundleType);

        internal abstract Dictionary<string, string[]> LoadAssetBundlesOfType(BundleFolderType bundleType, string[] bundlesToLoad);



        internal abstract void LoadAllAssetBundlesOfTypeAsync(BundleFolderType bundleType, Action<Dictionary<string, string[]>> callback);

        internal abstract void LoadAssetBundlesOfTypeAsync(BundleFolderType bundleType, string[] bundlesToLoad, Action<Dictionary<string, string[]>> callback);

        #endregion


        #region Bundle Unload

        internal abstract void UnloadAllAssetBundlesOfType(BundleFolderType bundleType);

        internal abstract void UnloadAssetBundlesOfType(BundleFolderType bundleType, string[] bundlesToUnload, bool logIfNotLoaded);

        internal abstract void UnloadAssetBundle(string bundleName, bool unloadAllLoadedAssets, bool logIfNotLoaded);
        #endregion


        #region Asset Bundle Core

        internal abstract T LoadAsset<T>(BundleFolderType bundleType, string bundleName, string assetName) where T : UnityEngine.Object;

        internal abstract void LoadAssetAsync<T>(BundleFolderType bundleType, string bundleName, string assetFromBundle, Action<T> callback) where T : UnityEngine.Object;

        internal abstract void UnloadAsset(UnityEngine.Object asset);



        internal abstract void LoadSceneAsync(BundleFolderType bundleType, string bundleName, Action<string, bool> callback);

        protected abstract void OnSceneLoaded(Scene loadedScene, LoadSceneMode mode);
        #endregion


        #region Debug Methods

        /// <summary>
        /// Calls to this method are dropped at compile time unless the TSASSETBUNDLE_LOG_INFO
        /// symbol is defined, so its arguments are not even evaluated otherwise.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("TSASSETBUNDLE_LOG_INFO")]
        protected void LogInfo(string methodName, string message)
        {
        }

        [DebuggerStepThrough]
        protected void LogNormal(string methodName, string message)
        {
            // Messages read as TSAB::method: text, for example TSAB::LoadAsset: Unable to load.
            abSettings.LogNormal(string.Format("TSAB::{0}: {1}", methodName, message));
        }

        [DebuggerStepThrough]
        protected void LogWarning(string methodName, string message)
        {
            abSettings.LogWarning(string.Format("TSAB::{0}: {1}", methodName, message));
        }

        [DebuggerStepThrough]
        protected void LogError(string methodName, string message)
        {
            abSettings.LogError(string.Format("TSAB::{0}: {1}", methodName, message));
        }

        [DebuggerStepThrough]
        protected string ArrayToString(object[] array)
        {
            // A null array gives an empty string, while an empty array gives the two brackets with
            // two spaces between them.
            if (array == null)
                return string.Empty;

            string result = "[ ";
            // Elements are joined with a comma and a space, so an array holding 1 and 2 becomes [
            // 1, 2 ].
            for (int i = 0; i < array.Length; i++)
            {
                result += array[i].ToString();
                if (i < array.Length - 1)
                    result += ", ";
            }
            result += " ]";

            return result;
        }
        #endregion
    }
}
