/*
 * Turns one raw TownTier sheet row into typed fields. ParseDataRaw first lets the base parse its
 * own fields. It then maps category, ante and match rules to enums, using a default and a warning
 * when ante or rules fail to parse. Finally it splits the unlock columns into identifier arrays
 * and copies the text columns.
 */
using IdentifierExtensions;
using UnityEngine;

/// <summary>
/// Record class that holds structured data per record that corresponds with the TownTier Datasheet tab.
/// </summary>
public class TownTierRecord : DataSheetRecord<TownTierRecordRaw, TownTierIdentifier>
{
    public TownTierCategory category;
    public MatchAnteIdentifier matchAnte;
    public MatchRulesIdentifier matchRules;
    public PlayerClassIdentifier[] classUnlocks;
    public GearIdentifier[] gearUnlocks;
    public string pokerHandUnlock;
    public string name;
    public string establishedText;
    public MapIdentifier mapBackgroundIdentifier;

    public TownTierRecord(TownTierRecordRaw recordRaw) : base(recordRaw) { }

    public override void ParseDataRaw(TownTierRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        switch (recordRaw.category)
        {
            // Every category string, known or not, becomes Expedition.
            case "EXPEDITION":
            default:
                category = TownTierCategory.Expedition;
                break;
        }

        if (!recordRaw.ante.TryParseIdentifierEnum(out matchAnte))
        {
            matchAnte = MatchAnteIdentifier.Default;
            Debug.LogWarning("Failed to parse raw ante to MatchAnteIdentifier: " + recordRaw.ante);
        }

        if (!recordRaw.matchrules.TryParseIdentifierEnum(out matchRules))
        {
            matchRules = MatchRulesIdentifier.STANDOFF_01;
            Debug.LogWarning("Failed to parse raw matchRules to MatchRulesIdentifier: " + recordRaw.matchrules);
        }

        // The class and gear unlock columns are split into arrays; a tier with no entries may be
        // left with a null array, which the model's searches skip.
        recordRaw.classunlock.TryParseStringToIdentifierCollection(out classUnlocks);
        recordRaw.gearunlock.TryParseStringToIdentifierCollection(out gearUnlocks);

        name = recordRaw.name;
        establishedText = recordRaw.esttext;

        // No default or warning is set for the map background; the field keeps whatever the parse
        // leaves in it.
        recordRaw.mapbackground.TryParseIdentifierEnum(out mapBackgroundIdentifier);
    }
}
