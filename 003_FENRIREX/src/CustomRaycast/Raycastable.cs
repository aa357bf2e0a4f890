using UnityEngine;
using UnityEngine.UI;

namespace FENRIREX.CustomRaycast
{
    /// <summary>
    /// An area of a canvas that takes pointer presses without drawing anything. While enabled it
    /// stands in the RaycastableRegistry, where TSGraphicRaycaster finds it beside the canvas's
    /// graphics.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("FENRIREX/Raycastable")]
    public class Raycastable : MonoBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// The nearest active and enabled canvas from this object up its parents, or null.
        /// </summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled)
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Its place in the canvas's drawing order: the number of graphics drawn before it in the
        /// hierarchy, so graphics drawn after it lie on top. -1 when it is off or under no canvas.
        /// </summary>
        public int depth
        {
            get
            {
                Canvas c = canvas;
                if (c == null || !isActiveAndEnabled)
                    return -1;
                int graphicsBefore = 0;
                return CountGraphicsBefore(c.transform, ref graphicsBefore) ? graphicsBefore : -1;
            }
        }

        private bool CountGraphicsBefore(Transform node, ref int graphicsBefore)
        {
            if (!node.gameObject.activeInHierarchy)
                return false;
            if (node == transform)
                return true;
            Graphic graphic = node.GetComponent<Graphic>();
            if (graphic != null && graphic.isActiveAndEnabled)
                graphicsBefore++;
            for (int i = 0; i < node.childCount; i++)
            {
                if (CountGraphicsBefore(node.GetChild(i), ref graphicsBefore))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called for a point already inside the rect: true unless this is off or an enabled
        /// CanvasGroup above it lets presses through.
        /// </summary>
        public virtual bool Raycast(Vector2 screenPoint, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                    return false;
            }
            return true;
        }

        protected virtual void OnEnable()
        {
            RaycastableRegistry.Register(this);
        }

        protected virtual void OnDisable()
        {
            RaycastableRegistry.Unregister(this);
        }
    }
}
