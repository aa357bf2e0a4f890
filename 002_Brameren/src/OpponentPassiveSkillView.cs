/*
 * Shows an opponent's passive skill as a name and an icon, and puts a locked placeholder in place
 * of the icon when the skill is not unlocked. Pressing the icon opens a tooltip for the skill.
 * Setup saves the label's starting text so that clearing can put it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentPassiveSkillView : EventDrivenUI<PassiveSkillAddition>
{
    [SerializeField]
    private Text abilityNameText;

    [SerializeField]
    private RawImage abilityImage;

    [SerializeField]
    private GameObject lockedContainer;

    private string defaultAbilityText;

    private RectTransform abilityImageTransform;

    private bool locked = false;

    protected override void InstantiateUI(PassiveSkillAddition value)
    {
        abilityImageTransform = abilityImage.transform as RectTransform;
        // ClearUI writes this saved text back, so it must be read before any skill name replaces
        // the label.
        defaultAbilityText = abilityNameText.text;

        abilityImage.gameObject.SetActive(false);
        lockedContainer.gameObject.SetActive(true);
    }

    protected override void ClearUI(PassiveSkillAddition oldValue)
    {
        abilityNameText.text = defaultAbilityText;
        abilityImage.gameObject.SetActive(false);
        lockedContainer.gameObject.SetActive(true);
    }

    protected override void CreateUI(PassiveSkillAddition newValue)
    {
        string iconPath = newValue.GetIconImageLocation();
        locked = !newValue.unlocked;

        Texture t = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, iconPath);
        abilityImage.texture = t;

        string abilityName = newValue.GetSkillName();
        GUIUtil.SetTextLocalization(abilityNameText, abilityName);

        // A locked skill still gets its texture and name set, but only the placeholder is shown;
        // with unlocked false the image is hidden and the container is shown.
        abilityImage.gameObject.SetActive(!locked);
        lockedContainer.gameObject.SetActive(locked);
    }

    public void OnPressedIcon()
    {
        // With no skill bound there is nothing to describe, so no tooltip opens.
        if (data.value == null)
        {
            return;
        }

        // The tooltip is anchored to the icon transform saved during setup, with an empty title
        // and the skill's description as its body.
        UITooltip.Show(abilityImageTransform, string.Empty, data.value.GetToolTipDescription(), TooltipLocation.Automatic);
    }
}
