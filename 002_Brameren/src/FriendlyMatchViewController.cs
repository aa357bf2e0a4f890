/*
 * Controls the friendly match screen. When the view is enabled, it switches between the host-game
 * and in-lobby button sets, refreshes the settings table through FriendlyMatchTableViewHandler,
 * and colours the ante cost against the player's gold. While in a lobby, Update shows the
 * auto-start countdown every frame. Hosting builds MatchRules from the table, shows a blocking
 * overlay, resolves a network region first if none is set, and waits for OnTryHostGameResponse,
 * which hides the overlay and then either shows an error or pushes the next view.
 */
using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class FriendlyMatchViewController : TSViewController
{
	[SerializeField]
	private FriendlyMatchTableViewHandler handler = null;
	[SerializeField]
	private GameObject playerStatsSpacer = null;
	[SerializeField]
	private GameObject hostGameButtonContainer = null;
	[SerializeField]
	private GameObject inLobbyButtonContainer = null;
	[SerializeField]
	private Text anteCostText = null;
	[SerializeField]
	private Text inLobbyTimeLeftText = null;
	[SerializeField]
	private GameObject hostingGameOverlay = null;
	[SerializeField]
	private Color anteEnoughColor = Color.white;
	[SerializeField]
	private Color anteNotEnoughColor = Color.white;

	/// <summary>
	/// Cached in OnViewEnabled, so Update only polls the countdown for a view that was opened
	/// inside a lobby.
	/// </summary>
	private bool isInLobby;

	public override void OnViewEnabled()
	{
		isInLobby = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby;
		
		GUIUtil.SetActive(hostGameButtonContainer, !isInLobby);
		GUIUtil.SetActive(inLobbyButtonContainer, isInLobby);
		GUIUtil.SetActive(playerStatsSpacer, !isInLobby);
		handler.ResetTableView();

		Int64 antebalance = 0;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.CustomMatchAnte, out antebalance);
		GUIUtil.SetTextNumber(anteCostText, antebalance);

		Int64 playerTotalBalanceBeforePurchase = SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
		// A balance equal to the ante counts as enough. For example, gold 100 with an ante of 150
		// shows the not-enough colour.
		if (playerTotalBalanceBeforePurchase < antebalance)
		{
			GUIUtil.SetTextColor(anteCostText, anteNotEnoughColor);
		}
		else
		{
			GUIUtil.SetTextColor(anteCostText, anteEnoughColor);
		}
	}

	private void Update()
	{
		if (!isInLobby) {
			return;
		}

		float timeLeft = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetTimeLeftForAutoStart();
		string timeLeftFormat = TimeToStringUtil.SecondsToStringMMSS(timeLeft);
		GUIUtil.SetText(inLobbyTimeLeftText, timeLeftFormat);
	}

	public void OnPressHostMatch()
	{
		if (NavigationController == null || NavigationController.IsInTransition) {
			return;
		}

		// An active overlay means a host request is still waiting for its response, so repeated
		// presses do nothing.
		if (hostingGameOverlay.activeSelf) {
			return;
		}

		if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) {
			return;
		}

		MatchRules userSelection = handler.CreateMatchRulesFromCurrentSettings();
		if (userSelection == null) {
			return;
		}

		if (userSelection.mapFilters.Length == 0 ||
		    userSelection.mapFilters.Length > 1) { // Custom matches only support 1 map for the moment, rather than a pool.
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal,
					     "popup_creatematch_mapinvalid_title",
					     "popup_creatematch_mapinvalid_message",
					     () => {});
			return;
		}

		GUIUtil.SetActive(hostingGameOverlay, true);

		GameStartParams startParams = new GameStartParams(userSelection);
		// A region of -1 means none is set. The best region is looked up first and hosting starts
		// inside that callback, so either branch calls HostGame once per accepted press.
		if (startParams.PhotonRegion == -1) {
			// No valid lobby region, are we being host side and player selected the wrong region in the UI?
			NetworkPingPhotonRegions.GetBestPhotonRegion((code) => {
				startParams.SetPhotonRegion(code);
				SingleSceneSingleton<PrivateGameStarter>.Instance.HostGame(startParams, OnTryHostGameResponse);
			});
		}
		else {
			SingleSceneSingleton<PrivateGameStarter>.Instance.HostGame(startParams, OnTryHostGameResponse);	
		}
	}

	private void OnTryHostGameResponse(MultiplayerResponseType responseType)
	{
		// The overlay is hidden for every response type, which lets the host button and Back work
		// again.
		GUIUtil.SetActive(hostingGameOverlay, false);

		Debug.Log("OnTryHostGameResponse: " + responseType);

		// A cancellation returns without any popup, while every other non-success result shows the
		// generic error popup.
		if (responseType == MultiplayerResponseType.Cancelled) {
			return;
		}
		if (responseType != MultiplayerResponseType.Success) {
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal,
					     "popup_genericerror_title",
					     "popup_genericerror_message",
					     () => {});
			return;
		}

		SingleSceneSingleton<MenuGUIManager>.Instance.PushCreateJoinViewFromOverlayingView();
	}

	public override void Back()
	{
		// Back is ignored while a host request is still pending.
		if (hostingGameOverlay.activeSelf)
		{
			return;
		}

		if (NavigationController == null || NavigationController.IsInTransition)
		{
			return;
		}
		SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot();
	}
}
