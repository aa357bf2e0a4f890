/*
 * Moves UI selection through UGUIUtil.SetSelectedGameObject. On enable it can select its own
 * GameObject, and on a pointer click or a submit it selects the configured onClick object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENRIREX
{
    [AddComponentMenu("FENRIREX/TS Key Navigation")]
    public class TSKeyNavigation : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [Tooltip("When this object is activated, it will be the newly selected object.")]
        [SerializeField]
        private bool startsSelected = false;
        [Tooltip("Which object will get selected on click.")]
        [SerializeField]
        private GameObject onClick = null;

        protected virtual void OnEnable()
        {
            if (startsSelected)
                UGUIUtil.SetSelectedGameObject(gameObject);
        }


        protected virtual void OnClick(BaseEventData eventData)
        {
            // The selection is skipped when this object or the target is inactive in the
            // hierarchy, so a click does not select a hidden object.
            if (gameObject.activeInHierarchy && onClick != null && onClick.activeInHierarchy)
                UGUIUtil.SetSelectedGameObject(onClick);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            OnClick(eventData);
        }
    }
}
