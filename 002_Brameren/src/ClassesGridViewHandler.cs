using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of selectable character-class cells, one per class from the class model, carrying
/// availability, unlock state and rarity colour.
/// </summary>
public class ClassesGridViewHandler : SelectableGridViewHandler<ClassGridViewCell, ClassGridViewData>
{
    private ClassGridViewCell cachedCellForPosition;

    public void Reload()
    {
        // Missing card data leaves a cell both unavailable and locked rather than failing the
        // reload.
        List<PlayerClassIdentifier> list = DataManager.PlayerClassModel.GetClassList();
        List<ClassGridViewData> list2 = new List<ClassGridViewData>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            var data = MetaGame.CharacterCards.GetCardData(list[i]);

            ClassGridViewData item = new ClassGridViewData(false)
            {
                classIdentifier = list[i],
                isAvailable = data != null && data.isAvailable,
                isUnlocked = data != null && data.isUnlocked,
                backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(list[i])
            };
            list2.Add(item);
        }

        SetDataSet(list2);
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
