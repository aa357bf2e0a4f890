/*
 * Keeps the client's list of casino offers in step with server data sections and sends the
 * trade-in and ad-reward claims for them. The list starts with six placeholder offers, and
 * OnSpecificSectionChange replaces, appends or removes entries keyed by offerIndex as "offer_N"
 * sections arrive, raising OnCasinoOffersUpdated so listeners can refresh. OnProfileChanged stores
 * the offers' timestamp, and GetSecondsUntilCasinoOffersEnd counts down from it to the next
 * midnight in the user's timezone. The two claim methods mark the offer claimed and grant gold
 * locally first, then send the request and report the server's answer through a callback.
 */
using System;
using System.Collections.Generic;
using Brameren;
using UnityEngine;
using Debug = UnityEngine.Debug;
using TSFoxgloveExtensions;

public class CasinoOffersFNModel : BaseFoxgloveNetworkModel
{
    /// <summary>
    /// Entries are matched by their offerIndex field, not by list position, because section updates
    /// may append entries out of order and deletions shift positions.
    /// </summary>
    public List<CasinoOfferData> CasinoOffersData;
    /// <summary>
    /// Holds the converted server timestamp and is read back as DateTime ticks when the countdown
    /// is computed.
    /// </summary>
    private EventVariable<CasinoOffersFNModel, Int64> CasinoOffersTimestamp;

    public CasinoOffersFNModel(Dataset userData) : base(userData)
    {
        CasinoOffersTimestamp = new EventVariable<CasinoOffersFNModel, long>(this, 0L, false);
        // Six placeholders with offerIndex 0 to 5 exist before any server data arrives, so lookups
        // succeed early; incoming sections overwrite them in place when their offerIndex matches.
        CasinoOffersData = new List<CasinoOfferData>(6)
        {
            new CasinoOfferData(0),
            new CasinoOfferData(1),
            new CasinoOfferData(2),
            new CasinoOfferData(3),
            new CasinoOfferData(4),
            new CasinoOfferData(5),
        };
    }

    /// <summary>
    /// Raised after every added, modified or deleted offer section and once more on Finish, so a
    /// batch of N changes fires it N + 1 times.
    /// </summary>
    public event Action OnCasinoOffersUpdated;

    /// <summary>
    /// Linear scan that returns the first entry with the given offerIndex, or null when none
    /// matches, so callers must check for null.
    /// </summary>
    public CasinoOfferData FindOfferByIndex(int offerIndex)
    {
        for (int i = 0; i < CasinoOffersData.Count; ++i)
        {
            if (CasinoOffersData[i].offerIndex == offerIndex)
            {
                return CasinoOffersData[i];
            }
        }

        return null;
    }

