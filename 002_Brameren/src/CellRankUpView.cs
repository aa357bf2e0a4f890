/*
 * Base for rank-up reward sections. ResetRankUp hides the section and clears the subclass's
 * content, and InsertReward adds content and shows the section, so a section is visible only once
 * it holds a reward.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CellRankUpView : MonoBehaviour
{
    public void ResetRankUp()
    {
        // Outside play mode the reset does nothing.
        if (!Application.isPlaying)
        {
            return;
        }

        this.gameObject.SetActive(false);
        this.ResetRankUpSub();
    }

    public void InsertReward(string identifier, string value)
    {
        this.InsertRewardSub(identifier, value);

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

    protected virtual void ResetRankUpSub()
    {

    }

    protected virtual void InsertRewardSub(string identifier, string value)
    {

    }
}
