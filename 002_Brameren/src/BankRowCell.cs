/*
 * Shows one row of bank offers in an EnhancedScroller list. SetData stores the row data and the
 * owning handler, then Refresh grows or shrinks a pool of BankCell instances to match the row's
 * entries and gives each cell its entry. Buy presses from the cells come back through OnPressBuy
 * and are passed on to the handler.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BankRowCell : EnhancedScrollerCellView
{
    [SerializeField]
    private BankCell prefab;
    [SerializeField]
    private Transform cellParent;

    private BankRowCellData data;
    private BankTableViewHandler owner;

    private List<BankCell> instances = new List<BankCell>();


    public void SetData(BankRowCellData data, BankTableViewHandler owner)
    {
        this.data = data;
        this.owner = owner;
        this.Refresh();
    }

    public void Refresh()
    {
        this.RefreshCellView();

        // Surplus cells are removed from the end, so the remaining cells keep their order. A row
        // that had 3 entries and now has 2 loses its last cell.
        while (instances.Count > data.entries.Length)
        {
            int index = instances.Count - 1;
            GameObject.Destroy(instances[index].gameObject);
            instances.RemoveAt(index);
        }

        while (instances.Count < data.entries.Length)
        {
            BankCell newInstance = GameObject.Instantiate(prefab, cellParent);
            instances.Add(newInstance);
        }

        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].UpdateVisuals(this, data.entries[i]);
        }
    }

    public void OnPressBuy(ITownPurchaseSource source, TownIdentifier identifier)
    {
        if (this.owner != null)
        {
            this.owner.OnCellPressBuy(source, identifier);
        }
    }
}
