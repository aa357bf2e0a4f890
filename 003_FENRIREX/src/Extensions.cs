/*
 * Caches coroutine yield instructions so that repeated waits reuse one object per duration. It
 * also adds GameObject extensions that set a layer over a whole hierarchy or search the
 * descendants for a named child. The public FindChildWithName overloads pass the GameObject's
 * transform to private recursive versions. These walk the hierarchy depth-first and return the
 * first match, or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    internal class CoroutineUtil
    {
        #region Cached Util
        /** [2x Memory, but faster] Using Cached WaitForX objects instead due to memory and performance boost**/
        static UnityEngine.WaitForEndOfFrame endOfFrame = new UnityEngine.WaitForEndOfFrame();
        static UnityEngine.WaitForFixedUpdate fixedUpdate = new UnityEngine.WaitForFixedUpdate();
        /// <summary>
        /// Durations are cached by exact key and never removed here, so each distinct value keeps
        /// its own instance for the life of the program. The int and float caches are separate, so
        /// 2 and 2f make two entries.
        /// </summary>
        static Dictionary<int, WaitForSeconds> WaitForSecondsICache = new Dictionary<int, WaitForSeconds>();
        static Dictionary<float, WaitForSeconds> WaitForSecondsFCache = new Dictionary<float, WaitForSeconds>();

        internal static UnityEngine.WaitForEndOfFrame    WaitForEndOfFrame   { get { return endOfFrame; } }
        internal static UnityEngine.WaitForFixedUpdate   WaitForFixedUpdate  { get { return fixedUpdate; } }

        /// <summary>
        /// Looks the key up and, on a miss, creates and stores the instruction. The first call for
        /// a number allocates, and later calls return that same object.
        /// </summary>
        internal static UnityEngine.WaitForSeconds       WaitForSeconds(int seconds)
        {
            if (WaitForSecondsICache.ContainsKey(seconds))
            {
                return WaitForSecondsICache[seconds];
            }

            WaitForSeconds w = new WaitForSeconds(seconds);
            WaitForSecondsICache.Add(seconds, w);

            return w;
        }

        /// <summary>
        /// Float keys match only on exact equality: 0.5f hits the entry made by an earlier 0.5f,
        /// but a computed 0.49999997f makes a new one.
        /// </summary>
        internal static UnityEngine.WaitForSeconds       WaitForSeconds(float seconds)
        {
            if (WaitForSecondsFCache.ContainsKey(seconds))
            {
                return WaitForSecondsFCache[seconds];
            }

            WaitForSeconds w = new WaitForSeconds(seconds);
            WaitForSecondsFCache.Add(seconds, w);

            return w;
        }


        #endregion
    }

    internal static class Extensions
    {
        /// <summary>
        /// GetComponentsInChildren with true includes inactive descendants and the root's own
        /// Transform, so the root and every descendant get the layer in one flat pass.
        /// </summary>
        internal static void SetLayer(this GameObject go, int layerNumber)
        {
            if (go == null)
                return;
            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
                trans.gameObject.layer = layerNumber;
            }
        }

        /// <summary>
        /// Gives the same result as SetLayer through recursion: it sets this object's layer, then
        /// recurses into each direct child, so call depth grows with hierarchy depth.
        /// </summary>
        internal static void SetLayerRecursively(this GameObject targetObject, int layer)
        {
            if (targetObject == null)
                return;

            targetObject.gameObject.layer = layer;
            foreach (Transform child in targetObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }

        #region GameObject extensions
        /// <summary>
        /// go must not be null, because its transform is read before any null check runs.
        /// </summary>
        internal static GameObject FindChildWithName(this GameObject go, string childName)
        {
            return FindChildWithName(go.transform, childName);
        }

        internal static T FindChildWithName<T>(this GameObject go, string childName) where T : Component
        {
            return FindChildWithName<T>(go.transform, childName);
        }
        #endregion

        #region Private Recursive Functions
        /// <summary>
        /// Checks each child's name before descending into it, so the search is pre-order. If the
        /// first child A holds a descendant named X and a later sibling is also named X, the one
        /// inside A is returned.
        /// </summary>
        private static GameObject FindChildWithName(Transform parent, string childName)
        {
            if (parent == null)
            {
                return null;
            }

            foreach (Transform child in parent)
            {
                if (child.name == childName)
                {
                    return child.gameObject;
                }

                GameObject value = FindChildWithName(child, childName);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// A child counts only if its name matches and it carries a T. A same-named child without T
        /// is passed over, but its own subtree is still searched.
        /// </summary>
        private static T FindChildWithName<T>(Transform parent, string childName) where T : Component
        {
            if (parent == null)
            {
                return default(T);
            }

            foreach (Transform child in parent)
            {
                if (child.name == childName && child.GetComponent<T>() != null)
                {
                    return child.GetComponent<T>();
                }

                T value = FindChildWithName<T>(child, childName);
                if (value != null)
                {
                    return value;
                }
            }
            return default(T);
        }
        #endregion
    }
}
