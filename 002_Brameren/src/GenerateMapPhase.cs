/*
 * Loads the map scene, builds the tile map for the current game mode, and passes the resulting map
 * data and spawn list to the board manager. It then waits until the map has been visualized.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GenerateMapPhase : Phase {

	//---------------------------------------------------------------------
	// Inspector fields
	[SerializeField]
	private MapSceneLoader mapSceneLoader;
	[SerializeField]
	private MapVisualizer mapVisualizer;

	//---------------------------------------------------------------------
	// Overrides
	protected override IEnumerator ExecuteRoutine()
	{
		yield return mapSceneLoader.Load(false);
		
		GameModeData gameModeData = Singleton<GameController>.Instance.GameModeData;
		TileCollection mapTiles = MapGeneration.CreateMap(gameModeData.map);

		int players = SingleSceneSingleton<BoardManager>.Instance.ScoreManager.GetWinningPlayers().Count;
		// A count of 0 or 1 winning players falls back to the full player roster size.
		if(players <= 1) { players = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.Length; }
		
		MapData callbackData = new MapData(mapTiles.tiles, mapTiles.ghostTiles, gameModeData.map, gameModeData.mapSetting, gameModeData.matchRules);
		MapSpawnData mapSpawnData = DataManager.MapSettingModel.GetMapSpawnObjects(gameModeData.mapSetting, gameModeData.matchRules);
		SingleSceneSingleton<BoardManager>.Instance.OnMapCreated(callbackData, mapSpawnData);

		yield return mapVisualizer.VisualizeMap(callbackData, true);
	}

	/// <summary>
	/// Reached through Phase.ResetPhase, so the loader and visualizer are cleared whenever
	/// GameSimulation resets all phases.
	/// </summary>
	protected override void ResetSimulation()
	{
		mapSceneLoader.ResetSimulation();
		mapVisualizer.ResetSimulation();
	}

}
