/*
 * A serializable group of border line measurements, a line material and a texture repeat count per
 * line.
 */
using System;
using UnityEngine;

[Serializable]
public struct BorderDetails
{
    public float innerLineDistance;
    public float thickness;
    public float lineHeight;

    public Material lineMaterial;
    public float textureRepeatPerLine;
}
