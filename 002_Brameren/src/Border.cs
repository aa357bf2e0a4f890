/*
 * Holds the mesh parts of one drawn border and tints its material. Setting SheenAnimationValue
 * blends the two FaderSettings colors and writes the result to the shader tint, so one float
 * drives the tint.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;

    [HideInInspector]
    public bool UseFade;
    [HideInInspector]
    public BorderGlowEffectSettings FaderSettings;

    private float sheenAnimationValue;
    public float SheenAnimationValue {
        get {
            return sheenAnimationValue;
        }
        set {
            sheenAnimationValue = value;
            UpdateAnimation();
        }
    }

    private void UpdateAnimation()
    {
        Color color = new Color();
        // Linear blend per channel: 1 gives fromColor, 0 gives toColor, and 0.25 gives 0.25 × from
        // + 0.75 × to.
        float residual = 1f - sheenAnimationValue;
        color.a = FaderSettings.fromColor.a * sheenAnimationValue + FaderSettings.toColor.a * residual;
        color.r = FaderSettings.fromColor.r * sheenAnimationValue + FaderSettings.toColor.r * residual;
        color.g = FaderSettings.fromColor.g * sheenAnimationValue + FaderSettings.toColor.g * residual;
        color.b = FaderSettings.fromColor.b * sheenAnimationValue + FaderSettings.toColor.b * residual;
        MeshRenderer.material.SetColor(ObverenHash.SHADER_TINTCOLOR, color);
    }
}
