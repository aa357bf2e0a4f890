/// <summary>
/// Shows the town-tier sign for a rank-up. It keeps a reference to the latest sign built from a
/// numeric identifier, and reset destroys the referenced sign.
/// </summary>
public class CellRankUpTownTier : CellRankUpView
{
	[UnityEngine.SerializeField] private RankedTownSign townSignPrefab;
	[UnityEngine.SerializeField] private UnityEngine.RectTransform townSignParent;

	private RankedTownSign townSignInstance;

	protected override void ResetRankUpSub()
	{
		if (townSignInstance != null)
		{
			UnityEngine.Object.Destroy(townSignInstance.gameObject);
			// The reference is cleared so that a second reset finds nothing to destroy.
			townSignInstance = null;
		}
	}

	protected override void InsertRewardSub(string identifier, string value)
	{
		// this is a town tier identifier
		int identifierNumber;
		if (int.TryParse(identifier, out identifierNumber))
		{
			TownTiersIdentifier townIdentifier = (TownTiersIdentifier) (short) identifierNumber;

			townSignInstance = UnityEngine.Object.Instantiate(townSignPrefab, townSignParent);
			townSignInstance.SetValues(townIdentifier, TownSignInfo.RankUp, false, true);
		}
	}
}
