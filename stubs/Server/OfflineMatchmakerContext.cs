// Stand-in for the game server's session-less services. The client sends "matchmake" and "cancel
// matchmake" through ServerMessenger.Send without a uid, and a new device's "gu3new" carries none yet,
// so Brameren.StubConnection hands them to the context registered under "": this one. It hands a new
// device the account of an OfflineStubContext and matches that player at once. The map comes from the
// requested town tier's or game event's match rules, the map's player count is filled with bots
// flagged isAI, and the room and seed are new for each match; nothing is a canned reply.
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
			case "gu3ip":
				// the device's public IP: nothing here keeps it
			case "gu3fblogin":
				// a sign-in before the device has its account: the one account is handed out by
				// gu3new, so the login links and switches nothing, as the account's own answer
				break;
			case "gu3new":
				HandOutAccount();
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
	/// A new device (no uid yet) gets the account: the account's own answer to gu3new (its
	/// sections with the full-sync mark, its uid and token), which the device keeps from then on.
	/// </summary>
	void HandOutAccount()
	{
		List<ParseNode> answer = (List<ParseNode>)Parse.Tree(player.Execute("gu3new", null), 0)[0].value;
		for (int i = 0; i < answer.Count; i++)
		{
			if (answer[i].token == ParseToken.Let)
			{
				Send(null, (string)answer[i].value, Value(answer[i + 1]));
			}
		}
	}

	/// <summary>
	/// A parsed value of the account's answer as the value Send writes back: an object as a
	/// dictionary, a list of numbers or of texts, true/false, a number or a text.
	/// </summary>
	static object Value(ParseNode node)
	{
		switch (node.token)
		{
			case ParseToken.Brace:
				Dictionary<string, object> members = new Dictionary<string, object>();
				List<ParseNode> nodes = (List<ParseNode>)node.value;
				for (int i = 0; i < nodes.Count; i++)
				{
					if (nodes[i].token == ParseToken.Let)
					{
						members[(string)nodes[i].value] = Value(nodes[i + 1]);
					}
				}
				return members;
			case ParseToken.Bracket:
				List<ParseNode> items = ((List<ParseNode>)node.value).FindAll(n => n.token != ParseToken.Comma);
				if (items.TrueForAll(n => n.token == ParseToken.Int))
				{
					return items.ConvertAll(n => (int)(long)n.value);
				}
				return items.ConvertAll(n => n.value as string);
			case ParseToken.Word:
				return (string)node.value == "true";
			default:
				return node.value;
		}
	}

	/// <summary>
	/// A town tier match, or a game event match at one of its multipliers. An event that isn't
	/// running: EVENT_INACTIVE. A town tier above the player's level, or an event whose rank
	/// requirement it is below: NOT_UNLOCKED. Otherwise OK with the room, the map, the seed and the
	/// players: the local player first, then the bots.
	/// </summary>
	void Matchmake()
	{
		TownTiersIdentifier tier = (TownTiersIdentifier)ReqInt("townTierId", 0);
		GameEventIdentifier gameEvent = (GameEventIdentifier)ReqInt("gameEventId", 0);
		int level = player.GetInt(PROFILE, "level");
		MatchRulesIdentifier rulesId;
		int ante;
		if (gameEvent != GameEventIdentifier.None)
		{
			MatchAnteIdentifier[] antes = DataManager.GameEventModel.GetCostAntes(gameEvent);
			int multiplier = ReqInt("gameEventMultiplierIndex", 0);
			int rankRequired;
			DataManager.SettingsModel.TryGetValue(DataManager.GameEventModel.GetEventType(gameEvent) == GameEventType.Date
				? SettingsIdentifier.RANK_REQUIREMENT_DATED_EVENT : SettingsIdentifier.RANK_REQUIREMENT_WEEKLY_EVENT, out rankRequired);
			if (!player.IsEventRunning(gameEvent))
			{
				Send("errCode", "EVENT_INACTIVE");
				return;
			}
			if (level < rankRequired)
			{
				Send("errCode", "NOT_UNLOCKED");
				return;
			}
			if (multiplier < 0 || multiplier >= antes.Length || antes[multiplier] == MatchAnteIdentifier.None)
			{
				Send("errCode", "USER_ERROR");
				return;
			}
			rulesId = DataManager.GameEventModel.GetMatchRules(gameEvent);
			ante = (int)antes[multiplier];
		}
		else
		{
			if (tier == TownTiersIdentifier.None || DataManager.TownTiersModel.GetRecord(tier) == null)
			{
				Send("errCode", "USER_ERROR");
				return;
			}
			if (level < DataManager.UserLevelModel.GetLevelToUnlockTownTierId(tier))
			{
				Send("errCode", "NOT_UNLOCKED");
				return;
			}
			rulesId = DataManager.TownTiersModel.GetMatchRules(tier);
			ante = (int)DataManager.TownTiersModel.GetMatchAnteForId(tier);
		}

		MatchRules rules = DataManager.MatchRulesModel.CreateMatchRulesFromId(rulesId);
		MapIdentifier map = rules.mapFilters[random.Next(rules.mapFilters.Length)];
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
		string names;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BotFirstNames, out names);
		List<string> unused = new List<string>();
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
			// each bot a name of the sheet's list that no one else in the match has (until the list runs out)
			if (unused.Count == 0)
			{
				unused.AddRange(Array.ConvertAll((names ?? string.Empty).Split(','), n => n.Trim()));
				if (unused.Count > 1)
				{
					unused.Remove(player.GetStr(PROFILE, "nick"));
				}
			}
			string nick = unused[random.Next(unused.Count)];
			unused.Remove(nick);
			players.Add(Player(i, (-i).ToString(), region, nick, level, true, botClasses, ante, false, 0, 0));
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
