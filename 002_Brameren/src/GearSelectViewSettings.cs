/*
 * Asset holding the add and replace icons, three outline colours for selecting, available and
 * unavailable states, and a list of per-type view settings. Properties only expose the serialized
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Northwind Games/Obveren/Gear/Gear Select View Settings", fileName = "GearSelectViewSettings")]
public class GearSelectViewSettings : ScriptableObject
{
  [SerializeField]
  private Sprite addIcon;
  [SerializeField]
  private Sprite replaceIcon;
  [SerializeField]
  private Color outlineColorSelecting = Color.white;
  [SerializeField]
  private Color outlineColorAvailable = Color.white;
  [SerializeField]
  private Color outlineColorNotAvailable = Color.white;
  [SerializeField]
  private List<GearSelectViewSetting> viewSettings = new List<GearSelectViewSetting>();

  public Color OutlineColorSelecting
  {
    get
    {
      return this.outlineColorSelecting;
    }
  }

  public Color OutlineColorAvailable
  {
    get
    {
      return this.outlineColorAvailable;
    }
  }

  public Color OutlineColorNotAvailable
  {
    get
    {
      return this.outlineColorNotAvailable;
    }
  }

  public Sprite AddIcon
  {
    get
    {
      return this.addIcon;
    }
  }

  public Sprite ReplaceIcon
  {
    get
    {
      return this.replaceIcon;
    }
  }

  /// <summary>
  /// Linear scan returning the first entry with a matching type, so with duplicate types later ones
  /// are never used; returns null when none matches.
  /// </summary>
  public GearSelectViewSetting GetViewSetting(GearSelectViewType type)
  {
    foreach (GearSelectViewSetting viewSetting in this.viewSettings)
    {
      if (viewSetting.type == type)
        return viewSetting;
    }
    return (GearSelectViewSetting) null;
  }
}
