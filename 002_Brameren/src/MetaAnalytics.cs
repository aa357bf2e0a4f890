using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using UnityEngine;

/// <summary>
/// The game's analytics: turns what happens in the menus, the matches, the meta game and the
/// platform services into named events with their parameters and hands them to the analytics SDK.
/// It also keeps the state the events report: the UI screen shown, the match and round under way,
/// the turn count and the gameplay interactions of the current turn.
/// </summary>
public static class MetaAnalytics
{
	public static readonly AssetBundleAnalyticsHandler assetBundleAnalyticsHandler = new AssetBundleAnalyticsHandler();
	public static readonly PlatformAnalyticsHandler platformAnalyticsHandler = new PlatformAnalyticsHandler();

	private static string uiScreen = string.Empty;
	private static float uiScreenStartTime;

	private static float matchStartTime;
	private static float roundStartTime;
	private static int roundNumber;
	private static int turnNumber;
	private static readonly Dictionary<CategoryType, int> interactions = new Dictionary<CategoryType, int>();

	#region Screens

	/// <summary>
	/// Reports a change of screen with the time spent on the one before; the same screen twice
	/// reports nothing.
	/// </summary>
	public static void SetUIScreen(string screenName)
	{
		if (screenName == uiScreen)
		{
			return;
		}

		Record(new GameEvent("uiScreen")
			.AddParam("screenName", screenName)
			.AddParam("previousScreen", uiScreen)
			.AddParam("previousScreenSeconds", Time.realtimeSinceStartup - uiScreenStartTime));

		uiScreen = screenName;
		uiScreenStartTime = Time.realtimeSinceStartup;
	}

	#endregion

	#region Match, rounds and turns

	/// <summary>
	/// Starts counting a match: its rounds, turns and time.
	/// </summary>
	public static void SendMatchStartEvent(MultiplayerResponseType responseType)
	{
		matchStartTime = Time.realtimeSinceStartup;
		roundNumber = 0;
		turnNumber = 0;
		interactions.Clear();

		Record(new GameEvent("matchStart")
			.AddParam("matchResponse", responseType.ToString()));
	}

	public static void SendMatchEndEvent(string reason)
	{
		Record(new GameEvent("matchEnd")
			.AddParam("reason", reason)
			.AddParam("rounds", roundNumber)
			.AddParam("matchSeconds", Time.realtimeSinceStartup - matchStartTime));
	}

	public static void SendRoundStartEvent()
	{
		roundNumber++;
		turnNumber = 0;
		roundStartTime = Time.realtimeSinceStartup;

		Record(new GameEvent("roundStart")
			.AddParam("roundNumber", roundNumber));
	}

	public static void SendRoundEndEvent(string reason)
	{
		Record(new GameEvent("roundEnd")
			.AddParam("roundNumber", roundNumber)
			.AddParam("reason", reason)
			.AddParam("turns", turnNumber)
			.AddParam("roundSeconds", Time.realtimeSinceStartup - roundStartTime));
	}

	public static void SendRoundPauseEvent()
	{
		Record(new GameEvent("roundPause")
			.AddParam("roundNumber", roundNumber)
			.AddParam("turnNumber", turnNumber));
	}

	public static void SendDisconnectEvent()
	{
		Record(new GameEvent("matchDisconnect")
			.AddParam("roundNumber", roundNumber)
			.AddParam("turnNumber", turnNumber));
	}

	public static void SendReconnectEvent()
	{
		Record(new GameEvent("matchReconnect")
			.AddParam("roundNumber", roundNumber)
			.AddParam("turnNumber", turnNumber));
	}

	/// <summary>
	/// Counts one gameplay interaction of the given kind toward the current turn.
	/// </summary>
	public static void RegisterGameplayInteraction(CategoryType categoryType)
	{
		int count;
		interactions.TryGetValue(categoryType, out count);
		interactions[categoryType] = count + 1;
	}

	public static void ClearInteractionEvents()
	{
		interactions.Clear();
	}

	/// <summary>
	/// Reports a finished turn with the size of the synced board state, the sync time left and
	/// the interactions counted since they were last cleared.
	/// </summary>
	public static void SendTurnEvent(int syncDataBytes, float syncTimeLeft)
	{
		turnNumber++;
		GameEvent turnEvent = new GameEvent("turn")
			.AddParam("roundNumber", roundNumber)
			.AddParam("turnNumber", turnNumber)
			.AddParam("syncDataBytes", syncDataBytes)
			.AddParam("syncTimeLeft", syncTimeLeft);
		foreach (KeyValuePair<CategoryType, int> interaction in interactions)
		{
			turnEvent.AddParam("interaction" + interaction.Key, interaction.Value);
		}
		Record(turnEvent);
	}

