/*
 * Keeps the client's copy of the player's team and per-class card data in step with server-synced
 * profile data, and sends team, unlock, promotion and gear requests to the server. Data arrives
 * through OnProfileChanged, which carries the team list, and OnSpecificSectionChange, which
 * carries one section per class card. These write TeamSelected, LeaderClassSelected and
 * ClassCardsData and raise OnTeamChanged or OnClassCardsUpdated. Each Try method checks local
 * state first and then changes it at once, so the UI updates before the server answers. It then
 * issues a UserData.Execute command whose reply callback reports the outcome, and the unlock and
 * promote requests restore the earlier card data on an error and on most refusals. The read-only
 * helpers return fixed defaults when a class has no card entry yet.
 */
using Brameren;
using System;
using System.Collections.Generic;
using TSFoxgloveExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;

//! Handles the network related code for Character Cards.
public class CharacterCardsFNModel : BaseFoxgloveNetworkModel
{
    #region Events, Actions, Reactions
    /// <summary>
    /// Raised with the live TeamSelected array, not a copy. It fires when OnProfileChanged finds
    /// the server's team differs and after TrySelectClass rearranges the team locally. A handler
    /// that keeps the array sees the later in-place changes that TrySelectClass makes.
    /// </summary>
    public event Action<PlayerClassIdentifier[]> OnTeamChanged;
    /// <summary>
    /// Carries no arguments, so handlers re-read ClassCardsData or call GetCardData. It is raised
    /// after each card section load, change, deletion or finish, after each local card update and
    /// after a gear change.
    /// </summary>
    public event Action OnClassCardsUpdated;
    #endregion Events, Actions, Reactions

    #region Properties
    /// <summary>
    /// Set from team position 0 whenever this class rewrites that position, so it tracks the leader
    /// of TeamSelected.
    /// </summary>
    public EventVariable<CharacterCardsFNModel, PlayerClassIdentifier> LeaderClassSelected;
    public EventVariable<CharacterCardsFNModel, PlayerClassIdentifier> PreviewingClass; // << The class we're currently viewing in the UI
    /// <summary>
    /// Team positions, with index 0 as the leader and None marking an empty position. It starts
    /// with three entries, but OnProfileChanged replaces the whole array with the server's list,
    /// and that list's length then sets the valid range for TrySelectClass.
    /// </summary>
    public PlayerClassIdentifier[] TeamSelected;
    /// <summary>
    /// Holds at most one entry per class identifier, because every insert is preceded by a
    /// FindIndex on identifier. Entries appear in the order their sections first arrive or are
    /// first updated locally.
    /// </summary>
    public List<PlayerCardsData> ClassCardsData;
    #endregion Properties

    #region Initialization
    /// <summary>
    /// Starts with Bandit as leader and as previewed class, plus two empty team positions, so a
    /// fresh model has a leader before any profile sync. Card data stays empty until sections load.
    /// </summary>
    public CharacterCardsFNModel(Dataset userData)
        : base(userData)
    {
        PreviewingClass = new EventVariable<CharacterCardsFNModel, PlayerClassIdentifier>(this, PlayerClassIdentifier.Bandit, false);
        LeaderClassSelected = new EventVariable<CharacterCardsFNModel, PlayerClassIdentifier>(this, PlayerClassIdentifier.Bandit, false);
        TeamSelected = new[] { PlayerClassIdentifier.Bandit, PlayerClassIdentifier.None, PlayerClassIdentifier.None };
        ClassCardsData = new List<PlayerCardsData>();
    }
    #endregion Initialization

