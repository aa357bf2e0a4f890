/*
 * Parses one town tier row after the base parser: category, ante and match rules become enums with
 * fallbacks, unlock columns become identifier arrays, and the name, text and map background are
 * copied or parsed.
 */
using IdentifierExtensions;
using UnityEngine;

public class TownTiersRecord : DataSheetRecord<TownTiersRecordRaw, TownTiersIdentifier>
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

    public TownTiersRecord(TownTiersRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(TownTiersRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        // Every category text, "EXPEDITION" or otherwise, maps to Expedition.
        switch (recordRaw.category)
        {
            case "EXPEDITION":
            default:
                category = TownTierCategory.Expedition;
                break;
        }

        // Modes
        if (!recordRaw.ante.TryParseIdentifierEnum(out matchAnte))
        {
            matchAnte = MatchAnteIdentifier.CopperCreekAnte;
            Debug.LogWarning("Failed to parse raw ante to MatchAnteIdentifier: " + recordRaw.ante);
        }

        // A failed parse falls back to STANDOFF_01, with the raw text logged.
        if (!recordRaw.matchrules.TryParseIdentifierEnum(out matchRules))
        {
            matchRules = MatchRulesIdentifier.STANDOFF_01;
            Debug.LogWarning("Failed to parse raw matchRules to MatchRulesIdentifier: " + recordRaw.matchrules);
        }

        // Unlocks
        recordRaw.classunlock.TryParseStringToIdentifierCollection(out classUnlocks);
        recordRaw.gearunlock.TryParseStringToIdentifierCollection(out gearUnlocks);
        name = recordRaw.name;
        establishedText = recordRaw.esttext;
        recordRaw.mapbackground.TryParseIdentifierEnum(out mapBackgroundIdentifier);
    }
}
