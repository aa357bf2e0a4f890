/*
 * Runs a town sign UI element. It sets the title, swaps every graphic in allGraphics to a
 * grayscale material, shows a number of skull objects and passes presses to a single callback.
 * Subclasses fill these from their own data and add graphics to allGraphics so that grayscale
 * covers them too. PlayTownTierSelectEffects runs a one-shot animation: it moves the sign under
 * RewardManager, plays the effect groups, refreshes the sign as a RankedTownSign, moves it onto
 * the scene object referenced as TTSELECT_AnimateToPosition and then destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class BaseTownSign : MonoBehaviour
{
    [Serializable]
    public class TownTierSelectEffects
    {
        public FENRIREX.TSEffectsGroup mainScale;
        public FENRIREX.TSEffectsGroup mainFadeOut;
        public FENRIREX.TSEffectsGroup backgroundFadeIn;
        public FENRIREX.TSEffectsGroup backgroundFadeOut;
        public FENRIREX.TSEffectsGroup unlockParticlePlay;
    }

    [SerializeField] private Text nameText = null;
    [SerializeField] private Material grayScaleUIMaterial = null;
    [SerializeField] protected GameObject[] skullInstances = null;
    [SerializeField] private CanvasGroup canvasGroup = null;
    [SerializeField] private TownTierSelectEffects townTierSelectEffects = null;

    /// <summary>
    /// SetGrayscale replaces the material of these graphics. EventTownSign adds and removes its
    /// class pictures here so they follow the same state.
    /// </summary>
    [SerializeField] protected List<Graphic> allGraphics = new List<Graphic>();

    private Action onPressTownSignCallback = null;
    /// <summary>
    /// Holds the last value passed to SetTitle, so a repeat call skips the text write. It starts
    /// null, so a first SetTitle(null) writes nothing.
    /// </summary>
    private string cachedTitleKey = null;

    public void SetTitle(string titleKey)
    {
        if (cachedTitleKey == titleKey)
        {
            return;
        }

        GUIUtil.SetText(this.nameText, titleKey);
        cachedTitleKey = titleKey;
    }

    public void SetGrayscale(bool enabled)
    {
        // Assigning null returns each Graphic to its default material.
        UpdateAllMaterials(enabled ? grayScaleUIMaterial : null);
    }

    private void UpdateAllMaterials(Material material)
    {
        for (int i = 0; i < allGraphics.Count; ++i)
        {
            if (allGraphics[i] != null)
            {
                allGraphics[i].material = material;
            }
        }
    }

    /// <summary>
    /// Turns on the first count skulls and turns off the rest. For example, count 3 with 5 skulls
    /// shows indexes 0 to 2 and hides 3 and 4. A count above the array length shows all skulls, and
    /// the second loop then runs zero times.
    /// </summary>
    public void SetSkullsToCount(int count)
    {
        for (int i = 0; i < count && i < skullInstances.Length; ++i)
        {
            this.skullInstances[i].gameObject.SetActive(true);
        }

        for (int i = count; i < skullInstances.Length; ++i)
        {
            this.skullInstances[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces any earlier callback instead of adding to it.
    /// </summary>
    public void MakeTownSignPressable(Action callback)
    {
        this.onPressTownSignCallback = callback;
        this.canvasGroup.interactable = true;
        this.canvasGroup.blocksRaycasts = true;
    }

    public void OnPressTownSign()
    {
        if (this.onPressTownSignCallback != null)
        {
            this.onPressTownSignCallback();
        }
    }

    public void PlayTownTierSelectEffects(bool playUnlock)
    {
        StartCoroutine(PlayTownTierSelectEffectsRoutine(playUnlock));
    }

    private IEnumerator PlayTownTierSelectEffectsRoutine(bool playUnlock)
    {
        // With the callback dropped, presses during the animation do nothing.
        onPressTownSignCallback = null;
        canvasGroup.blocksRaycasts = true;

        transform.name = "Town Sign Animation";
        // The sign moves under RewardManager and keeps its world position. As the first sibling,
        // it draws behind any sibling that comes later.
        transform.SetParent(SingleSceneSingleton<RewardManager>.Instance.transform, true);
        transform.SetAsFirstSibling();

        townTierSelectEffects.backgroundFadeIn.gameObject.SetActive(true);

        // The background is stretched over the whole parent with zero offsets. It is then made
        // first sibling after the sign was, so it renders behind the sign.
        RectTransform backgroundRectTransform = townTierSelectEffects.backgroundFadeIn.transform as RectTransform;
        backgroundRectTransform.SetParent(transform.parent, false);
        backgroundRectTransform.anchorMin = Vector2.zero;
        backgroundRectTransform.anchorMax = Vector2.one;
        backgroundRectTransform.sizeDelta = Vector2.zero;
        backgroundRectTransform.anchoredPosition = Vector2.zero;
        backgroundRectTransform.SetAsFirstSibling();
        
        if (playUnlock)
        {
            townTierSelectEffects.unlockParticlePlay.Play(true);
        }

        // The first ParticleSystem under the sign is moved out and keeps its world position, so
        // destroying the sign below does not destroy it as a child.
        transform.GetComponentInChildren<ParticleSystem>().transform.SetParent(this.transform.parent, true);

        yield return null;

        SetGrayscale(false);

        townTierSelectEffects.backgroundFadeIn.Play(true);
        townTierSelectEffects.mainScale.Play(true);

        // Refreshes the sign as unlocked and not selecting, with TownSignInfo.None. In
        // RankedTownSign.SetValues this clears grayscale, hides the win, ante and rope objects and
        // shows the change button.
        RankedTownSign thisSign = this as RankedTownSign;
        thisSign.SetValues(thisSign.TownTiersIdentifier, TownSignInfo.None, false, true);
        StartCoroutine(AnimateToRankedTownSignPosition());

        // Timeline in unscaled seconds: the move runs from 0 to 0.4 and the background fades out
        // at 0.2. At 0.4 the destroys are queued: the sign after 0.1 more, the background after
        // 0.5 and the unlock particles after 1.
        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
        
        townTierSelectEffects.backgroundFadeOut.Play(true);

        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

        Destroy(townTierSelectEffects.unlockParticlePlay.gameObject, 1f);
        Destroy(townTierSelectEffects.backgroundFadeIn.gameObject, 0.5f);
        Destroy(this.gameObject, 0.1f);
        
        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
    }

    private IEnumerator AnimateToRankedTownSignPosition()
    {
        const float totalDuration = 0.4f;

        var rankedTownSignTransform = GalraTix.SceneObjectReference.GetReference("TTSELECT_AnimateToPosition").transform;
        var fromCanvas = transform.GetComponentInParent<Canvas>();
        var fromCanvasRoot = fromCanvas.rootCanvas;

        var toCanvas = rankedTownSignTransform.GetComponentInParent<Canvas>();
        var toCanvasRoot = toCanvas.rootCanvas;

        // Both the start and the target are projected onto the sign's own rectangle plane, so the
        // lerp stays in one space even when the two signs sit under different root canvases.
        Vector3 startingPos = GetLockToWorldPosition(fromCanvasRoot, transform as RectTransform, toCanvasRoot, transform as RectTransform);
        Vector3 targetPos = GetLockToWorldPosition(fromCanvasRoot, transform as RectTransform, toCanvasRoot, rankedTownSignTransform as RectTransform);

        float duration = totalDuration;
        float startTime = Time.unscaledTime;
        float endTime = startTime + duration;

        while (Time.unscaledTime < endTime)
        {
            float progress = ((Time.unscaledTime) - startTime) / duration;
            Vector3 currentPos = Vector3.Lerp(startingPos, targetPos, progress);
            transform.position = currentPos;
            yield return null;
        }

        // The loop exits before progress reaches 1, so this line sets the exact target.
        transform.position = targetPos;
    }

    /// <summary>
    /// Takes the screen rectangle of lockedToTransform through its canvas camera and uses its
    /// centre; for example, x 100, y 200, width 50, height 40 gives (125, 220). It then finds where
    /// that point meets the plane of transform, seen through rootCanvas's camera.
    /// </summary>
    private static Vector3 GetLockToWorldPosition(Canvas rootCanvas, RectTransform transform, Canvas lockedToUICanvas, RectTransform lockedToTransform)
    {
        var screenRect = UIHelpers.GetScreenRect(lockedToTransform, lockedToUICanvas.worldCamera);
        var pos = new Vector2(screenRect.x + screenRect.width / 2f, screenRect.y + screenRect.height / 2f);

        Vector3 worldPoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform, pos, rootCanvas.worldCamera, out worldPoint);

        return worldPoint;
    }
}
