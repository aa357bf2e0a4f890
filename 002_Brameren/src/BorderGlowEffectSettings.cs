/*
 * A serializable pair of colors, one from color and one to color.
 */
using System;
using UnityEngine;

[Serializable]
public struct BorderGlowEffectSettings
{
    public Color fromColor;
    public Color toColor;
}
