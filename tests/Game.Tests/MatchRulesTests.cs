using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;
using static TestSession;

/// <summary>
/// The match rules that need more than one plain match's rows (the other classes, hazards, helpers, sudden deaths,
/// ghosts, wanted players, earnings), run on the shipped sheets by BoardManager and GameSimulation's phases as in
/// MatchTests: its phases stand in for the map scene and the players' submitted acts.
/// </summary>
public class MatchRulesTests
{
	const long FirstUid = 1, SecondUid = 2;

	class Waiter : MonoBehaviour
	{
		public bool ready;

		public IEnumerator WaitForData()
		{
			yield return DataManager.WaitForReady();
			ready = true;
		}
	}

	internal static MultiplayerCollectionData Player(long uid, PlayerClassIdentifier playerClass, CardRarityIdentifier rarity = CardRarityIdentifier.Common, params GearIdentifier[] gears)
	{
		return new MultiplayerCollectionData
		{
			uid = uid,
			nickName = "Player " + uid,
			selectedClasses = new[] { new ClassData { playerClass = playerClass, rarity = rarity, gears = gears } },
		};
	}

	/// <summary>
	/// Loads the sheets, sets up the tier's match on the map given, places the players (the second one plays on this
	/// device) and runs one submit and one calculation per turn given.
	/// </summary>
	internal static MapData Play(TownTiersIdentifier tier, MapIdentifier map, MultiplayerCollectionData[] players, TileLocation[] places, params Func<MapData, NewSaveableBoardAct[]>[] turns)
	{
		BoardManager boardManager = LayOut(tier, map, players, places, turns);
		Assert.True(EngineLoop.StepUntil(() => GameSimulation.Instance.CurrentPhase == null && boardManager.CurrentTurn == turns.Length, 40));
		return boardManager.MapData;
	}

	/// <summary>
	/// Loads the sheets and lays out the tier's match on the map given with the Game template's board objects, inactive
	/// while their fields are set as the scene file holds them, then wakes them: the board phase, then one submit and
	/// one calculation per turn given.
	/// </summary>
	internal static BoardManager LayOut(TownTiersIdentifier tier, MapIdentifier map, MultiplayerCollectionData[] players, TileLocation[] places, Func<MapData, NewSaveableBoardAct[]>[] turns)
	{
		FoxgloveLoader.Dataset = Connect();
		new GameObject("Managers").AddComponent<RuntimeModelDataManager>();
		Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitForData());
		Assert.True(EngineLoop.StepUntil(() => waiter.ready, 10));

		BPRandom.Create(7);
		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(DataManager.TownTiersModel.GetMatchRules(tier));
		GameController.Instance.CacheGameModeData(GameModeData.CreateDataFromParams(tier, rules, map));
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();
		new GameObject("PlayerProfile").AddComponent<PlayerProfile>().UID = players[1].uid;
		new GameObject("MetaGame").AddComponent<MetaGame>();
		new GameObject("MultiplayerPlayerManager").AddComponent<MultiplayerPlayerManager>()
			.SetMultiplayerData(new MultiplayerData(MultiplayerResponseType.Success, map, players, 7, string.Empty));

		GameObject game = new GameObject("Game");
		game.SetActive(false);
		game.AddComponent<GalraTix.SceneInitializer>();
		game.AddComponent<ActionVisualReferencer>();
		GameObject tile = new GameObject("Tile");
		tile.SetActive(false);
		VisualTile tilePrefab = tile.AddComponent<VisualTile>();
		Set(tilePrefab, "spriteRenderer", tile.AddComponent<SpriteRenderer>());
		MapVisualizer mapVisualizer = game.AddComponent<MapVisualizer>();
		Set(mapVisualizer, "tilePrefab", tilePrefab);
		mapVisualizer.tileParent = new GameObject("Tiles").transform;
		BoardManager boardManager = game.AddComponent<BoardManager>();
		boardManager.mapVisualizer = mapVisualizer;
		Set(boardManager, "playerController", game.AddComponent<PlayerController>());
		List<Phase> phases = new List<Phase> { game.AddComponent<MatchTests.PlaceBoardPhase>() };
		foreach (var turn in turns)
		{
			phases.Add(game.AddComponent<MatchTests.SubmitActsPhase>());
			phases.Add(game.AddComponent<CalculationPhase>());
		}
		Set(game.AddComponent<GameSimulation>(), "phases", phases.ToArray());

