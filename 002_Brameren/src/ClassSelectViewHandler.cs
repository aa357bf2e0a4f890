using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of every class the class sheet offers, one ClassGridViewCell each, carrying its
/// availability, unlock state and rarity colour. A cell shows as selected while its class is the
/// previewing class; the selected class is the one GetSelectedCell returns.
/// </summary>
public class ClassSelectViewHandler : SelectableGridViewHandler<ClassGridViewCell, ClassGridViewData>
{
	private enum SortMethod
	{
		Default,
		Unlocked,
	}

	/// <summary>
	/// Localization keys of the sort methods, in SortMethod order.
	/// </summary>
	private static readonly string[] SORT_METHOD_KEYS = { "SORT: DEFAULT", "SORT: UNLOCKED" };

	private SortMethod sortMethod = SortMethod.Default;
	private PlayerClassIdentifier selectedClass = PlayerClassIdentifier.None;

	/// <summary>
	/// Rebuilds the cells from the class sheet and the player's cards, in the current sort order.
	/// </summary>
	public void Reload()
	{
		List<PlayerClassIdentifier> classes = DataManager.PlayerClassModel.GetClassList();
		List<ClassGridViewData> cellData = new List<ClassGridViewData>(classes.Count);
		foreach (PlayerClassIdentifier classIdentifier in classes)
		{
			// A class whose cards have not been synced yet shows as unavailable and locked.
			PlayerCardsData cardsData = MetaGame.CharacterCards.GetCardData(classIdentifier);
			cellData.Add(new ClassGridViewData(false)
			{
				classIdentifier = classIdentifier,
				isAvailable = cardsData != null && cardsData.isAvailable,
				isUnlocked = cardsData != null && cardsData.isUnlocked,
				backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(classIdentifier),
			});
		}
		if (sortMethod == SortMethod.Unlocked)
		{
			// A stable sort, so classes keep their sheet order within each group.
			List<ClassGridViewData> unlockedFirst = cellData.FindAll(data => data.isUnlocked);
			unlockedFirst.AddRange(cellData.FindAll(data => !data.isUnlocked));
			cellData = unlockedFirst;
		}
		SetDataSet(cellData);
	}

	/// <summary>
	/// Makes the class the previewing one; its cell then shows as selected.
	/// </summary>
	public void PreviewClassCell(PlayerClassIdentifier classIdentifier)
	{
		MetaGame.CharacterCards.PreviewingClass.value = classIdentifier;
	}

	public void SelectClassCell(PlayerClassIdentifier classIdentifier)
	{
		selectedClass = classIdentifier;
		Refresh();
	}

	/// <summary>
	/// Null when the selected class has no cell.
	/// </summary>
	public ClassGridViewCell GetSelectedCell()
	{
		return cells.Find(cell => cell.gameObject.activeSelf && cell.data.classIdentifier == selectedClass);
	}

	public void ToggleSortMethod()
	{
		sortMethod = sortMethod == SortMethod.Default ? SortMethod.Unlocked : SortMethod.Default;
		Reload();
	}

	public string GetCurrentFilterText()
	{
		return SORT_METHOD_KEYS[(int)sortMethod];
	}
}
