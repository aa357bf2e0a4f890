/*
 * Displays a gold amount: other code sets data.value, and while the component is enabled the
 * change handler writes the number into the text as a plain integer string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoReward_Gold : MonoBehaviour
{
    [SerializeField]
    private Text goldAmountText = null;

    public readonly EventVariable<CasinoReward_Gold, int> data;

    private CasinoReward_Gold()
    {
        data = new EventVariable<CasinoReward_Gold, int>(this, 0, false);
    }

    private void OnEnable()
    {
        data.onValueChangeImmediate += OnValueChanged_Gold;
    }

    private void OnDisable()
    {
        data.onValueChangeImmediate -= OnValueChanged_Gold;
    }

    private void OnValueChanged_Gold(CasinoReward_Gold source, int oldValue, int newValue)
    {
        goldAmountText.text = newValue.ToString();
    }
}
