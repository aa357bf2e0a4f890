public partial class StoreRowCellData : ITownCellData
{
	/// <summary>
	/// One element per StoreCell in the row, in display order; StoreRowCell.Refresh sizes its cells
	/// to this array's length.
	/// </summary>
	public StoreEntryData[] entries;

	public StoreRowCellData(StoreEntryData[] entries)
	{
		this.entries = entries;
	}

	//--------------------------------------------------------------------------------------------------------------

	public class StoreEntryData
	{
		public bool isActive;
		public TownIdentifier townIdentifier;
		public InsideBannerType bannerType;
		public RewardCategory rewardCategory;
		public string rewardValue;
		public BPCurrencyType costCurrency;
		public int currentCost;
		public int oldCost;

		/// <summary>
		/// Copies a town record field by field: the record's extraLabel becomes the banner type,
		/// and its in-game costs become the current and old prices.
		/// </summary>
		public StoreEntryData(TownRecord townRecord)
		{
			isActive = townRecord.isActive;
			townIdentifier = townRecord.identifier;
			bannerType = townRecord.extraLabel;
			rewardCategory = townRecord.rewardCategory;
			rewardValue = townRecord.rewardValue;
			costCurrency = townRecord.ingameCostCurrency;
			currentCost = townRecord.ingameCost;
			oldCost = townRecord.oldIngameCost;
		}
		/// <summary>
		/// Builds an entry with only the active flag set while every other field keeps its default;
		/// StoreCell.UpdateVisuals hides the cell when the flag is false.
		/// </summary>
		public StoreEntryData(bool isActive)
		{
			this.isActive = isActive;
		}
		public StoreEntryData(bool isActive, TownIdentifier townIdentifier, string title, RewardCategory rewardCategory, string rewardValue, InsideBannerType bannerType, BPCurrencyType costCurrency, int currentCost, int oldCost)
		{
			this.isActive = isActive;
			this.townIdentifier = townIdentifier;
			this.bannerType = bannerType;
			this.rewardCategory = rewardCategory;
			this.rewardValue = rewardValue;
			this.costCurrency = costCurrency;
			this.currentCost = currentCost;
			this.oldCost = oldCost;
		}
	}
}
