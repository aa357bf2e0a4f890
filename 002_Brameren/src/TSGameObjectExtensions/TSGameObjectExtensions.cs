/*
 * Assigns a layer to a GameObject and, recursing through its transform's children, to every
 * descendant.
 */
using UnityEngine;

namespace TSGameObjectExtensions
{
    public static class TSGameObjectExtensions
    {
        public static void SetLayerRecursive(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach(var t in go.transform)
            {
                SetLayerRecursive(((Transform)t).gameObject, layer);
            }
        }
    }
}
