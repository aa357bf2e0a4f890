/*
 * Shows or hides a container and, when shown, writes an amount where -1 is displayed as ∞; a
 * hidden container keeps its old text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GearActionContainer
{
  [SerializeField]
  private GameObject container;
  [SerializeField]
  private Text amountText;

  public void Set(bool active, int value)
  {
    GUIUtil.SetActive(this.container, active);
    if (!active)
      return;
    string text;
    if (value != -1)
      text = value.ToString();
    else
      text = "∞";
    GUIUtil.SetText(this.amountText, text);
  }
}
