// Stand-in for the game server's matchmaking service. The client sends "matchmake" and "cancel
// matchmake" through ServerMessenger.Send without a uid, so Brameren.StubConnection hands them to the
// context registered under "": this one, which matches the player of an OfflineStubContext at once.
// The map comes from the requested town tier's match rules, the map's player count is filled with
// bots flagged isAI, and the room and seed are new for each match; nothing is a canned reply.
using System;
using System.Collections.Generic;
using Brameren;

public class OfflineMatchmakerContext : StubContext
{
	const string PROFILE = "profile";

	readonly OfflineStubContext player;
	readonly System.Random random = new System.Random();

	public OfflineMatchmakerContext(OfflineStubContext player)
	{
		this.player = player;
		// A context's first answer opens with a full sync of its own sections; the client reads
		// the first member of a matchmake reply as its data, so that first answer (this context
		// keeps no sections) is spent here.
		Execute(null, null);
	}

	/// <summary>
	/// The matchmaker keeps no sections of its own.
	/// </summary>
	public override void InitData()
	{
	}

	public override void Execute(string msgId)
	{
		switch (msgId)
		{
			case null:
				break;
			case "matchmake":
				Matchmake();
				break;
			case "cancel matchmake":
				// every match is made at once, so no search is left to stop
				Send("errCode", "OK");
				break;
			default:
				Send(null, "error", "ERR_UNKNOWN_COMMAND");
				break;
		}
	}

	/// <summary>
	/// This matchmaker makes no game event matches (their antes have no MATCH ANTE rows):
	/// EVENT_INACTIVE. A town tier above the player's level: NOT_UNLOCKED. Otherwise OK with the
	/// room, the map, the seed and the players: the local player first, then the bots.
	/// </summary>
	void Matchmake()
	{
		TownTiersIdentifier tier = (TownTiersIdentifier)ReqInt("townTierId", 0);
		if (ReqInt("gameEventId", 0) != 0)
		{
			Send("errCode", "EVENT_INACTIVE");
			return;
		}
		if (tier == TownTiersIdentifier.None || DataManager.TownTiersModel.GetRecord(tier) == null)
		{
			Send("errCode", "USER_ERROR");
			return;
		}
		int level = player.GetInt(PROFILE, "level");
		if (level < DataManager.UserLevelModel.GetLevelToUnlockTownTierId(tier))
		{
			Send("errCode", "NOT_UNLOCKED");
			return;
		}

		MatchRulesIdentifier rulesId = DataManager.TownTiersModel.GetMatchRules(tier);
		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(rulesId);
		MapIdentifier map = rules.mapFilters[random.Next(rules.mapFilters.Length)];
		int ante = (int)DataManager.TownTiersModel.GetMatchAnteForId(tier);
		int region = ReqInt("reg", 0);

		List<Dictionary<string, object>> classes = new List<Dictionary<string, object>>();
		foreach (int c in player.GetIntList(PROFILE, "class_team_selected"))
		{
			if (c == (int)PlayerClassIdentifier.None)
			{
				continue;
			}
			string section = OfflineStubContext.CharacterSection(c);
			classes.Add(ClassData(c, player.GetInt(section, "active_rarity"), rules.usePlayerGear ? player.GetIntList(section, "gear_selection") : new List<int>()));
		}
		int streak = player.GetInt(PROFILE, "wanted_streak");
		List<Dictionary<string, object>> players = new List<Dictionary<string, object>>
		{
			Player(0, player.Uid, region, player.GetStr(PROFILE, "nick"), level, false, classes, ante,
				streak >= DataManager.SettingsModel.GetKillsToBecomeWanted(), streak, player.GetInt(PROFILE, "wanted_bounty"))
		};

		List<PlayerClassIdentifier> allowed = new List<PlayerClassIdentifier>(DataManager.MatchRulesModel.GetAllowedClasses(rulesId));
		List<GearIdentifier> gears = DataManager.GearModel.GetGearsList();
		for (int i = 1; i < DataManager.MapModel.GetPlayerCountForMap(map); i++)
		{
			List<Dictionary<string, object>> botClasses = new List<Dictionary<string, object>>();
			List<PlayerClassIdentifier> pool = new List<PlayerClassIdentifier>(allowed);
			while (botClasses.Count < 3 && pool.Count > 0)
			{
				PlayerClassIdentifier c = pool[random.Next(pool.Count)];
				pool.Remove(c);
				List<int> gear = new List<int>();
				if (rules.usePlayerGear && gears.Count > 0)
				{
					gear.Add((int)gears[random.Next(gears.Count)]);
				}
				botClasses.Add(ClassData((int)c, random.Next(1, DataManager.CardRarityModel.RarityCount), gear));
			}
			// bots are matched at the player's rank; they have no account: their uids are below 1,
			// so the client counts only real players
			players.Add(Player(i, (-i).ToString(), region, DataManager.SettingsModel.TryGetRandomBotName(), level, true, botClasses, ante, false, 0, 0));
		}

		Send("errCode", "OK");
		Send("photonRoom", "match-" + player.Uid + "-" + Guid.NewGuid().ToString("N"));
		Send("mapIdentifier", ((int)map).ToString());
		Send("randomSeed", random.Next().ToString());
		Send("res", players);
	}

	static Dictionary<string, object> ClassData(int playerClass, int rarity, List<int> gears)
	{
		return new Dictionary<string, object> { { "playerClass", playerClass }, { "rarity", rarity }, { "gears", gears } };
	}

	static Dictionary<string, object> Player(int index, string uid, int region, string nick, int rank, bool isAI,
		List<Dictionary<string, object>> classes, int ante, bool wanted, int streak, int bounty)
	{
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "idx", index }, { "nickName", nick ?? string.Empty }, { "userRank", rank }, { "isAI", isAI },
			{ "wantedStatus", wanted }, { "wantedStreak", streak }, { "wantedBounty", bounty },
			{ "matchAnteIndex", ante }, { "selectedClassesData", classes },
		};
		return new Dictionary<string, object> { { "uid", uid }, { "reg", (long)region }, { "data", data } };
	}
}
