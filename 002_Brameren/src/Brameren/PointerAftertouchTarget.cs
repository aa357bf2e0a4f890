using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    /// <summary>
    /// Receives press-and-hold from a PointerAftertouch root: Begin when the hold starts, End on
    /// release (isClick when the hold never began).
    /// </summary>
    public abstract class PointerAftertouchTarget : MonoBehaviour
    {
        public abstract void OnPointerAftertouchBegin(PointerAftertouch source);

        public abstract void OnPointerAftertouchEnd(PointerAftertouch source, PointerEventData data, bool isClick);
    }
}
