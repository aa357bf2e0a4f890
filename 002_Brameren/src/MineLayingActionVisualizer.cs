/*
 * Visualizes mine laying on a set of tiles, giving each tile either a not-mine-laying highlight or
 * a mine-laying marker, tracked per tile in two dictionaries. SetMineLayingTiles clears all
 * markers and marks every given tile as unselected. Selecting or unselecting a tile swaps its
 * marker between the two states. Either state can optionally hide the map's base tile beneath its
 * marker, and each removal path shows that tile again. Enable, Disable and Destroy apply one state
 * to every tracked marker.
 */
using System.Collections.Generic;

using UnityEngine;

public class MineLayingActionVisualizer : ActionVisualizer
{
	[SerializeField]
	private bool hideBaseVisualTileMineLaying;
	[SerializeField]
	private bool hideBaseVisualTileNotMineLaying;
	[SerializeField]
	private GameObject mineLayingState;
	[SerializeField]
	private ActionSelectedTile notMineLayingState;


	private Dictionary<Tile, GameObject> mineLayingInstances;
	private Dictionary<Tile, ActionSelectedTile> notMineLayingInstances;

	private List<Tile> mineLayingTiles;


	protected override void Awake()
	{
		base.Awake();

		mineLayingInstances = new Dictionary<Tile, GameObject>();
		notMineLayingInstances = new Dictionary<Tile, ActionSelectedTile>();
		mineLayingTiles = new List<Tile>();
	}


	/// <summary>
	/// Tears down every existing marker first, showing hidden base tiles again, then rebuilds from
	/// a copy of the list; when the highlight prefab is set, a tile listed twice makes
	/// Dictionary.Add throw.
	/// </summary>
	public void SetMineLayingTiles(List<Tile> mineLayingTiles)
	{
		foreach (Tile tile in mineLayingInstances.Keys)
		{
			Destroy(mineLayingInstances[tile]);
			if (hideBaseVisualTileMineLaying)
			{
				mapVisualizer.GetVisualTile(tile).Show();
			}
		}
		foreach (Tile tile in notMineLayingInstances.Keys)
		{
			Destroy(notMineLayingInstances[tile].gameObject);
			if (hideBaseVisualTileNotMineLaying)
			{
				mapVisualizer.GetVisualTile(tile).Show();
			}
		}

		// Cleared only after both loops, because removing keys while enumerating them would throw.
		notMineLayingInstances.Clear();
		mineLayingInstances.Clear();

		this.mineLayingTiles = new List<Tile>(mineLayingTiles);

		foreach (Tile tile in this.mineLayingTiles)
		{
			AddEffectNotMineLaying(tile);
		}
	}

	/// <summary>
	/// Expects the tile to hold a not-mine-laying marker; when that prefab is set, the removal's
	/// indexer throws KeyNotFoundException otherwise.
	/// </summary>
	public void SelectMineLayTile(Tile tile)
	{
		RemoveEffectNotMineLaying(tile);
		AddEffectMineLaying(tile);
	}

	public void UnSelectMineLayTile(Tile tile)
	{
		RemoveEffectMineLaying(tile);
		AddEffectNotMineLaying(tile);
	}


	/// <summary>
	/// Plays the special select effect only on unselected tiles, skipping entries whose object
	/// Unity reports as destroyed.
	/// </summary>
	public override void ShowSpecialHighlight()
	{
		foreach (ActionSelectedTile selectedTile in notMineLayingInstances.Values)
		{
			if (selectedTile != null)
			{
				selectedTile.specialSelectEffect.Play(true);
			}
		}
	}


	protected virtual void AddEffectMineLaying(Tile tile)
	{
		// With no prefab assigned, this state is simply not shown and no entry is stored, which is
		// why the matching remove method checks the same field.
		if (mineLayingState == null) return;

		mineLayingInstances.Add(tile, InstantiateOnTile(mineLayingState, tile, hideBaseVisualTileMineLaying));
	}

	protected virtual void RemoveEffectMineLaying(Tile tile)
	{
		if (mineLayingState == null) return;

		Destroy(mineLayingInstances[tile]);
		mineLayingInstances.Remove(tile);
		if (hideBaseVisualTileMineLaying)
		{
			VisualTile visualTile = mapVisualizer.GetVisualTile(tile);
			visualTile.Show();
		}
	}


	protected virtual void AddEffectNotMineLaying(Tile tile)
	{
		if (notMineLayingState == null) return;

		notMineLayingInstances.Add(tile, InstantiateOnTile(notMineLayingState, tile, hideBaseVisualTileNotMineLaying));
	}

	protected virtual void RemoveEffectNotMineLaying(Tile tile)
	{
		if (notMineLayingState == null) return;

		Destroy(notMineLayingInstances[tile].gameObject);
		notMineLayingInstances.Remove(tile);
		if (hideBaseVisualTileNotMineLaying)
		{
			VisualTile visualTile = mapVisualizer.GetVisualTile(tile);
			visualTile.Show();
		}
	}

	/// <summary>
	/// Reactivates every marker and hides the base tile again wherever that marker's state is set
	/// to hide it.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		foreach (KeyValuePair<Tile, GameObject> pair in mineLayingInstances)
		{
			pair.Value.gameObject.SetActive(true);
			if (hideBaseVisualTileMineLaying)
			{
				mapVisualizer.GetVisualTile(pair.Key).Hide();
			}
		}
		foreach (KeyValuePair<Tile, ActionSelectedTile> pair in notMineLayingInstances)
		{
			pair.Value.gameObject.SetActive(true);
			if (hideBaseVisualTileNotMineLaying)
			{
				mapVisualizer.GetVisualTile(pair.Key).Hide();
			}
		}
	}

	public override void Disable()
	{
		base.Disable();

		foreach (GameObject gameObject in mineLayingInstances.Values)
		{
			gameObject.SetActive(false);
		}

		foreach (ActionSelectedTile selectedTile in notMineLayingInstances.Values)
		{
			selectedTile.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys all markers without showing hidden base tiles, then clears all tracking before the
	/// base teardown runs.
	/// </summary>
	public override void Destroy()
	{
		foreach (KeyValuePair<Tile, GameObject> pair in mineLayingInstances)
		{
			Destroy(pair.Value);
		}
		foreach (KeyValuePair<Tile, ActionSelectedTile> pair in notMineLayingInstances)
		{
			Destroy(pair.Value.gameObject);
		}

		mineLayingInstances.Clear();
		notMineLayingInstances.Clear();
		mineLayingTiles.Clear();

		base.Destroy();
	}
}
