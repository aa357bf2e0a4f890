/*
 * Shows an opponent's active skill: its localized name, and its icon unless the skill is locked,
 * in which case a lock object is shown instead. InstantiateUI records the label's starting text so
 * ClearUI can restore it when the skill is removed. OnPressedIcon shows the skill's tooltip
 * anchored on the icon.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class OpponentActiveSkillView : EventDrivenUI<ActiveSkill>
{
    [SerializeField]
    private Text abilityNameText;

    [SerializeField]
    private RawImage abilityImage;

    [SerializeField]
    private GameObject lockedObject;
    
    private RectTransform abilityImageTransform;

    private string defaultAbilityText;

    private bool locked;

    protected override void InstantiateUI(ActiveSkill value)
    {
        abilityImageTransform = abilityImage.transform as RectTransform;
        
        defaultAbilityText = abilityNameText.text;

        abilityImage.gameObject.SetActive(false);
    }

    protected override void ClearUI(ActiveSkill oldValue)
    {
        abilityNameText.text = defaultAbilityText;

        abilityImage.gameObject.SetActive(false);
    }

    protected override void CreateUI(ActiveSkill newValue)
    {
        // The inverse of unlocked decides which one of the icon and the lock marker is visible.
        locked = !newValue.unlocked;

        //Set skill image
        string skillIconImageLocation = newValue.GetIconImageLocation();

        Texture skillIconTexture = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, skillIconImageLocation);
            
        abilityImage.texture = skillIconTexture;
        abilityImage.gameObject.SetActive(!locked);
        lockedObject.gameObject.SetActive(locked);

        string skillNameLocalizationKey = newValue.GetSkillName();
        GUIUtil.SetTextLocalization(abilityNameText, skillNameLocalizationKey);
    }

    public void OnPressedIcon()
    {
        // No tooltip is shown while no skill is bound.
        if(data.value == null)
        {
            return;
        }

        UITooltip.Show(abilityImageTransform, string.Empty, data.value.GetToolTipDescription(), TooltipLocation.Automatic);
    }
}