	/// <summary>
	/// Reports the local player's actions of a turn: where they started and the kinds of board acts
	/// they made, in order.
	/// </summary>
	public static void SendTurnActionEvent(string startTilePosition, List<NewSaveableBoardAct> boardActs, float syncTimeLeft)
	{
		string actions = boardActs == null ? string.Empty : string.Join(",", boardActs.Where(a => a != null).Select(a => a.GetType().Name));
		Record(new GameEvent("turnAction")
			.AddParam("roundNumber", roundNumber)
			.AddParam("turnNumber", turnNumber)
			.AddParam("startTile", startTilePosition)
			.AddParam("actions", actions)
			.AddParam("syncTimeLeft", syncTimeLeft));
	}

	public static void SendTutorialStepEvent(TutorialChaptersIdentifier chapter, TutorialStepsIdentifier step)
	{
		Record(new GameEvent("tutorialStep")
			.AddParam("chapter", chapter.ToString())
			.AddParam("step", step.ToString()));
	}

	#endregion

	#region Purchases and rewards

	/// <summary>
	/// Reports a trade of the meta game as a transaction named after the minigame: what the player
	/// gave (the third argument; null when nothing was given) for what they got. The first argument
	/// tells whether the trade went through.
	/// </summary>
	public static void SendPurchaseEvent(bool firstTransaction, string minigame, AnalyticsProduct appStoreTransactionID, AnalyticsProduct product)
	{
		DeltaDNA.Product received = product != null ? product.ToDDNAProduct() : new DeltaDNA.Product();
		DeltaDNA.Product spent = appStoreTransactionID != null ? appStoreTransactionID.ToDDNAProduct() : new DeltaDNA.Product();
		string type = appStoreTransactionID != null ? "TRADE" : "REWARD";

		Record(new Transaction(minigame, type, received, spent)
			.AddParam("transactionSucceeded", firstTransaction));
	}

	/// <summary>
	/// Reports the app store's answer to an in-app purchase.
	/// </summary>
	public static void SendIAPPurchaseEvent(Brameren.IAP.IReceipt receipt)
	{
		string result = receipt.Cancelled ? "cancelled" : receipt.Error ? "failed" : "paid";
		Record(new GameEvent("iapPurchase")
			.AddParam("productID", receipt.ProductID)
			.AddParam("result", result));
	}

	/// <summary>
	/// The rewards as a product: currencies by their amount, everything else as an item of its
	/// category (named by its identifier, or by the category when it has none). Rewards that carry
	/// only a class or a gear in their extra data count as one of that. Null gives an empty product.
	/// </summary>
	public static AnalyticsProduct CreateProductFromRewards(CompleteRewardData rewards)
	{
		AnalyticsProduct product = new AnalyticsProduct();
		if (rewards == null)
		{
			return product;
		}

		foreach (SingleRewardData reward in rewards.rewards)
		{
			long amount;
			if (!long.TryParse(reward.rewardValue, out amount))
			{
				amount = 1;
			}

			BPCurrencyType currency = ToCurrency(reward.rewardCategory);
			if (currency != BPCurrencyType.None)
			{
				product.AddVirtualCurrency(currency, amount);
				continue;
			}

			string category = reward.rewardCategory.ToString().ToLowerInvariant();
			string id = string.IsNullOrEmpty(reward.rewardIdentifier) ? category : reward.rewardIdentifier;
			product.AddItem(category, id, (int)amount);
		}

		if (rewards.rewards.Count == 0 && rewards.extraData is PlayerClassIdentifier playerClass)
		{
			product.AddItem("playerclass", ((short)playerClass).ToString(), 1);
		}
		else if (rewards.rewards.Count == 0 && rewards.extraData is GearIdentifier gear)
		{
			product.AddItem("gear", ((short)gear).ToString(), 1);
		}

		return product;
	}

	/// <summary>
	/// The poker cards handed in, one item per card.
	/// </summary>
	public static AnalyticsProduct CreateProductFromCardsUsed(int[] cards)
	{
		AnalyticsProduct product = new AnalyticsProduct();
		if (cards == null)
		{
			return product;
		}

		foreach (int card in cards)
		{
			product.AddItem("pokercard", card.ToString(), 1);
		}
		return product;
	}

	private static BPCurrencyType ToCurrency(SingleRewardData.RewardCategory category)
	{
		switch (category)
		{
			case SingleRewardData.RewardCategory.Gold:
				return BPCurrencyType.Gold;
			case SingleRewardData.RewardCategory.Stars:
				return BPCurrencyType.Stars;
			case SingleRewardData.RewardCategory.Spurs:
				return BPCurrencyType.Spurs;
			case SingleRewardData.RewardCategory.XP:
				return BPCurrencyType.XP;
			default:
				return BPCurrencyType.None;
		}
	}