    #region Global Callbacks
    //! Called when the profile data changes.
    public override void OnProfileChanged(DataSection ds)
    {
        List<int> team_list = new List<int>();
        // Fills team_list with the server's class numbers. An absent key leaves the list empty,
        // which the next check treats as nothing to apply.
        ds.Get("class_team_selected", team_list);

        if (team_list != null && team_list.Count > 0) //! Team has been modified, if it's empty then it's the first time we data sync so don't do anything.
        {
            PlayerClassIdentifier[] local_team_list_enum = new PlayerClassIdentifier[team_list.Count];
            for (int i = 0; i < team_list.Count; i++)
            {
                // Class numbers are cast without range checks, so any integer in the list becomes
                // an enum value.
                local_team_list_enum[i] = (PlayerClassIdentifier)team_list[i];
            }

            // Example: TeamSelected [Bandit, None, None] compared with a server list that has the
            // same first and last entries but a class at index 1 stops at i = 1 and marks a
            // change. A list of a different length counts as changed without any element
            // comparison.
            bool team_has_changed = false;
            if (local_team_list_enum.Length == TeamSelected.Length)
            {
                for (int i = 0; i < local_team_list_enum.Length; i++)
                {
                    PlayerClassIdentifier local_class_identifier = local_team_list_enum[i];
                    PlayerClassIdentifier current_class_identifier = TeamSelected[i];
                    if (local_class_identifier != current_class_identifier)
                    {
                        team_has_changed = true;
                        break;
                    }
                }
            }
            else
            {
                team_has_changed = true;
            }

            if (team_has_changed)
            {
                // The server's array replaces the old one instead of being copied into it, so
                // handlers still holding the previous array no longer see updates.
                TeamSelected = local_team_list_enum;

                // Position 0 is the leader; the Count > 0 check above guarantees this index
                // exists.
                LeaderClassSelected.value = local_team_list_enum[0];

                if (OnTeamChanged != null)
                {
                    OnTeamChanged(TeamSelected);
                }
            }
        }
    }

