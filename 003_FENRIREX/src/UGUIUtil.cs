using UnityEngine;
using UnityEngine.EventSystems;

namespace FENRIREX
{
    public static class UGUIUtil
    {
        /// <summary>
        /// Gives the object the selection of the current event system, for key and gamepad
        /// navigation; without an event system nothing happens.
        /// </summary>
        public static void SetSelectedGameObject(GameObject selected)
        {
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(selected);
        }
    }
}
