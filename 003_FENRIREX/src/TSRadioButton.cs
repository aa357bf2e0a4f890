/*
 * Ties a Toggle to a TSRadioButtonGroup and reports each value change to that group. In the editor
 * outside play mode, OnEnable fills missing group references from the parents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FENRIREX
{
    [RequireComponent(typeof(Toggle))]
    public class TSRadioButton : MonoBehaviour
    {
        [ReadOnly]
        [SerializeField]
        public Toggle               toggle;
        [ReadOnly]
        [SerializeField]
        public TSRadioButtonGroup   buttonGroup;

        [HideInInspector]
        public UnityAction<bool>    onValueChanged;
        [HideInInspector]
        public bool                 editor_didInitialiseRadioButton = false;

        void OnEnable()
        {
            // Runs only in the editor while not playing, so at runtime both references must
            // already be serialized. toggle must be assigned, because its group is read here.
            if (Application.isEditor && !Application.isPlaying)
            {
                if (buttonGroup == null)
                    buttonGroup = GetComponentInParent<TSRadioButtonGroup>();

                if (toggle.group == null)
                    toggle.group = GetComponentInParent<ToggleGroup>();
            }
        }

        public void OnValueChanged(bool newValue)
        {
            if (buttonGroup != null)
            {
                // Both true and false are passed on, and the group decides what a change means.
                buttonGroup.OnRadioButtonValueChanged(this, newValue);
            }
            else FENRIREXDebug.LogWarning("TSRadioButton value changed but doesn't belong to a buttonGroup!");
        }
    }
}
