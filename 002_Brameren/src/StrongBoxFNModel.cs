/*
 * Mirrors the player's four strongbox slots from server data sections and sends the strongbox
 * server requests: give, start countdown, open and the ad-reward variants. Section changes replace
 * SlotData entries one at a time. OnSpecificSectionChangeCompleted then raises
 * OnStrongboxSlotsUpdated once and queues a chest animation for slots that went from None to Idle.
 * Request callbacks turn the reply's error string and flag keys into a success boolean, show
 * popups for rejected requests, and build CompleteRewardData for opens. Slot state also feeds
 * local queries for ready, ad-openable and counting-down boxes.
 */
using Brameren;
using System;
using System.Collections.Generic;
using TSFoxgloveExtensions;
using UnityEngine;
using DataChange = Brameren.Dataset.DataChange;
using Debug = Brameren.Debug;

public class StrongBoxFNModel : BaseFoxgloveNetworkModel
{
	/// <summary>
	/// Indexed by slot number; section ids, slotIndex request values and
	/// StrongboxLocalUpdateSlotData all index into it, so they must stay within 0..3.
	/// </summary>
	public List<StrongboxSlotData> SlotData;

	public event Action OnStrongboxSlotsUpdated;

	public StrongBoxFNModel(Dataset userData) : base(userData)
	{
		// All four slots start as None, which separates slots that have not been loaded from those
		// the server reports as empty.
		this.SlotData = new List<StrongboxSlotData>(4)
		{
			new StrongboxSlotData
			{
				state = SlotState.None
			},
			new StrongboxSlotData
			{
				state = SlotState.None
			},
			new StrongboxSlotData
			{
				state = SlotState.None
			},
			new StrongboxSlotData
			{
				state = SlotState.None
			}
		};
	}

	/// <summary>
	/// Added and Modified changes replace the slot but raise no event; the event comes from
	/// OnSpecificSectionChangeCompleted. Deleted changes empty the slot and raise the event at
	/// once.
	/// </summary>
	public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
	{
		if (change == SectionChange.Added || change == SectionChange.Modified)
		{
			int slotIndex;
			// The section id is the slot index; a non-numeric id is ignored.
			if (!int.TryParse(ds.id, out slotIndex))
			{
				return;
			}
			int strongboxId = 0;
			ds.Get("chest_index", out strongboxId, 0);
			int townTierId = 0;
			ds.Get("tier_index", out townTierId, 0);
			int status = 0;
			ds.Get("status", out status, 0);
			long ticks = 0L;
			ds.Get("countdown_started_timestamp", out ticks, 0L);
			float wantedMultiplier = 0f;
			ds.Get("wanted_multiplier", out wantedMultiplier, 0f);
			// A missing or zero multiplier becomes 1, so rewards are never scaled by zero.
			if (wantedMultiplier == 0f)
			{
				wantedMultiplier = 1f;
			}
			SlotState slotState = (SlotState)status;
			bool shouldAnimateIn = false;
			// Only the first load of a slot into Idle marks it for the entry animation; an
			// Empty-to-Idle change does not.
			if (this.SlotData[slotIndex].state == SlotState.None && slotState == SlotState.Idle)
			{
				shouldAnimateIn = true;
			}
			// A new object replaces the slot rather than editing the old one, so earlier
			// references to the slot keep their old values.
			this.SlotData[slotIndex] = new StrongboxSlotData
			{
				slotIndex = slotIndex,
				strongboxIdentifier = (StrongboxIdentifier)((short)strongboxId),
				townTierIdentifier = townTierId,
				state = slotState,
				countdownStartedTimestamp = new DateTime(PlayerProfile.ServerToClientDate(ticks)),
				wantedMultiplier = wantedMultiplier,
				shouldAnimateInCache = shouldAnimateIn
			};
		}
		else if (change == SectionChange.Deleted)
		{
			int slotIndex;
			if (!int.TryParse(ds.id, out slotIndex))
			{
				return;
			}
			// A deleted section leaves an Empty slot with only its index set.
			this.SlotData[slotIndex] = new StrongboxSlotData
			{
				slotIndex = slotIndex,
				state = SlotState.Empty
			};
			if (this.OnStrongboxSlotsUpdated != null)
			{
				this.OnStrongboxSlotsUpdated();
			}
		}
	}

