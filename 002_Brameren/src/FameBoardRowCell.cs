/*
 * Draws one row of a fame-board table inside an EnhancedScroller list and lets the player claim
 * that row's checkpoint reward. SetData stores the owning table handler and a FameBoardCellData
 * snapshot, then Refresh maps the snapshot's flags onto backgrounds, text colours, state
 * containers and the reward image; the scroller's RefreshCellView reruns the same Refresh.
 * OnPressClaim hands the claim to the owner, and when the owner invokes its callback,
 * ShowStrongboxReward builds and displays the chest contents. FameBoardCellData is the
 * record-plus-flags bundle each row is given.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class FameBoardRowCell : EnhancedScrollerCellView
{
    [SerializeField] GameObject evenBackground = null;
    [SerializeField] GameObject oddBackground = null;
    [SerializeField] GameObject outlineOverlay = null;

    [SerializeField] GameObject upcomingContainer = null;
    [SerializeField] GameObject availableContainer = null;
    [SerializeField] GameObject claimedContainer = null;

    [SerializeField] Text tierText = null;
    [SerializeField] Text fameAmountText = null;
    [SerializeField] Text spursAmountText = null;

    [SerializeField] RawImage rewardImage = null;

    [SerializeField] Color normalTextColor = Color.white;
    [SerializeField] Color achievedTextColor = Color.white;

    FameBoardTableViewHandler owner = null;
    FameBoardCellData data = null;
    
    /// <summary>
    /// Must run before Refresh, RefreshCellView or OnPressClaim, since all of them read data and
    /// owner without null checks.
    /// </summary>
    public void SetData(FameBoardTableViewHandler owner, FameBoardCellData data)
    {
        this.owner = owner;
        this.data = data;

        Refresh();
    }

    public void Refresh()
    {
        // Picks the background by tier parity as the code stands: tier 3 gives isEven true and
        // shows evenBackground, tier 4 gives false and shows oddBackground.
        bool isEven = data.record.tier % 2 == 1;
        GUIUtil.SetActive(evenBackground, isEven);
        GUIUtil.SetActive(oddBackground, !isEven);

        GUIUtil.SetActive(outlineOverlay, data.isCurrent);

        // Only the final row's fame amount gets the "+" suffix; the spurs amount is always shown
        // without one.
        string suffix = string.Empty;
        if(data.isFinalRow)
        {
            suffix += "+";
        }

        GUIUtil.SetText(tierText, data.record.tier.ToString());
        GUIUtil.SetTextNumber(fameAmountText, (long)data.record.famePoints, suffix);
        GUIUtil.SetTextNumber(spursAmountText, (long)data.record.spurs);

        // Rows that are available but not current use achievedTextColor; the current row and rows
        // not yet available keep normalTextColor.
        bool isAchievedColor = data.isAvailable && !data.isCurrent;
        GUIUtil.SetTextColor(tierText, isAchievedColor ? achievedTextColor : normalTextColor);
        GUIUtil.SetTextColor(fameAmountText, isAchievedColor ? achievedTextColor : normalTextColor);
        GUIUtil.SetTextColor(spursAmountText, isAchievedColor ? achievedTextColor : normalTextColor);

        // Exactly one of the three state containers ends up active: isClaimed takes precedence,
        // otherwise isAvailable chooses between available and upcoming.
        GUIUtil.SetActive(upcomingContainer, !data.isAvailable && !data.isClaimed);
        GUIUtil.SetActive(availableContainer, data.isAvailable && !data.isClaimed);
        GUIUtil.SetActive(claimedContainer, data.isClaimed);

        // The reward image may be left unassigned; when it is assigned, rows without a checkpoint
        // reward hide it.
        if(rewardImage != null)
        {
            if(data.record.HasCheckpointReward())
            {
                // Stays null for non-strongbox rewards or a strongbox value that fails to parse,
                // so the image is then shown with no texture.
                Texture2D tex = null;

                if(data.record.checkpointBonusType == RewardCategory.Strongbox)
                {
                    StrongboxIdentifier chestIdentifier = StrongboxIdentifier.None;
                    if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.record.checkpointBonusValue, out chestIdentifier))
                    {
                        tex = DataManager.StrongboxModel.GetStrongboxTexture(chestIdentifier);
                    }
                }

                // Claimed rewards are dimmed to a quarter alpha instead of being hidden.
                rewardImage.color = data.isClaimed ? new Color(1f, 1f, 1f, 0.25f) : Color.white;

                rewardImage.texture = tex;
                GUIUtil.SetActive(rewardImage, true);
            }
            else
            {
                GUIUtil.SetActive(rewardImage, false);
            }
        }
    }

    public override void RefreshCellView()
    {
        Refresh();
    }
    
    //called by button
    public void OnPressClaim()
    {
        // Parsed before the request so the callback knows which chest to show; stays None for
        // other reward kinds, and then no reward is shown and no analytics sent.
        StrongboxIdentifier chestIdentifier = StrongboxIdentifier.None;
        if(data.record.checkpointBonusType == RewardCategory.Strongbox)
        {
            IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.record.checkpointBonusValue, out chestIdentifier);
        }
        
        // The owner performs the claim; the lambda captures chestIdentifier from above and runs
        // only when the owner invokes it, and analytics depend solely on ShowStrongboxReward
        // returning a reward.
        owner.OnCellPressClaimCheckpointReward(data.record.identifier, (isSuccess, extraData) =>
        {
            CompleteRewardData rewards = null;
            if(chestIdentifier != StrongboxIdentifier.None)
            {
                rewards = ShowStrongboxReward(chestIdentifier, extraData);
            }
            
            if(rewards != null)
            {
                AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(rewards);
                MetaAnalytics.SendPurchaseEvent(true, "fameboardstrongbox", null, product);
            }
        });
    }
    
    /// <summary>
    /// extraData must be null or a string, because the cast throws on any other type; the string
    /// becomes the strongbox item id. The reward is built with the active wanted multiplier and,
    /// when one is built, queued and shown at once through RewardManager before being returned to
    /// the caller.
    /// </summary>
    public CompleteRewardData ShowStrongboxReward(StrongboxIdentifier strongboxId, object extraData)
    {
        string strongboxItemId = null;
        if(extraData != null)
        {
            strongboxItemId = (string)extraData;
        }

        CompleteRewardData reward = CompleteRewardData.CreateRewardFromStrongbox(strongboxId, MetaGame.Wanted.GetActiveWantedMultiplier(), strongboxItemId);

        if(reward != null)
        {
            RewardManager.Instance.PrepareReward(reward);
            RewardManager.Instance.ShowPreparedRewards();
        }

        return reward;
    }
}

/// <summary>
/// Bundles a FameBoardRecord with the four flags Refresh reads; the fields stay public and
/// writable, and any change shows only after the next Refresh.
/// </summary>
public class FameBoardCellData
{
    public FameBoardRecord record = null;

    public bool isCurrent = false;
    public bool isAvailable = false;
    public bool isClaimed = false;
    public bool isFinalRow = false;

    public FameBoardCellData(FameBoardRecord record, bool isCurrent, bool isAvailable, bool isClaimed, bool isFinalRow)
    {
        this.record = record;
        this.isCurrent = isCurrent;
        this.isAvailable = isAvailable;
        this.isClaimed = isClaimed;
        this.isFinalRow = isFinalRow;
    }
}
