/*
 * Holds the extra data for a strongbox or pokerbox reveal. Each constructor sets one identifier,
 * and the private setters keep the values fixed after construction.
 */
using UnityEngine;

[System.Serializable]
public class StrongboxRevealExtraData
{
    public StrongboxIdentifier StrongboxIdentifier { get; private set; }
    public PokerboxIdentifier PokerboxIdentifier { get; private set; }
    public float WantedMultiplier { get; private set; }

    public StrongboxRevealExtraData(StrongboxIdentifier strongboxId, float wantedMultiplier)
    {
        this.StrongboxIdentifier = strongboxId;
        this.WantedMultiplier = wantedMultiplier;
    }

    public StrongboxRevealExtraData(PokerboxIdentifier pokerboxId)
    {
        this.PokerboxIdentifier = pokerboxId;
        // The pokerbox form always uses a multiplier of 1 and leaves StrongboxIdentifier at its
        // default value.
        this.WantedMultiplier = 1;
    }
}
