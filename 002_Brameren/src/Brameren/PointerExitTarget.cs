using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    /// <summary>
    /// Receives the pointer-exit events that a chain of PointerExitProxy components forwards to its
    /// root.
    /// </summary>
    public abstract class PointerExitTarget : MonoBehaviour
    {
        public abstract void OnPointerExit(PointerExitProxy proxy, PointerEventData data);
    }
}
