/*
 * Forwards a pointer-down event up the parent chain; the topmost proxy, having no parent, passes
 * itself and the event data to its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    public class PointerDownProxy : MonoBehaviour, IPointerDownHandler
    {
        public PointerDownProxy parent;
        public PointerDownTarget target;

        public void OnPointerDown(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerDown(data);
            }
            else
            {
                target.OnPointerDown(this, data);
            }
        }
    }
}
