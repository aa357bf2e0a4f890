/*
 * Tooltip variant that fills a guaranteed-rewards view for one strongbox reward set.
 */
using UnityEngine;

public class StrongboxGuarenteedTooltip : NormalTooltip
{
    [SerializeField]
    private GuarenteedStrongboxRewardsView guarenteedView;

    public void UpdateGuarenteedUI(StrongboxRewardsIdentifier rewardIdentifier)
    {
        this.guarenteedView.Set(rewardIdentifier);
    }
}