	public static void SendCasinoGetCardsEvent(CompleteRewardData rewardData, bool success)
	{
		Record(new GameEvent("casinoGetCards")
			.AddParam("success", success)
			.AddParam("rewards", RewardsToJson(rewardData)));
	}

	public static void SendCasinoPokerCardsClaimEvent(CompleteRewardData rewardData, CasinoOfferData offer, int[] cardsUsed, bool success)
	{
		Record(AddOffer(new GameEvent("casinoPokerCardsClaim"), offer)
			.AddParam("success", success)
			.AddParam("cardsUsed", cardsUsed == null ? string.Empty : string.Join(",", cardsUsed))
			.AddParam("rewards", RewardsToJson(rewardData)));
	}

	public static void SendCasinoRewardAdClaimEvent(CompleteRewardData rewardData, CasinoOfferData offer, bool success)
	{
		Record(AddOffer(new GameEvent("casinoRewardAdClaim"), offer)
			.AddParam("success", success)
			.AddParam("rewards", RewardsToJson(rewardData)));
	}

	private static GameEvent AddOffer(GameEvent gameEvent, CasinoOfferData offer)
	{
		if (offer == null)
		{
			return gameEvent;
		}
		return gameEvent
			.AddParam("offerIndex", offer.offerIndex)
			.AddParam("handIndex", offer.handIndex)
			.AddParam("handRewardIndex", offer.handRewardIndex)
			.AddParam("rewardDetailIndex", offer.rewardDetailIndex);
	}

	private static string RewardsToJson(CompleteRewardData rewardData)
	{
		return CreateProductFromRewards(rewardData).ToJson();
	}

	public static void SendClassPromoteEvent(PlayerClassIdentifier playerClass, CardRarityIdentifier fromRarity, bool success)
	{
		Record(new GameEvent("classPromote")
			.AddParam("playerClass", playerClass.ToString())
			.AddParam("fromRarity", fromRarity.ToString())
			.AddParam("success", success));
	}

	#endregion

	#region Quests

	public static void SendNewQuestReceived(string questIdentifier)
	{
		Record(new GameEvent("questReceived")
			.AddParam("quest", questIdentifier));
	}

	public static void SendQuestCompleted(string questIdentifier, int clueCount)
	{
		Record(new GameEvent("questCompleted")
			.AddParam("quest", questIdentifier)
			.AddParam("clueCount", clueCount));
	}

	public static void SendQuestReplaced(string questIdentifier, string newQuestIdentifier)
	{
		Record(new GameEvent("questReplaced")
			.AddParam("quest", questIdentifier)
			.AddParam("newQuest", newQuestIdentifier));
	}

	public static void SendQuestRewardReceived(AnalyticsProduct reward)
	{
		Record(new GameEvent("questReward")
			.AddParam("reward", reward.ToJson()));
	}

	public static void SendQuestGrandPrizeReceived(AnalyticsProduct reward)
	{
		Record(new GameEvent("questGrandPrize")
			.AddParam("reward", reward.ToJson()));
	}

	#endregion

	private static void Record<T>(GameEvent<T> gameEvent) where T : GameEvent<T>
	{
		DDNA.Instance.RecordEvent(gameEvent);
	}

	/// <summary>
	/// Reports the asset bundle downloads: each request, and each download with its outcome, size
	/// and time.
	/// </summary>
	public class AssetBundleAnalyticsHandler
	{
		private readonly Dictionary<string, int> requests = new Dictionary<string, int>();

		public void OnBundleRequested(string bundleId)
		{
			int count;
			requests.TryGetValue(bundleId, out count);
			requests[bundleId] = count + 1;
		}

		public void OnBundleStartDownload(string bundleId)
		{
			int count;
			requests.TryGetValue(bundleId, out count);
			Record(new GameEvent("assetBundleDownloadStart")
				.AddParam("bundle", bundleId)
				.AddParam("requests", count));
		}

		/// <summary>A null error means the download succeeded.</summary>
		public void OnBundleEndDownload(string bundleId, string error, ulong downloadedBytes, long milliseconds)
		{
			Record(new GameEvent("assetBundleDownloadEnd")
				.AddParam("bundle", bundleId)
				.AddParam("success", error == null)
				.AddParam("error", error ?? string.Empty)
				.AddParam("bytes", (long)downloadedBytes)
				.AddParam("milliseconds", milliseconds));
		}
	}

	/// <summary>
	/// Reports the sign-in attempts with the platforms' services.
	/// </summary>
	public class PlatformAnalyticsHandler
	{
		public void OnPlatformLoginAttempt(string platform, bool success, string userId, string userName, string error)
		{
			Record(new GameEvent("platformLogin")
				.AddParam("platform", platform)
				.AddParam("success", success)
				.AddParam("platformUserId", userId ?? string.Empty)
				.AddParam("platformUserName", userName ?? string.Empty)
				.AddParam("error", error ?? string.Empty));
		}
	}
}
