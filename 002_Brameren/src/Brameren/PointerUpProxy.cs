/*
 * Forwards a pointer-up event up the parent chain; the topmost proxy, having no parent, passes
 * itself and the event data to its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    public class PointerUpProxy : MonoBehaviour, IPointerUpHandler
    {
        public PointerUpProxy parent;
        public PointerUpTarget target;

        public void OnPointerUp(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerUp(data);
            }
            else
            {
                target.OnPointerUp(this, data);
            }
        }
    }
}
