/*
 * Fills a ranked town-tier sign from the tier's record. It sets the translated name, the
 * established text, the ante and pot from the record's match-ante entry, the skull goal from its
 * match rules, and grayscale when the tier is locked. townSignInfo picks which extra pieces show:
 * win condition, ante or ropes. isSelecting picks the select or change button and, together with
 * the lock state, whether the buttons show at all.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class RankedTownSign : BaseTownSign
{
    [SerializeField] private Text establishedText = null;
    [SerializeField] private GameObject displayWinObject = null;
    [SerializeField] private GameObject displayAnteObject = null;
    [SerializeField] private GameObject anteTextObject = null;
    [SerializeField] private GameObject anteFreeTextObject = null;
    [SerializeField] private GameObject visualButtonsContainer = null;
    [SerializeField] private GameObject visualSelectButton = null;
    [SerializeField] private GameObject visualChangeButton = null;
    [SerializeField] private GameObject ropesContainer = null;
    [SerializeField] private Text anteValueText = null;
    [SerializeField] private Text potSizeValueText = null;
    [SerializeField] private Color enoughCurrencyColor = Color.white;
    [SerializeField] private Color notEnoughCurrencyColor = Color.white;

    public TownTiersIdentifier TownTiersIdentifier { get; private set; }

    public void SetValues(TownTiersIdentifier townTierIdentifier, TownSignInfo townSignInfo, bool isSelecting, bool isUnlocked)
    {
        this.TownTiersIdentifier = townTierIdentifier;

        TownTiersRecord townTierRecord = DataManager.TownTiersModel.GetRecord(townTierIdentifier);

        string townTierName = TSLocalization.GetTranslation(townTierRecord.name);
        SetTitle(townTierName);
        GUIUtil.SetText(establishedText, townTierRecord.establishedText);

        MatchAnteIdentifier matchAnteIdentifier = townTierRecord.matchAnte;
        int matchAnte = DataManager.MatchAnteModel.GetMatchAnte(matchAnteIdentifier);
        int potSize = DataManager.MatchAnteModel.GetPotSize(matchAnteIdentifier);
        GUIUtil.SetTextNumber(anteValueText, matchAnte);
        GUIUtil.SetTextNumber(potSizeValueText, potSize);

        // An ante of 0 shows the free label instead of the amount.
        GUIUtil.SetActive(anteTextObject, matchAnte != 0);
        GUIUtil.SetActive(anteFreeTextObject, matchAnte == 0);

        long currentGold = SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
        var anteColor = Color.white;
        // Only unlocked tiers can get the short-of-gold colour. For example, 50 gold against an
        // ante of 100 colours the ante when unlocked but not when locked.
        if (currentGold < matchAnte && isUnlocked)
        {
            anteColor = this.notEnoughCurrencyColor;
        }
        else
        {
            anteColor = this.enoughCurrencyColor;
        }
        GUIUtil.SetTextColor(anteValueText, anteColor);

        bool signIsSign = townSignInfo != TownSignInfo.WinCondition && townSignInfo != TownSignInfo.RankUp;
        bool signIsLocked = !isUnlocked;
        bool displayVisualButtons = false;
        // && binds tighter than ||. When not selecting, the buttons show unless the info is
        // WinCondition or RankUp. When selecting, they show only for unlocked tiers.
        displayVisualButtons = !isSelecting && signIsSign || isSelecting && !signIsLocked;
        GUIUtil.SetActive(visualButtonsContainer, displayVisualButtons);
        // Inside that container, exactly one of select and change is active, chosen by
        // isSelecting.
        GUIUtil.SetActive(visualSelectButton, isSelecting);
        GUIUtil.SetActive(visualChangeButton, !isSelecting);

        GUIUtil.SetActive(displayWinObject, townSignInfo == TownSignInfo.WinCondition);
        GUIUtil.SetActive(displayAnteObject, townSignInfo == TownSignInfo.Ante);

        bool showRopes = townSignInfo == TownSignInfo.Battle || townSignInfo == TownSignInfo.GameEvent || townSignInfo == TownSignInfo.WinCondition;
        GUIUtil.SetActive(ropesContainer, showRopes);

        SetGrayscale(!isUnlocked);

        MatchRulesIdentifier matchRules = townTierRecord.matchRules;
        int skulls = DataManager.MatchRulesModel.GetGoal(matchRules);
        SetSkullsToCount(skulls);
    }
}
