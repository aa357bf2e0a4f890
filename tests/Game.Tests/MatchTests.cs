using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestSession;

/// <summary>
/// The match engine on the shipped 7x7 board, run by BoardManager and GameSimulation's phases as the
/// Game template joins them. The tests play the map scene's part (the board without its art) and the
/// players' part (the acts they submit); CalculationPhase resolves each turn.
/// </summary>
public class MatchTests
{
	const long BanditUid = 1, SniperUid = 2;

	/// <summary>Builds the board as GenerateMapPhase does and places the players where the test says, as InitialSpawnPhase does.</summary>
	public class PlaceBoardPhase : Phase
	{
		public static Dictionary<long, TileLocation> places;

		protected override IEnumerator ExecuteRoutine()
		{
			// The map scene loads over a few frames, by which time the visualizer has started.
			yield return new WaitUntil(() => BoardManager.Instance.mapVisualizer.visualObjectLoader != null);
			GameModeData gameModeData = GameController.Instance.GameModeData;
			TileCollection mapTiles = MapGeneration.CreateMap(gameModeData.map);
			MapData mapData = new MapData(mapTiles.tiles, mapTiles.ghostTiles, gameModeData.map, gameModeData.mapSetting, gameModeData.matchRules);
			BoardManager.Instance.OnMapCreated(mapData, DataManager.MapSettingModel.GetMapSpawnObjects(gameModeData.mapSetting, gameModeData.matchRules));
			foreach (MultiplayerCollectionData player in MultiplayerPlayerManager.Instance.PlayersData)
				new PlayerObject(mapData, player, player.selectedClasses[0], mapData.tiles[places[player.uid]]);
			// The Sniper plays the local player; the Bandit is another player's (his gear use is reported by his client).
			MultiplayerPlayerManager.Instance.playingPlayerData = MultiplayerPlayerManager.Instance.PlayersData[1];
			yield break;
		}
	}

	/// <summary>Hands the turn's acts to BoardManager, as ActionPhase and SyncActionsPhase do with the players' choices.</summary>
	public class SubmitActsPhase : Phase
	{
		public static Queue<Func<MapData, NewSaveableBoardAct[]>> turns = new Queue<Func<MapData, NewSaveableBoardAct[]>>();

		protected override IEnumerator ExecuteRoutine()
		{
			BoardManager.Instance.saveableBoardActs.AddRange(turns.Dequeue()(BoardManager.Instance.MapData));
			yield break;
		}
	}

	class Waiter : MonoBehaviour
	{
		public bool ready;

		public IEnumerator WaitForData()
		{
			yield return DataManager.WaitForReady();
			ready = true;
		}
	}


	static MultiplayerCollectionData Player(long uid, PlayerClassIdentifier playerClass, params GearIdentifier[] gears)
	{
		return new MultiplayerCollectionData
		{
			uid = uid,
			nickName = "Player " + uid,
			selectedClasses = new[] { new ClassData { playerClass = playerClass, rarity = CardRarityIdentifier.Common, gears = gears } },
		};
	}

	/// <summary>
	/// Loads the sheets, sets up the match (the first town tier's rules on its map) for the Bandit and the Sniper,
	/// lays out the Game template's board objects and runs its phases: the board, then one submit and one calculation
	/// per turn given.
	/// </summary>
	static MapData PlayMatch(Dictionary<long, TileLocation> places, GearIdentifier[] banditGear, params Func<MapData, NewSaveableBoardAct[]>[] turns)
	{
		EngineLoop.Reset();
		FoxgloveLoader.Dataset = null;
		new GameObject("Managers").AddComponent<RuntimeModelDataManager>();
		Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitForData());
		Assert.True(EngineLoop.StepUntil(() => waiter.ready, 10));

		BPRandom.Create(7);
		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(DataManager.TownTiersModel.GetMatchRules(TownTiersIdentifier.CopperCreek));
		GameController.Instance.CacheGameModeData(GameModeData.CreateDataFromParams(TownTiersIdentifier.CopperCreek, rules, rules.mapFilters[0]));
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();
		new GameObject("PlayerProfile").AddComponent<PlayerProfile>().UID = SniperUid;
		new GameObject("MetaGame").AddComponent<MetaGame>();
		MultiplayerPlayerManager players = new GameObject("MultiplayerPlayerManager").AddComponent<MultiplayerPlayerManager>();
		players.SetMultiplayerData(new MultiplayerData(MultiplayerResponseType.Success, rules.mapFilters[0],
			new[] { Player(BanditUid, PlayerClassIdentifier.Bandit, banditGear), Player(SniperUid, PlayerClassIdentifier.Sniper) }, 7, string.Empty));

