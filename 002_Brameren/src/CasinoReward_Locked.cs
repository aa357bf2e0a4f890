/*
 * Displays the localized name of a poker hand, with OnePair as the starting value. The key is the
 * enum name lowercased after a fixed prefix, so OnePair becomes "casino_hand_onepair". Each enum
 * name therefore needs a matching localization entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoReward_Locked : MonoBehaviour
{
    [SerializeField]
    private Text pokerHandText = null;

    public readonly EventVariable<CasinoReward_Locked, PokerHandsIdentifier> data;

    private CasinoReward_Locked()
    {
        data = new EventVariable<CasinoReward_Locked, PokerHandsIdentifier>(this, PokerHandsIdentifier.OnePair, false);
    }

    private void OnEnable()
    {
        data.onValueChangeImmediate += OnValueChanged_PokerHand;
    }

    private void OnDisable()
    {
        data.onValueChangeImmediate -= OnValueChanged_PokerHand;
    }

    private void OnValueChanged_PokerHand(CasinoReward_Locked source, PokerHandsIdentifier oldValue, PokerHandsIdentifier newValue)
    {
        string localizationKey = "casino_hand_" + newValue.ToString().ToLowerInvariant();
        GUIUtil.SetTextLocalization(pokerHandText, localizationKey);
    }
}
