/*
 * Parses a fame board tier row: tier, fame points and spurs are copied, and the checkpoint bonus
 * type string becomes a RewardCategory, falling back to None when it does not parse.
 * HasCheckpointReward then needs both a type other than None and a non-empty value.
 */
using UnityEngine;
using IdentifierExtensions;

public class FameBoardRecord : DataSheetRecord<FameBoardRecordRaw, FameBoardIdentifier>
{
    public int tier;
    public int famePoints;
    public int spurs;
    public RewardCategory checkpointBonusType;
    public string checkpointBonusValue;

    public FameBoardRecord(FameBoardRecordRaw recordRaw) : base(recordRaw) { }

    public override void ParseDataRaw(FameBoardRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        tier = recordRaw.tier;
        famePoints = recordRaw.famepoints;
        spurs = recordRaw.spurs;

        if (!recordRaw.checkpointbonustype.TryParseIdentifierEnum(out checkpointBonusType))
        {
            checkpointBonusType = RewardCategory.None;
        }

        checkpointBonusValue = recordRaw.checkpointbonusvalue;
    }

    public bool HasCheckpointReward()
    {
        return checkpointBonusType != RewardCategory.None && !string.IsNullOrEmpty(checkpointBonusValue);
    }
}
