using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    /// <summary>
    /// Receives the pointer-enter events that a chain of PointerEnterProxy components forwards to
    /// its root.
    /// </summary>
    public abstract class PointerEnterTarget : MonoBehaviour
    {
        public abstract void OnPointerEnter(PointerEnterProxy proxy, PointerEventData data);
    }
}
