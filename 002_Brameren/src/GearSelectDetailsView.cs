using UnityEngine;

/// <summary>
/// The details panel of the gear being placed in a slot: its image, name and stats.
/// </summary>
public class GearSelectDetailsView : MonoBehaviour
{
	[SerializeField] private CasinoReward_Gear gearDetails;

	public bool IsShowing { get; private set; }

	public void Show(GearIdentifier gearIdentifier)
	{
		IsShowing = true;
		gameObject.SetActive(true);
		gearDetails.data.value = gearIdentifier;
	}

	public void Hide()
	{
		IsShowing = false;
		gameObject.SetActive(false);
	}
}
