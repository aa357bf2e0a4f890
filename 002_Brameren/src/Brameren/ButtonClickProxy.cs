/*
 * Forwards a button click up the parent chain; the topmost proxy, having no parent, passes itself
 * to its target's OnButtonClick.
 */
using UnityEngine;

namespace Brameren
{
    public class ButtonClickProxy : MonoBehaviour
    {
        public ButtonClickProxy parent;
        public ButtonClickTarget target;

        public void OnButtonClick()
        {
            if (parent != null)
            {
                parent.OnButtonClick();
            }
            else
            {
                target.OnButtonClick(this);
            }
        }
    }
}
