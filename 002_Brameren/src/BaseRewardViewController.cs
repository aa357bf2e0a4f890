/*
 * Reward screens get their reward through SetRewardData before they appear, and each time one is
 * about to appear UpdateVisuals redraws it from that stored RewardData.
 */
using UnityEngine;
using UnityEngine.UI;

using FENRIREX;

public abstract class BaseRewardViewController : TSViewController
{
    protected CompleteRewardData RewardData { get; private set; }

    public virtual void Initialize()
    {

    }

    public void SetRewardData(CompleteRewardData reward)
    {
        RewardData = reward;
    }

    public override void ViewWillAppear(bool animated)
    {
        UpdateVisuals();
    }

    protected abstract void UpdateVisuals();
}
