/*
 * Forwards a pointer-exit event up the parent chain; the topmost proxy, having no parent, passes
 * itself and the event data to its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    public class PointerExitProxy : MonoBehaviour, IPointerExitHandler
    {
        public PointerExitProxy parent;
        public PointerExitTarget target;

        public void OnPointerExit(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerExit(data);
            }
            else
            {
                target.OnPointerExit(this, data);
            }
        }
    }
}
