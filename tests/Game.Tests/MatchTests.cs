using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

	/// <summary>
	/// Sets up the match (the first town tier's rules on its map, the shipped 7x7 board) for the Bandit, with the gear
	/// given, and the Sniper on their start tiles, and runs the Game template's phases as MatchRulesTests lays them
	/// out: the board, then one submit and one calculation per turn given.
	/// </summary>
	static MapData PlayMatch(GearIdentifier[] banditGear, params Func<MapData, NewSaveableBoardAct[]>[] turns)
	{
		BoardManager boardManager = MatchRulesTests.LayOut(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { MatchRulesTests.Player(BanditUid, PlayerClassIdentifier.Bandit, CardRarityIdentifier.Common, banditGear), MatchRulesTests.Player(SniperUid, PlayerClassIdentifier.Sniper) },
			new[] { BanditStart, SniperStart }, turns);
		Assert.True(EngineLoop.StepUntil(() => GameSimulation.Instance.CurrentPhase == null && boardManager.CurrentTurn == turns.Length, 20));
		return boardManager.MapData;
	}

	static readonly TileLocation BanditStart = new TileLocation(2, 2), SniperStart = new TileLocation(5, 2);

	[Fact]
	public void AMoveAShotAndAReloadResolveAsTheActionSettingsSay()
	{
		TileLocation step = new TileLocation(3, 2);
		short ammoAfterShot = -1;
		MapData board = PlayMatch(new GearIdentifier[0],
			// Turn 1: the Bandit walks one tile towards the Sniper.
			mapData => new NewSaveableBoardAct[] { new SaveableMoveAct(MatchRulesTests.PlayerOf(mapData, BanditUid), new List<TileMove> { new TileMove(mapData.tiles[step], false) }) },
			// Turn 2: the Bandit shoots the Sniper two tiles away (a bullet is Attack on a Sniper: its death).
			mapData => new NewSaveableBoardAct[] { new SaveableBanditShootAct(MatchRulesTests.PlayerOf(mapData, BanditUid), mapData.tiles[SniperStart]) },
			// Turn 3: the Bandit reloads.
			mapData =>
			{
				ammoAfterShot = MatchRulesTests.PlayerOf(mapData, BanditUid).ammo.GetValue();
				return new NewSaveableBoardAct[] { new SaveableReloadAct(MatchRulesTests.PlayerOf(mapData, BanditUid)) };
			});

		PlayerObject bandit = MatchRulesTests.PlayerOf(board, BanditUid);
		Assert.Equal(board.tiles[step], bandit.currentPosition.GetValue());
		PlayerObject sniper = MatchRulesTests.PlayerOf(board, SniperUid);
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
		MapData board = PlayMatch(new GearIdentifier[0],
			// Turn 1: the Sniper is poisoned by the Bandit with a timer of 2 (as a poisoning interaction does).
			mapData =>
			{
				poison = new PoisonAilment(mapData, MatchRulesTests.PlayerOf(mapData, SniperUid), MatchRulesTests.PlayerOf(mapData, BanditUid), 2);
				return new NewSaveableBoardAct[0];
			},
			mapData =>
			{
				remainingAfterFirstTurn = poison.deathTimerRemaining;
				aliveAfterFirstTurn = !MatchRulesTests.PlayerOf(mapData, SniperUid).dead.GetValue();
				return new NewSaveableBoardAct[0];
			});

		Assert.Equal(1, remainingAfterFirstTurn);
		Assert.True(aliveAfterFirstTurn);
		Assert.Equal(0, poison.deathTimerRemaining);
		Assert.True(MatchRulesTests.PlayerOf(board, SniperUid).dead.GetValue());
	}

	[Fact]
	public void AGearsLastUseDisablesItAndTakesItsAdditionAway()
	{
		int usesBeforeShot = -1;
		bool fastShot = false;
		MapData board = PlayMatch(new[] { GearIdentifier.QuickDrawGloves },
			// Turn 1: the gloves' shot goes first (fast priority) and spends their one use.
			mapData =>
			{
				PlayerObject bandit = MatchRulesTests.PlayerOf(mapData, BanditUid);
				usesBeforeShot = bandit.gears[0].usesRemaining;
				fastShot = bandit.ContainsAddition(out PassiveQuickDrawGloves gloves);
				return new NewSaveableBoardAct[] { new SaveableBanditShootAct(bandit, mapData.tiles[SniperStart]) };
			});

		BaseGear gear = MatchRulesTests.PlayerOf(board, BanditUid).gears.Single();
		Assert.IsType<QuickDrawGlovesGear>(gear);
		Assert.Equal(DataManager.GearModel.GetGearRecord(GearIdentifier.QuickDrawGloves).uses, usesBeforeShot);
		Assert.Equal(1, usesBeforeShot);
		Assert.True(fastShot);
		Assert.Equal(0, gear.usesRemaining);
		Assert.True(gear.disabled);
		Assert.True(gear.additionsRemoved);
		Assert.False(MatchRulesTests.PlayerOf(board, BanditUid).ContainsAddition(out PassiveQuickDrawGloves _));

		// A turn's save (as a reconnect or replay loads it) brings the spent gear back on its owner, still disabled.
		GameSaveData save = (GameSaveData)ByteArrayWriter.ConvertToObject(ByteArrayWriter.ConvertToByteArray_Safe(BoardManager.Instance.GetBoardSaveData()));
		TileCollection tiles = MapGeneration.CreateMap(save.mapIdentifier);
		save.mapDataSaveData.LoadSaveData(tiles.tiles, tiles.ghostTiles);
		Assert.NotSame(board, BoardManager.Instance.MapData);
		PlayerObject loadedBandit = MatchRulesTests.PlayerOf(BoardManager.Instance.MapData, BanditUid);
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
		MapData board = PlayMatch(new GearIdentifier[0],
			mapData =>
			{
				winnerBeforeShot = BoardManager.Instance.ScoreManager.IsThereAWinner();
				return new NewSaveableBoardAct[] { new SaveableBanditShootAct(MatchRulesTests.PlayerOf(mapData, BanditUid), mapData.tiles[SniperStart]) };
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
