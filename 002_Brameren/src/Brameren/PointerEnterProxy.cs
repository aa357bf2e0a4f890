/*
 * Forwards a pointer-enter event up the parent chain; the topmost proxy, having no parent, passes
 * itself and the event data to its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    public class PointerEnterProxy : MonoBehaviour, IPointerEnterHandler
    {
        public PointerEnterProxy parent;
        public PointerEnterTarget target;

        public void OnPointerEnter(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerEnter(data);
            }
            else
            {
                target.OnPointerEnter(this, data);
            }
        }
    }
}
