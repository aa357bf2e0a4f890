/*
 * Parses a game event row: type and match rules come from enum strings, start and end dates from
 * "day-month" strings, and the ante bases, fame board name and UI priority are copied. A date that
 * is missing or malformed becomes -1 for both day and month.
 */
using System;
using IdentifierExtensions;

public class GameEventRecord : DataSheetRecord<GameEventRecordRaw, GameEventIdentifier>
{
    public GameEventType type;
    public int dateStartDay;
    public int dateStartMonth;
    public int dateEndDay;
    public int dateEndMonth;
    public MatchRulesIdentifier matchRuleIdentifier;
    public string eventAnteCostType;
    public string fameBoard;
    public int uiPriority;
    public string costAnte;
    public string fameAnte;

    public GameEventRecord(GameEventRecordRaw recordRaw) : base(recordRaw) { }

    public override void ParseDataRaw(GameEventRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        recordRaw.type.TryParseIdentifierEnum(out type);

        ParseDayMonthStringToNumbers(recordRaw.datestart, out dateStartDay, out dateStartMonth);
        ParseDayMonthStringToNumbers(recordRaw.dateend, out dateEndDay, out dateEndMonth);

        recordRaw.matchrules.TryParseIdentifierEnum(out matchRuleIdentifier);
        eventAnteCostType = recordRaw.eventantetype;

        costAnte = recordRaw.costante;
        fameAnte = recordRaw.fameante;
        fameBoard = recordRaw.fameboard;

        uiPriority = recordRaw.uipriority;
    }

    /// <summary>
    /// Accepts exactly two '-'-separated integers, day first, so "24-12" gives day 24 and month 12.
    /// An empty string, another part count, a non-number or a value below 1 leaves both at -1;
    /// values are only checked to be at least 1.
    /// </summary>
    private void ParseDayMonthStringToNumbers(string dateString, out int day, out int month)
    {
        day = -1;
        month = -1;

        if (string.IsNullOrEmpty(dateString))
        {
            return;
        }

        string[] splits = dateString.Split('-');
        if (splits == null || splits.Length != 2)
        {
            return;
        }

        int dayNum, monthNum;
        if (!int.TryParse(splits[0], out dayNum) || !int.TryParse(splits[1], out monthNum)) 
        {
            return;
        }

        if (dayNum < 1 || monthNum < 1)
        {
            return; 
        }

        // Both outputs are set together only after every check passes, so a half-parsed date is
        // never returned.
        day = dayNum;
        month = monthNum;
    }
}
