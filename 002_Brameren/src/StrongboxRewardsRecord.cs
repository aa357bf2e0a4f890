/*
 * Holds one parsed strongbox reward row: a card total and a Drop for each of nine reward kinds.
 * ParseDataRaw builds every Drop from its raw columns before handing the row to the base parser.
 * Drop turns a fractional drop value into a guaranteed drop count and scales it by per-drop
 * amounts, capped by how many cards are left.
 */
using UnityEngine;

public class StrongboxRewardsRecord : DataSheetRecord<StrongboxRewardsRecordRaw, StrongboxRewardsIdentifier>
{
    public int cardstotal;
    public Drop common;
    public Drop uncommon;
    public Drop rare;
    public Drop epic;
    public Drop legendary;
    public Drop poker;
    public Drop spurs;
    public Drop stars;
    public Drop gold;

    public StrongboxRewardsRecord(StrongboxRewardsRecordRaw recordRaw) : base(recordRaw)
    {

    }

    /// <summary>
    /// Each Drop is built fresh on every parse, so a re-parse replaces earlier objects instead of
    /// updating them.
    /// </summary>
    public override void ParseDataRaw(StrongboxRewardsRecordRaw recordRaw)
    {
        // Record data
        cardstotal = recordRaw.cardstotal;
        common = new Drop(recordRaw.commondrop, recordRaw.commonmin, recordRaw.commonmax);
        uncommon = new Drop(recordRaw.uncommondrop, recordRaw.uncommonmin, recordRaw.uncommonmax);
        rare = new Drop(recordRaw.raredrop, recordRaw.raremin, recordRaw.raremax);
        epic = new Drop(recordRaw.epicdrop, recordRaw.epicmin, recordRaw.epicmax);
        legendary = new Drop(recordRaw.legendarydrop, recordRaw.legendarymin, recordRaw.legendarymax);
        poker = new Drop(recordRaw.pokerdrop, recordRaw.pokermin, recordRaw.pokermax);
        spurs = new Drop(recordRaw.spursdrop, recordRaw.spursmin, recordRaw.spursmax);
        stars = new Drop(recordRaw.starsdrop, recordRaw.starsmin, recordRaw.starsmax);
        gold = new Drop(recordRaw.golddrop, recordRaw.goldmin, recordRaw.goldmax);

        base.ParseDataRaw(recordRaw);
    }

    [System.Serializable]
    public class Drop
    {
        public float dropChance;
        public int min;
        public int max;
        public int guarenteedDropValue;

        public Drop(float dropChance, int min, int max)
        {
            this.dropChance = dropChance;
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Only the whole part of dropChance counts as guaranteed: 2.7 gives 2 drops, and 0.9 gives
        /// 0.
        /// </summary>
        public int MinDropCount
        {
            get { return Mathf.FloorToInt(dropChance); }
        }

        /// <summary>
        /// Caps the guaranteed drop count at the cards left, then multiplies by the per-drop min.
        /// With dropChance 2.7, min 5 and 1 card left, the count is 1, so the result is 5. With
        /// zero or fewer cards left, the result is zero or negative.
        /// </summary>
        public int GetMinGuarenteedDropValue(int cardCountRemaining)
        {
            int dropCount = Mathf.Min(cardCountRemaining, MinDropCount);
            return dropCount * min;
        }

        /// <summary>
        /// Same cap as the min version but scaled by max, so the two always describe the same
        /// number of drops.
        /// </summary>
        public int GetMaxGuarenteedDropValue(int cardCountRemaining)
        {
            int dropCount = Mathf.Min(cardCountRemaining, MinDropCount);
            return dropCount * max;
        }
    }
}
