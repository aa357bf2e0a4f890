using UnityEngine;

/// <summary>
/// Size and screen-area helpers for RectTransforms.
/// </summary>
public static class UIHelpers
{
    public static float GetWidth(RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    /// <summary>
    /// Sets the width through sizeDelta, so stretched anchors keep their share of the parent and
    /// only the extra part changes; the pivot stays in place.
    /// </summary>
    public static void SetWidth(RectTransform rectTransform, float width)
    {
        Vector2 sizeDelta = rectTransform.sizeDelta;
        sizeDelta.x += width - rectTransform.rect.width;
        rectTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Sets the height the same way SetWidth sets the width.
    /// </summary>
    public static void SetHeight(RectTransform rectTransform, float height)
    {
        Vector2 sizeDelta = rectTransform.sizeDelta;
        sizeDelta.y += height - rectTransform.rect.height;
        rectTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// The screen area (pixels, origin bottom left) the rect covers as seen by the camera; with no
    /// camera (an overlay canvas) world x/y are screen pixels.
    /// </summary>
    public static Rect GetScreenRect(RectTransform rectTransform, Camera camera)
    {
        Rect local = rectTransform.rect;
        float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
        Vector2[] corners = { local.min, new Vector2(local.xMin, local.yMax), local.max, new Vector2(local.xMax, local.yMin) };
        foreach (Vector2 corner in corners)
        {
            Vector3 world = rectTransform.TransformPoint(corner);
            Vector3 screen = (camera != null) ? camera.WorldToScreenPoint(world) : world;
            xMin = Mathf.Min(xMin, screen.x);
            yMin = Mathf.Min(yMin, screen.y);
            xMax = Mathf.Max(xMax, screen.x);
            yMax = Mathf.Max(yMax, screen.y);
        }
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
}
