using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// SCRATCH (matchcontent): AI-only soak matches to find missing rows; removed before hand-in.
public class ZzScratchSoak
{
	readonly ITestOutputHelper output;
	public ZzScratchSoak(ITestOutputHelper output) { this.output = output; }

	public class Place : Phase
	{
		protected override IEnumerator ExecuteRoutine()
		{
			yield return new WaitUntil(() => BoardManager.Instance.mapVisualizer.visualObjectLoader != null);
			GameModeData g = GameController.Instance.GameModeData;
			TileCollection t = MapGeneration.CreateMap(g.map);
			MapData m = new MapData(t.tiles, t.ghostTiles, g.map, g.mapSetting, g.matchRules);
			BoardManager.Instance.OnMapCreated(m, DataManager.MapSettingModel.GetMapSpawnObjects(g.mapSetting, g.matchRules));
			int i = 0;
			TileLocation[] spots = { new TileLocation(1, 1), new TileLocation(7, 1), new TileLocation(1, 7), new TileLocation(7, 7) };
			foreach (MultiplayerCollectionData p in MultiplayerPlayerManager.Instance.PlayersData)
				new PlayerObject(m, p, p.selectedClasses[0], m.tiles[spots[i++]]);
			BoardManager.Instance.MapObjectSpawner.SpawnObjectsForTurn(m, 0);
			MultiplayerPlayerManager.Instance.playingPlayerData = MultiplayerPlayerManager.Instance.PlayersData[1];
			yield break;
		}
	}

	public class Noop : Phase
	{
		public static int mode;
		public static int turn;
		public static List<string> notes = new List<string>();
		protected override IEnumerator ExecuteRoutine()
		{
			turn++;
			if (mode == 0) yield break;
			MapData m = BoardManager.Instance.MapData;
			foreach (PlayerObject p in m.playerObjects.ToList())
			{
				if (p.playerData.aiControlled) continue;
				int step = turn % 3;
				PlayerObject foe = m.playerObjects.Where(o => o != p).OrderBy(o => Math.Abs(o.currentPosition.GetValue().tileLocation.x - p.currentPosition.GetValue().tileLocation.x) + Math.Abs(o.currentPosition.GetValue().tileLocation.y - p.currentPosition.GetValue().tileLocation.y)).FirstOrDefault();
				Tile near = p.currentPosition.GetValue().neighboringTiles.FirstOrDefault(t => !t.IsBlocking(1));
				Tile target = foe != null ? foe.currentPosition.GetValue() : near;
				NewSaveableBoardAct act = null;
				string what = "";
				try
				{
					if (step == 1 && p.activeSkill != null)
					{
						what = p.activeSkill.GetType().Name;
						if (p.activeSkill is CheckForTrapsSkill) act = new SaveableCheckForTrapsAct(p, foe);
						else act = p.activeSkill.action.GetBoardAct();
					}
					else if (step == 2)
					{
						ActiveGear g = p.gears.OfType<ActiveGear>().FirstOrDefault(x => !x.disabled);
						if (g != null && target != null)
						{
							what = g.GetType().Name;
							switch (g.gearIdentifier)
							{
								case GearIdentifier.BowieKnife: act = new SaveableBowieKnifeAct(p, g.gearIndex, target); break;
								case GearIdentifier.Machete: act = new SaveableMacheteAttackAct(p, g.gearIndex, near ?? target); break;
								case GearIdentifier.Cigar: act = new SaveableCigarThrowAct(p, g.gearIndex, target); break;
								case GearIdentifier.MeatSlab: act = new SaveableMeatSlabThrowAct(p, g.gearIndex, target); break;
								case GearIdentifier.Saw: act = new SaveableSawAttackAct(p, g.gearIndex, near ?? target); break;
								case GearIdentifier.SnareTrap: if (near != null) act = new SaveableSnareTrapMoveAct(p, g.gearIndex, true, new List<TileMove> { new TileMove(near, false) }); break;
							}
						}
					}
					if (act == null && p.currentShootAction != null && p.currentShootAction.TryGetAIAct(out AIAct ai)) { act = ai.boardAct; what += " ai " + act.GetType().Name; }
					notes.Add(p.classData.playerClass + " step" + step + " " + what + " -> " + (act == null ? "null" : act.GetType().Name));
					if (act != null) BoardManager.Instance.saveableBoardActs.Add(act);
				}
				catch (Exception e) { notes.Add(p.classData.playerClass + " step" + step + " " + what + " EXC " + e.GetType().Name + " " + e.Message + " " + e.StackTrace.Split('\n')[0]); }
			}
		}
	}

