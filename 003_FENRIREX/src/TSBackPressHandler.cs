/*
 * Decides whether a back action happened this frame. A global block flag short-circuits
 * everything; otherwise Escape or an optional external handler counts.
 */
using UnityEngine;

namespace FENRIREX
{
    public static class TSBackPressHandler
    {
        public delegate bool ExternalBackPressHandler();

        public static bool BlockBackFunctionality;
        public static ExternalBackPressHandler didPressBackHandle;

        public static bool DidPressBack()
        {
            if (BlockBackFunctionality)
            {
                return false;
            }

            var defaultBack = Input.GetKeyDown(KeyCode.Escape);

            if (didPressBackHandle == null)
            {
                return defaultBack;
            }

            // Because of short-circuiting, the external handler is not invoked on frames where
            // Escape was already pressed.
            return defaultBack || didPressBackHandle.Invoke();
        }
    }
}
