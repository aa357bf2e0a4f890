/*
 * Keeps one tooltip panel beside a target RectTransform, which may sit on another canvas, and
 * picks the side it opens toward so it stays inside a padded canvas area. Show fills the text,
 * rebuilds the layout and records the target. While a target is set, Update repositions the panel
 * every frame: CalculateBestAnchor picks the anchor, the matching arrow is turned on, and the
 * panel is shifted so that arrow's tip sits on the target's center. Any left mouse press hides the
 * tooltip, and Hide clears the target so IsShowing turns false at once.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NormalTooltip : MonoBehaviour
{
    /// <summary>
    /// True from Show until Hide, whether or not the in or out effect is still playing.
    /// </summary>
    public bool IsShowing
    {
        get
        {
            return this.activeAnchoredTransform != null;
        }
    }

    private void Awake()
    {
        // The first child is the panel whose size CalculateBestAnchor measures.
        Transform child = base.transform.GetChild(0);
        this._tooltipRectTransform = (child as RectTransform);
        this.rootCanvas = base.transform.GetComponentInParent<Canvas>().rootCanvas;
    }

    private void Update()
    {
        if (this.activeAnchoredTransform != null)
        {
            // A left click anywhere, including on the tooltip or its source, closes it, and the
            // panel is not repositioned on that frame.
            if (Input.GetMouseButtonDown(0))
            {
                this.Hide();
            }
            else
            {
                this.UpdatePositioning();
            }
        }
    }

    /// <summary>
    /// The order matters: the panel is first placed on the target's center, then the anchor and
    /// arrow are set, and only then is the arrow offset measured. The arrow's first child is taken
    /// as its tip, and root minus tip is added to the root. For example, root (100, 50) and tip
    /// (120, 30) give offset (-20, 20), so the root moves to (80, 70), and a tip moving with it
    /// lands on (100, 50). Z is kept so depth does not change.
    /// </summary>
    private void UpdatePositioning()
    {
        this.UpdateTransformToLockedTransform(base.transform as RectTransform, this.activeAnchoredTransform);
        Vector2 anchor = NormalTooltip.CalculateBestAnchor(this.tooltipLocation, this.rootCanvas, this._tooltipRectTransform, this.activeAnchoredRootCanvas, this.activeAnchoredTransform);
        this.SetArrowsState(anchor);
        GameObject activeArrow = this.GetActiveArrow();
        Transform child = activeArrow.transform.GetChild(0);
        Vector3 offset = base.transform.position - child.position;
        Vector3 position = base.transform.position + offset;
        position.z = base.transform.position.z;
        base.transform.position = position;
    }

    /// <summary>
    /// Works through screen space because the target and the tooltip may use canvases with
    /// different cameras. The target's rect is read with its own camera, and its center is
    /// projected onto the tooltip's plane with the tooltip camera.
    /// </summary>
    private void UpdateTransformToLockedTransform(RectTransform transform, RectTransform lockedToTransform)
    {
        Rect screenRect = UIHelpers.GetScreenRect(lockedToTransform, this.activeAnchoredRootCanvas.worldCamera);
        Vector2 screenCenter = new Vector2(screenRect.x + screenRect.width * 0.5f, screenRect.y + screenRect.height * 0.5f);
        Vector3 position;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform, screenCenter, this.rootCanvas.worldCamera, out position);
        transform.position = position;
    }

    /// <summary>
    /// Maps x 0 to left, x 1 to right and any other x to center, and y 0 to the top arrows and y 1
    /// to the bottom ones. At most one arrow ends up active, and the anchor is stored for
    /// GetActiveArrow.
    /// </summary>
    private void SetArrowsState(Vector2 anchor)
    {
        bool isLeft = anchor.x == 0f;
        bool isRight = anchor.x == 1f;
        bool isTopArrow = anchor.y == 0f;
        bool isBottomArrow = anchor.y == 1f;
        GUIUtil.SetActive(this.arrowTopLeft, isLeft && isTopArrow);
        GUIUtil.SetActive(this.arrowTopCenter, !isLeft && !isRight && isTopArrow);
        GUIUtil.SetActive(this.arrowTopRight, isRight && isTopArrow);
        GUIUtil.SetActive(this.arrowBottomLeft, isLeft && isBottomArrow);
        GUIUtil.SetActive(this.arrowBottomCenter, !isLeft && !isRight && isBottomArrow);
        GUIUtil.SetActive(this.arrowBottomRight, isRight && isBottomArrow);
        this.curAnchor = anchor;
    }

    /// <summary>
    /// Uses the same mapping as SetArrowsState. CalculateBestAnchor only yields y of 0 or 1 and x
    /// of 0, 0.5 or 1, so one arrow always matches its results.
    /// </summary>
    private GameObject GetActiveArrow()
    {
        bool isLeft = this.curAnchor.x == 0f;
        bool isRight = this.curAnchor.x == 1f;
        bool isTopArrow = this.curAnchor.y == 0f;
        bool isBottomArrow = this.curAnchor.y == 1f;
        if (isLeft && isTopArrow)
        {
            return this.arrowTopLeft;
        }
        if (!isLeft && !isRight && isTopArrow)
        {
            return this.arrowTopCenter;
        }
        if (isRight && isTopArrow)
        {
            return this.arrowTopRight;
        }
        if (isLeft && isBottomArrow)
        {
            return this.arrowBottomLeft;
        }
        if (!isLeft && !isRight && isBottomArrow)
        {
            return this.arrowBottomCenter;
        }
        if (isRight && isBottomArrow)
        {
            return this.arrowBottomRight;
        }
        return null;
    }

    public void Show(RectTransform anchoredTo, string title, string message, TooltipLocation tooltipLocation = TooltipLocation.Automatic)
    {
        // Hiding first clears the old target and plays the out effect before the in effect starts
        // for the new one.
        if (this.activeAnchoredTransform != null)
        {
            this.Hide();
        }
        bool hasTitle = !string.IsNullOrEmpty(title);
        GUIUtil.SetActive(this.titleText, hasTitle);
        if (hasTitle)
        {
            GUIUtil.SetTextLocalization(this.titleText, title);
        }
        bool hasMessage = !string.IsNullOrEmpty(message);
        GUIUtil.SetActive(this.messageText, hasMessage);
        if (hasMessage)
        {
            GUIUtil.SetTextLocalization(this.messageText, message);
        }
        // Forces the layout now so sizeDelta reflects the new text before the next Update measures
        // it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(base.transform as RectTransform);
        this.tooltipLocation = tooltipLocation;
        this.activeAnchoredTransform = anchoredTo;
        // The target must sit under a Canvas; this root canvas's camera is used in every later
        // screen mapping.
        this.activeAnchoredRootCanvas = this.activeAnchoredTransform.GetComponentInParent<Canvas>().rootCanvas;
        this.inOutEffect.Play(true);
    }

    public void Hide()
    {
        this.activeAnchoredTransform = null;
        this.activeAnchoredRootCanvas = null;
        this.inOutEffect.Play(false);
    }

    public bool IsShowingSource(RectTransform anchoredTo)
    {
        return this.activeAnchoredTransform == anchoredTo;
    }

    private static Vector2 CalculateBestAnchor(TooltipLocation tooltipLocation, Canvas tooltipRootCanvas, RectTransform tooltipRectTransform, Canvas anchorTargetRootCanvas, RectTransform anchorTargetTransform)
    {
        // The default is centered horizontally with y = 1, which SetArrowsState shows with a
        // bottom arrow.
        Vector2 anchor = new Vector2(0.5f, 1f);
        Canvas rootCanvas = tooltipRectTransform.GetComponentInParent<Canvas>().rootCanvas;
        RectTransform rectTransform = rootCanvas.transform as RectTransform;
        Vector2 canvasSize = new Vector2(rectTransform.sizeDelta.x * rectTransform.localScale.x, rectTransform.sizeDelta.y * rectTransform.localScale.y);
        Rect screenRect = UIHelpers.GetScreenRect(anchorTargetTransform, anchorTargetRootCanvas.worldCamera);
        Vector2 anchorScreenCenter = new Vector2(screenRect.x + screenRect.width * 0.5f, screenRect.y + screenRect.height * 0.5f);
        Vector3 anchorWorldPosition;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(tooltipRectTransform, anchorScreenCenter, anchorTargetRootCanvas.worldCamera, out anchorWorldPosition);
        Vector3 offsetFromCanvas = anchorWorldPosition - anchorTargetRootCanvas.transform.position;
        // Turns the offset from the target canvas's center into coordinates from its bottom-left
        // corner, which the padding checks compare against 0 through canvasSize.
        Vector2 anchorPosition = new Vector2(offsetFromCanvas.x + canvasSize.x * 0.5f, offsetFromCanvas.y + canvasSize.y * 0.5f);
        float tooltipWidth = tooltipRectTransform.sizeDelta.x * tooltipRootCanvas.transform.localScale.x;
        float tooltipHeight = tooltipRectTransform.sizeDelta.y * tooltipRootCanvas.transform.localScale.y;
        float halfWidth = tooltipWidth * 0.5f;
        float halfHeight = tooltipHeight * 0.5f;
        // The panel stays centered if half its width fits on both sides. Otherwise it extends left
        // (x = 1) if the full width fits there, else right (x = 0), else it stays centered. For
        // example, with canvas 1000, tooltip 300 and target x 900, the check 900 + 150 < 980 fails
        // and 900 - 300 > 20 holds, so x becomes 1.
        bool fitsLeftOfAnchor = anchorPosition.x - tooltipWidth > NormalTooltip.PADDING.x;
        bool fitsRightOfAnchor = anchorPosition.x + tooltipWidth < canvasSize.x - NormalTooltip.PADDING.width;
        bool centerFitsLeft = anchorPosition.x - halfWidth > NormalTooltip.PADDING.x;
        bool centerFitsRight = anchorPosition.x + halfWidth < canvasSize.x - NormalTooltip.PADDING.width;
        bool centerFits = centerFitsLeft && centerFitsRight;
        if (!centerFits)
        {
            if (fitsLeftOfAnchor)
            {
                anchor.x = 1f;
            }
            else if (fitsRightOfAnchor)
            {
                anchor.x = 0f;
            }
        }
        // Automatic keeps y = 1 when both sides fit or neither does, and flips only when exactly
        // one fits. Top and bottom force y without any fit check.
        if (tooltipLocation == TooltipLocation.Automatic)
        {
            bool fitsBelow = anchorPosition.y - halfHeight > NormalTooltip.PADDING.y;
            bool fitsAbove = anchorPosition.y + halfHeight < canvasSize.y - NormalTooltip.PADDING.height;
            if (fitsAbove && !fitsBelow)
            {
                anchor.y = 1f;
            }
            else if (fitsBelow && !fitsAbove)
            {
                anchor.y = 0f;
            }
        }
        else if (tooltipLocation == TooltipLocation.top)
        {
            anchor.y = 1f;
        }
        else if (tooltipLocation == TooltipLocation.bottom)
        {
            anchor.y = 0f;
        }
        return anchor;
    }

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    private GameObject arrowTopLeft;

    [SerializeField]
    private GameObject arrowTopCenter;

    [SerializeField]
    private GameObject arrowTopRight;

    [SerializeField]
    private GameObject arrowBottomLeft;

    [SerializeField]
    private GameObject arrowBottomCenter;

    [SerializeField]
    private GameObject arrowBottomRight;

    [SerializeField]
    private TSEffectsGroup inOutEffect;

    private RectTransform _tooltipRectTransform;

    private Canvas rootCanvas;

    /// <summary>
    /// Margins as used above: x is the left margin, y the bottom, width the right and height the
    /// top.
    /// </summary>
    private static readonly Rect PADDING = new Rect(20f, 164f, 20f, 164f);

    private Vector2 curAnchor;

    private TooltipLocation tooltipLocation;

    private RectTransform activeAnchoredTransform;

    private Canvas activeAnchoredRootCanvas;
}