	class Waiter : MonoBehaviour
	{
		public bool ready;
		public IEnumerator WaitForData() { yield return DataManager.WaitForReady(); ready = true; }
	}

	static void Set(object target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static Dictionary<string, int> tally = new Dictionary<string, int>();
	public static List<string> ring = new List<string>();
	static void OnInteraction(BoardObject target, CategoryType category, List<InteractionData> datas)
	{
		ring.Add("turn " + BoardManager.Instance.CurrentTurn + " " + target.uniqueIdentifier + ":" + target.relationshipIdentifier.GetValue() + " " + category + " from " + string.Join(",", datas.Select(d => d.responsibleInteractor == null ? "null" : d.responsibleInteractor.uniqueIdentifier + ":" + d.responsibleInteractor.relationshipIdentifier.GetValue())));
		if (ring.Count > 40) ring.RemoveAt(0);
		foreach (InteractionData d in datas)
		{
			string k = category + ": " + target.GetType().Name + ":" + target.relationshipIdentifier.GetValue() + " <- " + (d.responsibleInteractor == null ? "null" : d.responsibleInteractor.GetType().Name + ":" + d.responsibleInteractor.relationshipIdentifier.GetValue());
			tally[k] = tally.TryGetValue(k, out int n) ? n + 1 : 1;
		}
	}

	string Run(int seed, TownTiersIdentifier tier, MapIdentifier map, int turns)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		EngineLoop.Reset();
		FoxgloveLoader.Dataset = null;
		new GameObject("Managers").AddComponent<RuntimeModelDataManager>();
		Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitForData());
		Assert.True(EngineLoop.StepUntil(() => waiter.ready, 10));
		BPRandom.Create(seed);
		System.Random rnd = new System.Random(seed);
		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(DataManager.TownTiersModel.GetMatchRules(tier));
		GameController.Instance.CacheGameModeData(GameModeData.CreateDataFromParams(tier, rules, map));
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();
		new GameObject("PlayerProfile").AddComponent<PlayerProfile>().UID = 99;
		new GameObject("MetaGame").AddComponent<MetaGame>();
		MultiplayerPlayerManager players = new GameObject("MultiplayerPlayerManager").AddComponent<MultiplayerPlayerManager>();
		List<PlayerClassIdentifier> classes = DataManager.PlayerClassModel.GetClassList();
		List<GearIdentifier> gears = DataManager.GearModel.GetGearsList();
		var datas = new List<MultiplayerCollectionData>();
		string log = "";
		for (int p = 1; p <= 4; p++)
		{
			var cd = new ClassData[3];
			for (int c = 0; c < 3; c++)
			{
				cd[c] = new ClassData { playerClass = classes[rnd.Next(classes.Count)], rarity = CardRarityIdentifier.Legendary, gears = new[] { gears[rnd.Next(gears.Count)], gears[rnd.Next(gears.Count)] } };
				log += cd[c].playerClass + "[" + string.Join("/", cd[c].gears) + "] ";
			}
			datas.Add(new MultiplayerCollectionData { uid = p, nickName = "P" + p, selectedClasses = cd, aiControlled = Noop.mode == 0 || p % 2 == 0 });
		}
		datas[2].MatchResolveData.wanted = true;
		players.SetMultiplayerData(new MultiplayerData(MultiplayerResponseType.Success, map, datas.ToArray(), seed, string.Empty));

