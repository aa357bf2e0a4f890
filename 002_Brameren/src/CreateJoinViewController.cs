/*
 * Drives the create/join screen of a private lobby. It rebuilds the game mode view, shows either
 * the host or the joiner set of buttons, and passes start and leave requests to the lobby manager
 * singleton. The info, start and back handlers do nothing unless the player is in a lobby.
 */
using UnityEngine;
using FENRIREX;

/// <summary>
/// "Create/Join" subview for friendly play menu.
/// </summary>
public class CreateJoinViewController : TSViewController
{
	[SerializeField]
	private FriendlyPlayGameModeView friendlyGameModeViewPrefab;

	[SerializeField]
	private RectTransform friendlyGameModeViewParent;

    [SerializeField]
    private FriendlyBattleButton battleButton;

    [SerializeField]
    private GameObject startGameHostButton;

    [SerializeField]
    private GameObject startGameJoinButton;

    [SerializeField]
    private GameObject cancelButton;

    [SerializeField]
    private GameObject leaveButton;

	private FriendlyPlayGameModeView friendlyGameModeViewInstance;

	/// <summary>
	/// Destroys any earlier instance first so repeated reloads leave a single view under the
	/// parent. The new view is initialised before it receives the battle button, refreshes and is
	/// shown.
	/// </summary>
	public void ReloadTownView()
	{
		if (friendlyGameModeViewInstance != null)
		{
			Destroy(friendlyGameModeViewInstance.gameObject);
		}

		friendlyGameModeViewInstance = Instantiate(friendlyGameModeViewPrefab, friendlyGameModeViewParent);
		friendlyGameModeViewInstance.Init();
        friendlyGameModeViewInstance.SetButtonReference(battleButton);
        friendlyGameModeViewInstance.UpdateView();
		friendlyGameModeViewInstance.SetViewState(true);

        // Host and joiner see opposite pairs of buttons: the host gets cancel and the host start
        // button, everyone else gets leave and the join start button.
        bool isHost = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsHost;

        GUIUtil.SetActive(cancelButton, isHost);
        GUIUtil.SetActive(leaveButton, !isHost);
        GUIUtil.SetActive(startGameHostButton, isHost);
        GUIUtil.SetActive(startGameJoinButton, !isHost);
    }

	public void OnPressInfo()
	{
		if (!SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) { return; }

		friendlyGameModeViewInstance.ShowTownRules();
	}

    public void OnPressStartGame()
    {
        if (!SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) { return; }

        SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.StartGameNow();
    }

	public override void Back()
	{
		// Leaving is never immediate. With no popup open, inside a lobby and outside a navigation
		// transition, a confirmation appears, and only its leave button calls LeaveLobby.
		if (TSPopup.IsShowingPopup()) { return; }
		if (!SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) { return; }
		if (NavigationController == null || NavigationController.IsInTransition) return;

		TSPopup.PushDoubleButtonsMessageLocalized(BPPopupPriority.Normal, "popup_privatematch_leavelobby_title", "popup_privatematch_leavelobby_message", "common_leave", "common_cancel", LeaveLobby, null);
	}

	private void LeaveLobby()
	{
        SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.LeaveLobby();
	}
}
