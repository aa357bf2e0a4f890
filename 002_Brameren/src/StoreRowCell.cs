/*
 * Keeps one scroller row's StoreCell children in step with its StoreRowCellData. Refresh grows or
 * shrinks the pooled list of instances to the entry count, then redraws each cell with the entry
 * at the same index. Buy presses from the cells are passed on to the table view handler that set
 * the data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public partial class StoreRowCell : EnhancedScrollerCellView
{
	[SerializeField] StoreCell prefab = null;
	[SerializeField] Transform cellParent = null;

	//--------------------------------------------------------------------------------------------------------------

	StoreRowCellData data;
	GeneralStoreTableViewHandler owner;
	/// <summary>
	/// After Refresh, instances[i] shows data.entries[i]. Cells are reused across refreshes, and
	/// only the surplus is destroyed or created.
	/// </summary>
	List<StoreCell> instances = new List<StoreCell>();

	//--------------------------------------------------------------------------------------------------------------

	public void SetData(StoreRowCellData data, GeneralStoreTableViewHandler owner)
	{
		this.data = data;
		this.owner = owner;
		Refresh();
	}
	public void Refresh()
	{
		RefreshCellView();

		// Remove if we currently have more cells
		while(instances.Count > data.entries.Length)
		{
			int last = instances.Count - 1;
			Destroy(instances[last].gameObject);
			instances.RemoveAt(last);
		}

		// Add if we don't have enough cells
		while(instances.Count < data.entries.Length)
		{
			StoreCell instance = Instantiate(prefab, cellParent);
			instances.Add(instance);
		}

		// Update all visuals
		for(int i = 0; i < instances.Count ; ++i)
		{
			instances[i].UpdateVisuals(this, data.entries[i]);
		}
	}

	//--------------------------------------------------------------------------------------------------------------
	#region Event bindings

	public void OnPressBuy(ITownPurchaseSource source, TownIdentifier identifier)
	{
		// With no owner set, the press is dropped.
		if(owner != null)
		{
			owner.OnCellPressBuy(source, identifier);
		}
	}

	#endregion
}
