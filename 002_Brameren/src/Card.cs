/*
 * Models playing cards as suit and value pairs, and answers which cards are owned and which poker
 * hands they form. Each card maps to an integer index, suit times cards-per-suit plus value, and
 * the CardDeck tables and owned-card queries all depend on that layout. The TryGetLowestHand
 * searches walk enum order and return the first owned cards that make the requested hand. The
 * IsHandType checks test a given list against a hand's exact shape. Ownership is read by index
 * from MetaGame.PokerCards, so no query keeps state of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LinqExtensions;

public class Card
{
	public CardValueType value;
	public CardSuitType suit;

	public Card(CardSuitType suit, CardValueType value)
	{
		this.suit = suit;
		this.value = value;
	}

	public override string ToString()
	{
		return value + " of " + suit;
	}

	/// <summary>
	/// Converts a card to its deck index, suit first. With CARDS_IN_SUIT at 13, suit underlying
	/// value 2 and value underlying value 5 give 2 * 13 + 5 = 31. The math assumes both enums run
	/// from zero without gaps, which also makes the result match the card's slot in CARDS.
	/// </summary>
	public static implicit operator int(Card card)
	{
		int suitIndex = (int)card.suit;
		int valueIndex = (int)card.value;

		int cardIndex = (suitIndex * CardDeck.CARDS_IN_SUIT) + valueIndex;
		
		return cardIndex;
	}

	/// <summary>
	/// Reverses the int conversion: with 13 cards per suit, index 31 splits into value 31 % 13 = 5
	/// and suit 31 / 13 = 2. Each conversion builds a new Card, and the enum casts are unchecked,
	/// so an index past the deck yields a suit beyond the declared ones.
	/// </summary>
	public static implicit operator Card(int cardIndex)
	{
		int valueIndex = cardIndex % CardDeck.CARDS_IN_SUIT;
		int suitIndex = cardIndex / CardDeck.CARDS_IN_SUIT;

		Card card = new Card((CardSuitType)suitIndex, (CardValueType)valueIndex);

		return card;
	}
}

public class CardDeck
{
    public static readonly int SUITS_IN_DECK;
    public static readonly int CARDS_IN_SUIT;
    public static readonly int CARDS_IN_DECK;

    public static readonly Card[] CARDS;
    public static readonly CardSuitType[] CARD_SUITS;
    public static readonly CardValueType[] CARD_VALUES;

    /// <summary>
    /// Runs once before CardDeck is first used. Enum.GetValues returns values sorted by their
    /// underlying value, so CARD_SUITS and CARD_VALUES are in ascending order, and every count is
    /// derived from the enum sizes.
    /// </summary>
    static CardDeck()
    {
        CARD_SUITS = (CardSuitType[])Enum.GetValues(typeof(CardSuitType));
        CARD_VALUES = (CardValueType[])Enum.GetValues(typeof(CardValueType));

        SUITS_IN_DECK = CARD_SUITS.Length;
        CARDS_IN_SUIT = CARD_VALUES.Length;
        CARDS_IN_DECK = SUITS_IN_DECK * CARDS_IN_SUIT;

        CARDS = new Card[CARDS_IN_DECK];
        int index = 0;

        // Fills CARDS suit by suit, with values in order inside each suit, so CARDS[i] holds the
        // card that converting i to Card would produce.
        foreach (CardSuitType cardSuit in CARD_SUITS)
        {
            foreach (CardValueType cardType in CARD_VALUES)
            {
                CARDS[index++] = new Card(cardSuit, cardType);
            }
        }
    }

    // ---------------------- Cards :: Owned ---------------------- //

    public static List<Card> GetOwnedCards()
    {
        List<Card> cards = new List<Card>();

        // Adding the int i to a List<Card> goes through the implicit conversion, so each entry is
        // a newly built Card, and entries are in index order.
        for (int i = 0; i < CARDS_IN_DECK; i++)
        {
            if (MetaGame.PokerCards.IsCardOwned(i))
            {
                cards.Add(i);
            }
        }

        return cards;
    }

    public static List<Card> GetOwnedCards(CardSuitType suit)
    {
        List<Card> cards = new List<Card>();

        // Each suit owns one contiguous block of indices: with 13 cards per suit, suit value 1
        // covers 13 up to but not including 26.
        int startIndex = (int)suit * CARDS_IN_SUIT;
        int endIndex = ((int)suit + 1) * CARDS_IN_SUIT;

        for (int i = startIndex; i < endIndex; i++)
        {
            if (MetaGame.PokerCards.IsCardOwned(i))
            {
                cards.Add(i);
            }
        }

        return cards;
    }

    public static List<Card> GetOwnedCards(CardValueType value)
    {
        List<Card> cards = new List<Card>();

        int valueIndex = (int)value;
        int nextGap = CARDS_IN_SUIT;

        // A value appears once per suit, CARDS_IN_SUIT apart. With 13 cards per suit and four
        // suits, value 4 visits indices 4, 17, 30 and 43.
        for (int i = valueIndex; i < CARDS_IN_DECK; i += nextGap)
        {
            if (MetaGame.PokerCards.IsCardOwned(i))
            {
                cards.Add(i);
            }
        }

        return cards;
    }

    public static bool Owned(CardSuitType suitType, CardValueType valueType)
    {
        return Owned(new Card(suitType, valueType));
    }

    public static bool Owned(Card card)
    {
        return MetaGame.PokerCards.IsCardOwned(card);
    }


    // ---------------------- Cards :: Getters ---------------------- //

    // Tries to find a card of the same value as the checkCard, but not the same card
    private static bool TryGetDifferentCardOfType(Card checkCard, out Card card)
    {
        card = null;

        List<Card> ownedCards = GetOwnedCards(checkCard.value);

        // With fewer than two owned cards of that value there is no other card to return, so card
        // stays null.
        if (ownedCards.Count < 2) { return false; }

        card = (ownedCards[0] != checkCard) ? ownedCards[0] : ownedCards[1]; // Get first not equal card        

        return true;
    }

	private static bool TryGetCardOfType(CardValueType valueType, int amount, out Card card)
	{
		card = null;

		List<Card> ownedCards = GetOwnedCards(valueType);

		if (ownedCards.Count < 1) { return false; }

		card = ownedCards[0]; // Get first available card 

		return true;
	}

	private static bool TryGetAmountOfType(CardValueType valueType, int amount, out List<Card> cards)
	{
		cards = new List<Card>();

		List<Card> ownedCards = GetOwnedCards(valueType);

		// Keeps the first amount owned cards of the value, which come from the lowest suit
		// indices. On failure the out list is empty, not null, so callers that pass their own
		// result through return an empty list.
		if (ownedCards.Count < amount) { return false; }

		for (int i = 0; i < amount; i++)
		{
			cards.Add(ownedCards[i]); // Add to list, get first available cards 
		}

		return true;
	}

    public static bool TryGetLowestHand(PokerHandsIdentifier handType, out List<Card> cards)
    {
        // Any identifier not listed falls through to an empty list and false.
        switch( handType )
        {
			case PokerHandsIdentifier.OnePair: return TryGetLowestHand_Pair(out cards);
			case PokerHandsIdentifier.TwoPair: return TryGetLowestHand_TwoPair(out cards);
			case PokerHandsIdentifier.ThreeOfAKind: return TryGetLowestHand_ThreeOfAKind(out cards);
			case PokerHandsIdentifier.Straight: return TryGetLowestHand_Straight(out cards);
			case PokerHandsIdentifier.Flush: return TryGetLowestHand_Flush(out cards);
			case PokerHandsIdentifier.FullHouse: return TryGetLowestHand_FullHouse(out cards);
			case PokerHandsIdentifier.FourOfAKind: return TryGetLowestHand_FourOfAKind(out cards);
			case PokerHandsIdentifier.StraightFlush: return TryGetLowestHand_StraightFlush(out cards);
			
		}

        cards = new List<Card>();
        return false;
    }

	private static bool TryGetLowestHand_Pair(out List<Card> cards)
	{
		cards = new List<Card>();

		// CARD_VALUES is ascending, so the first value with two owned cards gives the lowest pair.
		foreach (CardValueType cardValue in CARD_VALUES)
		{
			if (!TryGetAmountOfType(cardValue, 2, out cards)) { continue; }

			return true;
		}

		return false;
	}

	private static bool TryGetLowestHand_TwoPair(out List<Card> cards)
	{
		cards = new List<Card>();

		// The first two values in enum order that each have two owned cards form the hand. If only
		// one such value exists, the result is false and the list still holds that pair.
		int added = 0;

		foreach (CardValueType cardValue in CARD_VALUES)
		{
			List<Card> addCards;

			if (!TryGetAmountOfType(cardValue, 2, out addCards)) { continue; }

			cards.AddRange(addCards);

			added++;

			if (added < 2) { continue; }

			return true;
		}

		return false;
	}

	private static bool TryGetLowestHand_ThreeOfAKind(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardValueType cardValue in CARD_VALUES)
		{
			if (!TryGetAmountOfType(cardValue, 3, out cards)) { continue; }

			return true;
		}

		return false;
	}

	private static bool TryGetLowestHand_FourOfAKind(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardValueType cardValue in CARD_VALUES)
		{
			if (!TryGetAmountOfType(cardValue, 4, out cards)) { continue; }

			return true;
		}

		return false;
	}
	
	private static bool TryGetLowestHand_FullHouse(out List<Card> cards)
	{
		cards = new List<Card>();

		bool foundFirst = false;
		// The triple loop overwrites this before the pair loop reads it, because the pair loop
		// runs only after a triple is found.
		CardValueType objectValue = CardValueType.Two;

		// Find first triple
		foreach (CardValueType cardValue in CARD_VALUES)
		{
			List<Card> addCards;

			if (!TryGetAmountOfType(cardValue, 3, out addCards)) { continue; }

			cards.AddRange(addCards);

			objectValue = cardValue;

			foundFirst = true;
			break;
		}
		if (!foundFirst) { return false; }

		// Find a different pair
		foreach (CardValueType cardValue in CARD_VALUES)
		{
			// The pair must use a different value from the triple, otherwise one value would be
			// counted twice.
			if (cardValue == objectValue) { continue; }

			List<Card> addCards;

			if (!TryGetAmountOfType(cardValue, 2, out addCards)) { continue; }

			cards.AddRange(addCards);

			return true;
		}
		return false;
	}

	private static bool TryGetLowestHand_Straight(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardValueType cardValue in CARD_VALUES)
		{
			List<Card> addCards;

			// A value with no owned card breaks the run, so collecting restarts at the next value.
			// Example: owning value positions 0, 1, 3, 4, 5, 6 and 7 clears the run at position 2
			// and succeeds at 7 with positions 3 to 7.
			if (!TryGetAmountOfType(cardValue, 1, out addCards))
			{
				cards.Clear();
				continue;
			}

			cards.AddRange(addCards);

			if (cards.Count < 5) { continue; }

			return true;
		}

		return false;
	}

	private static bool TryGetLowestHand_Flush(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardSuitType cardSuit in CARD_SUITS)
		{
			List<Card> ownedCards = GetOwnedCards(cardSuit);

			// The first suit in enum order with at least five owned cards wins. Its cards come
			// back in index order, so both branches add that suit's five lowest values.
			if (ownedCards.Count < 5) { continue; }

			if (ownedCards.Count == 5)
			{
				cards.AddRange(ownedCards);
			}
			else
			{
				List<Card> _cards = new List<Card>();

				for (int i = 0; i < 5; i++)
				{
					_cards.Add(ownedCards[i]);
				}

				cards.AddRange(_cards);
			}

			return true;
		}

		return false;
	}

	private static bool TryGetLowestHand_StraightFlush(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardSuitType cardSuit in CARD_SUITS)
		{
			// Clearing per suit keeps a run at the end of one suit from joining cards at the start
			// of the next.
			cards.Clear();

			foreach (CardValueType cardValue in CARD_VALUES)
			{
				Card card = new Card(cardSuit, cardValue);

				// Card is not owned
				if (!Owned(card))
				{
					// A gap restarts the run, so only five values adjacent in enum order succeed.
					cards.Clear();
					continue;
				}

				cards.Add(card);

				if (cards.Count != 5) { continue; }

				return true;
			}
		}

		return false;
	}

	private static bool TryGetLowestHand_RoyalFlush(out List<Card> cards)
	{
		cards = new List<Card>();

		foreach (CardSuitType cardSuit in CARD_SUITS)
		{
			//Ten , Jack , Queen , King , Ace
			Card cardA = new Card(cardSuit, CardValueType.Ten);
			if (!Owned(cardA)) { continue; }

			Card cardB = new Card(cardSuit, CardValueType.Jack);
			if (!Owned(cardB)) { continue; }

			Card cardC = new Card(cardSuit, CardValueType.Queen);
			if (!Owned(cardC)) { continue; }

			Card cardD = new Card(cardSuit, CardValueType.King);
			if (!Owned(cardD)) { continue; }

			Card cardE = new Card(cardSuit, CardValueType.Ace);
			if (!Owned(cardE)) { continue; }

			cards.Add(cardA);
			cards.Add(cardB);
			cards.Add(cardC);
			cards.Add(cardD);
			cards.Add(cardE);

			return true;
		}

		return false;
	}

	// ---------------------- Cards :: Utility ---------------------- //

	public static bool IsHandType(PokerHandsIdentifier handType, List<Card> cards)
	{
		switch (handType)
		{
			case PokerHandsIdentifier.OnePair: return IsHandType_Pair(cards);
			case PokerHandsIdentifier.TwoPair: return IsHandType_TwoPair(cards);
			case PokerHandsIdentifier.ThreeOfAKind: return IsHandType_ThreeOfAKind(cards);
			case PokerHandsIdentifier.Straight: return IsHandType_Straight(cards);
			case PokerHandsIdentifier.Flush: return IsHandType_Flush(cards);
			case PokerHandsIdentifier.FullHouse: return IsHandType_FullHouse(cards);
			case PokerHandsIdentifier.FourOfAKind: return IsHandType_FourOfAKind(cards);
			case PokerHandsIdentifier.StraightFlush: return IsHandType_StraightFlush(cards);
		}

		return false;
	}

	private static bool IsHandType_Pair(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 2) { return false; }
		// Needs exactly two cards with one value. Suits are ignored, and a longer list containing
		// a pair does not match.
		if (cards[0].value != cards[1].value) { return false; }

		return true;
	}

	private static bool IsHandType_TwoPair(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 4) { return false; }

		int count;

		// It should only contain 2 different card values
		List<CardValueType> values = cards.SelectSafeList(i => i.value).DistinctSafeList();
		if (values.Count != 2) { return false; }


		// There should be exactly 2 cards of a value 
		count = cards.WhereSafeList(i => i.value == values[0]).Count;
		// Four cards over two values with two of the first value means the other value also has
		// two, so a split of three and one fails here.
		if (count != 2) { return false; }

		return true;
	}
	
	private static bool IsHandType_ThreeOfAKind(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 3) { return false; }
		if (cards[0].value != cards[1].value) { return false; }
		if (cards[0].value != cards[2].value) { return false; }

		return true;
	}
	
	private static bool IsHandType_FourOfAKind(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 4) { return false; }
		if (cards[0].value != cards[1].value) { return false; }
		if (cards[0].value != cards[2].value) { return false; }
		if (cards[0].value != cards[3].value) { return false; }

		return true;
	}
	
	private static bool IsHandType_FullHouse(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 5) { return false; }

		int count;

		// There should be only 2 different card values
		List<CardValueType> values = cards.SelectSafeList(i => i.value).DistinctSafeList();
		if (values.Count != 2) { return false; }

		// There should be either 2 or 3 cards of one value
		count = cards.WhereSafeList(i => i.value == values[0]).Count;
		// Five cards over two values can split only 1-4, 2-3, 3-2 or 4-1, so accepting a count of
		// 2 or 3 rules out four of a kind plus one card. Example: K K K 5 5 gives a count of 3 or
		// 2 and passes.
		if (count != 2 && count != 3) { return false; }

		return true;
	}

	private static bool IsHandType_Straight(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 5) { return false; }

		// Check cards
		List<int> cardValues = new List<int>();

		foreach (Card card in cards)
		{
			cardValues.Add((int)card.value);
		}

		// After sorting, each value must be exactly one above the one before, and a repeated value
		// fails with a difference of zero. Order follows the enum's underlying values only, so no
		// run wraps from the last value back to the first.
		cardValues.Sort();

		for (int i = 0; i < cardValues.Count - 1; i++)
		{
			if (cardValues[i] + 1 == cardValues[i + 1]) { continue; }

			return false; // Not a straight
		}

		// It is a straight flush
		if (IsHandType(PokerHandsIdentifier.StraightFlush, cards)) { return false; }

		return true;
	}

	private static bool IsHandType_Flush(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 5) { return false; }

		// There should only be 1 suit
		List<CardSuitType> suits = cards.SelectSafeList(i => i.suit).DistinctSafeList();
		if (suits.Count != 1) { return false; }

		// It is a straight flush
		if (IsHandType(PokerHandsIdentifier.StraightFlush, cards)) { return false; }

		return true;
	}

	private static bool IsHandType_StraightFlush(List<Card> cards)
	{
		// Conditions
		if (cards.Count != 5) { return false; }

		// There should only be 1 suit
		List<CardSuitType> suits = cards.SelectSafeList(i => i.suit).DistinctSafeList();
		if (suits.Count != 1) { return false; }

		// Check cards
		List<int> cardValues = new List<int>();

		foreach (Card card in cards)
		{
			cardValues.Add((int)card.value);
		}

		cardValues.Sort();

		for (int i = 0; i < cardValues.Count - 1; i++)
		{
			if (cardValues[i] + 1 == cardValues[i + 1]) { continue; }

			return false; // Not a straight
		}

		return true;
	}
}
