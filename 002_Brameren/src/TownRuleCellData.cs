/// <summary>
/// Pairs a rule's integer identifier with its value, which is kept as raw text.
/// </summary>
public struct TownRuleCellData {
	public int ruleIdentifier;
	public string ruleValue;
}
