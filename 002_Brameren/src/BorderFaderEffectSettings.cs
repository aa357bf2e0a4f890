/*
 * Two serializable settings structs: the outer one holds a first delay, a creation delay and one
 * nested piece setting, and that piece setting holds a destroy timer and start and end alpha and
 * scale.
 */
using System;
using UnityEngine;

[Serializable]
public struct BorderFaderEffectPieceSettings
{
    public float destroyTimer;
    public float startAlpha;
    public float endAlpha;
    public float startScale;
    public float endScale;
}

[Serializable]
public struct BorderFaderEffectSettings
{
    public float firstDelay;
    public float creationDelay;
    public BorderFaderEffectPieceSettings subSettings;
}
