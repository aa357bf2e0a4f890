using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TSAssetBundle
{
    /// <summary>
    /// This class will be extended by the user to define how bundling will be processed by the asset bundle manager tool.
    /// </summary>
    public abstract class TSAssetBundleSettings<T> where T : struct, IConvertible
    {
        /// <summary>
        /// Filled once at construction by the subclass, so type names cannot change afterward.
        /// </summary>
        private Dictionary<T, string> cachedBundleTypeNames;

        public TSAssetBundleSettings()
        {
            // A virtual call from the constructor: the subclass override runs before the
            // subclass's own constructor body and field setup.
            cachedBundleTypeNames = LoadAssetBundleTypeNames();
        }


        protected abstract Dictionary<T, string> LoadAssetBundleTypeNames();

        /// <summary>
        /// [Optional override] Include more asset bundle directories, for external assets that need to be loaded
        /// at run-time via an asset bundle location.
        /// </summary>
        public virtual Dictionary<T, string> GetSimulatedAssetBundlePaths()
        {
            return new Dictionary<T, string>();
        }

        /// <summary>
        /// [Optional override] Include a filter to the asset bundle directory search, to minimize the amount of files searched.
        /// </summary>
        public virtual Dictionary<T, string> GetSimulatedAssetBundlePathFilters()
        {
            return new Dictionary<T, string>();
        }


        /// <summary>
        /// Returns null when the key is not mapped or the map is null.
        /// </summary>
        internal string GetAssetBundleTypeName(T key)
        {
            if (cachedBundleTypeNames == null)
                return null;

            if (!cachedBundleTypeNames.ContainsKey(key))
                return null;

            return cachedBundleTypeNames[key];
        }

        #region Debug Methods

        [DebuggerStepThrough]
        [Conditional("TSASSETBUNDLE_LOG_INFO")]
        public void LogInfo(string message)
        {
            Debug.Log(message);
        }

        [DebuggerStepThrough]
        public void LogNormal(string message)
        {
            Debug.Log(message);
        }

        [DebuggerStepThrough]
        public void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        [DebuggerStepThrough]
        public void LogError(string message)
        {
            Debug.LogError(message);
        }
        #endregion
    }
}
