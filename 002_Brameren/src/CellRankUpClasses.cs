/*
 * Shows the player classes unlocked by a rank-up as grid cells. Each InsertReward call parses the
 * identifier as a number, turns it into a class identifier and spawns one cell under the parent.
 * ResetRankUp destroys every spawned cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellRankUpClasses : CellRankUpView
{
    [SerializeField] private ClassGridViewCell classCellPrefab;
    [SerializeField] private RectTransform classCellParent;

    private List<ClassGridViewCell> classCells = new List<ClassGridViewCell>();

    protected override void ResetRankUpSub()
    {
        foreach (ClassGridViewCell cellInstance in this.classCells)
        {
            Destroy(cellInstance.gameObject);
        }

        this.classCells.Clear();
    }

    protected override void InsertRewardSub(string identifier, string value)
    {
        // this is a class identifier
        int identifierNumber;
        // A non-numeric identifier is skipped, so no cell is created for it.
        if (int.TryParse(identifier, out identifierNumber))
        {
            // The parsed int is cast through short before it becomes the enum value, so "3" gives
            // class value 3.
            PlayerClassIdentifier temp = (PlayerClassIdentifier) (short) identifierNumber;
            var cellInstance = Instantiate(classCellPrefab, classCellParent);
            // The rarity colour is read when the cell is inserted, so a later rarity change does
            // not reach the cell until it is rebuilt.
            cellInstance.data = new ClassGridViewData(true)
            {
                classIdentifier = temp,
                isAvailable = true,
                isUnlocked = false,
                backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(temp)
            };

            // Refresh runs after data is assigned so that the cell draws the new values.
            cellInstance.Refresh();

            classCells.Add(cellInstance);
        }
    }
}