		// The Game template's objects, inactive while their fields are set, as the scene file holds them.
		GameObject game = new GameObject("Game");
		game.SetActive(false);
		game.AddComponent<GalraTix.SceneInitializer>();
		game.AddComponent<ActionVisualReferencer>();
		GameObject tile = new GameObject("Tile");
		tile.SetActive(false);
		VisualTile tilePrefab = tile.AddComponent<VisualTile>();
		SetField(tilePrefab, "spriteRenderer", tile.AddComponent<SpriteRenderer>());
		MapVisualizer mapVisualizer = game.AddComponent<MapVisualizer>();
		SetField(mapVisualizer, "tilePrefab", tilePrefab);
		mapVisualizer.tileParent = new GameObject("Tiles").transform;
		BoardManager boardManager = game.AddComponent<BoardManager>();
		boardManager.mapVisualizer = mapVisualizer;
		SetField(boardManager, "playerController", game.AddComponent<PlayerController>());
		List<Phase> phases = new List<Phase> { game.AddComponent<PlaceBoardPhase>() };
		foreach (var turn in turns)
		{
			phases.Add(game.AddComponent<SubmitActsPhase>());
			phases.Add(game.AddComponent<CalculationPhase>());
		}
		SetField(game.AddComponent<GameSimulation>(), "phases", phases.ToArray());

