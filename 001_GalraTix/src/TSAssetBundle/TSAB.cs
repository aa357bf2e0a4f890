using System;
using System.Collections.Generic;
using UnityEngine;

namespace TSAssetBundle
{
    /// <summary>
    /// Static front of the asset bundle manager for one bundle type enum and its settings; a game
    /// derives a named class from it (BPAB). The manager is made on first use, together with a
    /// hidden object kept across scene loads that polls its async loads every frame, so every
    /// async call ends in its callback, with a null or empty result when a bundle is missing.
    /// </summary>
    public abstract class TSAB<TBundleType, TSettings>
        where TBundleType : struct, IConvertible
        where TSettings : TSAssetBundleSettings<TBundleType>, new()
    {
        private static TSAssetBundleManager<TBundleType, TSettings> manager;
        private static BundleUpdater updater;

        private class BundleUpdater : MonoBehaviour
        {
            private void Update()
            {
                if (manager != null)
                    manager.UnityUpdate();
            }
        }

        /// <summary>
        /// A destroyed host (all objects gone) takes its manager with it: bundles it held are
        /// forgotten and a new manager starts empty.
        /// </summary>
        private static TSAssetBundleManager<TBundleType, TSettings> Manager
        {
            get
            {
                if (updater == null)
                {
                    if (manager != null)
                        manager.Dispose();

                    GameObject go = new GameObject("TSAB " + typeof(TBundleType).Name);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    updater = go.AddComponent<BundleUpdater>();
                    manager = new TSAssetBundleManager<TBundleType, TSettings>(updater, new TSettings());
                }
                return manager;
            }
        }

        public static void CheckBundleExistsAsync(TBundleType bundleType, string bundleName, Action<bool> callback)
        {
            Manager.CheckBundleExistsAsync(bundleType, bundleName, callback);
        }

        public static void LoadAssetBundlesOfTypeAsync(TBundleType bundleType, string[] bundlesToLoad, Action<Dictionary<string, string[]>> callback)
        {
            Manager.LoadAssetBundlesOfTypeAsync(bundleType, bundlesToLoad, callback);
        }

        public static void UnloadAllAssetBundlesOfType(TBundleType bundleType)
        {
            Manager.UnloadAllAssetBundlesOfType(bundleType);
        }

        /// <summary>
        /// Bundles of the list that are not loaded are skipped without a log.
        /// </summary>
        public static void UnloadAssetBundlesOfType(TBundleType bundleType, string[] bundlesToUnload)
        {
            Manager.UnloadAssetBundlesOfType(bundleType, bundlesToUnload, false);
        }

        public static void UnloadAssetBundle(string bundleName, bool unloadAllLoadedAssets)
        {
            Manager.UnloadAssetBundle(bundleName, unloadAllLoadedAssets, false);
        }

        public static T LoadAsset<T>(TBundleType bundleType, string bundleName, string assetName) where T : UnityEngine.Object
        {
            return Manager.LoadAsset<T>(bundleType, bundleName, assetName);
        }

        public static void LoadAssetAsync<T>(TBundleType bundleType, string bundleName, string assetFromBundle, Action<T> callback) where T : UnityEngine.Object
        {
            Manager.LoadAssetAsync<T>(bundleType, bundleName, assetFromBundle, callback);
        }
    }
}
