/*
 * Lets a player, or the AI, punch one of the tiles GetMainTargetableTiles returns and produces a
 * SaveablePugilistPunchAct for the first chosen tile. Targets are single tiles with no covered
 * area. The AI prefers a targetable tile that is a guaranteed position and otherwise draws among
 * targetable move tiles by weight. RespondSelect toggles tiles with a cap of playerObject.target.
 */
using LinqExtensions;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PugilistPunchAction : PlayerAction
{
	private List<Tile> targetingTiles;
	public PugilistPunchAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		targetingTiles = new List<Tile>();
	}

	/// <summary>
	/// The act is prioritized when a targetable tile is a guaranteed position. Otherwise the draw
	/// is weighted over move tiles that are also targetable, and it returns false when there are
	/// none.
	/// </summary>
	public override bool TryGetAIActSub(out AIAct aiAct)
	{
		List<Tile> mainTargetableTiles = GetMainTargetableTiles();

		List<Tile> guarenteedPositions = mapData.GetGuaranteedPlayerPositions(playerObject);
		List<Tile> collectionIntersect = mainTargetableTiles.IntersectSafeList(guarenteedPositions);

		if(collectionIntersect.Count>0)
		{
			Tile targetTile = collectionIntersect[BPRandom.Next(collectionIntersect.Count)];
			aiAct = new AIAct
			{
				boardAct = new SaveablePugilistPunchAct(playerObject, targetTile),
				prioritize=true
			};
			return true;
		}

		WeightedDoubleRandomizer<Tile> weighted = new WeightedDoubleRandomizer<Tile>();

		Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject); 
		foreach(KeyValuePair<Tile, double> item in moveTiles) 
		{
			if(!mainTargetableTiles.Contains(item.Key))
			{
				continue;
			}

			weighted.AddElement(item.Key, item.Value);
		}

		if(weighted.GetElementCount() == 0)
		{
			aiAct = new AIAct();
			return false;
		}

		Tile pickedCollection = weighted.GetRandomElement(true);

		aiAct = new AIAct
		{
			boardAct = new SaveablePugilistPunchAct(playerObject, pickedCollection),
			prioritize=false
		};
		return true;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles();
	}

	public override Tile GetMainTargetedTile()
	{
		if(targetingTiles.Count == 0) 
			return playerObject.currentPosition.GetValue();

		return targetingTiles[targetingTiles.Count-1];
	}

	/// <summary>
	/// Reselecting a tile unhighlights and drops it. A new tile is appended, and past
	/// playerObject.target the oldest is dropped, so with a cap of 1 each click replaces the
	/// previous choice.
	/// </summary>
	public override void RespondSelect(Tile tile)
	{
		int index = targetingTiles.FindIndex(i=>i==tile);
		if(index >= 0)
		{
			actionVisualizer.UnSelectTile(targetingTiles[index]);
			targetingTiles.RemoveAt(index); 
		}
		else
		{
			targetingTiles.Add(tile);
			actionVisualizer.SelectTile(tile, true);
			if(targetingTiles.Count>playerObject.target)
			{
				actionVisualizer.UnSelectTile(targetingTiles[0]);
				targetingTiles.RemoveAt(0); 
			}
		}
	}

	/// <summary>
	/// Reports every targetable tile as unsafe.
	/// </summary>
	public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject) 
	{
		return GetMainTargetableTiles();
	}

	public override bool AllowSubmit()
	{
		if(targetingTiles.Count == 0) 
			return false;

		return true;
	}

	/// <summary>
	/// Besides clearing the choice, offers the targetable tiles for selection again.
	/// </summary>
	public override void Reset()
	{
		targetingTiles.Clear();
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Uses the first remaining choice; AllowSubmit keeps this from running on an empty list.
		return new SaveablePugilistPunchAct(playerObject, targetingTiles[0]);
	}

	public override bool KeepFocus()
	{
		if(targetingTiles.Count == 0) 
			return false;

		return true;
	}

	public override ActionIconType GetActionIconType() 
	{
		return ActionIconType.Punch;
	}
}
