/*
 * Base component for extra tile visuals that react only to one configured VisualTrigger; any
 * public call with a different trigger is ignored. It always records tile changes, even while
 * hidden, but forwards them to the subclass hooks only when shown, so a later ShowVisuals can work
 * from the stored tiles. Show and Hide act only on a real change of the hidden flag, so repeated
 * calls never run a hook twice in a row.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class ExtraVisualEffects : MonoBehaviour
{
    [SerializeField]
	private VisualTrigger visualTrigger;
	[SerializeField]
	protected MapVisualizer mapVisualizer;
	[SerializeField]
	public bool hideOnFinalized;

	protected List<Tile> tiles;
	protected PlayerObject playerObject;

	protected virtual void Awake()
	{
		tiles = new List<Tile>();

		if (SingleSceneSingleton<BoardManager>.Exists)
		{
			// Replaces the serialized map visualizer with the board's one whenever a BoardManager
			// exists in the scene.
			mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		}
	}

	public void SetPlayerObject(PlayerObject playerObject)
	{
		this.playerObject = playerObject;
	}

	protected abstract void SetVisualsSub(MapData mapData, List<Tile> tiles);
    protected abstract void AddVisualSub(MapData mapData, Tile tile);
    protected abstract void RemoveVisualSub(MapData mapData, Tile tile);
    protected abstract void ShowVisualsSub(MapData mapData);
    protected abstract void HideVisualsSub(MapData mapData);

    public void SetVisuals(MapData mapData, List<Tile> tiles, VisualTrigger visualTrigger)
	{
		if (this.visualTrigger != visualTrigger)
		{
			return;
		}

		// Copies the list so later changes to the caller's list do not alter the stored tiles.
		this.tiles = new List<Tile>(tiles);

		if (hidden)
		{
			return;
		}

		SetVisualsSub(mapData, this.tiles);
	}

	public void AddVisual(MapData mapData, Tile tile, VisualTrigger visualTrigger)
	{
		if (this.visualTrigger != visualTrigger)
		{
			return;
		}
		
		tiles.Add(tile);

		if (hidden)
		{
			return;
		}

		AddVisualSub(mapData, tile);
	}

	public void RemoveVisual(MapData mapData, Tile tile, VisualTrigger visualTrigger)
	{
		if (this.visualTrigger != visualTrigger)
		{
			return;
		}

		tiles.Remove(tile);

		if (hidden)
		{
			return;
		}

		RemoveVisualSub(mapData, tile);
	}

	/// <summary>
	/// Starts true, so nothing is drawn until the first matching ShowVisuals call.
	/// </summary>
	private bool hidden = true;

	public void ShowVisuals(MapData mapData, VisualTrigger visualTrigger)
	{
		if (this.visualTrigger != visualTrigger)
		{
			return;
		}

		if (!hidden) return;

		hidden = false;

		ShowVisualsSub(mapData);
	}

	public void HideVisuals(MapData mapData, VisualTrigger visualTrigger)
	{
		if (this.visualTrigger != visualTrigger)
		{
			return;
		}

		if (hidden) return;

		hidden = true;

		HideVisualsSub(mapData);
	}
}
