/*
 * Serializable raw row adding no fields to the base raw record.
 */
using System;

[Serializable]
public class ExplicitStrongboxRewardsRecordRaw : DataSheetRecordRaw
{

}
