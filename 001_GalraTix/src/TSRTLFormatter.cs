/*
 * Right-aligns a UI Text for right-to-left languages when changeAlignmentForArabic is set, and
 * restores the earlier anchor otherwise. Start waits until a TSLocalization instance exists and
 * has a current language, then subscribes to updates and checks once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TSRTLFormatter : MonoBehaviour {
    bool? prev = null;
    TextAnchor? prevAlign = null;

    private Text text;

    [SerializeField]
    private bool changeAlignmentForArabic = false;


    IEnumerator Start()
    {
        text = GetComponent<Text>();
        
        while(!TSLocalization.Exists)
        {
            yield return null;
        }

        while(TSLocalization.Instance.CurrentLanguage == null)
        {
            yield return null;
        }

        TSLocalization.OnLocalizationUpdated += OnLocalizationUpdated;

        CheckAlignment();
    }

    void OnDestroy()
    {
        TSLocalization.OnLocalizationUpdated -= OnLocalizationUpdated;
    }

    public void SetAlignmentForArabic(bool state){
        changeAlignmentForArabic = state;
    }

    void OnLocalizationUpdated()
    {
        CheckAlignment();
    }

    /// <summary>
    /// isRTL overrides the active language's flag when passed.
    /// </summary>
    public void CheckAlignment(bool? isRTL = null)
    {
        if (!changeAlignmentForArabic || text == null) return;

        if(isRTL == null)
            isRTL = TSLocalization.Instance.CurrentLanguage.isRightToLeft;

        // prev holds the last direction recorded; a repeat of it skips all work.
        if (!prev.HasValue || prev.Value != isRTL.GetValueOrDefault() || isRTL == null) {
            // Left and center anchors move to right on the same row, and the original is kept in
            // prevAlign. Example: MiddleCenter becomes MiddleRight, and a later left-to-right
            // language restores MiddleCenter. After such a move the method returns before prev is
            // recorded.
            if (isRTL.Value) {
                if (text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.LowerCenter) {
                    prevAlign = text.alignment;
                    text.alignment = TextAnchor.LowerRight;
                    return;
                } else if (text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.MiddleCenter) {
                    prevAlign = text.alignment;
                    text.alignment = TextAnchor.MiddleRight;
                    return;
                } else if (text.alignment == TextAnchor.UpperLeft || text.alignment == TextAnchor.UpperCenter) {
                    prevAlign = text.alignment;
                    text.alignment = TextAnchor.UpperRight;
                    return;
                }
            } else if (prevAlign.HasValue) {
                text.alignment = prevAlign.Value;
            }

            prev = isRTL;
        }
    }
}