		GameObject game = new GameObject("Game");
		game.SetActive(false);
		game.AddComponent<GalraTix.SceneInitializer>();
		ActionVisualReferencer refs = game.AddComponent<ActionVisualReferencer>();
		foreach (string f in new[] { "moveAction", "shootAction", "reloadAction" }) { GameObject v = new GameObject(f); v.SetActive(false); Set(refs, f, v.AddComponent<ActionVisualizer>()); }
		{ GameObject v = new GameObject("mine"); v.SetActive(false); Set(refs, "moveLayMineAction", v.AddComponent<MineLayingActionVisualizer>()); }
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
		List<Phase> phases = new List<Phase> { game.AddComponent<Place>() };
		for (int i = 0; i < turns; i++) { phases.Add(game.AddComponent<Noop>()); phases.Add(game.AddComponent<CalculationPhase>()); }
		Set(game.AddComponent<GameSimulation>(), "phases", phases.ToArray());
		game.SetActive(true);
		bool done;
		try { done = EngineLoop.StepUntil(() => GameSimulation.Instance.CurrentPhase == null && boardManager.CurrentTurn == turns, 400); }
		finally { Console.SetOut(old); }
		string text = sw.ToString();
		var ex = text.Split('\n').Where(l => l.StartsWith("Exception") || l.StartsWith("Error") || l.Contains("   at ")).Take(25);
		var kinds = BoardManager.Instance.MapData.boardObjects.Select(b => b.relationshipIdentifier.GetValue().ToString()).Distinct();
		if (!done) log += "\nRING\n" + string.Join("\n", ring) + "\n";
		ring.Clear();
		return $"seed {seed} {tier} {map} done={done} turn={boardManager.CurrentTurn} {log}\n objects: {string.Join(",", kinds)}\n" + string.Join("\n", ex);
	}

	[Fact]
	public void Acts()
	{
		string all = "";
		Noop.mode = 1;
		BoardObject.onHandleInteractionEventGlobal += OnInteraction;
		for (int s = 1; s <= int.Parse(Environment.GetEnvironmentVariable("SOAK_SEEDS") ?? "3"); s++)
		{
			Noop.turn = 0;
			all += Run(100 + s, TownTiersIdentifier.IronMesa, s % 2 == 0 ? MapIdentifier.TheOutlands : MapIdentifier.Backwoods, 12) + "\n";
		}
		Noop.mode = 0;
		BoardObject.onHandleInteractionEventGlobal -= OnInteraction;
		all += string.Join("\n", Noop.notes.Distinct()) + "\n";
		all += string.Join("\n", tally.OrderBy(k => k.Key).Select(k => k.Value + " " + k.Key));
		File.WriteAllText("/tmp/matchcontent/acts.txt", all);
	}

	[Fact]
	public void Soak()
	{
		string all = "";
		BoardObject.onHandleInteractionEventGlobal += OnInteraction;
		int seeds = int.Parse(Environment.GetEnvironmentVariable("SOAK_SEEDS") ?? "3");
		for (int s = 1; s <= seeds; s++)
		{
			all += Run(s, s % 3 == 0 ? TownTiersIdentifier.CopperCreek : TownTiersIdentifier.IronMesa, s % 3 == 0 ? MapIdentifier.TheBadlands : s % 2 == 0 ? MapIdentifier.TheOutlands : MapIdentifier.Backwoods, 16) + "\n";
		}
		BoardObject.onHandleInteractionEventGlobal -= OnInteraction;
		all += string.Join("\n", tally.OrderBy(k => k.Key).Select(k => k.Value + " " + k.Key));
		output.WriteLine(all);
		File.WriteAllText("/tmp/matchcontent/soak.txt", all);
	}
}