		PlaceBoardPhase.places = places;
		SubmitActsPhase.turns = new Queue<Func<MapData, NewSaveableBoardAct[]>>(turns);
		game.SetActive(true);
		Assert.True(EngineLoop.StepUntil(() => GameSimulation.Instance.CurrentPhase == null && boardManager.CurrentTurn == turns.Length, 20));
		return boardManager.MapData;
	}

	static PlayerObject PlayerOf(MapData mapData, long uid)
	{
		return mapData.GetPlayerObject_UID(uid);
	}

	static readonly TileLocation BanditStart = new TileLocation(2, 2), SniperStart = new TileLocation(5, 2);

	static Dictionary<long, TileLocation> Places(TileLocation bandit, TileLocation sniper)
	{
		return new Dictionary<long, TileLocation> { { BanditUid, bandit }, { SniperUid, sniper } };
	}

	[Fact]
	public void AMoveAShotAndAReloadResolveAsTheActionSettingsSay()
	{
		TileLocation step = new TileLocation(3, 2);
		short ammoAfterShot = -1;
		MapData board = PlayMatch(Places(BanditStart, SniperStart), new GearIdentifier[0],
			// Turn 1: the Bandit walks one tile towards the Sniper.
			mapData => new NewSaveableBoardAct[] { new SaveableMoveAct(PlayerOf(mapData, BanditUid), new List<TileMove> { new TileMove(mapData.tiles[step], false) }) },
			// Turn 2: the Bandit shoots the Sniper two tiles away (a bullet is Attack on a Sniper: its death).
			mapData => new NewSaveableBoardAct[] { new SaveableBanditShootAct(PlayerOf(mapData, BanditUid), mapData.tiles[SniperStart]) },
			// Turn 3: the Bandit reloads.
			mapData =>
			{
				ammoAfterShot = PlayerOf(mapData, BanditUid).ammo.GetValue();
				return new NewSaveableBoardAct[] { new SaveableReloadAct(PlayerOf(mapData, BanditUid)) };
			});

		PlayerObject bandit = PlayerOf(board, BanditUid);
		Assert.Equal(board.tiles[step], bandit.currentPosition.GetValue());
		PlayerObject sniper = PlayerOf(board, SniperUid);
		Assert.True(sniper.dead.GetValue());
		Assert.DoesNotContain(sniper, board.playerObjects);
		// The Bandit's class has 2 rounds: the shot spent one, the reload filled the gun again.
		Assert.Equal(2, bandit.maxAmmo.GetValue());
		Assert.Equal(1, ammoAfterShot);
		Assert.Equal(2, bandit.ammo.GetValue());
	}

	[Fact]
	public void PoisonTicksDownEachTurnAndKillsWhenItRunsOut()
	{
		PoisonAilment poison = null;
		short remainingAfterFirstTurn = -1;
		bool aliveAfterFirstTurn = false;
		MapData board = PlayMatch(Places(BanditStart, SniperStart), new GearIdentifier[0],
			// Turn 1: the Sniper is poisoned by the Bandit with a timer of 2 (as a poisoning interaction does).
			mapData =>
			{
				poison = new PoisonAilment(mapData, PlayerOf(mapData, SniperUid), PlayerOf(mapData, BanditUid), 2);
				return new NewSaveableBoardAct[0];
			},
			mapData =>
			{
				remainingAfterFirstTurn = poison.deathTimerRemaining;
				aliveAfterFirstTurn = !PlayerOf(mapData, SniperUid).dead.GetValue();
				return new NewSaveableBoardAct[0];
			});

		Assert.Equal(1, remainingAfterFirstTurn);
		Assert.True(aliveAfterFirstTurn);
		Assert.Equal(0, poison.deathTimerRemaining);
		Assert.True(PlayerOf(board, SniperUid).dead.GetValue());
	}

	[Fact]
	public void AGearsLastUseDisablesItAndTakesItsAdditionAway()
	{
		int usesBeforeShot = -1;
		bool fastShot = false;
		MapData board = PlayMatch(Places(BanditStart, SniperStart), new[] { GearIdentifier.QuickDrawGloves },
			// Turn 1: the gloves' shot goes first (fast priority) and spends their one use.
			mapData =>
			{
				PlayerObject bandit = PlayerOf(mapData, BanditUid);
				usesBeforeShot = bandit.gears[0].usesRemaining;
				fastShot = bandit.ContainsAddition(out PassiveQuickDrawGloves gloves);
				return new NewSaveableBoardAct[] { new SaveableBanditShootAct(bandit, mapData.tiles[SniperStart]) };
			});

		BaseGear gear = PlayerOf(board, BanditUid).gears.Single();
		Assert.IsType<QuickDrawGlovesGear>(gear);
		Assert.Equal(DataManager.GearModel.GetGearRecord(GearIdentifier.QuickDrawGloves).uses, usesBeforeShot);
		Assert.Equal(1, usesBeforeShot);
		Assert.True(fastShot);
		Assert.Equal(0, gear.usesRemaining);
		Assert.True(gear.disabled);
		Assert.True(gear.additionsRemoved);
		Assert.False(PlayerOf(board, BanditUid).ContainsAddition(out PassiveQuickDrawGloves _));

		// A turn's save (as a reconnect or replay loads it) brings the spent gear back on its owner, still disabled.
		GameSaveData save = (GameSaveData)ByteArrayWriter.ConvertToObject(ByteArrayWriter.ConvertToByteArray_Safe(BoardManager.Instance.GetBoardSaveData()));
		TileCollection tiles = MapGeneration.CreateMap(save.mapIdentifier);
		save.mapDataSaveData.LoadSaveData(tiles.tiles, tiles.ghostTiles);
		Assert.NotSame(board, BoardManager.Instance.MapData);
		PlayerObject loadedBandit = PlayerOf(BoardManager.Instance.MapData, BanditUid);
		BaseGear loadedGear = loadedBandit.gears.Single();
		Assert.IsType<QuickDrawGlovesGear>(loadedGear);
		Assert.Same(loadedBandit, loadedGear.playerObject);
		Assert.True(loadedGear.disabled);
		Assert.Equal(0, loadedGear.usesRemaining);
		Assert.False(loadedBandit.ContainsAddition(out PassiveQuickDrawGloves _));
	}

	[Fact]
	public void TheScoreManagerRanksByPointsAndEndsTheMatchWithOneClassStanding()
	{
		bool winnerBeforeShot = true;
		MapData board = PlayMatch(Places(BanditStart, SniperStart), new GearIdentifier[0],
			mapData =>
			{
				winnerBeforeShot = BoardManager.Instance.ScoreManager.IsThereAWinner();
				return new NewSaveableBoardAct[] { new SaveableBanditShootAct(PlayerOf(mapData, BanditUid), mapData.tiles[SniperStart]) };
			});

		IScoreManager scores = BoardManager.Instance.ScoreManager;
		Assert.False(winnerBeforeShot);
		// The kill scores one point for the shooter (a bullet on a Sniper is ScorePoints), short of the goal.
		Assert.Equal(1, scores.GetScoreForPlayer(BanditUid));
		Assert.Equal(0, scores.GetScoreForPlayer(SniperUid));
		Assert.Equal(1, scores.GetPlayerPosition(BanditUid));
		Assert.Equal(2, scores.GetPlayerPosition(SniperUid));
		Assert.True(scores.TargetScore > 1);
		Assert.Empty(scores.GetWinningPlayers());
		// Each player brought one class, and only the Bandit's still lives: the match has a winner.
		Assert.True(scores.IsThereAWinner());
	}
}
