/*
 * Builds border objects around a set of tiles through BorderCreator, and rebuilds them whenever
 * the visual set is shown, set, added to or removed from. Each rebuild destroys the previous
 * borders first, so only one set of borders exists at a time. When useFader is on, each border
 * gets faderSettings and receives values written to SheenAnimationValue.
 */
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public class BorderLinesVisual : ExtraVisualEffects
{
	// Inspector fields
	[SerializeField] private BorderDetails borderDetails;
	[SerializeField] private Color borderColor;
	
	public bool useFader;
	public BorderGlowEffectSettings faderSettings;
	public TSEffectsGroup sheenAnimation;
	
	private float sheenAnimationValue;

	public float SheenAnimationValue
	{
		get => sheenAnimationValue;
		set
		{
			sheenAnimationValue = value;

			// The value is always stored, but it is only pushed to the borders when useFader is
			// on.
			if (!useFader)
			{
				return;
			}

			foreach (Border boadrBorder in borderObjects)
			{
				boadrBorder.SheenAnimationValue = value;
			}
		}
	}

	private List<BorderGlowEffect> borderGlowEffects = new List<BorderGlowEffect>();
	private List<Border> borderObjects = new List<Border>();

	void Start () {
		// only need to do this once, skew_rot doesn't seem to be updated if this is done in OnShow
		if (sheenAnimation != null)
		{
			sheenAnimation.Play();
		}
	}
	
	private void ClearBorderObjects()
	{
		foreach (Border boardBorder in borderObjects)
		{
			Destroy(boardBorder.gameObject);
		}

		borderObjects.Clear();
		borderGlowEffects.Clear();
	}

	#region Visuals Interface

	protected override void ShowVisualsSub(MapData mapData)
	{
		CreateBorders(mapData, tiles);
	}

	protected override void HideVisualsSub(MapData mapData)
	{
		ClearBorderObjects();
	}

	/// <summary>
	/// Adding or removing one tile rebuilds every border from the inherited tiles list; the tile
	/// argument itself is not read.
	/// </summary>
	protected override void AddVisualSub(MapData mapData,Tile tile)
	{
		ClearBorderObjects();
		CreateBorders(mapData, tiles);
	}

	protected override void RemoveVisualSub(MapData mapData,Tile tile)
	{
		ClearBorderObjects();
		CreateBorders(mapData, tiles);
	}

	protected override void SetVisualsSub(MapData mapData, List<Tile> tiles)
	{
		CreateBorders(mapData, tiles);
	}

	#endregion

	private void CreateBorders(MapData mapData, List<Tile> tiles)
	{
		ClearBorderObjects();
		// An empty tile list leaves no borders, because the clear above has already run.
		if (tiles.Count == 0)
		{
			return;
		}

		// The returned list replaces borderObjects, so new borders receive SheenAnimationValue
		// only on the next setter call.
		borderObjects = SingleSceneSingleton<BorderCreator>.Instance.CreateBorders(mapVisualizer, mapData, tiles, borderDetails, borderColor);

		if (useFader)
		{
			foreach (Border boardBorder in borderObjects)
			{
				boardBorder.FaderSettings = faderSettings;
			}
		}
	}
}
