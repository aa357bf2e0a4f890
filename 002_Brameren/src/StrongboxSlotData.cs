using System;
using UnityEngine;

public class StrongboxSlotData
{
    //These are the update tags
    //Update State and then TimesRunOut Timestamp
    public SlotState state;
    /// <summary>
    /// default(DateTime) marks a countdown that is not running after a rollback.
    /// </summary>
    public DateTime countdownStartedTimestamp;

    //These are values that are first built - when setting up a chest (flat)
    public int slotIndex = -1;
    public StrongboxIdentifier strongboxIdentifier = StrongboxIdentifier.Wooden;
    public int townTierIdentifier = 1;

    public bool shouldAnimateInCache;
    public float wantedMultiplier = 1.0f;
}
