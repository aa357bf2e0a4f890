/*
 * Sets the CanvasScaler's width/height match from the current aspect ratio, looked up in a scaling
 * data asset, and repeats this whenever a cooldown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerHelper : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private CanvasScaler canvasScaler;
    [SerializeField] private SOCanvasScalingData aspectScalingData;

    float updateCheckCooldown;

    void Update()
    {
        // Counts down with unscaled time, so rechecks continue while Time.timeScale is 0.
        if (updateCheckCooldown > 0) // prevent updating too often
        {
            updateCheckCooldown -= Time.unscaledDeltaTime;
            return;
        }

        updateCheckCooldown = aspectScalingData.GetCooldownTime();

        ForceUpdateCanvasScaling();
    }

    public void ForceUpdateCanvasScaling()
    {
        // World-space canvases match neither branch and keep their match value; overlay mode
        // divides screen width by height, e.g. 1920/1080 ≈ 1.78.
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            float aspect = canvas.worldCamera.aspect;
            canvasScaler.matchWidthOrHeight = aspectScalingData.GetCanvasScaleForAspect(aspect);
        }
        else if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            float aspect = screenWidth / screenHeight;
            canvasScaler.matchWidthOrHeight = aspectScalingData.GetCanvasScaleForAspect(aspect);
        }
    }
}
