/*
 * Fits this RectTransform to the device safe area: the corners of Screen.safeArea are converted
 * into the canvas's local space and set as offsets from the canvas edges. It applies in Awake with
 * force, on enable, and at the end of the frame after its rect size changes, writing offsets only
 * when they differ from the last ones.
 */
using UnityEngine;
using System.Collections;

public class SafeAreaHelper : MonoBehaviour
{
    [SerializeField] private SOSafeAreaTesting safeAreaTesting;
    [SerializeField] private Canvas canvas;
    private RectTransform rectTransform;
    private Vector2 _lastMin = Vector2.zero;
    private Vector2 _lastMax = Vector2.zero;

    void Awake () 
    {
        rectTransform = transform as RectTransform;
        ApplySafeArea(true);
    }

    void OnEnable()
    {
        ApplySafeArea(false);
    }

    protected void OnRectTransformDimensionsChange()
    {
        // Unity refuses to start a coroutine on an inactive GameObject, hence the early return.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(RoutineDelayUpdate());
    }

    private IEnumerator RoutineDelayUpdate()
    {
        yield return new WaitForEndOfFrame();
        ApplySafeArea(false);
    }

    public void ApplySafeArea(bool force = false)
    {
        Rect safeArea = GetSafeAreaRect();
        RectTransform canvasRectTransform = canvas.transform as RectTransform;
        Rect canvasRect = canvasRectTransform.rect;
        
        Vector2 minPoint;
        Vector2 maxPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, safeArea.min, canvas.worldCamera, out minPoint);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, safeArea.max, canvas.worldCamera, out maxPoint);

        // Example: a canvas rect spanning x -540 to 540 with the safe area's left edge at local
        // -500 gives minOffset.x 40; a right edge at 500 gives maxOffset.x -40.
        Vector2 minOffset = new Vector2(minPoint.x - canvasRect.xMin, minPoint.y - canvasRect.yMin);
        Vector2 maxOffset = new Vector2(maxPoint.x - canvasRect.xMax, maxPoint.y - canvasRect.yMax);

        if (minOffset != _lastMin || maxOffset != _lastMax || force)
        {
            _lastMin = minOffset;
            _lastMax = maxOffset;

            rectTransform.offsetMin = minOffset;
            rectTransform.offsetMax = maxOffset;
        }
    }

    public Rect GetSafeAreaRect()
    {
        return Screen.safeArea;
    }
}
