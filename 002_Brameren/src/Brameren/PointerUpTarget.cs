using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    /// <summary>
    /// Receives the pointer-up events that a chain of PointerUpProxy components forwards to its
    /// root.
    /// </summary>
    public abstract class PointerUpTarget : MonoBehaviour
    {
        public abstract void OnPointerUp(PointerUpProxy proxy, PointerEventData data);
    }
}
