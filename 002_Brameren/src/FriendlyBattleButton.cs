/*
 * Each frame, writes the private lobby's remaining auto-start time as minutes and seconds to every
 * listed text.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class FriendlyBattleButton : BaseBattleButton
{
	[SerializeField]
	Text[] timeLeftTexts;

	void Update()
	{
		float timeLeft = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetTimeLeftForAutoStart ();
		string updatedTimeLeftString = TimeToStringUtil.SecondsToStringMMSS (timeLeft);
		timeLeftTexts.SetText (updatedTimeLeftString);
	}
}
