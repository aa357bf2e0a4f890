/*
 * Tracks which of 52 poker cards the player owns and when the free card box was last opened, both
 * rebuilt from the server's profile section. OnProfileChanged unpacks two 32-bit masks into a bool
 * array, converts the server timestamp to client ticks, then raises OnPokerCardsUpdated if anyone
 * listens. TryOpenFreePokerbox checks the cooldown against the locally cached timestamp, then asks
 * the server to open a box and reports the outcome and the rewards string through the caller's
 * callback. CreatePokerBalancesStringForEvents joins owned card ids into one comma-separated
 * string.
 */
using Brameren;
using System;
using System.Collections.Generic;
using TSFoxgloveExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;
public class PokerCardsFNModel : BaseFoxgloveNetworkModel
{
    public event Action OnPokerCardsUpdated;

    /// <summary>
    /// Indexed by the Card value cast to int and sized 52, so every Card passed in must map to 0
    /// through 51 or the access throws.
    /// </summary>
    private bool[] pokerCards;
    /// <summary>
    /// Holds client DateTime ticks, not the server's milliseconds, because OnProfileChanged
    /// converts the value before storing it.
    /// </summary>
    public EventVariable<PokerCardsFNModel, long> FreeCardsCooldownTimestamp;
    
    public PokerCardsFNModel(Dataset userData) : base(userData)
    {
        this.pokerCards = new bool[52];
        FreeCardsCooldownTimestamp = new EventVariable<PokerCardsFNModel, long>(this, 0L);
    }

    public override void OnProfileChanged(DataSection ds)
    {
        int part1Mask;
        ds.Get<int>("pokercards_part1", out part1Mask, 0);
        int part2Mask;
        ds.Get<int>("pokercards_part2", out part2Mask, 0);
        for (int i = 0; i < this.pokerCards.Length; i++)
        {
            // Cards 0 to 31 read part1 and cards 32 to 51 read part2 with the index shifted down
            // by 32; for example card 40 tests bit 8 of part2.
            int bitIndex = i;
            bool isInPart1 = bitIndex < 32;
            if (!isInPart1)
            {
                bitIndex -= 32;
            }
            int partMask = isInPart1 ? part1Mask : part2Mask;
            int cardBit = 1 << bitIndex;
            int ownedBit = partMask & cardBit;
            // Only whether the AND result is nonzero matters, so bit 31 of part1 decodes correctly
            // even though it makes the mask negative.
            this.pokerCards[i] = (ownedBit != 0);
        }
        long serverTimestamp;
        ds.Get<long>("freecards_timestamp", out serverTimestamp, 0L);
        // A missing value defaults to 0, which becomes the Unix epoch, so the cooldown reads as
        // long expired.
        this.FreeCardsCooldownTimestamp.value = PlayerProfile.ServerToClientDate(serverTimestamp);

        if (this.OnPokerCardsUpdated != null)
        {
            this.OnPokerCardsUpdated();
        }
    }

    public bool IsCardOwned(Card card)
    {
        return this.pokerCards[(int)card];
    }

    private void SetCardOwned(Card card, bool owned)
    {
        this.pokerCards[(int)card] = owned;
    }

    // Same as SetCardOwned but call this once when updating many poker cards, otherwise use SetCardOwned
    public void SetCardsOwned(int[] cards, bool state)
    {
        // Fires the update event once after the whole batch instead of once per card.
        foreach(int card in cards)
            MetaGame.PokerCards.SetCardOwned((Card)card, state);

        if (this.OnPokerCardsUpdated != null)
        {
            this.OnPokerCardsUpdated();
        }
    }

    public float GetFreeCardCooldownTimeLeftInSeconds()
    {
        long COOLDOWN_SECONDS;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.POKERBOX_FREE_COOLDOWN, out COOLDOWN_SECONDS))
        {
            // Callers treat -1 as not on cooldown, since only values above zero block opening.
            return -1.0f;
        }

        long cooldownTimestamp = this.FreeCardsCooldownTimestamp.value;

        DateTime cooldownTimestampDT = new DateTime(cooldownTimestamp);
        DateTime nowDT = TimeHelper.nowDT;

        DateTime cooldownEndsDT = cooldownTimestampDT.AddSeconds(COOLDOWN_SECONDS);

        // Positive means seconds still remaining, zero or negative means the cooldown has passed;
        // opened at 10:00 with a 3600 second cooldown and checked at 10:30 gives 1800.
        float timeLeftInSeconds = (float)(cooldownEndsDT - nowDT).TotalSeconds;

        return timeLeftInSeconds;
    }

    // Returns true if minigame was able to start, returns false if on cooldown
    public bool TryOpenFreePokerbox(Action<bool, string> callback = null)
    {
        //
        // Cooldown Check
        //

        float cooldownTimeLeftSeconds = MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds();
        if (cooldownTimeLeftSeconds > 0.0f) //Note: This allows for server to do authority for COOLDOWN_SECONDS.  We still use local cache for "is on cooldown" check because the UI requires this value immediately on game startup.
        {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_freecard_cooldown_title", "popup_casino_freecard_cooldown_message",
                () => { 
                    //popup dismiss callback
                });
            return false;
        }


        // Paired with the Desc call at the top of the response callback, so every response path,
        // error or success, releases the overlay.
        MasterOverlay.Inc();

        //
        // Server Request For Spin Results
        //

        UserData.Execute(
            "pokerbox open free",
            delegate (Json json)
            {
                //Fill params callback
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
            {
                MasterOverlay.Desc();

                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogError("TryOpenFreePokerbox error = " + error);
                    if (callback != null)
                        callback(false, null);
                    return;
                }

                //
                // Handle Generic Errors
                //

                int onCooldown = 0;
                // The server can still refuse with ON_COOLDOWN after the local check passed, and
                // its answer wins.
                if (TSFoxgloveExtensions.TSFoxgloveExtensions.TryGetValue<int>(recv, "ON_COOLDOWN", out onCooldown) && onCooldown == 1)
                {
                    Debug.LogError("TryOpenFreePokerbox ON_COOLDOWN");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_casino_freecard_cooldown_title", "popup_casino_freecard_cooldown_message",
                    () =>
                    {
                        //popup dismiss callback
                    });


                    if (callback != null)
                        callback(false, null);
                    return;
                }


                string boxcardsString;
                if (
                    !TSFoxgloveExtensions.TSFoxgloveExtensions.TryGetValue<string>(recv, "BOX_REWARDS", out boxcardsString)
                    || string.IsNullOrEmpty(boxcardsString)
                    )
                {
                    Debug.LogError("TryOpenFreePokerbox unknown error! No error specified but didn't get reward from server.");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", null);

                    if (callback != null)
                        callback(false, null);
                    return;
                }

                Debug.Log("TryOpenFreePokerbox success!");

                if (callback != null)
                    callback(true, boxcardsString);
            });

        // True only means the request was sent; whether a box actually opened arrives later
        // through the callback.
        return true;
    }

    public string CreatePokerBalancesStringForEvents()
    {
        string pokerBalancesString = string.Empty;
        List<Card> ownedCards = CardDeck.GetOwnedCards();

        for (int i = 0; i < ownedCards.Count; i++)
        {
            int cardID = (int)ownedCards[i];
            // A comma follows every id but the last, so owned cards 3, 17 and 40 give "3,17,40",
            // and no owned cards give an empty string.
            if (i < ownedCards.Count - 1)
            {
                pokerBalancesString += $"{cardID},";
            }
            else
            {
                pokerBalancesString += cardID;
            }
        }

        return pokerBalancesString;
    }

}
