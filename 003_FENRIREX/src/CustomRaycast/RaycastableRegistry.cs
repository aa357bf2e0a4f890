using System.Collections.Generic;

namespace FENRIREX.CustomRaycast
{
    /// <summary>
    /// The enabled Raycastables, found by canvas.
    /// </summary>
    public static class RaycastableRegistry
    {
        private static readonly List<Raycastable> raycastables = new List<Raycastable>();

        internal static void Register(Raycastable raycastable)
        {
            if (!raycastables.Contains(raycastable))
                raycastables.Add(raycastable);
        }

        internal static void Unregister(Raycastable raycastable)
        {
            raycastables.Remove(raycastable);
        }

        /// <summary>
        /// The registered raycastables whose nearest canvas is this one, in the order they were
        /// enabled; destroyed ones are dropped.
        /// </summary>
        public static IList<Raycastable> GetRaycastablesForCanvas(UnityEngine.Canvas canvas)
        {
            raycastables.RemoveAll(r => r == null);
            return raycastables.FindAll(r => r.canvas == canvas);
        }
    }
}
