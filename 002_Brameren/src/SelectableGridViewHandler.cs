using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// T1 is the cell view type and T2 is the data item. Unlike SelectableTableViewHandler there is
/// no scroller: one cell per item is made from the prefab under this object (its layout lays
/// them out), cells are reused across data sets and the spare ones are hidden.
/// </summary>
public abstract class SelectableGridViewHandler<T1, T2> : MonoBehaviour where T1 : SelectableViewCell<T2>
{
	[SerializeField] protected T1 cellPrefab;

	protected List<T2> dataSet = new List<T2>();
	protected List<T1> cells = new List<T1>();

	public void SetDataSet(List<T2> dataSet)
	{
		this.dataSet = dataSet;
		Refresh();
	}

	/// <summary>
	/// Hands every item to its cell again, making the cells that are missing.
	/// </summary>
	protected virtual void Refresh()
	{
		for (int i = 0; i < dataSet.Count; i++)
		{
			if (i >= cells.Count)
			{
				T1 cell = Instantiate(cellPrefab, transform);
				cell.OnCellSelected += HandleCellSelected;
				cells.Add(cell);
			}
			cells[i].gameObject.SetActive(true);
			cells[i].SetData(dataSet[i], i, i, 0);
		}
		for (int i = dataSet.Count; i < cells.Count; i++)
		{
			cells[i].gameObject.SetActive(false);
		}
	}

	private void HandleCellSelected(SelectableViewCell<T2> cell)
	{
		OnCellSelected((T1)cell);
	}

	/// <summary>
	/// Called when one of the cells is pressed.
	/// </summary>
	protected virtual void OnCellSelected(T1 cell)
	{
	}
}
