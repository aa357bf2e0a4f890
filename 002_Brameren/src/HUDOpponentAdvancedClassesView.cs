/*
 * Lists one class cell for each class the player selected, rebuilding all cells on every SetData
 * or Refresh. Dead classes are drawn with the ghost material and the in-game dead flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUDOpponentAdvancedClassesView : MonoBehaviour
{
	#region Inspector Variables
	[SerializeField] ClassGridViewCell cellPrefab;
	[SerializeField] Transform cellParent;
	#endregion 

	PlayerObject playerObject;
	List<ClassGridViewCell> cellInstances = new List<ClassGridViewCell>();


	#region Setup
	/// <summary>
	/// Refresh reads playerObject, so SetData has to run before any direct Refresh call.
	/// </summary>
	public void SetData(PlayerObject value)
	{
		playerObject = value;
		Refresh();
	}

	public void Refresh()
	{
		// Clean up first
		foreach(ClassGridViewCell icon in cellInstances)
		{
			Destroy(icon.gameObject);
		}
		cellInstances.Clear();

		// Create for the classes this player has selected this round
		foreach(ClassData classData in playerObject.playerData.selectedClasses)
		{
			// One dead flag drives both the ghost material and the dead marker.
			bool dead = classData.dead;
			ClassGridViewData classIconData = new ClassGridViewData(true)
			{
				classIdentifier = classData.playerClass,
				isAvailable = true,
				isUnlocked = true,
				isGrave = false,
				showLevelProgress = false,
				backgroundColor = DataManager.CardRarityModel.GetRarityColor(classData.rarity),
				useGhostMaterial = dead,
				showIngameDead = dead
			};

			ClassGridViewCell cell = Instantiate(cellPrefab, cellParent);
			cell.data = classIconData;
			cell.Refresh();

			cellInstances.Add(cell);
		}
	}
	#endregion 
}
