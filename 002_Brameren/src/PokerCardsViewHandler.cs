/*
 * Fills the poker-card grid suit by suit in a fixed order, marking a card available when
 * MetaGame.PokerCards reports it owned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PokerCardsViewHandler : SelectableGridViewHandler<PokerCardCell, PokerCardCellData>
{
    public static readonly CardSuitType[] CardSuitOrder = {CardSuitType.Spades, CardSuitType.Hearts, CardSuitType.Clubs, CardSuitType.Diamonds};

    public void UpdateData()
    {
        List<PokerCardCellData> dataList = new List<PokerCardCellData>();

        for (int i = 0; i < CardSuitOrder.Length; i++)
        {
            for (int j = 0; j < CardDeck.CARD_VALUES.Length; j++)
            {
                Card card = new Card(CardSuitOrder[i], CardDeck.CARD_VALUES[j]);
                PokerCardCellData cell = new PokerCardCellData();
                cell.available = MetaGame.PokerCards.IsCardOwned(card);

                cell.emptyCell = false;
                cell.card = card;

                dataList.Add(cell);
            }

            // Each suit's run ends with one empty cell, which PokerCardCell draws at
            // alphaWhenNoCard, so with n card values each suit takes n + 1 slots; 13 values would
            // give 4 × 14 = 56 cells.
            PokerCardCellData emptyCell = new PokerCardCellData();
            emptyCell.emptyCell = true;

            dataList.Add(emptyCell);
        }

        SetDataSet(dataList);
    }
}
