/// <summary>
/// Holds the items and virtual currencies of a purchase or reward in public fields, so Unity's
/// JsonUtility can serialize them, and converts them into a DeltaDNA.Product. AddItem and
/// AddVirtualCurrency check their input and append entries. AddProductContents merges another
/// product into this one by summing matching entries. ToDDNAProduct copies both lists out, tagging
/// "stars" as "iap" and every other currency as "soft".
/// </summary>
[System.Serializable]
public class AnalyticsProduct
{
	[System.Serializable]
	public class Item
	{
		public string itemType;
		public string itemID;
		public int itemAmount;

		public Item(string type, string id, int amount)
		{
			itemType = type;
			itemID = id;
			itemAmount = amount;
		}
	}

	[System.Serializable]
	public class VirtualCurrency
	{
		public string currencyType;

		public long currencyAmount;

		public VirtualCurrency(string type, long amount)
		{
			currencyType = type;
			currencyAmount = amount;
		}
	}

	// NOTE: The JsonUtility does not work with properties
	public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
	public System.Collections.Generic.List<VirtualCurrency> currencies = new System.Collections.Generic.List<VirtualCurrency>();

	public AnalyticsProduct()
	{
	}

	/// <summary>
	/// Both strings must be non-empty, or an ArgumentException is thrown before anything is added;
	/// amounts are not checked, and repeating a call adds a second entry.
	/// </summary>
	public void AddItem(string name, string type, int amount)
	{
		if (string.IsNullOrEmpty(name))
			throw new System.ArgumentException("Name cannot be null or empty");

		if (string.IsNullOrEmpty(type))
			throw new System.ArgumentException("Type cannot be null or empty");

		Item item = new Item(name, type, amount);
		items.Add(item);
	}

	public void AddVirtualCurrency(BPCurrencyType type, long amount)
	{
		// Each supported BPCurrencyType maps to a fixed lowercase key; any other enum value
		// throws.
		string currencyType = string.Empty;

		switch (type)
		{
		case BPCurrencyType.Gold:
			currencyType = "gold";
			break;
		case BPCurrencyType.Stars:
			currencyType = "stars";
			break;
		case BPCurrencyType.Spurs:
			currencyType = "spurs";
			break;
		case BPCurrencyType.Fame:
			currencyType = "fame";
			break;
		case BPCurrencyType.XP:
			currencyType = "xp";
			break;
		default:
			throw new System.ArgumentException("Invaldi Type");
		}

		VirtualCurrency currency = new VirtualCurrency(currencyType, amount);
		currencies.Add(currency);
	}

	public DeltaDNA.Product ToDDNAProduct()
	{
		DeltaDNA.Product returnValue = new DeltaDNA.Product();

		foreach (Item item in items)
		{
			returnValue.AddItem(item.itemID, item.itemType, item.itemAmount);
		}

		foreach (VirtualCurrency curr in currencies)
		{
			if (curr.currencyType == "stars")
				returnValue.AddVirtualCurrency(curr.currencyType, "iap", curr.currencyAmount);
			else
				returnValue.AddVirtualCurrency(curr.currencyType, "soft", curr.currencyAmount);
		}

		return returnValue;
	}

	public void AddProductContents(AnalyticsProduct other)
	{
		// Works on a copy so matched entries can be removed without touching the other product;
		// whatever remains after the loop had no match here and is appended.
		System.Collections.Generic.List<VirtualCurrency> OtherCurrencyCopy = new System.Collections.Generic.List<VirtualCurrency>(other.currencies);

		for (int i = 0; i < OtherCurrencyCopy.Count; i++)
		{
			for (int j = 0; j < currencies.Count; j++)
			{
				if (OtherCurrencyCopy[i].currencyType == currencies[j].currencyType)
				{
					currencies[j].currencyAmount += OtherCurrencyCopy[i].currencyAmount;
					// i-- before RemoveAt keeps i on the element that slides into slot i, and
					// break stops at the first match: with gold 10 here and gold 5, xp 3 in other,
					// gold becomes 15 and xp 3 is appended.
					OtherCurrencyCopy.RemoveAt(i--);
					break;
				}
			}
		}

		foreach (VirtualCurrency virtualCurrency in OtherCurrencyCopy)
		{
			// New instances are added so the two products share no entry objects.
			currencies.Add(new VirtualCurrency(virtualCurrency.currencyType, virtualCurrency.currencyAmount));
		}

		System.Collections.Generic.List<Item> otherItemCopy = new System.Collections.Generic.List<Item>(other.items);

		for (int i = 0; i < otherItemCopy.Count; i++)
		{
			for (int j = 0; j < items.Count; j++)
			{
				// Items merge only when both type and ID are equal.
				if (otherItemCopy[i].itemType == items[j].itemType &&
					otherItemCopy[i].itemID == items[j].itemID)
				{
					items[j].itemAmount += otherItemCopy[i].itemAmount;
					otherItemCopy.RemoveAt(i--);
					break;
				}
			}
		}


		foreach (Item item in otherItemCopy)
		{
			items.Add(new Item(item.itemType, item.itemID, item.itemAmount));
		}

	}
}
