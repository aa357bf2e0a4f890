/*
 * On start, builds match rules and tiles from the three inspector identifiers, packs them into
 * MapData and hands it to the visualizer's coroutine.
 */
using UnityEngine;

public class MapGenerationCaller : MonoBehaviour
{
	public MapVisualizer visualizer;
	public MapIdentifier mapIdentifier;
	public MapSettingIdentifier mapSettings;
	public MatchRulesIdentifier matchRules;

	public void Start()
	{
		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(matchRules);

		TileCollection tiles = MapGeneration.CreateMap(mapIdentifier);

		MapData mapData = new MapData(tiles.tiles, tiles.ghostTiles, mapIdentifier, mapSettings, rules);

		StartCoroutine(visualizer.VisualizeMap(mapData, false));
	}
}
