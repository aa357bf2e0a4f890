/*
 * Shows the stats panel for whichever class the character cards model is currently previewing.
 * While enabled it listens for changes to the previewing class and redraws on each one. It also
 * redraws once on enable, so the panel is current without waiting for a change. Every redraw reads
 * the class and its current rarity, then fills the localized name, rarity, type and weapon labels,
 * the plain numeric stat labels and a rarity-coloured banner.
 */
using UnityEngine;
using UnityEngine.UI;
using StringExt;

public class PreviewingClassStatsView : MonoBehaviour
{
    [Header("Texts")]
    [SerializeField]
    private Text currentClassNameText;
    [SerializeField]
    private Text currentClassRarityText;
    [SerializeField]
    private Text currentClassTypeText;
    [SerializeField]
    private Text currentClassWeaponText;

    [Header("Stats")]
    [SerializeField]
    private Text currentClassMoveText;
    [SerializeField]
    private Text currentClassAmmoText;
    [SerializeField]
    private Text currentClassTargetText;
    [SerializeField]
    private Text currentClassRangeText;

    [Header("Misc")]
    [SerializeField]
    private Image currentClassBannerImage;

    public void OnEnable()
    {
        MetaGame.CharacterCards.PreviewingClass.onValueChange += OnPreviewingClassChange;
        Refresh();
    }

    public void OnDisable()
    {
        // Unsubscribing is skipped when MetaGame no longer exists, so disabling never touches a
        // missing model.
        if (MetaGame.Exists)
        {
            MetaGame.CharacterCards.PreviewingClass.onValueChange -= OnPreviewingClassChange;
        }
    }

    private void OnPreviewingClassChange(CharacterCardsFNModel source,
        PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
    {
        Refresh();
    }

    public void SetDataAndRefresh(PlayerClassIdentifier classIdentifier)
    {
        Refresh();
    }

    public void Refresh()
    {
        var classId = MetaGame.CharacterCards.PreviewingClass.value;
        // The rarity is looked up once and reused below, so the rarity label, the stat numbers and
        // the banner colour all reflect the same class and rarity.
        CardRarityIdentifier rarity = MetaGame.CharacterCards.GetCurrentRarity(classId);
        GUIUtil.SetTextLocalization(currentClassNameText, DataManager.PlayerClassModel.GetClassName(classId));
        GUIUtil.SetTextLocalization(currentClassRarityText, DataManager.CardRarityModel.GetRarityName(rarity));
        GUIUtil.SetTextLocalization(currentClassTypeText, DataManager.PlayerClassModel.GetClassTypeName(classId));

        string weaponText = DataManager.PlayerClassModel.GetWeaponName(classId);
        GUIUtil.SetTextLocalization(currentClassWeaponText, weaponText);

        var playerStats = DataManager.PlayerClassModel.GetVisualPlayerStats(classId, rarity);
        GUIUtil.SetText(currentClassMoveText, playerStats.movementPoints.ToString());
        GUIUtil.SetText(currentClassAmmoText, playerStats.ammo.ToString());
        GUIUtil.SetText(currentClassTargetText, playerStats.target.ToString());
        GUIUtil.SetText(currentClassRangeText, playerStats.maxRange.ToString());

        //set banner
        Color color = MetaGame.CharacterCards.GetCurrentRarityColor(classId);
        currentClassBannerImage.color = color;
    }
}
