/*
 * Same display rule as GearActionContainer, but toggles this component's own GameObject: -1 shows
 * as ∞, hidden keeps old text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearDetails : MonoBehaviour
{
  [SerializeField]
  private Text amountText;

  public void Set(bool active, int value)
  {
    ((Component) this).gameObject.SetActive(active);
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
