/*
 * Fills an EnhancedScroller with the user's friends, grouped as online and offline behind two
 * banner rows. When displayInvites is set, online friends with a pending invite get a separate
 * invite cell. The list is rebuilt when invites update, when a friends update finishes, and every
 * 30 seconds while enabled. A rebuild fetches friends through a callback and waits frame by frame
 * for the result. It then swaps in a new dataSet and reloads, while isLoadingFriends lets
 * JumpToUID wait for it. Pressed cells report the friend's value and name through
 * onFriendSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Brameren;
using LinqExtensions;

public class FriendsTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate {
	// ===========================
	// INPUT DATA
	// ===========================
	[SerializeField] private EnhancedScroller scroller;
	[SerializeField] private GameObject updatingFriendsContainer;
	[SerializeField] private PlayerSelectableCell normalCellPrefab;
	[SerializeField] private PlayerSelectableInviteCell inviteReceivedCellPrefab;
	[SerializeField] private bool displayInvites = false;

	// ===========================
	// INTERNAL
	// ===========================
	private string[] excludedUIDs;
	public event System.Action<long, string> onFriendSelected;

	private List<PlayerSelectableCellData> dataSet = new List<PlayerSelectableCellData>();
	/// <summary>
	/// Starts true, so a JumpToUID issued before the first rebuild waits for it.
	/// </summary>
	private bool isLoadingFriends = true;

	// ===========================
	// LIFETIME
	// ===========================
	private void Awake() {
		scroller.Delegate = this;
	}

	private void OnEnable() {
		RectTransform parentRect = this.transform as RectTransform;
		RectTransform rect = SingleSceneSingleton<MenuGUIManager>.Instance.transform as RectTransform;
		// Stretches this panel to the width of the menu GUI manager's root rect.
		UIHelpers.SetWidth(parentRect, UIHelpers.GetWidth(rect));

		MetaGame.PrivateMatch.OnPlayerInvitesUpdated += UpdateFriendList;
		MetaGame.Friends.IsUpdatingFriends.onValueChangeImmediate += IsUpdatingFriends_OnValueChange;

		StartCoroutine(IncrementalFriendsListUpdateRoutine());
	}

	private void OnDisable() {
		// When MetaGame no longer exists, the unsubscribing is skipped.
		if (!SingleSceneSingleton<MetaGame>.Exists) { return; }
		MetaGame.PrivateMatch.OnPlayerInvitesUpdated -= UpdateFriendList;
		MetaGame.Friends.IsUpdatingFriends.onValueChange -= IsUpdatingFriends_OnValueChange;
	}

	private void IsUpdatingFriends_OnValueChange(FriendsFNModel source, bool oldValue, bool newValue) {
		// The loading indicator tracks the update flag, and the end of an update triggers a
		// rebuild.
		GUIUtil.SetActive(updatingFriendsContainer, newValue);
		if (!newValue) {
			UpdateFriendList();
		}
	}

	private IEnumerator IncrementalFriendsListUpdateRoutine() {
		// enabled is checked after each 30 second wait. A rebuild is skipped while a friends
		// update runs, because its end triggers one.
		while (this.enabled) {
			yield return CoroutineUtil.WaitForSeconds(30);
			if (!MetaGame.Friends.IsUpdatingFriends.value) {
				UpdateFriendList();
			}
		}
	}

	// ===========================
	// PUBLIC METHODS
	// ===========================
	public void UpdateFriendList() {
		// With no logged-in user in TSFacebookUtil, nothing is rebuilt and isLoadingFriends keeps
		// its value.
		if (!TSFacebookUtil.IsUserLoggedIn) {
			return;
		}

		StartCoroutine(UpdateFriendListRoutine());
	}

	private IEnumerator UpdateFriendListRoutine() {
		isLoadingFriends = true;

		List<FriendData> friendsList = null;
		// A null result becomes an empty list, so the wait loop below still ends.
		MetaGame.Friends.GetFriendsData((result)=>{
			if (result != null) {
				friendsList = result;
			} else {
				friendsList = new List<FriendData>();
			}
		});

		// Polls once per frame and always yields at least once, even if the callback already ran.
		do {
			yield return null;
		} while (friendsList == null);

		// The two extra slots are for the online and offline banner rows.
		List<PlayerSelectableCellData> cells = new List<PlayerSelectableCellData>(friendsList.Count + 2);

		List<PopOverOptionData> onlineFriends = new List<PopOverOptionData>();
		List<PopOverOptionData> offlineFriends = new List<PopOverOptionData>();

		foreach (FriendData friend in friendsList) {
			// if a friend is already in lobby, do not add them as a selectable
			if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) {
				// Friends already in the private lobby are left out of the list.
				List<LobbyMultiplayerPlayerData> lobbyPlayers = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.LobbyPlayerData;

				// search through the lobby players
				if (lobbyPlayers.AnySafe(p => p.uid == friend.uid)){
					continue;
				}
			}

			// The online timeout is in minutes, read from settings, and defaults to 2.
			float onlineThreshold = 2f;
			if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FriendsOnlineTimeout, out onlineThreshold)) {
				onlineThreshold = 2f;
			}

			float diffTime = TimeHelper.minutesSince(friend.lastOnlinetimestamp);
			bool isOnline = true;

			// Example with the default threshold: a friend seen 1.5 minutes ago on the same
			// sign-in version is online; 3 minutes ago, or on a different version, is offline.
			if (friend.lastSignInVer != SingleSceneSingleton<PlayerProfile>.Instance.LastSignInVer) {
				isOnline = false;
			}

			if (diffTime > onlineThreshold) {
				isOnline = false;
			}

			PopOverOptionData optionData = new PopOverOptionData(friend.nickName, friend.uid, false);

			if (isOnline) {
				onlineFriends.Add(optionData);
			} else {
				offlineFriends.Add(optionData);
			}
		}

		/* Add cells */
		cells.Add(new PlayerSelectableCellData(PlayerSelectableCellType.BannerOnline, default(PopOverOptionData)));
		foreach (var option in onlineFriends) {
			// If not displaying invites, we can skip this part
			ServerGameInvite invite = null;
			if (displayInvites) {
				// Invites are keyed by the uid as a string, so the option value is converted.
				string strUid = option.value.ToString();
				invite = MetaGame.PrivateMatch.GetInviteByUID(strUid);
			}

			if (invite == null) {
				cells.Add(new PlayerSelectableCellData(PlayerSelectableCellType.PlayerOnline, option));
			} else {
				cells.Add(new PlayerSelectableCellData(PlayerSelectableCellType.PlayerInvite, option, invite));
			}
		}

		cells.Add(new PlayerSelectableCellData(PlayerSelectableCellType.BannerOffline, default(PopOverOptionData)));
		foreach (var option in offlineFriends) {
			cells.Add(new PlayerSelectableCellData(PlayerSelectableCellType.PlayerOffline, option));
		}

		/* Reload list */
		dataSet = cells;
		// No scroll position is passed to the reload here, unlike the fame board's RefreshData.
		scroller.ReloadData();

		isLoadingFriends = false;
	}

	public void JumpToUID(string jumpToUID) {
		StartCoroutine(JumpToUIDRoutine(jumpToUID));
	}

	private IEnumerator JumpToUIDRoutine(string jumpToUID) {
		// Waits until a running rebuild has swapped in its dataSet.
		while (this.isLoadingFriends) {
			yield return null;
		}

		yield return null; // wait one more frame for the EnhancedScroller to load before we can start jumping

		// Find Cell
		int dataIndex = -1;
		for (int i = 0; i < dataSet.Count; i++) {
			// Rows are matched by the string form of their option value against the requested uid.
			if (dataSet [i].optionData.value.ToString () == jumpToUID) {
				dataIndex = i;
				break;
			}
		}

		if (dataIndex == -1) {
			yield break;
		}

		// Jump to Cell
		bool instant = false;
		scroller.JumpToDataIndex(
			dataIndex, 
			0.05f, 
			0f, 
			true, 
			instant ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.easeInOutSine,
			instant ? 0f : 0.4f, 
			true,
			false,
			false,
			() => { scroller.RefreshActiveCellViews(); });
	}

	// ===========================
	// EVENTS
	// ===========================
	public void OnPressCell(int dataIndex) {
		// dataIndex is the index each cell was given in SetData.
		PopOverOptionData optionData = this.dataSet[dataIndex].optionData;
		if (this.onFriendSelected != null) {
			this.onFriendSelected(optionData.value, optionData.name);
		}
	}

	// ===========================
	// INTERFACE METHODS
	// ===========================
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		PlayerSelectableCellData data = dataSet[dataIndex];
		// Only PlayerInvite rows use the invite prefab; GetCellViewSize applies the same test, so
		// the heights match.
		bool isReceivedInvite = data.cellType == PlayerSelectableCellType.PlayerInvite;

		if (isReceivedInvite) {
			var cellView = scroller.GetCellView(inviteReceivedCellPrefab) as PlayerSelectableInviteCell;
			cellView.SetData(this, data, dataIndex);
			return cellView;
		}

		var normalCellView = scroller.GetCellView(normalCellPrefab) as PlayerSelectableCell;
		normalCellView.SetData(this, data, dataIndex);
		return normalCellView;
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return dataSet.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
		PlayerSelectableCellData data = dataSet[dataIndex];
		bool isReceivedInvite = data.cellType == PlayerSelectableCellType.PlayerInvite;

		if (isReceivedInvite) {
			return inviteReceivedCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
		}

		return normalCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
	}
}

/// <summary>
/// One row's model. The two-argument constructor leaves inviteData null and is used for banners and
/// for rows without an invite.
/// </summary>
public class PlayerSelectableCellData {
	public PlayerSelectableCellType cellType;
	public PopOverOptionData optionData;
	public ServerGameInvite inviteData;

	public PlayerSelectableCellData(PlayerSelectableCellType cellType, PopOverOptionData optionData) {
		this.cellType = cellType;
		this.optionData = optionData;
	}

	public PlayerSelectableCellData(PlayerSelectableCellType cellType, PopOverOptionData optionData, ServerGameInvite inviteData) {
		this.cellType = cellType;
		this.optionData = optionData;
		this.inviteData = inviteData;
	}
}
