using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-class card state: availability, unlock, active rarity, one count per rarity and the gear
/// selection.
/// </summary>
public class PlayerCardsData
{
    public PlayerClassIdentifier identifier;
    public bool isAvailable;
    public bool isUnlocked;
    public CardRarityIdentifier activeRarity;

    public int cardCountCommon;
    public int cardCountUncommon;
    public int cardCountRare;
    public int cardCountEpic;
    public int cardCountLegendary;

    public GearIdentifier[] gearSelection;
    // card/class data is stored in GlobalProfile at Brameren.DataSection "classes" where class id is the DataSection key.

    // constructors
    public PlayerCardsData(PlayerClassIdentifier identifier) { this.identifier = identifier; }
    /// <summary>
    /// Copies every field, but gearSelection is shared by reference, so editing the copy's array
    /// also edits the source.
    /// </summary>
    public PlayerCardsData(PlayerCardsData from)
    {
        this.identifier = from.identifier;
        this.isAvailable = from.isAvailable;
        this.isUnlocked = from.isUnlocked;
        this.activeRarity = from.activeRarity;
        this.cardCountCommon = from.cardCountCommon;
        this.cardCountUncommon = from.cardCountUncommon;
        this.cardCountRare = from.cardCountRare;
        this.cardCountEpic = from.cardCountEpic;
        this.cardCountLegendary = from.cardCountLegendary;
        this.gearSelection = from.gearSelection;
    }

    public int GetCardsAvailableForCurrentRarity()
    {
        return GetCardsAvailableForRarity(activeRarity);
    }

