/*
 * Game event sheet model: looks up event records by identifier and derives localization keys, the
 * fame board name, match rules, event type and ante options from them. When the lookup returns
 * null, the getters give neutral defaults (null, None or an empty array). Ante lists are built by
 * appending "-1", "-2" and "-3" to the record's ante base string and parsing each into a
 * MatchAnteIdentifier, with None for any that does not parse.
 */
using System;
using UnityEngine;
using IdentifierExtensions;

public class GameEventModel : DataSheetModel<GameEventRecord, GameEventRecordRaw, GameEventIdentifier>
{
    public GameEventModel() { }

    public override GameEventRecord CreateDataSheetRecordInstance(GameEventRecordRaw recordRaw)
    {
        return new GameEventRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.GameEvent;
    }

    protected override int IdentifierToInt(GameEventIdentifier identifier)
    {
        return (int)identifier;
    }

    public GameEventRecord GetRecord(GameEventIdentifier gameEventIdentifier)
    {
        return GetDataSheetRecord(gameEventIdentifier);
    }

    /// <summary>
    /// The key is built from the enum name lowercased with the invariant culture, so it does not
    /// change with the device locale; a member named Abc gives "event_abc_name".
    /// </summary>
    public string GetEventNameKey(GameEventIdentifier identifier)
    {
        var lowercase = identifier.ToString().ToLowerInvariant();
        var key = string.Format("event_{0}_name", lowercase);
        return key;
    }

    public string GetEventDescriptionKey(GameEventIdentifier identifier)
    {
        var lowercase = identifier.ToString().ToLowerInvariant();
        var key = string.Format("event_{0}_description", lowercase);
        return key;
    }

    public string GetFameBoardName(GameEventIdentifier identifier)
    {
        GameEventRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return null;
        }
        return record.fameBoard;
    }

    public MatchRulesIdentifier GetMatchRules(GameEventIdentifier identifier)
    {
        GameEventRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return MatchRulesIdentifier.None;
        }

        return record.matchRuleIdentifier;
    }

    /// <summary>
    /// A found record always gives three entries: costAnte "x" tries "x-1", "x-2" and "x-3". A
    /// missing record gives an empty array, so the two cases differ by length.
    /// </summary>
    public MatchAnteIdentifier[] GetCostAntes(GameEventIdentifier identifier)
    {
        GameEventRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return new MatchAnteIdentifier[0];
        }

        var antes = new MatchAnteIdentifier[EXPECTED_ANTE_OPTIONS];

        for (int i = 0; i < antes.Length; i++)
        {
            string anteString = string.Format("{0}-{1}", record.costAnte, i + 1);
            // A failed parse is reset to None explicitly, so the result does not depend on what
            // the parser leaves in the out value after a failure.
            if (!anteString.TryParseIdentifierEnum<MatchAnteIdentifier>(out antes[i]))
            {
                antes[i] = MatchAnteIdentifier.None;
            }
        }
    
        return antes;
    }

    /// <summary>
    /// Same scheme as GetCostAntes, built from the fameAnte base string.
    /// </summary>
    public MatchAnteIdentifier[] GetFameAntes(GameEventIdentifier identifier)
    {
        GameEventRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return new MatchAnteIdentifier[0];
        }

        var fameAntes = new MatchAnteIdentifier[EXPECTED_ANTE_OPTIONS];

        for (int i = 0; i < fameAntes.Length; i++)
        {
            string anteString = string.Format("{0}-{1}", record.fameAnte, i + 1);
            if (!anteString.TryParseIdentifierEnum<MatchAnteIdentifier>(out fameAntes[i]))
            {
                fameAntes[i] = MatchAnteIdentifier.None;
            }
        }

        return fameAntes;
    }

    public GameEventType GetEventType(GameEventIdentifier identifier)
    {
        GameEventRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return GameEventType.None;
        }

        return record.type;
    }

    /// <summary>
    /// Number of numbered ante variants tried per event; it sets the length of both ante arrays.
    /// </summary>
    private const int EXPECTED_ANTE_OPTIONS = 3;
}
