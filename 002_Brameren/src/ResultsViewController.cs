/*
 * Shows the end-of-match score screen and reports the match payout to analytics. SetResultsData
 * must be called before the view is enabled. It subscribes to the data's misc-reward event and
 * reports at once if misc rows already exist. The first enable shows the score screen, and a later
 * enable pops the navigation controller. ResultViewData holds rows and totals per currency, and
 * ResultViewDataRow is one labelled value.
 */
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public class ResultsViewController : TSViewController
{
    public enum ResultShowState
    {
        None,
        RoundEnd,
        MatchEnd,
        PayoutGold,
        PayoutXP,
        PayoutFame,
    }

    private ResultShowState showingState = ResultShowState.None;
    private ResultViewData resultViewData;
    private List<ResultViewDataRow> cachedMiscRows;

    [Header("Score View")]
    [SerializeField] public ScoreScreenView scoreScreenView;

    [SerializeField] public ResultsMatchEndView resultsMatchEndView;

    public void SetResultsData(ResultViewData resultViewData)
    {
        this.resultViewData = resultViewData;

        // Subscribed before the immediate check, so rewards added later also trigger a report.
        this.resultViewData.OnMiscRewardsAdded += OnMiscRewardsAdded;

        if (this.resultViewData.miscRows.Count > 0)
        {
            this.OnMiscRewardsAdded();
        }
    }

    private void OnMiscRewardsAdded()
    {
        // Each call rebuilds the analytics product from the totals and from every misc row
        // collected so far.
        this.cachedMiscRows = this.resultViewData.miscRows;

        // construct the product and send it to meta analytics
        AnalyticsProduct product = new AnalyticsProduct();

        // A total of zero or below is left out of the product.
        if (resultViewData.totalGold > 0)
        {
            product.AddVirtualCurrency(BPCurrencyType.Gold, resultViewData.totalGold);
        }

        if (resultViewData.totalXP > 0)
        {
            product.AddVirtualCurrency(BPCurrencyType.XP, resultViewData.totalXP);
        }

        if (resultViewData.totalFame > 0)
        {
            product.AddVirtualCurrency(BPCurrencyType.Fame, resultViewData.totalFame);
        }

        foreach (ResultViewDataRow misc_row in this.cachedMiscRows)
        {
            // A strongbox row becomes an item named by its description, with the value cast to int
            // as the count; 2.9 gives 2.
            if (misc_row.category == ResultsCategoryType.Strongbox)
            {
                product.AddItem(misc_row.description, "strongbox", (int) misc_row.value);
            }
            else if (misc_row.category == ResultsCategoryType.Misc)
            {
                // this isn't actually a misc reward, it's a special rewards object
                CompleteRewardData completeReward = CompleteRewardData.CreateRewardFromStrongbox(StrongboxIdentifier.Wooden, 1, misc_row.description);
                
                // convert it into a AnalyticsProduct
                AnalyticsProduct extraPart = MetaAnalytics.CreateProductFromRewards(completeReward);
                // The description holds reward JSON; it is wrapped as a Wooden strongbox with
                // multiplier 1 only so that its analytics contents can be read.
                product.AddProductContents(extraPart);
            }
        }

        // Reported under the "matchpayout" label.
        MetaAnalytics.SendPurchaseEvent(true, "matchpayout", null, product);
    }

    public override void OnViewEnabled()
    {
        this.StartShowingFlow();
    }

    void OnDisable()
    {
        if (scoreScreenView != null)
        {
            scoreScreenView.OnDisable();
        }
    }

    private void StartShowingFlow()
    {
        // Being enabled again after the score screen was shown means the flow is done, so the
        // navigation controller is popped.
        if (showingState == ResultShowState.MatchEnd)
        {
            // Match end is the "last" state
            NavigationController.PopNavigationController(true);
        }
        else
        {
            this.ShowMatchResults();
        }
    }

    void ShowMatchResults()
    {
        // analytics
        MetaAnalytics.SetUIScreen("scoreEndGame");

        // The state is set before the screen is shown, so that a later enable or press sees
        // MatchEnd.
        this.showingState = ResultShowState.MatchEnd;

        scoreScreenView.SetData(this, resultViewData);
        scoreScreenView.Show();
    }

    public void OnPressContinue()
    {
        if (showingState == ResultShowState.MatchEnd)
        {
            // Continue only skips the cell animation while it is still running; once the animation
            // is done, the press does nothing here.
            if (!scoreScreenView.IsDoneAnimatingCells)
            {
                scoreScreenView.EndPart();
            }
        }
    }

    public RectTransform GetIconRectTransformForPlayer(long uid)
    {
        return scoreScreenView.GetIconEmoteRectTransformForPlayer(uid);
    }

    public RectTransform GetMessageEmoteRectTransformForPlayer(long uid)
    {
        return scoreScreenView.GetMessageEmoteRectTransformForPlayer(uid);
    }
}

public class ResultViewData
{
    /// <summary>
    /// Rows grouped by currency; miscRows grows through AddMiscRewards.
    /// </summary>
    public List<ResultViewDataRow> 
        goldRows = new List<ResultViewDataRow>(),
        xpRows = new List<ResultViewDataRow>(),
        fameRows = new List<ResultViewDataRow>(),
        miscRows = new List<ResultViewDataRow>();

    /// <summary>
    /// The creator sets these totals, and the controller reports only the positive ones.
    /// </summary>
    public int
        totalGold = 0,
        totalXP = 0,
        totalFame = 0;

    public event System.Action OnMiscRewardsAdded;

    public void AddMiscRewards(List<ResultViewDataRow> miscRewards)
    {
        // Rows are appended before the event fires, so handlers see the new rows.
        this.miscRows.AddRange(miscRewards);

        if (this.OnMiscRewardsAdded != null)
        {
            this.OnMiscRewardsAdded();
        }
    }
}

public class ResultViewDataRow
{
    public ResultsCategoryType category;
    public string description;
    /// <summary>
    /// A float, so analytics item counts truncate it when they cast it to int.
    /// </summary>
    public float value;

    public ResultViewDataRow(ResultsCategoryType category, string description, float value)
    {
        this.category = category;
        this.description = description;
        this.value = value;
    }
}