    /// <summary>
    /// Rarities outside Common..Legendary read as 0 rather than throwing.
    /// </summary>
    public int GetCardsAvailableForRarity(CardRarityIdentifier rarity)
    {
        switch (rarity)
        {
            case CardRarityIdentifier.Common:
                return cardCountCommon;
            case CardRarityIdentifier.Uncommon:
                return cardCountUncommon;
            case CardRarityIdentifier.Rare:
                return cardCountRare;
            case CardRarityIdentifier.Epic:
                return cardCountEpic;
            case CardRarityIdentifier.Legendary:
                return cardCountLegendary;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Adds value to the matching count; value may be negative, and an unknown rarity is ignored.
    /// No clamp, so counts can go below zero.
    /// </summary>
    public void LocalIncCardsForRarity(CardRarityIdentifier rarityIdentifierGiven, int value)
    {
        switch (rarityIdentifierGiven)
        {
            case CardRarityIdentifier.Common:
                cardCountCommon += value;
                break;
            case CardRarityIdentifier.Uncommon:
                cardCountUncommon += value;
                break;
            case CardRarityIdentifier.Rare:
                cardCountRare += value;
                break;
            case CardRarityIdentifier.Epic:
                cardCountEpic += value;
                break;
            case CardRarityIdentifier.Legendary:
                cardCountLegendary += value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fuses each rarity below the active one upward as many whole times as it allows, and returns
    /// one entry per fuse step. Counts are changed only at the end, in one pass.
    /// </summary>
    public SingleClassCardRewardData.FuseResultsRaw LocalAutoFuse()
    {
        SingleClassCardRewardData.FuseResultsRaw result = new SingleClassCardRewardData.FuseResultsRaw();
        
        List<SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw> fuseResultListRaw = new List<SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw>();

        //
        // We use 'i' with 'beforeFuse' & 'afterFuse' because beforeFuse might get clobbered by us modifying the card counts in the loop. Alternative is copying the array and modifying the array.
        //

        int[] beforeFuse = new int[]
        {
            0,
            cardCountCommon,
            cardCountUncommon,
            cardCountRare,
            cardCountEpic,
            cardCountLegendary
        };

        // Holds deltas per rarity, index = rarity value; index 0 stays unused so index i+1 matches
        // rarity i+1.
        int[] afterFuse = new int[beforeFuse.Length];

        //-1 is because we don't need to fuse the rarity the player is currently on.
        for (int i = 0; i < beforeFuse.Length; i++)
        {
            // Rarity i+1 is only handled while i+1 < active - 1, so the rarity just below active
            // is never fused up and nothing fuses into the active rarity.
            int rarityCount = (short)activeRarity;

            if (i >= rarityCount - 1)
            {
                continue;
            }

            //This rarity in the loop.
            CardRarityIdentifier currentCheckRarityIdentifier = (CardRarityIdentifier)(short)(i + 1);

            // Rarity that we would fuse currentCheckRarity into.
            CardRarityIdentifier fuseIntoRarityIdentifier = (CardRarityIdentifier)(short)(i + 2);

            //Escape here if we are about to fuse up into our active rarity.
            if ((short)currentCheckRarityIdentifier >= (short)activeRarity)
            {
                // A second guard on top of the index check above; with rarities in order it is not
                // reached.
                break;
            }

            //continue if this rarity can't fuse into the next.
            if (!DataManager.CardRarityModel.CanPromoteFromRarity(currentCheckRarityIdentifier))
            {
                continue;
            }

            // Cards required to fuse this rarity into the next.
            int cardsToFuse = DataManager.CardRarityModel.GetCardsToFuse(currentCheckRarityIdentifier);

            //If for whatever reason we got -1, would only happen if someone labeled a rarity this can't happen for as being able to fuse.
            if (cardsToFuse == -1)
            {
                continue;
            }

            //Rarity to after-fuse total.
            int currentCheckRarityTotal = beforeFuse[i + 1] + afterFuse[i + 1];

            // This is the amount of times this rarity will fuse into the new rarity. Math.Floor because we don't care about leftovers.
            int floorDownFused = Mathf.FloorToInt(currentCheckRarityTotal/ cardsToFuse);
            
            // This is the amount the rarity will change by after counting the the flooredDown value.
            int cardsChanged = floorDownFused * cardsToFuse;
            
            int whatNewRarityIsChangingBy = floorDownFused;

            // No whole fuse possible, so no entry is recorded for this rarity.
            if (whatNewRarityIsChangingBy <= 0)
            {
                continue;
            }

            //This is places where we handle fuse.
            afterFuse[i + 1] -= cardsChanged;
            afterFuse[i + 2] += whatNewRarityIsChangingBy;

            UnityEngine.Debug.Log("AUTO-FUSE from rarity " + currentCheckRarityIdentifier.ToString() + "(" + currentCheckRarityTotal + ")" + " to " + fuseIntoRarityIdentifier.ToString() + "(" + whatNewRarityIsChangingBy + ")");

            // Target total after this step, counting any earlier deltas to it.
            int fusedOne = beforeFuse[i + 2] + afterFuse[i + 2];

            SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw fuseEntry = new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw
            {
                classIdentifier = (short)this.identifier,
                fromRarity = (short)currentCheckRarityIdentifier,
                toRarity = (short)fuseIntoRarityIdentifier,
                fromRarityCardsBefore = currentCheckRarityTotal,
                fromRarityCardsAfter = currentCheckRarityTotal - (cardsChanged),
                toRarityCardsBefore = fusedOne - whatNewRarityIsChangingBy,
                toRarityCardsAfter = fusedOne,
            };

            fuseResultListRaw.Add(fuseEntry);
        }

        //Apply the changes that the fusion did so far.
        for (int i = 1; i < afterFuse.Length; i++)
        {
            if (afterFuse[i] == 0)
            {
                continue;
            }

            CardRarityIdentifier changing = (CardRarityIdentifier)(short)(i);
            LocalIncCardsForRarity(changing, afterFuse[i]);
        }

        result.data = fuseResultListRaw.ToArray();

        //returns result.
        return result;
    }

    //MaxRarityToSpurs
    //Called to determine how many spurs to give to the player based on the max rarity they can fuse into.
    public int MaxRarityToSpurs()
    {
        if (DataManager.CardRarityModel.CanPromoteFromRarity(activeRarity))
        {
            return -1;
        }

        int cardsToFuse = DataManager.CardRarityModel.GetCardsRequiredForPromote(activeRarity);
        int currentPossessed = GetCardsAvailableForCurrentRarity();

        // Example: 12 held and 10 needed leave 2 extra; with a setting of 50 that gives 100 spurs
        // and leaves 10 cards.
        int remainingCards = currentPossessed - cardsToFuse;

        if (remainingCards <= 0)
        {
            return -1;
        }

        int RARITY_MAX_TO_SPURS_INDEX;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.RARITY_MAX_TO_SPURS, out RARITY_MAX_TO_SPURS_INDEX))
        {
            return -1;
        }

        // Cards are only removed after the setting is read, so a missing setting leaves the counts
        // unchanged.
        LocalIncCardsForRarity(activeRarity, -(remainingCards));

        return remainingCards * RARITY_MAX_TO_SPURS_INDEX;
    }
}
