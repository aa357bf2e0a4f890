/*
 * Fills a popup's Text components and picks a button layout from TSPopupMessageData by overriding
 * TSPopupStandardViewBase hooks. The title and the message each go to every non-null Text in their
 * array. The number of button strings decides which single button group is shown. That group's
 * labels then get the strings by index, and its defaultSelected object gets the UI selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENRIREX
{
    public class TSPopupStandardView : TSPopupStandardViewBase
    {
        [SerializeField]
        private Text[] titleTXT = null;

        [SerializeField]
        private Text[] messageTXT = null;

        [Tooltip("The order of the button group needs start with group panel with 1 button. Second group with 2 buttons and etc.")]
        [SerializeField]
        ButtonsGroup[] buttonGroups = new ButtonsGroup[0];

        public override void UpdateTextMessage(string message)
        {
            SetGUITextGroup(message, messageTXT);
        }

        protected override void UpdateTextViewComponents(TSPopupMessageData data)
        {
            SetGUITextGroup(data.title, titleTXT);
            SetGUITextGroup(data.message, messageTXT);
        }

        protected override void UpdateButtonViewComponents(TSPopupMessageData data)
        {
            // Set the GUIs active depending on how many buttons the user specified.
            if(data.buttonTexts == null)
            {
                //Disable all the button groups
                for (int j = 0; j < buttonGroups.Length; j++)
                    buttonGroups[j].group.SetActive(false);
            }
            else
            {
                // The array index is one less than the number of buttons, so two texts show
                // buttonGroups[1] and hide all the others. An empty array gives -1, and a count
                // larger than the array matches no group, so in both cases every group is hidden
                // and active stays null.
                int activeButtonGroup = data.buttonTexts.Length - 1;

                ButtonsGroup active = null;
                for (int j = 0; j < buttonGroups.Length; j++)
                {
                    bool isActiveBGroup = j == activeButtonGroup;
                    buttonGroups[j].group.SetActive(isActiveBGroup);
                    if(isActiveBGroup)
                    {
                        active = buttonGroups[j];
                    }
                }

                if(active != null)
                {
                    // Label container i gets buttonTexts[i] on each of its non-null Text
                    // components.
                    for (int i = 0; i < active.buttonTextLabels.Length; i++)
                    {
                        var texts = active.buttonTextLabels[i].texts;
                        if(texts != null)
                        {
                            for (int j = 0; j < texts.Length; j++)
                            {
                                var text = texts[j];
                                if(text != null)
                                    text.text = data.buttonTexts[i];
                            }
                        }
                    }

                    // The default button of the shown group gets the selection, so key or pad
                    // navigation starts there.
                    if(active.defaultSelected != null)
                        UGUIUtil.SetSelectedGameObject(active.defaultSelected);
                }
            }
        }

        /// <summary>
        /// A null array or a null entry is skipped, so a popup can leave out title or message
        /// Texts.
        /// </summary>
        private void SetGUITextGroup(string text, Text[] guiTexts)
        {
            if (guiTexts == null)
                return;

            for (int i = 0; i < guiTexts.Length; i++)
            {
                if (guiTexts[i] != null)
                    guiTexts[i].text = text;
            }
        }

        [System.Serializable]
        public class ButtonsGroup
        {
            public GameObject group;
            public GameObject defaultSelected;
            public TextContainer[] buttonTextLabels;

            [System.Serializable]
            public class TextContainer
            {
                public Text[] texts;
            }
        }
    }
}
