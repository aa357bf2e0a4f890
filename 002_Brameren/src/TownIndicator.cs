/*
 * Shows a badge with the number of gears available for purchase. On enable, a coroutine waits one
 * frame at a time until the MetaGame singleton exists and DataManager is initialized. It then
 * subscribes to gear updates and runs the handler once so the badge is current. OnDisable removes
 * the subscription while MetaGame still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class TownIndicator : MonoBehaviour
{
	[SerializeField] GameObject indicatorContainer;
	[SerializeField] Text indicatorAmount;

	//--------------------------------------------------------------------------------------------------------------

	IEnumerator BindToMeta()
	{
		while(!SingleSceneSingleton<MetaGame>.Exists)
		{
			yield return null;
		}
		while(!DataManager.Instance.isInitialized)
		{
			yield return null;
		}

		MetaGame.Gears.OnGearUpdated += OnGearUpdated;
		OnGearUpdated();
	}
	void OnEnable()
	{
		StartCoroutine(BindToMeta());
	}
	void OnDisable()
	{
		if(SingleSceneSingleton<MetaGame>.Exists)
		{
			MetaGame.Gears.OnGearUpdated -= OnGearUpdated;
		}
	}

	//--------------------------------------------------------------------------------------------------------------

	void OnGearUpdated()
	{
		int count = MetaGame.Gears.GetGearCountAvailableForPurchase();
		// A count of zero hides the badge; the text is written only when the badge is shown.
		if(count > 0)
		{
			GUIUtil.SetActive(indicatorContainer, true);
			GUIUtil.SetText(indicatorAmount, count.ToString());
		}
		else
		{
			GUIUtil.SetActive(indicatorContainer, false);
		}
	}
}
