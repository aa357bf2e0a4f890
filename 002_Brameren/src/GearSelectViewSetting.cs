/*
 * Per view type sprites and a size for gear select cells.
 */
using System;
using UnityEngine;

[Serializable]
public class GearSelectViewSetting
{
  public GearSelectViewType type;
  public Sprite backgroundIcon;
  public Sprite outlineIcon;
  public Sprite backgroundIconEmpty;
  public float size;
}
