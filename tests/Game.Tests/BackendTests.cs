using System.Collections.Generic;
using Brameren;
using UnityEngine;
using Xunit;
using static TestSession;

/// <summary>
/// The backend client as the program joins it: ServerMessenger and Dataset over StubConnection with
/// the offline server (OfflineStubContext), on the engine's frame loop.
/// </summary>
public class BackendTests
{
	static ParseToken[] Tokens(object list)
	{
		return ((List<ParseNode>)list).ConvertAll(n => n.token).ToArray();
	}

	[Fact]
	public void ParseTreeGivesTheNestedNodesAndAMalformedTextNone()
	{
		string text = "{\"a\":1, \"b\":[\"x\\\"y\",2.5,{\"c\":true}]}abcd1234";
		List<ParseNode> tree = Parse.Tree(text, 0);

		Assert.Single(tree);
		Assert.Equal(ParseToken.Brace, tree[0].token);
		List<ParseNode> members = (List<ParseNode>)tree[0].value;
		Assert.Equal(new[] { ParseToken.Let, ParseToken.Int, ParseToken.Comma, ParseToken.Let, ParseToken.Bracket }, Tokens(members));
		Assert.Equal("a", members[0].value);
		Assert.Equal(1L, members[1].value);
		Assert.Equal("b", members[3].value);
		List<ParseNode> array = (List<ParseNode>)members[4].value;
		Assert.Equal(new[] { ParseToken.Str, ParseToken.Comma, ParseToken.Float, ParseToken.Comma, ParseToken.Brace }, Tokens(array));
		Assert.Equal("x\"y", array[0].value);
		Assert.Equal(2.5, array[2].value);
		Assert.Equal(new[] { ParseToken.Let, ParseToken.Word }, Tokens(array[4].value));
		// from an offset the value there is read
		Assert.Equal(ParseToken.Bracket, Parse.Tree(text, text.IndexOf('['))[0].token);

		// a malformed text gives no node, which the callers check for
		Assert.Empty(Parse.Tree("{\"a\":}", 0));
		Assert.Empty(Parse.Tree("{\"a\":[1,2}", 0));
		Assert.Empty(Parse.Tree("{\"a\":\"x", 0));
	}

	[Fact]
	public void ASessionBringsTheNewPlayersProfileFromTheDataSheetsToTheDataset()
	{
		Dataset dataset = Connect();

		Assert.True(EngineLoop.StepUntil(() => dataset.GetSection("profile") != null, 300));
		DataSection profile = dataset.GetSection("profile");
		long gold;
		int level;
		Assert.True(profile.Get("gold", out gold, 0L));
		Assert.True(profile.Get("level", out level, 0));
		Assert.Equal(1, level);
		TownTiersIdentifier tier = DataManager.UserLevelModel.GetHighestTownTierForLevel(1);
		Assert.True(gold >= DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(tier)));
		int classes = 0;
		dataset.EnumSections("character", ds => classes++);
		Assert.Equal(DataManager.PlayerClassModel.GetClassList().Count, classes);
		// the reply's uid and token are kept on the device
		Assert.Equal("offline-1", Keychain.Get("token", string.Empty));
	}

	[Fact]
	public void ACommandsErrorReplyReachesTheCallerAndAHandledRefusalChangesNothing()
	{
		Dataset dataset = Connect();
		Assert.True(EngineLoop.StepUntil(() => dataset.GetSection("profile") != null, 300));

		string error = null;
		bool answered = false;
		dataset.Execute("no such command", json => { }, (err, recv, changes) => { error = err; answered = true; });
		Assert.True(EngineLoop.StepUntil(() => answered, 100));
		Assert.Equal("ERR_UNKNOWN_COMMAND", error);

		// more gold than the player's stars buy: NOT_ENOUGH_CURRENCY and the balances stay
		long stars, gold;
		dataset.GetSection("profile").Get("stars", out stars, 0L);
		dataset.GetSection("profile").Get("gold", out gold, 0L);
		long amount = 1;
		while (amount < 1000000000000L && DataManager.SettingsModel.GetStarsToBuyGoldAmount(amount) <= stars)
		{
			amount *= 10;
		}
		Assert.True(DataManager.SettingsModel.GetStarsToBuyGoldAmount(amount) > stars);
		Dictionary<string, ParseNode> result = null;
		dataset.Execute("buy gold amount", json => json.Name("amount").Value(amount), (err, recv, changes) => { error = err; result = recv; });
		Assert.True(EngineLoop.StepUntil(() => result != null, 100));
		int notEnough;
		Assert.True(TSFoxgloveExtensions.TSFoxgloveExtensions.TryGetValue(result, "NOT_ENOUGH_CURRENCY", out notEnough));
		Assert.Equal(1, notEnough);
		long after;
		dataset.GetSection("profile").Get("gold", out after, 0L);
		Assert.Equal(gold, after);
	}
}
