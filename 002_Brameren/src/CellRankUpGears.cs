/*
 * Shows the gear unlocked by a rank-up as normal gear grid cells. There is one cell per numeric
 * identifier passed to InsertReward. ResetRankUp destroys them all and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellRankUpGears : CellRankUpView
{
    [SerializeField] private GearGridViewCell gearCellPrefab;
    [SerializeField] private RectTransform gearCellParent;

    private List<GearGridViewCell> gearCells = new List<GearGridViewCell>();

    protected override void ResetRankUpSub()
    {
        foreach (GearGridViewCell cellInstance in this.gearCells)
        {
            Destroy(cellInstance.gameObject);
        }

        this.gearCells.Clear();
    }

    protected override void InsertRewardSub(string identifier, string value)
    {
        // this is a gear identifier
        int identifierNumber;
        // An identifier that does not parse is skipped, so no cell is created for it.
        if (int.TryParse(identifier, out identifierNumber))
        {
            // Cast through short, so "12" gives gear value 12.
            GearIdentifier gearIdentifier = (GearIdentifier) (short) identifierNumber;

            GearGridViewCell cellInstance = Instantiate(this.gearCellPrefab, this.gearCellParent);
            cellInstance.data = new GearGridViewData(GearViewType.Normal, gearIdentifier);

            // Refresh is called after data is set so that the cell shows that gear.
            cellInstance.Refresh();

            this.gearCells.Add(cellInstance);
        }
    }
}
