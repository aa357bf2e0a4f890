/*
 * Wraps a score table cell with its uid and owner. It checks whether the cell shows the local
 * player and slides the cell vertically in a coroutine that the owner can end early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CellInstance
{
    public ScoreViewCell cell;
    public long uid;
    private ScoreScreenTableView owner;

    public CellInstance( ScoreScreenTableView owner, ScoreViewCell cell, long uid)
    {
        this.cell = cell;
        this.uid = uid;
        this.owner = owner;
    }

    public bool GetIsLocalPlayer()
    {
        // Any missing link in cell, data or player gives false.
        if (this.cell != null && this.cell.data != null && this.cell.data.player != null)
        {
            return this.cell.data.player.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID;
        }
        return false;
    }

    /// <summary>
    /// Uses unscaled time, so the motion runs even at a zero time scale. For example, with
    /// fadeDuration 0.5, at 0.25 s progress is 0.5, and the curve maps that before the lerp from
    /// the start y to toHeight.
    /// </summary>
    public IEnumerator AnimateToPosition(AnimationCurve curve, float toHeight, float fadeDuration)
    {
        float startTime = Time.unscaledTime;
        float endTime = startTime + fadeDuration;

        RectTransform rt = (this.cell.transform as RectTransform);

        Vector3 originalPosition = rt.anchoredPosition;

        // With fadeDuration 0 the loop never runs, so there is no division by zero. The loop also
        // stops when the owner reports DidClickEnd.
        while(!owner.DidClickEnd && Time.unscaledTime < endTime)
        {
            float progress = (Time.unscaledTime - startTime)/fadeDuration;
            float relativeProgress = curve.Evaluate(progress);
            
            float curHeight = Mathf.Lerp(originalPosition.y, toHeight, relativeProgress);

            rt.anchoredPosition = new Vector3(originalPosition.x, curHeight , originalPosition.z);


            yield return null;
        }

        // Always snaps to the exact target height, whether the loop finished or was cut short.
        rt.anchoredPosition = new Vector3(originalPosition.x, toHeight, originalPosition.z);
    }
}
