using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    /// <summary>
    /// Receives the pointer-down events that a chain of PointerDownProxy components forwards to its
    /// root.
    /// </summary>
    public abstract class PointerDownTarget : MonoBehaviour
    {
        public abstract void OnPointerDown(PointerDownProxy proxy, PointerEventData data);
    }
}
