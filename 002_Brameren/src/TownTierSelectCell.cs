/*
 * Shows one town tier in a scrolling tier list: its town sign, the unlock rank, the tier number, a
 * background chosen by row and the classes and gear the tier unlocks. The owning table handler
 * gives the cell its data and owner each time it is reused. The handler then requests a selection
 * animation by setting flags on that data, and the cell polls those flags in Update. Select and
 * info presses go back through the owner, which can block them during animations. Child class and
 * gear cells are pooled and only grow, and extras are hidden.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TownTierSelectCell : SelectableViewCell<TownTierCellData>
{
    [Header("Project")]
    [SerializeField] private RankedTownSign townSignPrefab = null;
    [SerializeField] private ClassGridViewCell classCellPrefab = null;
    [SerializeField] private SimpleGearView gearCellPrefab = null;
    [Header("Internal")]
    [SerializeField] private RectTransform townSignParent = null;
    [SerializeField] private RectTransform subCellParent = null;
    [SerializeField] private GameObject[] subCellContainers = null;
    [SerializeField] private Text unlocksAtRankText = null;
    [SerializeField] private Text townTierNumberText = null;

    [SerializeField] private GameObject topBackground = null;
    [SerializeField] private GameObject middleBackground = null;
    [SerializeField] private GameObject middleFlippedBackground = null;
    [SerializeField] private GameObject bottomBackground = null;

    private RankedTownSign townSignInstance = null;
    private TownTierSelectTableViewHandler owner;
    private List<ClassGridViewCell> classCellInstances = new List<ClassGridViewCell>();
    private List<SimpleGearView> gearCellInstances = new List<SimpleGearView>();

    public void SetOwner(TownTierSelectTableViewHandler owner)
    {
        this.owner = owner;
    }

    public override void RefreshCellView()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // The sign is created lazily and reused until OnPlayTownTierSelect drops the reference.
        if (townSignInstance == null)
        {
            townSignInstance = Instantiate(townSignPrefab, townSignParent);
        }
        int playerLvl = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
        int lvlForSignItem = DataManager.UserLevelModel.GetLevelToUnlockTownTierId(data.townTierIdentifier);
        // A tier counts as unlocked when the player level is at least the tier's required level.
        // While playForceUnlocked is set, the sign is still drawn as locked.
        bool unlocked = playerLvl >= lvlForSignItem;
        if (data.playForceUnlocked)
        {
            unlocked = false;
        }
        townSignInstance.SetValues(data.townTierIdentifier, TownSignInfo.Ante, true, unlocked);
        
        // The parent of the unlock-rank label is shown only while the tier is locked, but the
        // label text is always set to the required level.
        GUIUtil.SetActive(this.unlocksAtRankText.transform.parent.gameObject, !unlocked);
        GUIUtil.SetText(this.unlocksAtRankText, lvlForSignItem.ToString());

        // The tier number is the integer value of the sign's tier enum, after the upper-cased
        // "common_town" translation, e.g. "TOWN 3" for tier 3.
        string tierNumberText = string.Format(
            "{0} {1}",
            TSLocalization.GetTranslation("common_town").ToUpper(),
            (int)townSignInstance.TownTiersIdentifier);
        GUIUtil.SetTextLocalization(townTierNumberText, tierNumberText);

        SelectBackground();
        UpdateClasses(unlocked);
    }

    private void Update()
    {
        // Polls every frame for the flag that TriggerTownTierSelect sets on the shared data. It
        // clears the flag so the effects play once.
        if (data.playTownTierSelect)
        {
            OnPlayTownTierSelect();
            data.playTownTierSelect = false;
        }
    }

    public void OnPlayTownTierSelect()
    {
        data.playTownTierSelect = false;
        // The sign's effects are played and the reference is then dropped without destroying the
        // sign. The next UpdateView spawns a fresh sign under townSignParent.
        townSignInstance.PlayTownTierSelectEffects(data.playForceUnlocked);

        //get rid of old town sign instance, once it flys in and newly selected is present.
        //new instance of townsignprefab will be created in updateview if is selected town.
        this.townSignInstance = null;
    }

    private void SelectBackground()
    {
        // Row 0 gets the top piece, odd rows the middle piece and other even rows the flipped
        // middle piece, e.g. rows 0, 1, 2, 3 give top, middle, flipped, middle. The last cell
        // shows only the bottom piece, whatever its row.
        bool isTopCell = rowIndex == 0;
        bool isEvenCell = rowIndex % 2 == 0;

        GUIUtil.SetActive(topBackground, isTopCell && !data.isLastCell);
        GUIUtil.SetActive(middleBackground, (!isTopCell) && (!isEvenCell) && (!data.isLastCell));
        GUIUtil.SetActive(middleFlippedBackground, (!isTopCell) && isEvenCell && (!data.isLastCell));
        GUIUtil.SetActive(bottomBackground, data.isLastCell);
    }

    private void UpdateClasses(bool isUnlocked)
    {
        PlayerClassIdentifier[] classUnlocks = DataManager.TownTiersModel.GetClassUnlocks(data.townTierIdentifier);
        GearIdentifier[] gearUnlocks = DataManager.TownTiersModel.GetGearUnlocks(data.townTierIdentifier);

        // The sub-cell containers are hidden only when the tier unlocks neither classes nor gear.
        bool unlocksEmpty = classUnlocks.Length == 0 && gearUnlocks.Length == 0;
        for(int i = 0; i < this.subCellContainers.Length; i++)
        {
            this.subCellContainers[i].SetActive(!unlocksEmpty);
        }

        // The pools only grow. If an earlier tier used 3 class cells and this one needs 1, cell 0
        // is filled and cells 1 and 2 are hidden below.
        while(this.classCellInstances.Count < classUnlocks.Length)
        {
            var classCellInstance = Instantiate(classCellPrefab, subCellParent);
            classCellInstances.Add(classCellInstance);
        }

        while (this.gearCellInstances.Count < gearUnlocks.Length)
        {
            var gearCellInstance = Instantiate(gearCellPrefab, subCellParent);
            gearCellInstances.Add(gearCellInstance);
        }

        for(int i = 0; i < classCellInstances.Count; i++)
        {
            ClassGridViewCell cell = this.classCellInstances[i];
            if(i < classUnlocks.Length)
            {
                var identifier = classUnlocks[i];
                cell.gameObject.SetActive(true);

                PlayerCardsData playerCardData = MetaGame.CharacterCards.GetCardData(identifier);

                // A class with no card data is shown as unavailable and locked. The background
                // uses the class's current rarity colour.
                ClassGridViewData data = new ClassGridViewData(false)
                {
                    showLevelProgress = false,
                    showingOutsideClasses = true,

                    classIdentifier = identifier,
                    isAvailable = (playerCardData != null && playerCardData.isAvailable),
                    isUnlocked = (playerCardData != null && playerCardData.isUnlocked),
                    backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(identifier),
                };

                cell.data = data;
                cell.Refresh();
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < gearCellInstances.Count; i++)
        {
            SimpleGearView gear = this.gearCellInstances[i];
            if (i < gearUnlocks.Length)
            {
                var identifier = gearUnlocks[i];
                gear.gameObject.SetActive(true);
                // Gear shows the tier's unlock state, which is locked while playForceUnlocked is
                // set.
                gear.ApplyData(identifier, isUnlocked);
            }
            else
            {
                gear.gameObject.SetActive(false);
            }
        }
    }

    #region Calls From Button
    public void OnPressSelectTier()
    {
        // This repeats the level check without the playForceUnlocked override, so a press on a
        // tier the player's level has reached still reaches the owner.
        int currentLvl = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
        int unlockLvl = DataManager.UserLevelModel.GetLevelToUnlockTownTierId(data.townTierIdentifier);
        bool unlocked = currentLvl >= unlockLvl;

        if (!unlocked)
        {
            return;
        }

        // Presses are dropped silently when SetOwner has not been called.
        if (owner != null)
        {
            owner.OnCellPressedSelectTier(data.townTierIdentifier);
        }
    }

    public void OnPressTierInfo()
    {
        if (owner != null)
        {
            owner.OnCellPressedShowTierInfo(data.townTierIdentifier);
        }
    }
    #endregion

    /// <summary>
    /// Gives direct access to the global MenuViewEvents singleton.
    /// </summary>
    public MenuViewEvents MenuViewEvents
    {
        get
        {
            return Singleton<MenuViewEvents>.Instance;
        }
    }
}

/// <summary>
/// Per-row state shared between the handler and the cell shown for it. The two play flags are set
/// by the handler and cleared by the cell.
/// </summary>
[System.Serializable]
public class TownTierCellData
{
    public TownTiersIdentifier townTierIdentifier;
    public bool isLastCell;
    public bool playForceUnlocked = false;
    public bool playTownTierSelect = false;

    public TownTierCellData(TownTiersIdentifier townTierIdentifier, bool isLastCell)
    {
        this.townTierIdentifier = townTierIdentifier;
        this.isLastCell = isLastCell;
    }
}
