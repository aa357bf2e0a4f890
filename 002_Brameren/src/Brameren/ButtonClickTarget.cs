using UnityEngine;

namespace Brameren
{
    /// <summary>
    /// Receives the clicks that a chain of ButtonClickProxy components forwards to its root.
    /// </summary>
    public abstract class ButtonClickTarget : MonoBehaviour
    {
        public abstract void OnButtonClick(ButtonClickProxy proxy);
    }
}
