using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grid of every gear the gear sheet offers, one GearGridViewCell each. A cell is Locked until the
/// player unlocks the gear, on Cooldown while one runs, and IncompatibleWithClass for gear the
/// previewing class cannot use. Pressing a usable cell raises OnGearClicked.
/// </summary>
public class GearSelectViewHandler : SelectableGridViewHandler<GearGridViewCell, GearGridViewData>
{
	private enum SortMethod
	{
		Default,
		Available,
	}

	/// <summary>
	/// Localization keys of the sort methods, in SortMethod order.
	/// </summary>
	private static readonly string[] SORT_METHOD_KEYS = { "SORT: DEFAULT", "SORT: AVAILABLE" };

	[SerializeField] private ScrollRect scrollRect;

	private SortMethod sortMethod = SortMethod.Default;

	public event Action<GearIdentifier> OnGearClicked;

	/// <summary>
	/// Rebuilds the cells from the gear sheet and the player's gear, in the current sort order.
	/// </summary>
	public void Reload()
	{
		PlayerClassIdentifier classIdentifier = MetaGame.CharacterCards.PreviewingClass.value;
		List<GearIdentifier> gears = DataManager.GearModel.GetGearsList();
		List<GearGridViewData> cellData = new List<GearGridViewData>(gears.Count);
		foreach (GearIdentifier gearIdentifier in gears)
		{
			PlayerGearData playerGearData;
			GearViewType viewType = GearViewType.Normal;
			if (!MetaGame.Gears.TryGetGearData(gearIdentifier, out playerGearData) || !playerGearData.isUnlocked)
			{
				viewType = GearViewType.Locked;
			}
			else if (!DataManager.GearModel.IsGearCompatibleWithClass(gearIdentifier, classIdentifier))
			{
				viewType = GearViewType.IncompatibleWithClass;
			}
			else if (playerGearData.activeCooldown > 0)
			{
				viewType = GearViewType.Cooldown;
			}
			cellData.Add(new GearGridViewData(viewType, gearIdentifier));
		}
		if (sortMethod == SortMethod.Available)
		{
			// A stable sort, so gear keeps its sheet order within each group.
			List<GearGridViewData> availableFirst = cellData.FindAll(data => data.gearViewType == GearViewType.Normal);
			availableFirst.AddRange(cellData.FindAll(data => data.gearViewType != GearViewType.Normal));
			cellData = availableFirst;
		}
		SetDataSet(cellData);
	}

	/// <summary>
	/// Scrolls the grid back to its first row.
	/// </summary>
	public void MoveToTop()
	{
		if (scrollRect != null)
		{
			scrollRect.verticalNormalizedPosition = 1f;
		}
	}

	public void ToggleSortMethod()
	{
		sortMethod = sortMethod == SortMethod.Default ? SortMethod.Available : SortMethod.Default;
		Reload();
	}

	public string GetCurrentFilterText()
	{
		return SORT_METHOD_KEYS[(int)sortMethod];
	}

	protected override void OnCellSelected(GearGridViewCell cell)
	{
		base.OnCellSelected(cell);
		if (OnGearClicked != null)
		{
			OnGearClicked(cell.data.gearIdentifier);
		}
	}
}
