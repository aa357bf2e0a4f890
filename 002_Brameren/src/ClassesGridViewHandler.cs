using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of selectable character-class cells, one per class from the class model, carrying
/// availability, unlock state and rarity colour.
/// </summary>
public class ClassesGridViewHandler : SelectableGridViewHandler<ClassGridViewCell, ClassGridViewData>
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

    private ClassGridViewCell cachedCellForPosition;
    private SortMethod sortMethod = SortMethod.Default;

    public void Reload()
    {
        // Missing card data leaves a cell both unavailable and locked rather than failing the
        // reload.
        List<PlayerClassIdentifier> classIds = DataManager.PlayerClassModel.GetClassList();
        List<ClassGridViewData> cellData = new List<ClassGridViewData>(classIds.Count);
        for (int i = 0; i < classIds.Count; i++)
        {
            var data = MetaGame.CharacterCards.GetCardData(classIds[i]);

            ClassGridViewData item = new ClassGridViewData(false)
            {
                classIdentifier = classIds[i],
                isAvailable = data != null && data.isAvailable,
                isUnlocked = data != null && data.isUnlocked,
                backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(classIds[i])
            };
            cellData.Add(item);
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

    private void OnEnable()
    {
        //Bug: In the assets this object has anchoredPosition 0,0 but it has a layout group that overrides the anchoredPosition to not be 0
        //it gets back to 0 when you disable or enable the app or open another tab and come back
        //because this is the root of many UI auto layout this can break the whole rtl rendering
        var currentRectTransform = transform as RectTransform;
        if (currentRectTransform != null)
        {
            // Only y is reset to 0 on enable, because the layout group shifts it and this object
            // is the root of the RTL auto layout; x is left to the layout.
            currentRectTransform.anchoredPosition = new Vector2(currentRectTransform.anchoredPosition.x, 0);
        }
    }

    protected override void OnCellSelected(ClassGridViewCell cell)
    {
        base.OnCellSelected(cell);
        Debug.Log("selected cell " + cell.data.classIdentifier);

        // The selection is passed on to the character cards; what happens if it is refused is
        // decided there.
        MetaGame.CharacterCards.TrySelectClass(cell.data.classIdentifier);
    }

    public void SelectClassCell(PlayerClassIdentifier identifier)
    {
        // A cell shows as selected when its class is the previewing one, so exactly one cell ends
        // up selected if the identifier is present; with an unknown identifier none is.
        MetaGame.CharacterCards.PreviewingClass.value = identifier;
    }

    public void PreviewClassCell(PlayerClassIdentifier identifier)
    {
        SelectClassCell(identifier);
    }

    /// <summary>
    /// The cell of the previewing class; null when that class has no cell.
    /// </summary>
    public ClassGridViewCell GetSelectedCell()
    {
        return cells.Find(c => c.gameObject.activeSelf && c.data.classIdentifier == MetaGame.CharacterCards.PreviewingClass.value);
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

    public Vector3 GetPositionForClass(PlayerClassIdentifier identifier)
    {
        // Repeated lookups of the same class skip the linear search through the cells.
        if (cachedCellForPosition != null && cachedCellForPosition.data.classIdentifier == identifier)
        {
            return cachedCellForPosition.transform.position;
        }

        ClassGridViewCell cell = cells.Find(c => c.data.classIdentifier == identifier);

        if (cell != null)
        {
            cachedCellForPosition = cell;
            return cell.transform.position;
        }

        // An unknown class yields the world origin, so callers cannot tell "not found" from a real
        // position at zero.
        return Vector3.zero;
    }
}
