/*
 * Shows the player's passive skill icon and swaps it for a locked object when the skill is not
 * unlocked. It can also play an effect group when the ability is used.
 */
using FENRIREX;

using UnityEngine;
using UnityEngine.UI;

public class PlayerClassPassiveSkillView : EventDrivenUI<PassiveSkillAddition>
{
    [SerializeField]
    private TSEffectsGroup abilityUsedEffect;

    [SerializeField]
    private RawImage abilityImage;

    [SerializeField]
    private GameObject lockedObject;

    private bool locked = false;

    protected override void InstantiateUI(PassiveSkillAddition value)
    {
        abilityImage.gameObject.SetActive(false);
        lockedObject.gameObject.SetActive(true);
    }

    protected override void ClearUI(PassiveSkillAddition oldValue)
    {
        abilityImage.gameObject.SetActive(false);
        lockedObject.gameObject.SetActive(true);
    }

    protected override void CreateUI(PassiveSkillAddition newValue)
    {
        locked = !newValue.unlocked;

        string path = newValue.GetIconImageLocation();
        Texture t = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, path);
        abilityImage.texture = t;

        // Because locked is the inverse of unlocked, exactly one of the icon and the locked object
        // stays active.
        abilityImage.gameObject.SetActive(!locked);
        lockedObject.gameObject.SetActive(locked);
    }

    public void TriggerAbilityUsed()
    {
        // The effect field may be left unassigned in the inspector, and then triggering does
        // nothing.
        if (abilityUsedEffect == null)
        {
            return;
        }

        abilityUsedEffect.Play(true);
    }
}
