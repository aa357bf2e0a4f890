/*
 * Marks a store row as a bundle row, so handlers choose the bundle prefab.
 */
using UnityEngine;

public class BundleRowCellData : StoreRowCellData
{
    public BundleRowCellData(StoreEntryData[] entries) : base(entries) { }
}
