/*
 * Tracks which listed radio button is selected. A button reporting that it turned on moves the
 * selection, which sets that button's toggle on and raises OnOptionSelected with its index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FENRIREX
{
    /** Control Group for all TSRadioButtons, only one can be selected at a time **/
    public class TSRadioButtonGroup : MonoBehaviour
    {
        [SerializeField]
        public List<TSRadioButton>  radioButtons = new List<TSRadioButton>();

        /// <summary>
        /// -1 means nothing is selected yet.
        /// </summary>
        [SerializeField]
        private int selectedRadioButton = -1;
        public System.Action<int> OnOptionSelected = new System.Action<int>((a) => {});

        public void OnRadioButtonValueChanged(TSRadioButton radioButton, bool newValue)
        {
            int index = 0;
            // Linear search. If the button is not in radioButtons, index ends equal to Count.
            for (index = 0; index < radioButtons.Count; index++)
            {
                if (radioButtons[index] == radioButton)
                    break;
            }
            if (index == radioButtons.Count) /** Not found **/
                return;

            // A button turning off is ignored, because the selection moves only when some button
            // reports turning on.
            if (newValue == false)
                return;

            SetSelectedIndex(index);
        }

        public void SetSelectedIndex(int index)
        {
            // Reselecting the current index does nothing and raises no event.
            if (index == selectedRadioButton)
            {
                return;
            }

            if (index >= radioButtons.Count || index < 0)
            {
                FENRIREXDebug.LogError("TSRadioButtonGroup:SetSelectedIndex: IndexOutOfBounds, unable to set selected index!");
                return;
            }

            // The index is stored before isOn is set, so any call back into SetSelectedIndex for
            // the same index returns at the first check.
            selectedRadioButton = index;

            radioButtons[selectedRadioButton].toggle.isOn = true;

            OnOptionSelected(selectedRadioButton);
        }


    }
}
