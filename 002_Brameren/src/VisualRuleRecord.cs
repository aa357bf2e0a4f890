/*
 * Visual rule row that adds nothing beyond the base record's parsing.
 */
using IdentifierExtensions;

public class VisualRuleRecord : DataSheetRecord<VisualRuleRecordRaw, VisualRuleIdentifier>
{
	public VisualRuleRecord(VisualRuleRecordRaw recordRaw) : base(recordRaw) {}
}
