/*
 * Fully shows or hides a CanvasGroup: Disable makes it invisible and ignores interaction and
 * raycasts, Enable restores all three.
 */
using UnityEngine;

public static class CanvasGroupExtensions
{
    public static void Disable(this CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public static void Enable(this CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

}