	/// <summary>
	/// Expected after a batch of section changes. It raises the update event, then gathers marked
	/// slot indices and clears their flags so each slot animates once; all marked slots go in one
	/// AnimateChest event as a single list argument.
	/// </summary>
	public void OnSpecificSectionChangeCompleted()
	{
		if (this.OnStrongboxSlotsUpdated != null)
		{
			this.OnStrongboxSlotsUpdated();
		}
		List<int> slotsToAnimate = new List<int>();
		foreach (StrongboxSlotData slot in this.SlotData)
		{
			if (slot.shouldAnimateInCache)
			{
				slotsToAnimate.Add(slot.slotIndex);
				slot.shouldAnimateInCache = false;
			}
		}
		if (slotsToAnimate.Count > 0)
		{
			Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.AnimateChest, new object[]
			{
				slotsToAnimate
			});
		}
	}

	/// <summary>
	/// Succeeds only with a null error and no CHEST_SLOTS_FULL flag; a full response also shows a
	/// fixed English popup.
	/// </summary>
	public void StrongboxGive(StrongboxIdentifier strongboxId, int townTierId, Action<bool> callback = null)
	{
		base.UserData.Execute("strongbox give", delegate(Json json)
		{
			json.Name("chestId").Value((long)((short)strongboxId));
			json.Name("tierId").Value((long)townTierId);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			bool hasFreeSlot = true;
			int slotsFull = 0;
			if (recv.TryGetValue<int>("CHEST_SLOTS_FULL", out slotsFull) && slotsFull == 1)
			{
				TSPopup.PushOkButtonMessage(BPPopupPriority.Normal, "CHESTS FULL", "Can't add chest, all slots are already filled with chests!", null, new object[0]);
				hasFreeSlot = false;
			}
			if (callback != null)
			{
				callback(error == null && hasFreeSlot);
			}
		});
	}

	/// <summary>
	/// The flags are checked in order NO_CHEST, INVALID_CHEST_STATUS, OTHER_CHEST_ALREADY_OPENING;
	/// the first one set shows its popup and fails the call, so at most one popup appears.
	/// </summary>
	public void StrongboxStartCountdown(int slot, Action<bool> callback)
	{
		base.UserData.Execute("strongbox start countdown", delegate(Json json)
		{
			json.Name("slotIndex").Value((long)slot);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			bool accepted = true;
			int noChest = 0;
			if (recv.TryGetValue<int>("NO_CHEST", out noChest) && noChest == 1)
			{
				Debug.LogError("no chest: This chest no longer exists!");
				TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
				accepted = false;
			}
			else
			{
				int invalidChestStatus = 0;
				if (recv.TryGetValue<int>("INVALID_CHEST_STATUS", out invalidChestStatus) && invalidChestStatus == 1)
				{
					Debug.LogError("invalid chest status: This chest cannot be opened because its not idle!");
					TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
					accepted = false;
				}
				else
				{
					int otherChestOpening = 0;
					if (recv.TryGetValue<int>("OTHER_CHEST_ALREADY_OPENING", out otherChestOpening) && otherChestOpening == 1)
					{
						Debug.LogError("OTHER CHEST ALREADY OPENING: A different chest is already being opened, you can only open one chest at the same time!");
						TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_strongbox_otheropening_title", "popup_strongbox_otheropening_message", null, new object[0]);
						accepted = false;
					}
				}
			}
			if (callback != null)
			{
				callback(error == null && accepted);
			}
		});
	}

	/// <summary>
	/// Failure is decided only by the presence of an ERROR key, whatever its value; otherwise the
	/// reward is built from chestJson, which stays null when that key is missing.
	/// </summary>
	public void RandomRewardAdReward(Action<bool, CompleteRewardData> callback)
	{
		base.UserData.Execute("give reward ad rewards", delegate(Json json)
		{
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			string errorMessage = string.Empty;
			if (recv.TryGetValue<string>("ERROR", out errorMessage))
			{
				Debug.LogError(string.Format("StrongboxOpenRewardAd error: {0}", errorMessage));
				TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
				if (callback != null)
				{
					callback(false, null);
				}
			}
			else
			{
				string chestJson;
				recv.TryGetValue<string>("chestJson", out chestJson);
				CompleteRewardData reward = CompleteRewardData.CreateRewardFromJson(chestJson);
				if (callback != null)
				{
					callback(true, reward);
				}
			}
		});
	}

	/// <summary>
	/// Like RandomRewardAdReward, but it also reads the box type and multiplier so the reward is
	/// built from the strongbox. A zero multiplier becomes 1.
	/// </summary>
	public void StrongboxOpenRewardAd(int slot, Action<bool, CompleteRewardData> callback)
	{
		base.UserData.Execute("strongbox open reward ad", delegate(Json json)
		{
			json.Name("slotIndex").Value((long)slot);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			string errorMessage = string.Empty;
			if (recv.TryGetValue<string>("ERROR", out errorMessage))
			{
				Debug.LogError(string.Format("StrongboxOpenRewardAd error: {0}", errorMessage));
				TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
				if (callback != null)
				{
					callback(false, null);
				}
				return;
			}
			int strongboxId;
			recv.TryGetValue<int>("strongboxIdentifier", out strongboxId);
			float wantedMultiplier;
			recv.TryGetValue<float>("wantedMultiplier", out wantedMultiplier);
			string chestJson;
			recv.TryGetValue<string>("chestJson", out chestJson);
			if (wantedMultiplier == 0f)
			{
				wantedMultiplier = 1f;
			}
			CompleteRewardData reward = CompleteRewardData.CreateRewardFromStrongbox((StrongboxIdentifier)((short)strongboxId), wantedMultiplier, chestJson);
			if (callback != null)
			{
				callback(true, reward);
			}
		});
	}

	/// <summary>
	/// Opening can fail on currency, a missing chest, a bad status or missing CHEST_REWARDS. A
	/// currency shortfall shows a top-up popup instead of calling back.
	/// </summary>
	public void StrongboxOpen(int slot, Action<bool, CompleteRewardData> callback)
	{
		base.UserData.Execute("strongbox open", delegate(Json json)
		{
			json.Name("slotIndex").Value((long)slot);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			int notEnoughCurrency = 0;
			if (recv.TryGetValue<int>("NOT_ENOUGH_CURRENCY", out notEnoughCurrency) && notEnoughCurrency == 1)
			{
				string popupCurrencyType = string.Empty;
				int currencyAmount = 0;
				recv.TryGetValue<string>("NOT_ENOUGH_CURRENCY_TYPE", out popupCurrencyType);
				recv.TryGetValue<int>("NOT_ENOUGH_CURRENCY_AMOUNT", out currencyAmount);
				BPCurrencyType currencyType = CurrencyIcons.StringToCurrencyType(popupCurrencyType);
				BPPopup.PushNotEnoughCurrencyMessage(currencyType, (long)currencyAmount, delegate(int result)
				{
					if (result == 1)
					{
						// Accepting the top-up resends the whole open request for the same slot
						// and callback.
						this.StrongboxOpen(slot, callback);
					}
					else if (callback != null)
					{
						callback(false, null);
					}
				}, null, null);
			}
			else
			{
				bool accepted = true;
				int noChest = 0;
				string chestRewardsJson = string.Empty;
				// A reward is built only when no flag is set and CHEST_REWARDS is non-empty;
				// otherwise the callback gets a null reward.
				if (recv.TryGetValue<int>("NO_CHEST", out noChest) && noChest == 1)
				{
					Debug.LogError("StrongboxOpen: NO_CHEST");
					TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
					accepted = false;
				}
				else
				{
					int invalidChestStatus = 0;
					if (recv.TryGetValue<int>("INVALID_CHEST_STATUS", out invalidChestStatus) && invalidChestStatus == 1)
					{
						Debug.LogError("StrongboxOpen: INVALID_CHEST_STATUS");
						TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
						accepted = false;
					}
					else if (!recv.TryGetValue<string>("CHEST_REWARDS", out chestRewardsJson) || string.IsNullOrEmpty(chestRewardsJson))
					{
						Debug.LogError("StrongboxOpen: NO CHEST_REWARDS");
						TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null, new object[0]);
						accepted = false;
					}
				}
				CompleteRewardData reward = null;
				if (accepted)
				{
					int strongboxId = 0;
					float wantedMultiplier = 1f;
					recv.TryGetValue<int>("strongboxIdentifier", out strongboxId);
					recv.TryGetValue<float>("wantedMultiplier", out wantedMultiplier);
					if (wantedMultiplier == 0f)
					{
						wantedMultiplier = 1f;
					}
					reward = CompleteRewardData.CreateRewardFromStrongbox((StrongboxIdentifier)((short)strongboxId), wantedMultiplier, chestRewardsJson);
				}
				if (callback != null)
				{
					// A transport error makes the result false even when a reward was built.
					callback(error == null && accepted, reward);
				}
			}
		});
	}

	/// <summary>
	/// Adds the box type's open duration to the countdown start and subtracts now. For example, a
	/// start at 10:00:00 with 3600 s to open, at 10:45:00, gives 900. The result turns negative
	/// once the time has passed.
	/// </summary>
	public float GetTimeLeftInSecondsToOpenStrongbox(StrongboxSlotData data)
	{
		int secondsToOpen = DataManager.StrongboxModel.GetSecondsToOpen(data.strongboxIdentifier);
		DateTime countdownStartedTimestamp = data.countdownStartedTimestamp;
		DateTime nowDT = TimeHelper.nowDT;
		DateTime openTime = countdownStartedTimestamp.AddSeconds(secondsToOpen);
		return (float)(openTime - nowDT).TotalSeconds;
	}

	/// <summary>
	/// Returns true as soon as any slot is Ready.
	/// </summary>
	public bool CanOpenAnyStrongbox()
	{
		foreach (StrongboxSlotData slot in this.SlotData)
		{
			if (slot.state == SlotState.Ready)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the Idle Wooden or Copper slot with the highest index, because the scan runs from
	/// the last slot down; otherwise slotData is null.
	/// </summary>
	public bool TryGetAdRewardOpenableStrongbox(out StrongboxSlotData slotData)
	{
		for (int i = this.SlotData.Count - 1; i >= 0; i--)
		{
			StrongboxSlotData strongboxSlotData = this.SlotData[i];
			if (strongboxSlotData.state == SlotState.Idle)
			{
				if (strongboxSlotData.strongboxIdentifier == StrongboxIdentifier.Wooden || strongboxSlotData.strongboxIdentifier == StrongboxIdentifier.Copper)
				{
					slotData = strongboxSlotData;
					return true;
				}
			}
		}
		slotData = null;
		return false;
	}

	/// <summary>
	/// A slot counts only while it is in Countdown and has time left; a Countdown slot whose timer
	/// has run out does not.
	/// </summary>
	public bool IsOpeningAnyStrongbox()
	{
		foreach (StrongboxSlotData slot in this.SlotData)
		{
			if (slot.state == SlotState.Countdown)
			{
				float timeLeftInSecondsToOpenStrongbox = this.GetTimeLeftInSecondsToOpenStrongbox(slot);
				if (timeLeftInSecondsToOpenStrongbox > 0f)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Replaces the slot with a copy of the given fields and raises the update event. The copy
	/// leaves out shouldAnimateInCache, so local updates never trigger the entry animation.
	/// </summary>
	public void StrongboxLocalUpdateSlotData(StrongboxSlotData data)
	{
		this.SlotData[data.slotIndex] = new StrongboxSlotData
		{
			slotIndex = data.slotIndex,
			strongboxIdentifier = data.strongboxIdentifier,
			townTierIdentifier = data.townTierIdentifier,
			state = data.state,
			countdownStartedTimestamp = data.countdownStartedTimestamp,
			wantedMultiplier = data.wantedMultiplier
		};
		if (this.OnStrongboxSlotsUpdated != null)
		{
			this.OnStrongboxSlotsUpdated();
		}
	}

	/// <summary>
	/// Edits the slot objects in place and raises no update event.
	/// </summary>
	public void NoneToEmpty()
	{
		for (int i = 0; i < this.SlotData.Count; i++)
		{
			if (this.SlotData[i].state == SlotState.None)
			{
				this.SlotData[i].state = SlotState.Empty;
			}
		}
	}
}