    public override void OnProfileChanged(DataSection ds)
    {
        Int64 timestamp;
        // A missing key yields 0, which is converted like any other value.
        ds.Get("casino_offers_timestamp", out timestamp, 0);

        CasinoOffersTimestamp.value = PlayerProfile.ServerToClientDate(timestamp);
    }

    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Added || change == SectionChange.Modified)
        {
            string sectionIndexString;

            Int32 sectionIndex;
            Int32 offerIndex;
            Int32 handIndex;
            Int32 handRewardIndex;
            Int32 rewardDetailIndex;
            Int32 isClaimed;
            Int32 adReward;
            int offerIndexDataIndex;

            // Skips the length of "offer_" without checking the prefix itself, so "offer_3" gives
            // "3"; an id shorter than the prefix would make Substring throw.
            sectionIndexString = ds.id.Substring("offer_".Length);

            // A non-numeric suffix drops the section silently, with no event.
            if (!Int32.TryParse(sectionIndexString, out sectionIndex))
            {
                return;
            }

            // A new section is Added before its values arrive: it then stands for its own offer.
            ds.Get("offer_index", out offerIndex, sectionIndex);
            ds.Get("hand_index", out handIndex, 0);
            ds.Get("hand_reward_index", out handRewardIndex, 0);
            ds.Get("reward_detail_index", out rewardDetailIndex, 0);
            ds.Get("is_claimed", out isClaimed, 0);
            // Only an ad_reward value of exactly 1 becomes true below; 0, 2 or a missing key all
            // give false.
            ds.Get("ad_reward", out adReward, 0);

            CasinoOfferData newData = new CasinoOfferData(
                offerIndex, 
                handIndex, 
                handRewardIndex, 
                rewardDetailIndex, 
                isClaimed, 
                adReward == 1);

            // Replaces the existing entry with the same offerIndex, so a section for offer 2
            // overwrites the placeholder for 2, while an unseen index such as 7 is appended at the
            // end.
            offerIndexDataIndex = CasinoOffersData.FindIndex(co => co.offerIndex == offerIndex);
            if (offerIndexDataIndex == -1)
            {
                CasinoOffersData.Add(newData);
                offerIndexDataIndex = CasinoOffersData.Count - 1;
            }
            else
            {
                CasinoOffersData[offerIndexDataIndex] = newData;
            }

            if (OnCasinoOffersUpdated != null)
            {
                OnCasinoOffersUpdated();
            }
        }
        else if (change == SectionChange.Deleted)
        {
            Int32 offerIndex;
            int listIndex;

            // Deleted sections carry the "offer_" prefix too; it is stripped before parsing.
            if (!Int32.TryParse(ds.id.Substring("offer_".Length), out offerIndex))
            {
                return;
            }

            // Only the first matching entry is removed.
            listIndex = CasinoOffersData.FindIndex(co => co.offerIndex == offerIndex);
            if (listIndex != -1)
            {
                CasinoOffersData.RemoveAt(listIndex);
            }

            // The event fires even when no entry matched, so listeners refresh either way.
            if (OnCasinoOffersUpdated != null)
            {
                OnCasinoOffersUpdated();
            }
        }
        else if (change == SectionChange.Finish)
        {
            if (OnCasinoOffersUpdated != null)
            {
                OnCasinoOffersUpdated();
            }
        }
    }

    /// <summary>
    /// Sends a request with no fields and calls back true only when the reply holds NEW_OFFERS
    /// equal to 1; a missing key or any other value gives false. The callback may be null.
    /// </summary>
    public void CheckOffersInvalidated(Action<bool> callback)
    {
        UserData.Execute("casino check offers invalidated",
            (json) =>
            {
            },
            (error, recv, changes) =>
            {
                Int32 newOffers = 0;

                if(recv.TryGetValue<Int32>("NEW_OFFERS", out newOffers) && newOffers == 1)
                {
                    if(callback != null)
                    {
                        callback(true);
                    }
                    return;
                }

                if (callback != null)
                {
                    callback(false);
                }
                return;

            });
    }

    /// <summary>
    /// Marks the offer claimed on the shared list entry and notifies listeners; an unknown
    /// offerIndex returns without firing the event.
    /// </summary>
    public void CasinoOfferClaimLocally(Int32 offerIndex)
    {
        var offerIndexDataIndex = CasinoOffersData.FindIndex(co => co.offerIndex == offerIndex);
        if(offerIndexDataIndex == -1)
        {
            return;
        }

        CasinoOffersData[offerIndexDataIndex].isClaimed = 1;
        if(OnCasinoOffersUpdated != null)
        {
            OnCasinoOffersUpdated();
        }
    }
    
    /// <summary>
    /// Applies the claim, card removal and gold grant locally before the request is sent, and
    /// returns the reward data at once rather than after the reply. The callback later gets true
    /// only if the reply has no error and none of the four failure flags is set.
    /// </summary>
    public CompleteRewardData TryTradeInPokerHand(CasinoOfferData offer, int[] cards, Action<bool> callback)
    {
        // handRewardIndex is used directly as the reward identifier, so both offer fields must
        // match the reward tables.
        PokerHandRewardsIdentifier rewardId = (PokerHandRewardsIdentifier)offer.handRewardIndex;
        PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward(rewardId);
        CompleteRewardData completeRewardData = CompleteRewardData.CreateCardRewardsFromOffer(rewardId, offer.rewardDetailIndex);
        // Fires OnCasinoOffersUpdated immediately, so the claimed state shows before the server
        // answers.
        CasinoOfferClaimLocally(offer.offerIndex);

        MetaGame.PokerCards.SetCardsOwned(cards, false);

        // Only Gold rewards change local state here; other reward types rely on CompleteRewardData
        // or on server-side changes.
        switch (reward.rewardType)
        {
            case PokerHandRewardType.Gold:
                SingleSceneSingleton<PlayerProfile>.Instance.Gold.value += reward.value;
                break;
        }

        // JsonUtility cannot serialize a bare array, so the cards are wrapped in CardsContainer
        // and sent as a JSON string field.
        CardsContainer cardsContainer = new CardsContainer(cards);
        string cardsJson = JsonUtility.ToJson(cardsContainer);

        UserData.Execute("poker trade in hand",
            (json) =>
            {
                json.Name("offerIndex")
                    .Value((long)offer.offerIndex);
                json.Name("cardsContainer")
                    .Value(cardsJson);
            },
            (error, recv, changes) =>
            {
                // Any non-empty error string ends the handling with false before the reply flags
                // are read.
                if(!string.IsNullOrEmpty(error))
                {
                    Debug.LogError("TryTradeInPokerHand error = " + error);

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 notUnlockedHand;

                // The flags are checked in a fixed order and only the first one set to 1 shows its
                // popup; each popup's OK handler does nothing.
                if (recv.TryGetValue<Int32>("NOT_UNLOCKED_HAND", out notUnlockedHand) && notUnlockedHand == 1)
                {
                    Debug.LogError("TryTradeInPokerHand NOT_UNLOCKED_HAND");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_notunlockedhand_title", "popup_casino_notunlockedhand_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 unavailableHand;

                if (recv.TryGetValue<Int32>("UNAVAILABLE_HAND", out unavailableHand) && unavailableHand == 1)
                {
                    Debug.LogError("TryTradeInPokerHand UNAVAILABLE_HAND");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_notavailable_title", "popup_casino_notavailable_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 invalidCards;
                if (recv.TryGetValue<Int32>("INVALID_CARDS", out invalidCards) && invalidCards == 1)
                {
                    Debug.LogError("TryTradeInPokerHand INVALID_CARDS");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 invalidHand;
                if (recv.TryGetValue<Int32>("INVALID_HAND", out invalidHand) && invalidHand == 1)
                {
                    Debug.LogError("TryTradeInPokerHand INVALID_HAND");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Debug.Log("TryTradeInPokerHand success!");
                if(callback != null)
                {
                    callback(true);
                }
                return;
            }
        );

        return completeRewardData;
    }

    /// <summary>
    /// Works like TryTradeInPokerHand without the cards: the claim and gold grant happen locally
    /// before the request, the reward data returns at once, and the reply is checked only for an
    /// error and the NOT_UNLOCKED_HAND and UNAVAILABLE_HAND flags.
    /// </summary>
    public CompleteRewardData TryClaimRewardAd(CasinoOfferData offer, Action<bool> callback)
    {
        PokerHandRewardsIdentifier rewardId = (PokerHandRewardsIdentifier)offer.handRewardIndex;
        PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward(rewardId);
        CompleteRewardData completeRewardData = CompleteRewardData.CreateCardRewardsFromOffer(rewardId, offer.rewardDetailIndex);
        CasinoOfferClaimLocally(offer.offerIndex);

        switch (reward.rewardType)
        {
            case PokerHandRewardType.Gold:
                SingleSceneSingleton<PlayerProfile>.Instance.Gold.value += reward.value;
                break;
        }

        UserData.Execute("claim casino reward ad",
            (json) =>
            {
                json.Name("offerIndex")
                    .Value((long)offer.offerIndex);
            },
            (error, recv, changes) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogError("TryTradeInPokerHand error = " + error);

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 notUnlockedHand;

                if (recv.TryGetValue<Int32>("NOT_UNLOCKED_HAND", out notUnlockedHand) && notUnlockedHand == 1)
                {
                    Debug.LogError("TryTradeInPokerHand NOT_UNLOCKED_HAND");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_notunlockedhand_title", "popup_casino_notunlockedhand_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Int32 unavailableHand;

                if (recv.TryGetValue<Int32>("UNAVAILABLE_HAND", out unavailableHand) && unavailableHand == 1)
                {
                    Debug.LogError("TryTradeInPokerHand UNAVAILABLE_HAND");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_notavailable_title", "popup_casino_notavailable_message", () =>
                    {
                    });

                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }

                Debug.Log("Claim Casino Reward Ad success!");
                if (callback != null)
                {
                    callback(true);
                }
                return;
            }
        );

        return completeRewardData;
    }

    /// <summary>
    /// Adding 24 minus the hour and taking .Date lands on the following midnight: 15:30 plus 9
    /// hours is 00:30 next day, truncated to 00:00. At 00:00 it adds a full 24 hours. The result
    /// turns negative once the user's local time passes that midnight.
    /// </summary>
    public float GetSecondsUntilCasinoOffersEnd()
    {
        long timestamp = CasinoOffersTimestamp.value;
        System.DateTime date = new System.DateTime(timestamp);
        System.DateTime offerEndDate = date
            .AddHours(24 - date.Hour)
            .Date;
        System.DateTime userDate = new System.DateTime(GetUserLocalTimestamp());
        var timespan = offerEndDate - userDate;
        float seconds = (float)timespan.TotalSeconds;
        return seconds;
    }

    /// <summary>
    /// TimeHelper.nowDT is shifted by the profile's Timezone value in hours, so a value of -5 moves
    /// it back five hours, and the result is returned as ticks to match the stored timestamp.
    /// </summary>
    private long GetUserLocalTimestamp()
    {
        System.DateTime date = TimeHelper.nowDT;
        date = date.AddHours(SingleSceneSingleton<PlayerProfile>.Instance.Timezone.value);
        return date.Ticks;
    }

    /// <summary>
    /// Carries the card ids for JsonUtility, which reads only public fields of a Serializable
    /// class.
    /// </summary>
    [Serializable]
    public class CardsContainer
    {
        public int[] cards;

        public CardsContainer()
        {

        }

        public CardsContainer(int[] cards)
        {
            this.cards = cards;
        }
    }
}
