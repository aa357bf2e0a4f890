/*
 * Writes a poker hand's identifier string into the label.
 */
using UnityEngine;
using UnityEngine.UI;

using IdentifierExtensions;

public class CellUnlockPokerHand : MonoBehaviour
{
	[SerializeField] Text pokerHandUnlocked;

	public void SetUnlockedInfo(PokerHandsIdentifier identifier)
	{
		GUIUtil.SetText(pokerHandUnlocked, identifier.GetIdentifier());
	}
}
