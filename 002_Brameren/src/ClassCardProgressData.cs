/*
 * Pairs a player class with a card rarity in one mutable record whose constructor only copies the
 * two values into public fields.
 */
using UnityEngine;

public class ClassCardProgressData
{
    public PlayerClassIdentifier classIdentifier;
    public CardRarityIdentifier rarityIdentifier;

    public ClassCardProgressData(PlayerClassIdentifier classIdentifier,
        CardRarityIdentifier rarityIdentifier)
    {
        this.classIdentifier = classIdentifier;
        this.rarityIdentifier = rarityIdentifier;
    }
}
