/*
 * Emote button handler that sends the emote index through EmoteHandler, then refreshes the HUD
 * player view when a controller is assigned.
 */
using UnityEngine;

public class HUDEmotesView : MonoBehaviour
{
	#region Serialized variables
	[SerializeField] HUDViewController hudViewController;
	#endregion 


	#region Events
	public void OnPressEmote(int emoteIndex)
	{
		SingleSceneSingleton<EmoteHandler>.Instance.SendEmote(emoteIndex);
		if(hudViewController != null)
			hudViewController.UpdatePlayerView(false);
	}
	#endregion 
}