    //! React to all changes
    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        // Each class card lives in its own section whose id ends in a class number after a card_
        // prefix. Loaded and Modified share one path because both are applied by reading every
        // field again.
        if (change == SectionChange.Loaded || change == SectionChange.Modified)
        {
            string data_string = ds.id.Substring("card_".Length);
            int ClassIndex;
            // Sections whose id suffix is not a number are ignored. The parsed value only acts as
            // this gate, because the class_index field read below overwrites it.
            if (!int.TryParse(data_string, out ClassIndex))
            {
                return;
            }
            int is_available, is_unlocked, active_rarity;
            int count_common, count_uncommon, count_rare, count_epic, count_legendary;
            List<int> gear_slots = new List<int>();
            // Every field defaults to 0 when missing, so absent flags read as false and absent
            // counts as zero.
            ds.Get("class_index", out ClassIndex, 0);
            ds.Get("is_available", out is_available, 0);
            ds.Get("is_unlocked", out is_unlocked, 0);
            ds.Get("active_rarity", out active_rarity, 0);
            ds.Get("card_count_1", out count_common, 0);
            ds.Get("card_count_2", out count_uncommon, 0);
            ds.Get("card_count_3", out count_rare, 0);
            ds.Get("card_count_4", out count_epic, 0);
            ds.Get("card_count_5", out count_legendary, 0);
            ds.Get("gear_selection", gear_slots);

            // The class comes from the section's class_index field, not from its id. When that
            // field gives None, the section is ignored and no event fires.
            PlayerClassIdentifier classId = (PlayerClassIdentifier)ClassIndex;
            if (classId != PlayerClassIdentifier.None)
            {
                // Find-or-add keeps one entry per class; a new entry is then filled by the same
                // assignments as an existing one.
                int i = ClassCardsData.FindIndex(card => (card.identifier == classId));
                if (i == -1)
                {
                    ClassCardsData.Add(new PlayerCardsData(classId));
                    i = ClassCardsData.Count - 1;
                }

                // Flags are stored as integers, and only exactly 1 counts as true.
                ClassCardsData[i].isAvailable = (is_available == 1);
                ClassCardsData[i].isUnlocked = (is_unlocked == 1);
                ClassCardsData[i].activeRarity = (CardRarityIdentifier)active_rarity;
                ClassCardsData[i].cardCountCommon = count_common;
                ClassCardsData[i].cardCountUncommon = count_uncommon;
                ClassCardsData[i].cardCountRare = count_rare;
                ClassCardsData[i].cardCountEpic = count_epic;
                ClassCardsData[i].cardCountLegendary = count_legendary;

                // The gear list is converted element by element into a fresh array, which replaces
                // the entry's previous selection rather than merging with it.
                GearIdentifier[] GearSlotsEnum = new GearIdentifier[gear_slots.Count];
                for (int g = 0; g < gear_slots.Count; g++)
                {
                    GearSlotsEnum[g] = (GearIdentifier)gear_slots[g];
                }

                ClassCardsData[i].gearSelection = GearSlotsEnum;

                if (OnClassCardsUpdated != null)
                {
                    OnClassCardsUpdated();
                }
            }
        }
        else if (change == SectionChange.Deleted)
        {
            int ClassIndex;
            // Deletion locates the class by the number in the section id rather than by a
            // class_index field. An unparsable id returns without raising the event.
            if (!int.TryParse(ds.id.Substring("card_".Length), out ClassIndex))
            {
                return;
            }
            PlayerClassIdentifier classId = (PlayerClassIdentifier)ClassIndex;

            int i = ClassCardsData.FindIndex(card => (card.identifier == classId));
            if (i != -1)
            {
                ClassCardsData.RemoveAt(i);
            }

            // The event fires even when no entry matched the deleted section.
            if (OnClassCardsUpdated != null)
            {
                OnClassCardsUpdated();
            }
        }
        else if (change == SectionChange.Finish)
        {
            // Finish changes no data and only raises the event so listeners can refresh.
            if (OnClassCardsUpdated != null)
            {
                OnClassCardsUpdated();
            }
        }
    }
    #endregion Global Callbacks

    #region Local Updates

    /// <summary>
    /// Writes a card entry from local code without the server, and is how the optimistic updates
    /// and their rollbacks are applied. The stored entry is a new PlayerCardsData built from data,
    /// so the caller's object is not the one kept in the list.
    /// </summary>
    public void ClassCardLocalUpdateSlotData(PlayerCardsData data)
    {
        int i = ClassCardsData.FindIndex(card => (card.identifier == data.identifier));
        if (i == -1)
        {
            // A class with no entry gets a placeholder that the next statement immediately
            // replaces; it only secures an index.
            ClassCardsData.Add(new PlayerCardsData(data.identifier));
            i = ClassCardsData.Count - 1;
        }

        ClassCardsData[i] = new PlayerCardsData(data);

        if (OnClassCardsUpdated != null)
        {
            OnClassCardsUpdated();
        }
    }
    #endregion Local Updates

    #region Requests

    /// <summary>
    /// Returns true once the local team has been changed and the request sent, not when the server
    /// accepts it. The server's answer arrives later through callback. With no team index the class
    /// goes to position 0, the leader.
    /// </summary>
    public bool TrySelectClass(PlayerClassIdentifier identifier, int teamIndex = 0, Action<bool> callback = null)
    {
        // Looks the card up through MetaGame.CharacterCards rather than this instance's
        // GetCardData. Null means the class has no card data yet.
        PlayerCardsData data = MetaGame.CharacterCards.GetCardData(identifier);
        if (data == null)
        {
            //! Card isn't ready
            return false;
        }
        if (!data.isAvailable || !data.isUnlocked)
        {
            //! Class not subscribed or jail broken
            return false;
        }
        if (teamIndex < 0 || teamIndex >= TeamSelected.Length)
        {
            //! Out of bounds index.
            return false;
        }
        // Selecting the class already at that position changes nothing and sends no request.
        if (TeamSelected[teamIndex] == identifier)
        {
            //! Already in flow.
            return true;
        }

        // Three placement cases follow, shown here for team [A, B, None]. Choosing B for position
        // 0 finds it at 1 and swaps, giving [B, A, None]. Choosing a new class C for position 0
        // moves A to the first empty position, 2, giving [C, B, A]. With no empty position the
        // class at teamIndex is overwritten and leaves the team.
        int existingTeamIndex = Array.FindIndex(TeamSelected, classIndex => (classIndex == identifier));
        int emptyTeamIndex = Array.FindIndex(TeamSelected, classIndex => (classIndex == PlayerClassIdentifier.None));
        if (existingTeamIndex != -1)
        {
            TeamSelected[existingTeamIndex] = TeamSelected[teamIndex];
            TeamSelected[teamIndex] = identifier;

            // When the chosen class was the leader and moves elsewhere, the class swapped into
            // position 0 becomes leader.
            if (existingTeamIndex == 0)
            {
                LeaderClassSelected.value = TeamSelected[existingTeamIndex];
            }
        }
        else if (emptyTeamIndex != -1)
        {
            TeamSelected[emptyTeamIndex] = TeamSelected[teamIndex];
            TeamSelected[teamIndex] = identifier;
        }
        else
        {
            TeamSelected[teamIndex] = identifier;
        }

        // Sets the leader whenever the chosen class lands at position 0, whichever placement case
        // ran.
        if (teamIndex == 0)
        {
            LeaderClassSelected.value = identifier;
        }

        if (OnTeamChanged != null)
        {
            OnTeamChanged(TeamSelected);
        }

        //! Send network message to try and swap the class we're selecting.
        UserData.Execute("profile select class",
        delegate(Json json) //! Set the slot based variables.
        {
            // The class number is sent as a short, the team position as a plain int.
            json.Name("classIndex").Value((short)identifier);
            json.Name("teamIndex").Value(teamIndex);
        },
        delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            // A failed request only logs and reports false; the local team change made above is
            // not undone here.
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError("profile select class error = " + error);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            int success;
            // The reply signals acceptance with success set to 1; a missing key counts as a
            // refusal.
            if (!recv.TryGetValue("success", out success)
                || success != 1) // int will represent booleans
            {
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            if (callback != null)
            {
                callback(true);
            }
        });

        return true;
    }

    //! Purchase, Burn Jail Cards and unlock a class
    public bool TryBreakOutOfJail(PlayerClassIdentifier playerClassIdentifier, Action<bool> callback)
    {
        // Returns false without contacting the server when the class has no card entry or is
        // already unlocked, so repeated taps send no duplicate requests.
        PlayerCardsData data = GetCardData(playerClassIdentifier);
        if (data == null)
        {
            return false;
        }
        else if (data != null && data.isUnlocked)
        {
            //! Already unlocked, throttle data call.
            UnityEngine.Debug.Log("Already broke id out of jail, throttling call");
            return false;
        }

        //Make copy that is unlocked and insert into the model for an immediate local update; a
        //refusal or error puts the old data back.
        var copy = new PlayerCardsData(data);
        copy.isUnlocked = true;
        // data still describes the state before the unlock, because the list slot is replaced by a
        // new object rather than changed in place; the reply handlers restore from it.
        ClassCardLocalUpdateSlotData(copy);

        //! Send network message to unlock the class.
        UserData.Execute("classcards break out of jail",
        delegate(Json json) //! Set the slot based variables.
        {
            json.Name("playerClassIdentifier").Value((short) playerClassIdentifier);
        },
        delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            if (!string.IsNullOrEmpty(error))
            {
                UnityEngine.Debug.LogError("TryBreakOutOfJail error = " + error);
                // Restores the card from data, the entry as it was before the optimistic unlock.
                ClassCardLocalUpdateSlotData(data);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
             
            int not_available_failure = 0;
            // Refusal flags are integers, and only 1 counts. An absent key falls through to the
            // next check.
            if (recv.TryGetValue("NOT_AVAILABLE", out not_available_failure)
                && not_available_failure == 1) // int will represent booleans
            {
                UnityEngine.Debug.LogError("TryBreakOutOfJail NOT_AVAILABLE");
                ClassCardLocalUpdateSlotData(data);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            // Unlike the other failures this keeps the local unlock, since the server reports the
            // class as already unlocked.
            int already_unlocked_failure = 0;
            if (recv.TryGetValue("ALREADY_UNLOCKED", out already_unlocked_failure)
                && already_unlocked_failure == 1) // int will represent booleans
            {
                UnityEngine.Debug.LogError("TryBreakOutOfJail ALREADY_UNLOCKED");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            UnityEngine.Debug.Log("TryBreakOutOfJail success!");
            if (callback != null)
            {
                callback(true);
            }
        });

        return true;
    }

    //! Promote a class with its fallen cards
    public bool TryPromote(PlayerClassIdentifier playerClassIdentifier, System.Action notEnoughCurrencyCallback, System.Action<bool> callback)
    {
        // Checks run in order: cards, then rarity ceiling, then Spurs. The first two show a popup
        // and return false without any request.
        PlayerCardsData data = GetCardData(playerClassIdentifier);
        if (data == null)
        {
            return false;
        }

        if (!HasEnoughCardsToPromote(data))
        {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_classcards_promote_notenough_title", "popup_classcards_promote_notenough_message", (Action)(() => { }));
            return false;
        }

        if (!CanPromoteRarity(data))
        {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_classcards_promote_max_title", "popup_classcards_promote_max_message", (Action)(() => { }));
            return false;
        }

        int promoteCost = DataManager.CardRarityModel.GetPromoteCost(data.activeRarity);
        long currentSpurs = SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value;
        // Example: with 500 Spurs and a cost of 800 the player is 300 short. The popup offers more
        // currency, and on a result of 1 only notEnoughCurrencyCallback runs; no promotion is
        // attempted.
        if (promoteCost > currentSpurs)
        {
            long amountNeeded = promoteCost - currentSpurs;
            BPPopup.PushNotEnoughCurrencyMessage(
                BPCurrencyType.Spurs,
                amountNeeded,
                (int result) =>
                {
                    if (result == 1 && notEnoughCurrencyCallback != null)
                    {
                        // User selected "YES"
                        notEnoughCurrencyCallback();
                    }
                });
            return false;
        }

        //! Debit the user locally and then send the network call.
        int cardsRequired = DataManager.CardRarityModel.GetCardsRequiredForPromote(data.activeRarity);

        //! Simulate a local update
        SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value -= promoteCost;
        var copy = new PlayerCardsData(data);
        // Removes the cards spent on the promotion from the current rarity's count, using a
        // negative increment. This local step does not change activeRarity.
        copy.LocalIncCardsForRarity(copy.activeRarity, -cardsRequired);
        ClassCardLocalUpdateSlotData(copy);
        //! Undo the local update when the server does not promote.
        Action revertLocalUpdate = () =>
        {
            // Adds back the same promoteCost rather than assigning the old balance, so other Spurs
            // changes made in between are kept. The card side is restored from data, the entry
            // captured before the change.
            SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value += promoteCost;
            ClassCardLocalUpdateSlotData(data);
        };

        //! Send network message to promote the class.
        UserData.Execute("classcards promote",
        delegate(Json json) //! Set the slot based variables.
        {
            json.Name("playerClassIdentifier").Value((short) playerClassIdentifier);
        },
        delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError("TryPromote error = " + error);
                revertLocalUpdate();
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            // Max Rarity
            int max_rarity_failure = 0;
            // Each refusal reverts the local debit and card change before showing its popup.
            if (recv.TryGetValue("MAX_RARITY", out max_rarity_failure)
                && max_rarity_failure == 1) // int will represent booleans
            {
                Debug.LogError("TryPromote MAX_RARITY");
                revertLocalUpdate();

                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_classcards_promote_max_title", "popup_classcards_promote_max_message", (Action)(() => { }));

                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            // Not Enough Currency
            int not_enough_currency_failure = 0;
            if (recv.TryGetValue("NOT_ENOUGH_CURRENCY", out not_enough_currency_failure)
                && not_enough_currency_failure == 1) // int will represent booleans
            {
                Debug.LogError("TryPromote NOT_ENOUGH_CURRENCY");
                revertLocalUpdate();

                string currencyTypeString = string.Empty;
                int currencyAmount = 0;
                // Type and amount come from the reply and feed the popup; absent keys leave the
                // defaults set just above.
                recv.TryGetValue("NOT_ENOUGH_CURRENCY_TYPE", out currencyTypeString);
                recv.TryGetValue("NOT_ENOUGH_CURRENCY_AMOUNT", out currencyAmount);

                BPCurrencyType currencyType = CurrencyIcons.StringToCurrencyType(currencyTypeString);

                BPPopup.PushNotEnoughCurrencyMessage(
                    currencyType,
                    currencyAmount,
                    (int result) =>
                    {
                        // Choosing yes calls TryPromote again from the start, which re-runs every
                        // local check against the current balance. callback is not invoked on this
                        // path itself, only by the retried call if it reaches the server.
                        if (result == 1)
                        {
                            // User selected "YES"
                            TryPromote(playerClassIdentifier, notEnoughCurrencyCallback, callback);
                        }
                        else
                        {
                            // User selected "NO"
                            if (notEnoughCurrencyCallback != null)
                            {
                                notEnoughCurrencyCallback();
                            }
                        }
                    });

                return;
            }

            // Not Enough Cards
            int not_enough_cards_failure = 0;
            if (recv.TryGetValue("NOT_ENOUGH_CARDS", out not_enough_cards_failure)
                && not_enough_cards_failure == 1) // int will represent booleans
            {
                Debug.LogError("TryPromote NOT_ENOUGH_CARDS");
                revertLocalUpdate();

                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_classcards_promote_notenough_title", "popup_classcards_promote_notenough_message", (Action)(() => { }));

                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            Debug.Log("promote success!");
            if (callback != null)
            {
                callback(true);
            }
        });

        return true;
    }

    /// <summary>
    /// Places one gear item starting at slotIndex, or clears slots when gearIdentifier is None, and
    /// rebuilds the class's gear selection around it. Gear can span several slots. The method
    /// expands the current selection into one entry per slot and overwrites the target range. It
    /// then drops any gear overlapping that range and collapses the slots back into a list that
    /// names each gear once.
    /// </summary>
    public bool TrySelectGearAtSlot(PlayerClassIdentifier classIdentifier, GearIdentifier gearIdentifier, int slotIndex)
    {
        PlayerCardsData data = GetCardData(classIdentifier);
        if (data == null)
        {
            //! Card isn't ready
            return false;
        }
        if (!data.isAvailable || !data.isUnlocked)
        {
            //! Class not subscribed or jail broken
            return false;
        }

        // None clears a single slot, so its size is taken as 1 without asking GearModel.
        int size = 1;
        if (gearIdentifier != GearIdentifier.None)
        {
            size = DataManager.GearModel.GetGearSize(gearIdentifier);
        }

        // The slot count depends on the class's current rarity, looked up through
        // MetaGame.CharacterCards.
        int maxSlots = DataManager.ClassUpgradeModel.GetGearSlots(classIdentifier, MetaGame.CharacterCards.GetCurrentRarity(classIdentifier));
        if (size > maxSlots)
        {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_gear_notenoughslots_title", "popup_gear_notenoughslots_message", (Action)(() => { }));
            return false;
        }

        // Save existing gear.
        GearIdentifier[] existing = data.gearSelection; //! Existing is an array that have a element for each gear slot and the value will be the gear index

        LogCollection(existing, "existing.gearSelection = {0}");

        // Create collection for the gear.
        List<GearIdentifier> collection = new List<GearIdentifier>(maxSlots);
        // Each gear is repeated once per slot it occupies. The size comes from the stored gear
        // even when the entry is blanked, so later gear keeps its slot offsets.
        for(int i=0; i<existing.Length; i++)
        {
            GearIdentifier ci = existing[i];
            GearIdentifier current = ci;
            if (current == gearIdentifier) {
                current = GearIdentifier.None; //! Set the current gearIdentifier to None if it exist somewhere else in our slots so it cannot exist twice
            }

            //! Add the current (or None) to the collection in the length of the current gear's size
            int ciSize = DataManager.GearModel.GetGearSize(ci);
            for (int s = 0; s < ciSize; ++s)
            {
                collection.Add(current);
            }
        }

        //! Pad the remaining slots with None
        while (collection.Count < maxSlots)
        {
            collection.Add(GearIdentifier.None);
        }

        LogCollection(collection, "allSlots = {0}");

        // Add/replace.
        if (slotIndex + size > maxSlots)
        {
            // Pulls the start back so the gear fits: for maxSlots 3 and a two-slot item, slotIndex
            // 2 becomes 1.
            slotIndex = maxSlots - size;
        }

        // Worked example: an existing selection [A], with A two slots wide and maxSlots 3, gives
        // collection [A, A, None]. Placing one-slot B at slotIndex 1: at i = 0, A starts before 1
        // and reaches past it, so it is skipped. At i = 1, the target slot, the loop clears the
        // remaining A slot and adds B. At i = 2 the slot is None. The new selection is [B].
        List<GearIdentifier> gearIdentifiers = new List<GearIdentifier>();
        for (int i = 0; i < collection.Count; ++i)
        {
            if (i >= slotIndex && i < slotIndex + size)
            {
                //! Replace/insert.
                GearIdentifier gear = collection[i];
                if (gear != GearIdentifier.None)
                {
                    // Clears the slots that the replaced gear occupies from here on so that the
                    // later pass over the collection does not add it back to the new selection.
                    for (int s = i; s < collection.Count && collection[s] == gear; ++s) //! Write to the array for the entire size of the size of the gear being replaced.
                    {
                        collection[s] = GearIdentifier.None;
                    }
                }

                if (gearIdentifier != GearIdentifier.None)
                {
                    // Added once for the whole range; with gearIdentifier None the range stays
                    // empty.
                    gearIdentifiers.Add(gearIdentifier);
                }

                //! Advance the index to its end
                i += (size - 1);
                continue;
            }
            else
            {
                GearIdentifier gear = collection[i];
                if (gear == GearIdentifier.None)
                {
                    continue;
                }

                int gearSize = DataManager.GearModel.GetGearSize(gear);
                if (i < slotIndex && i + gearSize > slotIndex)
                {
                    //! found gear that will be overwritten
                    //! we need to remove it
                    continue;
                }

                // A multi-slot gear fills several consecutive positions but is listed only once.
                if (!gearIdentifiers.Contains(gear))
                {
                    gearIdentifiers.Add(gear);
                }
            }
        }

        LogCollection(gearIdentifiers, "newGearSelection = {0}");

        //! Local Update
        data.gearSelection = gearIdentifiers.ToArray();
        // The selection is changed in place on the stored entry, and the event is raised before
        // the request is sent.
        if (OnClassCardsUpdated != null)
        {
            OnClassCardsUpdated();
        }

        // The server receives plain integer ids in selection order.
        int[] gearIndexes = new int[data.gearSelection.Length];
        for (int i = 0; i < data.gearSelection.Length; i++)
        {
            gearIndexes[i] = (int)data.gearSelection[i];
        }

        //! Send network message to update gear selection.
        UserData.Execute("gear update selection",
        (Json json) =>
        {
            json.Name("playerClassIdentifier").Value((short)classIdentifier);
            json.Name("newGearSelection").ArrayValue(gearIndexes);
        },
        delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            // A failed request is only logged. The local selection set above stays as it is, and
            // nothing is reported to the caller.
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError("TrySelectGearAtSlot error = " + error);
                return;
            }

            Debug.Log("TrySelectGearAtSlot success!");
        });

        return true;
    }

    /// <summary>
    /// Writes the gears into fString's {0} as a bracketed list such as "[ A, B,  ]", trailing
    /// separator included.
    /// </summary>
    void LogCollection(IEnumerable<GearIdentifier> collection, string fString)
    {
        string result = "[ ";
        foreach (GearIdentifier c in collection)
        {
            result += c + ", ";
        }
        result += " ]";
        Debug.Log(string.Format(fString, result));
    }

    #endregion Requests

    #region Public 
    /// <summary>
    /// Linear search that returns the first match, or null when the class has no entry yet. Most
    /// other members treat that null as not ready.
    /// </summary>
    public PlayerCardsData GetCardData(PlayerClassIdentifier identifier)
    {
        for (int i = 0; i < ClassCardsData.Count; i++)
        {
            if (ClassCardsData[i].identifier == identifier)
            {
                return ClassCardsData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 for a class with no card entry.
    /// </summary>
    public int GetCurrentRarityCardsForClass(PlayerClassIdentifier playerClassIdentifier)
    {
        PlayerCardsData cardsData = GetCardData(playerClassIdentifier);
        if (cardsData == null)
        {
            return 0;
        }

        return cardsData.GetCardsAvailableForCurrentRarity();
    }

    /// <summary>
    /// A class without an entry reports Common rather than None.
    /// </summary>
    public CardRarityIdentifier GetCurrentRarity(PlayerClassIdentifier playerClassIdentifier)
    {
        PlayerCardsData cardsData = GetCardData(playerClassIdentifier);
        if (cardsData == null)
        {
            return CardRarityIdentifier.Common;
        }

        return cardsData.activeRarity;
    }

    /// <summary>
    /// Black is returned both for a missing entry and for a None rarity; only the latter logs an
    /// error.
    /// </summary>
    public Color GetCurrentRarityColor(PlayerClassIdentifier playerClassIdentifier)
    {
        PlayerCardsData cardsData = GetCardData(playerClassIdentifier);
        if (cardsData == null)
        {
            return Color.black;
        }

        //! Should the class not be available yet.
        if (cardsData.activeRarity == CardRarityIdentifier.None)
        {
            Debug.LogError("No active rarity for " + playerClassIdentifier);
            return Color.black;
        }

        return DataManager.CardRarityModel.GetRarityColor(cardsData.activeRarity);
    }

    public string GetCurrentRarityName(PlayerClassIdentifier playerClassIdentifier)
    {
        PlayerCardsData cardsData = GetCardData(playerClassIdentifier);
        if (cardsData == null)
        {
            return string.Empty;
        }

        // Returns the enum member name, not a localized label, and an empty string when the class
        // has no entry.
        return cardsData.activeRarity.ToString();
    }

    /// <summary>
    /// Runs TryPromote's local checks without popups or requests, so callers can tell whether a
    /// promotion is possible.
    /// </summary>
    public bool CanPromote(PlayerClassIdentifier playerClassIdentifier)
    {
        PlayerCardsData cardsData = GetCardData(playerClassIdentifier);
        if (cardsData == null)
        {
            return false;
        }

        if (!HasEnoughCardsToPromote(cardsData))
        {
            return false;
        }

        if (!CanPromoteRarity(cardsData))
        {
            return false;
        }

        if (!HasEnoughSpursToPromote(cardsData))
        {
            return false;
        }

        return true;
    }

    public bool HasEnoughCardsToPromote(PlayerCardsData playerData)
    {
        int currentRarityOwned = playerData.GetCardsAvailableForCurrentRarity();
        int currentRarityRequired = DataManager.CardRarityModel.GetCardsRequiredForPromote(playerData.activeRarity);
        // The requirement is read for the current active rarity only.
        return (currentRarityOwned >= currentRarityRequired);
    }

    private bool CanPromoteRarity(PlayerCardsData playerData)
    {
        return DataManager.CardRarityModel.CanPromoteFromRarity(playerData.activeRarity);
    }

    private bool HasEnoughSpursToPromote(PlayerCardsData playerData)
    {
        int costToPromote = DataManager.CardRarityModel.GetPromoteCost(playerData.activeRarity);
        // Uses the local balance, which TryPromote debits before the server confirms.
        return SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value >= costToPromote;
    }

    /// <summary>
    /// Builds a comma-separated class:count summary of owned cards for available, unlocked classes.
    /// Each key adds the rarity's hundreds value to the class number, so class 3 with 2 common and
    /// 1 rare card gives "103:2,303:1". Counts of 0 are left out, and an empty string means no card
    /// counts were added.
    /// </summary>
    public string CreateClassBalancesStringForEvents()
    {
        // Local function for creating the per-class card string
        System.Func<string, int, int, string> AppendCards = new System.Func<string, int, int, string>((totalString, classAndRarity, amount) =>
        {
            // The comma goes before every entry except the first, so the string never starts or
            // ends with one.
            if (totalString.Length > 0)
            {
                totalString += ",";
            }
            const string fStringBalance = "{0}:{1}";
            totalString += string.Format(fStringBalance, classAndRarity, amount);
            return totalString;
        });

        string result = string.Empty;

        // For each character
        for (int i = 0; i < ClassCardsData.Count; i++)
        {
            PlayerCardsData cardsData = ClassCardsData[i];
            
            if (!cardsData.isAvailable ||
                !cardsData.isUnlocked)
            {
                continue;
            }

            // Create the key of the PlayerClassIdentifier
            int classIdentifier = (int)cardsData.identifier;

            // if above 0
            if (cardsData.cardCountCommon > 0)
            {
                int rarityAndClassIdentifier = 100 + classIdentifier;
                result = AppendCards(result, rarityAndClassIdentifier, cardsData.cardCountCommon);
            }

            if (cardsData.cardCountUncommon > 0)
            {
                int rarityAndClassIdentifier = 200 + classIdentifier;
                result = AppendCards(result, rarityAndClassIdentifier, cardsData.cardCountUncommon);
            }

            if (cardsData.cardCountRare > 0)
            {
                int rarityAndClassIdentifier = 300 + classIdentifier;
                result = AppendCards(result, rarityAndClassIdentifier, cardsData.cardCountRare);
            }

            if (cardsData.cardCountEpic > 0)
            {
                int rarityAndClassIdentifier = 400 + classIdentifier;
                result = AppendCards(result, rarityAndClassIdentifier, cardsData.cardCountEpic);
            }

            if (cardsData.cardCountLegendary > 0)
            {
                int rarityAndClassIdentifier = 500 + classIdentifier;
                result = AppendCards(result, rarityAndClassIdentifier, cardsData.cardCountLegendary);
            }
        }

        return result;
    }
    #endregion Public



}