		MatchTests.PlaceBoardPhase.places = new Dictionary<long, TileLocation>();
		for (int i = 0; i < players.Length; i++)
			MatchTests.PlaceBoardPhase.places[players[i].uid] = places[i];
		MatchTests.SubmitActsPhase.turns = new Queue<Func<MapData, NewSaveableBoardAct[]>>(turns);
		game.SetActive(true);
		return boardManager;
	}


	static Func<MapData, NewSaveableBoardAct[]>[] Idle(int turns, Action<MapData> eachTurn = null)
	{
		return Enumerable.Repeat<Func<MapData, NewSaveableBoardAct[]>>(mapData => { eachTurn?.Invoke(mapData); return new NewSaveableBoardAct[0]; }, turns).ToArray();
	}

	internal static PlayerObject PlayerOf(MapData mapData, long uid)
	{
		return mapData.GetPlayerObject_UID(uid);
	}

	static IEnumerable<BoardObject> EverSpawned(MapData mapData)
	{
		return mapData.boardObjects.Concat(mapData.removedBoardObjects);
	}

	static readonly TileLocation Left = new TileLocation(2, 2), Right = new TileLocation(5, 2);

	[Fact]
	public void BotsOfEveryClassGetActsFromTheirClassActionsAndPlayThem()
	{
		PlayerClassIdentifier[] all =
		{
			PlayerClassIdentifier.Bandit, PlayerClassIdentifier.Outlaw, PlayerClassIdentifier.Marauder, PlayerClassIdentifier.Pugilist,
			PlayerClassIdentifier.Sniper, PlayerClassIdentifier.Survivalist, PlayerClassIdentifier.Trapper, PlayerClassIdentifier.Demolitionist,
			PlayerClassIdentifier.Hermit, PlayerClassIdentifier.Desperado, PlayerClassIdentifier.Bomber, PlayerClassIdentifier.Thief,
		};
		TileLocation[] corners = { new TileLocation(1, 1), new TileLocation(7, 1), new TileLocation(1, 7), new TileLocation(7, 7) };
		for (int match = 0; match < all.Length / 4; match++)
		{
			MultiplayerCollectionData[] bots = Enumerable.Range(0, 4).Select(i => Player(i + 1, all[match * 4 + i], CardRarityIdentifier.Legendary)).ToArray();
			foreach (MultiplayerCollectionData bot in bots)
				bot.aiControlled = true;
			Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands, bots, corners, Idle(4));

			// Each bot moved, shot or laid a trap (a quest action of its own), none only waited to be punished.
			foreach (MultiplayerCollectionData bot in bots)
				Assert.True(bot.MatchResolveData.moveCount + bot.MatchResolveData.shootCount > 0, bot.selectedClasses[0].playerClass + " did not act");
		}
	}

	[Fact]
	public void ATrappersBearTrapSpringsOnTheNextPlayerWhoBleedsToDeathForTheTrapper()
	{
		TileLocation trapTile = Left, stepAside = new TileLocation(3, 2), victimStart = new TileLocation(1, 2);
		bool bleedingAfterStep = false, aliveAfterStep = false;
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Trapper), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { trapTile, victimStart },
			// Turn 1: the Trapper steps aside and leaves a trap where he stood (one of his traps, his ammo).
			mapData => new NewSaveableBoardAct[] { new SaveableTrapperMoveAct(PlayerOf(mapData, FirstUid), true, new List<TileMove> { new TileMove(mapData.tiles[stepAside], false) }) },
			// Turn 2: the Sniper walks onto it.
			mapData =>
			{
				Assert.Equal(1, PlayerOf(mapData, FirstUid).ammo.GetValue());
				return new NewSaveableBoardAct[] { new SaveableMoveAct(PlayerOf(mapData, SecondUid), new List<TileMove> { new TileMove(mapData.tiles[trapTile], false) }) };
			},
			mapData =>
			{
				bleedingAfterStep = PlayerOf(mapData, SecondUid).ailments.OfType<BleedAilment>().Any();
				aliveAfterStep = !PlayerOf(mapData, SecondUid).dead.GetValue();
				return new NewSaveableBoardAct[0];
			});

		// The trap sprang and is gone; the bleed (two turns) killed the Sniper and scored for the trap's owner.
		Assert.True(bleedingAfterStep);
		Assert.True(aliveAfterStep);
		Assert.DoesNotContain(board.boardObjects, o => o.relationshipIdentifier.GetValue() == ActionResultsIdentifier.BearTrap);
		Assert.True(PlayerOf(board, SecondUid).dead.GetValue());
		Assert.Equal(1, BoardManager.Instance.ScoreManager.GetScoreForPlayer(FirstUid));
	}

	[Fact]
	public void ARattlesnakeBitesTheAdjacentPlayerOnItsTurnAndThePoisonKills()
	{
		HazardObject snake = null;
		PoisonAilment poison = null;
		bool aliveAfterBite = false;
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { Left, Right },
			// Turn 1: a snake lies next to the Sniper (as the map's spawner would put it there).
			mapData =>
			{
				snake = new HazardObject(mapData, HazardIdentifier.Rattlesnake, mapData.tiles[new TileLocation(6, 2)]);
				return new NewSaveableBoardAct[0];
			},
			mapData =>
			{
				poison = PlayerOf(mapData, SecondUid).ailments.OfType<PoisonAilment>().SingleOrDefault();
				aliveAfterBite = !PlayerOf(mapData, SecondUid).dead.GetValue();
				return new NewSaveableBoardAct[0];
			});

		Assert.NotNull(poison);
		Assert.Same(snake, poison.source);
		Assert.True(aliveAfterBite);
		Assert.True(PlayerOf(board, SecondUid).dead.GetValue());
		Assert.False(PlayerOf(board, FirstUid).dead.GetValue());
	}

	[Fact]
	public void ATornadoFlingingAPlayerAsACougarKillsHimLeavesHimDeadAndTheTurnResolves()
	{
		// The tornado in the corner has one free way out, onto the Bandit; the cougar beside him goes for its prey.
		TileLocation corner = new TileLocation(1, 1), bandit = new TileLocation(2, 1);
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { bandit, new TileLocation(6, 6) },
			mapData =>
			{
				new ObstacleObject(mapData, ObstaclesIdentifier.RockLarge, mapData.tiles[new TileLocation(1, 2)]);
				new ObstacleObject(mapData, ObstaclesIdentifier.RockLarge, mapData.tiles[new TileLocation(2, 2)]);
				new HazardObject(mapData, HazardIdentifier.Tornado, mapData.tiles[corner]);
				new HazardObject(mapData, HazardIdentifier.Cougar, mapData.tiles[new TileLocation(3, 1)]);
				return new NewSaveableBoardAct[0];
			},
			mapData => new NewSaveableBoardAct[0]);

		PlayerObject flung = PlayerOf(board, FirstUid);
		Assert.True(flung.dead.GetValue());
		Assert.Null(flung.currentPosition.GetValue());
		Assert.Equal(1, flung.playerData.MatchResolveData.tornadoCount);
		Assert.Equal(board.tiles[bandit], board.boardObjects.OfType<HazardObject>().Single(h => h.hazardIdentifier == HazardIdentifier.Cougar).currentPosition.GetValue());
	}

	[Fact]
	public void TheSecondTiersMapSpawnsItsHazardsAndHelpersTurnByTurn()
	{
		MultiplayerCollectionData first = Player(FirstUid, PlayerClassIdentifier.Bandit), second = Player(SecondUid, PlayerClassIdentifier.Sniper);
		// Spare classes keep the match going when a hazard kills a piece.
		foreach (MultiplayerCollectionData player in new[] { first, second })
			player.selectedClasses = Enumerable.Range(0, 3).Select(i => new ClassData { playerClass = player.selectedClasses[0].playerClass, rarity = CardRarityIdentifier.Common, gears = new GearIdentifier[0] }).ToArray();
		MapData board = Play(TownTiersIdentifier.IronMesa, MapIdentifier.TheOutlands, new[] { first, second }, new[] { Left, Right }, Idle(10));

		MapSettingRecord setting = DataManager.MapSettingModel.GetRecordData(MapSettingIdentifier.TroubleInOutlands);
		Assert.Equal(setting.hazardRecords.OrderBy(h => h), EverSpawned(board).OfType<HazardObject>().Select(h => h.hazardIdentifier).Distinct().OrderBy(h => h));
		Assert.Equal(setting.helperRecords.OrderBy(h => h), EverSpawned(board).OfType<HelperObject>().Select(h => h.helperIdentifier).Distinct().OrderBy(h => h));
		// Each kind keeps to its one piece alive at a time.
		Assert.All(board.boardObjects.OfType<HazardObject>().GroupBy(h => h.hazardIdentifier), g => Assert.Single(g));
	}

	/// <summary>The tiles of the shortest walk between two tiles, both ends included.</summary>
	static List<Tile> Walk(Tile from, Tile to)
	{
		new PathCalculator().TryGetPathInList(from, to, 1, false, out List<NodeInfo> nodes);
		return nodes.Select(n => (Tile)n.node).ToList();
	}

	[Fact]
	public void AHorseWaitsForTheCarrotAndItsRiderMovesFurtherThanOnFoot()
	{
		TileLocation horseTile = new TileLocation(3, 2);
		int farthestOnFoot = 0;
		Tile gallop = null;
		short movementMounted = 0;
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Bandit, CardRarityIdentifier.Common, GearIdentifier.FreshCarrot, GearIdentifier.Saddle), Player(SecondUid, PlayerClassIdentifier.Sniper) },
			new[] { Left, new TileLocation(6, 6) },
			// Turn 1: a horse stands next to the Bandit, who carries a carrot (so it stays) and walks onto it.
			mapData =>
			{
				new HelperObject(mapData, HelperIdentifier.WildHorse, mapData.tiles[horseTile]);
				PlayerObject bandit = PlayerOf(mapData, FirstUid);
				Tile start = bandit.currentPosition.GetValue();
				farthestOnFoot = bandit.currentMoveAction.GetMoveTiles(mapData, bandit).ToList().Max(t => Walk(start, t).Count - 1);
				return new NewSaveableBoardAct[] { new SaveableMoveAct(bandit, new List<TileMove> { new TileMove(mapData.tiles[horseTile], false) }) };
			},
			// Turn 2: mounted (the saddle keeps him from being bucked off), he rides to a tile three steps away.
			mapData =>
			{
				PlayerObject bandit = PlayerOf(mapData, FirstUid);
				Tile start = bandit.currentPosition.GetValue();
				movementMounted = bandit.movement.GetValue();
				gallop = bandit.currentMoveAction.GetMoveTiles(mapData, bandit).ToList().First(t => Walk(start, t).Count - 1 == 3);
				return new NewSaveableBoardAct[] { new SaveableMoveAct(bandit, Walk(start, gallop).Skip(1).Select(t => new TileMove(t, false)).ToList()) };
			});

		PlayerObject rider = PlayerOf(board, FirstUid);
		Assert.Equal(2, farthestOnFoot);
		Assert.Equal(3, movementMounted);
		Assert.Equal(gallop, rider.currentPosition.GetValue());
		Assert.Equal(ActionResultsIdentifier.HorseMounted, rider.relationshipIdentifier.GetValue());
		Assert.Empty(board.boardObjects.OfType<HelperObject>());
	}

	[Fact]
	public void AMountedRidersRangeHoldsEveryTileWithinHisMovement()
	{
		TileLocation horseTile = new TileLocation(3, 2);
		// Each class rides with its own mounted move action.
		foreach ((PlayerClassIdentifier playerClass, CardRarityIdentifier rarity) in new[] { (PlayerClassIdentifier.Bomber, CardRarityIdentifier.Uncommon), (PlayerClassIdentifier.Bandit, CardRarityIdentifier.Common), (PlayerClassIdentifier.Trapper, CardRarityIdentifier.Common) })
		{
			List<Tile> inReach = null, range = null;
			Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
				new[] { Player(FirstUid, playerClass, rarity, GearIdentifier.FreshCarrot, GearIdentifier.Saddle), Player(SecondUid, PlayerClassIdentifier.Sniper) },
				new[] { Left, new TileLocation(6, 6) },
				// Turn 1: the rider walks onto a horse next to him.
				mapData =>
				{
					new HelperObject(mapData, HelperIdentifier.WildHorse, mapData.tiles[horseTile]);
					return new NewSaveableBoardAct[] { new SaveableMoveAct(PlayerOf(mapData, FirstUid), new List<TileMove> { new TileMove(mapData.tiles[horseTile], false) }) };
				},
				// Turn 2: mounted, his range holds each tile a walk of at most his movement reaches.
				mapData =>
				{
					PlayerObject rider = PlayerOf(mapData, FirstUid);
					Tile start = rider.currentPosition.GetValue();
					inReach = mapData.tiles.Values.Where(t => new PathCalculator().TryGetPathInList(start, t, rider.moveableHeight.GetValue(), false, out List<NodeInfo> nodes)
						&& nodes.Count - 1 <= rider.movement.GetValue()).ToList();
					range = rider.currentMoveAction.GetMoveTiles(mapData, rider).ToList();
					return new NewSaveableBoardAct[0];
				});

			Assert.True(inReach.Count > 10);
			Assert.Empty(inReach.Except(range).Select(t => t.tileLocation));
		}
	}

	[Fact]
	public void EachMapsSuddenDeathStartsAtItsTurnAndBringsItsKegsOrAnimals()
	{
		foreach (MapIdentifier map in new[] { MapIdentifier.TheOutlands, MapIdentifier.Backwoods })
		{
			List<int> perTurn = new List<int>();
			Func<MapData, int> count = mapData => map == MapIdentifier.TheOutlands
				? mapData.boardObjects.Count(o => o.relationshipIdentifier.GetValue() == ActionResultsIdentifier.PowderKeg)
				: mapData.boardObjects.Count(o => o is HazardObject);
			// The first tier's rules on these maps: their sudden death and obstacles, no spawned hazards or helpers.
			MapData board = Play(TownTiersIdentifier.CopperCreek, map,
				new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { Left, Right },
				Idle(7, mapData => perTurn.Add(count(mapData))));
			SuddenDeathDetails details = DataManager.MapSettingModel.GetSuddenDeathDetails(board.settingsIdentifier);
			perTurn.Add(count(board));

			Assert.Equal(map == MapIdentifier.TheOutlands ? SuddenDeathIdentifier.PowderKegs : SuddenDeathIdentifier.WildAnimals, board.suddenDeath.suddenDeathIdentifier);
			// perTurn[n] is the board before turn n's calculation: nothing until the start turn's calculation has run.
			Assert.All(perTurn.Take(details.startTimer + 1), n => Assert.Equal(0, n));
			Assert.True(perTurn[details.startTimer + 1] >= 1);
		}
	}

	[Fact]
	public void ASavedDustStormBlowsOnInTheSameDirectionWhenLoaded()
	{
		// The Badlands' dust storm starts at turn 10; a turn's save (as a reconnect loads it) is taken while it blows.
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { Left, Right }, Idle(12));
		DustStormSuddenDeath storm = Assert.IsType<DustStormSuddenDeath>(board.suddenDeath);
		GameSaveData save = (GameSaveData)ByteArrayWriter.ConvertToObject(ByteArrayWriter.ConvertToByteArray_Safe(BoardManager.Instance.GetBoardSaveData()));
		TileCollection tiles = MapGeneration.CreateMap(save.mapIdentifier);
		save.mapDataSaveData.LoadSaveData(tiles.tiles, tiles.ghostTiles);

		Assert.Equal(storm.stormDirection, Assert.IsType<DustStormSuddenDeath>(BoardManager.Instance.MapData.suddenDeath).stormDirection);
	}

	[Fact]
	public void AShortFuseMakesTheNextDynamiteGoOffInTheTurnItIsThrown()
	{
		MultiplayerCollectionData[] players() => new[] { Player(FirstUid, PlayerClassIdentifier.Demolitionist, CardRarityIdentifier.Uncommon), Player(SecondUid, PlayerClassIdentifier.Bandit) };
		TileLocation target = new TileLocation(4, 2);
		Func<MapData, NewSaveableBoardAct[]> shoot = mapData => new NewSaveableBoardAct[] { new SaveableDemolitionistThrowAct(PlayerOf(mapData, FirstUid), mapData.tiles[target]) };
		bool aliveAfterThrow = false;

		// A plain throw: the fuse burns two turns.
		MapData plain = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands, players(), new[] { Left, target },
			shoot, mapData => { aliveAfterThrow = !PlayerOf(mapData, SecondUid).dead.GetValue(); return new NewSaveableBoardAct[0]; });
		Assert.True(aliveAfterThrow);
		Assert.True(PlayerOf(plain, SecondUid).dead.GetValue());

		// Turn 1 the skill (unlocked at Uncommon), turn 2 the throw: the Bandit dies that same turn.
		MapData shortFuse = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands, players(), new[] { Left, target },
			mapData => new NewSaveableBoardAct[] { PlayerOf(mapData, FirstUid).activeSkill.action.GetBoardAct() },
			shoot);
		PlayerObject demolitionist = PlayerOf(shortFuse, FirstUid);
		Assert.True(demolitionist.activeSkill.unlocked);
		Assert.True(demolitionist.activeAbilityUsed);
		Assert.True(PlayerOf(shortFuse, SecondUid).dead.GetValue());
		Assert.Empty(demolitionist.ailments.OfType<ShortFuseAilment>());
		Assert.Equal(1, BoardManager.Instance.ScoreManager.GetScoreForPlayer(FirstUid));
	}

	[Fact]
	public void ASkillStillSelectedWhenItResolvesLeavesItsButtonDisabledSoItCanNotBePickedAgain()
	{
		// The HUD's skill button; the turn's act is handed on with the skill still selected, as the tutorial's
		// ActionPhase does, so the act's callback is what deselects it.
		PlayerClassActiveSkillView button = null;
		bool pickedAgain = true;
		Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { Player(FirstUid, PlayerClassIdentifier.Demolitionist, CardRarityIdentifier.Uncommon), Player(SecondUid, PlayerClassIdentifier.Bandit) }, new[] { Left, Right },
			mapData =>
			{
				PlayerObject demolitionist = PlayerOf(mapData, FirstUid);
				button = Make<PlayerClassActiveSkillView>("activeSkillView");
				Activate(button);
				button.data.value = demolitionist.activeSkill;
				button.OnPressedIcon();
				Assert.True(demolitionist.activeSkill.selected.value);
				return new NewSaveableBoardAct[] { demolitionist.activeSkill.action.GetBoardAct() };
			},
			mapData =>
			{
				button.OnPressedIcon();
				pickedAgain = PlayerOf(mapData, FirstUid).activeSkill.selected.value;
				return new NewSaveableBoardAct[0];
			});

		Assert.False(pickedAgain);
	}

	[Fact]
	public void ARareSniperWhoStandsStillDropsOutOfTheOthersSight()
	{
		foreach (CardRarityIdentifier rarity in new[] { CardRarityIdentifier.Common, CardRarityIdentifier.Rare })
		{
			List<bool> hidden = new List<bool>();
			MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
				new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper, rarity) }, new[] { Left, Right },
				Idle(3, mapData => hidden.Add(PlayerOf(mapData, SecondUid).invisibleToUIDs.Contains(FirstUid))));

			// The passive (Out of Sight, unlocked from Rare) hides him after two still turns, for one turn.
			bool unlocked = rarity == CardRarityIdentifier.Rare;
			Assert.Equal(new[] { false, false, unlocked }, hidden);
			Assert.Empty(PlayerOf(board, SecondUid).invisibleToUIDs);
		}
	}

	[Fact]
	public void ADeadPlayerLeavesAGhostSpawnerOnlyWhereTheRulesAllowGhosts()
	{
		foreach (TownTiersIdentifier tier in new[] { TownTiersIdentifier.CopperCreek, TownTiersIdentifier.IronMesa })
		{
			MapData board = Play(tier, MapIdentifier.TheBadlands,
				new[] { Player(FirstUid, PlayerClassIdentifier.Bandit), Player(SecondUid, PlayerClassIdentifier.Sniper) }, new[] { new TileLocation(3, 2), Right },
				mapData => new NewSaveableBoardAct[] { new SaveableBanditShootAct(PlayerOf(mapData, FirstUid), mapData.tiles[Right]) });

			PlayerObject sniper = PlayerOf(board, SecondUid);
			Assert.True(sniper.dead.GetValue());
			List<GhostSpawnerAilment> spawners = board.boardObjects.SelectMany(o => o.ailments).OfType<GhostSpawnerAilment>().ToList();
			if (!GameController.Instance.GameModeData.matchRules.allowGhosts)
			{
				Assert.Empty(spawners);
				continue;
			}
			GhostSpawnerAilment spawner = Assert.Single(spawners);
			Assert.Same(sniper, spawner.playerObject);
			Assert.Equal(board.tiles[Right], spawner.target.currentPosition.GetValue());
		}
	}

	[Fact]
	public void APlayerPunishedToDeathForIdlingCountsNoKillForHimself()
	{
		MultiplayerCollectionData idler = Player(FirstUid, PlayerClassIdentifier.Demolitionist);
		Func<MapData, NewSaveableBoardAct[]> idle = mapData => new NewSaveableBoardAct[] { new SaveablePunishAct(PlayerOf(mapData, FirstUid)) };
		Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands, new[] { idler, Player(SecondUid, PlayerClassIdentifier.Bandit) }, new[] { Left, Right }, idle, idle);

		Assert.True(idler.selectedClasses[0].dead);
		Assert.Equal(0, idler.MatchResolveData.kills);
		Assert.Equal(0, idler.MatchResolveData.killStreak);
	}

	[Fact]
	public void AKillStreakOfTheSettingsLengthMakesTheKillerWantedWithTheTiersBounty()
	{
		// Three players stand around the tile the Demolitionist's dynamite lands on.
		TileLocation centre = new TileLocation(4, 4);
		MultiplayerCollectionData killer = Player(FirstUid, PlayerClassIdentifier.Demolitionist);
		List<bool> wantedBefore = new List<bool>();
		MapData board = Play(TownTiersIdentifier.CopperCreek, MapIdentifier.TheBadlands,
			new[] { killer, Player(SecondUid, PlayerClassIdentifier.Bandit), Player(3, PlayerClassIdentifier.Sniper), Player(4, PlayerClassIdentifier.Bandit) },
			new[] { new TileLocation(1, 4), new TileLocation(3, 4), new TileLocation(5, 4), new TileLocation(4, 5) },
			mapData => new NewSaveableBoardAct[] { new SaveableDemolitionistThrowAct(PlayerOf(mapData, FirstUid), mapData.tiles[centre]) },
			mapData => { wantedBefore.Add(killer.WillBecomeWanted()); return new NewSaveableBoardAct[0]; });

		Assert.Equal(new[] { false }, wantedBefore);
		Assert.Equal(DataManager.SettingsModel.GetKillsToBecomeWanted(), killer.MatchResolveData.killStreak);
		Assert.True(killer.WillBecomeWanted());
		Assert.Equal(DataManager.MatchAnteModel.GetBountyStart(MatchAnteIdentifier.CopperCreekAnte), killer.MatchResolveData.wantedBounty);
		Assert.True(board.playerObjects.All(p => p.playerData == killer));
	}

	[Fact]
	public void KillingAWantedRiderPaysHisBountyOnTopOfThePayoutByPosition()
	{
		MultiplayerCollectionData bandit = Player(FirstUid, PlayerClassIdentifier.Bandit), sniper = Player(SecondUid, PlayerClassIdentifier.Sniper);
		int bounty = 0;
		sniper.MatchResolveData.wanted = true;
		short riderMovement = 0;
		ActionResultsIdentifier riderKind = default;
		MapData board = Play(TownTiersIdentifier.IronMesa, MapIdentifier.TheBadlands, new[] { bandit, sniper }, new[] { new TileLocation(3, 2), Right },
			mapData =>
			{
				sniper.MatchResolveData.wantedBounty = bounty = DataManager.MatchAnteModel.GetBountyStart(MatchAnteIdentifier.IronMesaAnte);
				return new NewSaveableBoardAct[0];
			},
			mapData =>
			{
				riderMovement = PlayerOf(mapData, SecondUid).movement.GetValue();
				riderKind = PlayerOf(mapData, SecondUid).relationshipIdentifier.GetValue();
				return new NewSaveableBoardAct[] { new SaveableBanditShootAct(PlayerOf(mapData, FirstUid), mapData.tiles[Right]) };
			});

		// The wanted player rode the wanted horse; the kill scored and paid the killer his bounty.
		Assert.Equal(ActionResultsIdentifier.WantedStarted, riderKind);
		Assert.Equal(2, riderMovement);
		Assert.True(PlayerOf(board, SecondUid).dead.GetValue());
		Assert.Equal(bounty, bandit.MatchResolveData.wantedBountyEarned);
		Assert.False(sniper.MatchResolveData.wanted);

		// The earnings as ResolvePhase asks for them: the tier's pot split by position, the bounty on top.
		IScoreManager scores = BoardManager.Instance.ScoreManager;
		GameModeData gameMode = GameController.Instance.GameModeData;
		Assert.Equal(MatchAnteIdentifier.IronMesaAnte, gameMode.goldMatchAnte);
		int pot = DataManager.MatchAnteModel.GetPotSize(gameMode.goldMatchAnte);
		ResultViewData first = MetaGame.MatchEarnings.CalculateMatchRewards(gameMode, scores.GetAllPositions(), scores.GetPlayerPosition(FirstUid), bandit);
		ResultViewData second = MetaGame.MatchEarnings.CalculateMatchRewards(gameMode, scores.GetAllPositions(), scores.GetPlayerPosition(SecondUid), sniper);
		Assert.Equal(1, scores.GetScoreForPlayer(FirstUid));
		Assert.Equal(1, scores.GetPlayerPosition(FirstUid));
		Assert.Equal(Mathf.RoundToInt(pot * 0.5f) + bounty, first.totalGold);
		Assert.Contains(first.goldRows, r => r.value == bounty);
		Assert.Equal(Mathf.RoundToInt(pot * 0.3f), second.totalGold);
	}
}
