/*
 * Lists the poker hands unlocked by a rank-up. Each numeric identifier spawns one label cell that
 * shows the hand's identifier string. ResetRankUp destroys every spawned cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellRankUpPokerHands : CellRankUpView
{
    [SerializeField] private CellUnlockPokerHand cellUnlockPokerHand;
    [SerializeField] private RectTransform unlockPokerHandparent;

    private List<CellUnlockPokerHand> instantiatedCells;

    private void Awake()
    {
        // The tracking list is created in Awake rather than at declaration, so it exists once the
        // component has woken. Reset and insert both use it.
        this.instantiatedCells = new List<CellUnlockPokerHand>();
    }
    
    protected override void ResetRankUpSub()
    {
        foreach (CellUnlockPokerHand cellInstance in this.instantiatedCells)
        {
            Destroy(cellInstance.gameObject);
        }

        this.instantiatedCells.Clear();
    }

    protected override void InsertRewardSub(string identifier, string value)
    {
        // this is a poker hand identifier
        int identifierNumber;
        if (int.TryParse(identifier, out identifierNumber))
        {
            // Cast through short, so "5" gives hand value 5.
            PokerHandsIdentifier pokerHand = (PokerHandsIdentifier) (short) identifierNumber;

            CellUnlockPokerHand cellInstance = Instantiate(cellUnlockPokerHand, unlockPokerHandparent);
            // The cell needs only the hand identifier, which it turns into its own text.
            cellInstance.SetUnlockedInfo(pokerHand);

            this.instantiatedCells.Add(cellInstance);
        }
    }
}
