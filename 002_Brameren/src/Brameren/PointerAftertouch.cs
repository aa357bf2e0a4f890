/*
 * Reports press-and-hold on a UI element. A child forwards pointer down and up to its parent; the
 * root begins aftertouch on its target either at once or after 0.2 seconds held, and ends it on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brameren
{
    public class PointerAftertouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public PointerAftertouch parent;
        public PointerAftertouchTarget target;

        public bool instantaneous = true;

        private float _timer;
        private bool _hot;
        private bool _active;

        protected void Update()
        {
            if (_hot && !_active)
            {
                _timer += Time.deltaTime;
                // In non-instantaneous mode, Update adds up time while pressed and begins
                // aftertouch once that reaches 0.2 seconds.
                if (_timer >= 0.2f)
                {
                    _active = true;
                    target.OnPointerAftertouchBegin(this);
                }
            }
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerDown(data);
            }
            else
            {
                _timer = 0f;
                _hot = true;
                if (instantaneous)
                {
                    _active = true;
                    target.OnPointerAftertouchBegin(this);
                }
            }
        }

        public void OnPointerUp(PointerEventData data)
        {
            if (parent != null)
            {
                parent.OnPointerUp(data);
            }
            else
            {
                // A release before aftertouch began counts as a click; in instantaneous mode
                // aftertouch begins on press, so isClick is always false.
                var isClick = !_active;
                _hot = false;
                _active = false;
                target.OnPointerAftertouchEnd(this, data, isClick);
            }
        }
    }
}
