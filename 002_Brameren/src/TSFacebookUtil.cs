/*
 * Turns the FacebookHelper's login, logout and account-switch events into single pending callbacks
 * for the rest of the game, and keeps UserLoginState matching the login state. The static entry
 * points answer false when no instance exists. The internal methods refuse overlapping requests,
 * store the callback, and for login or logout call MasterOverlay.Inc before starting the helper.
 * The matching event handler then calls MasterOverlay.Desc, clears the in-progress flag, and
 * invokes and drops the callback, but only for requests begun here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Facebook.Unity;
using Brameren;

public class TSFacebookUtil : SingleSceneSingleton<TSFacebookUtil>
{
	[SerializeField]
	public Brameren.Dataset UserData = null;

	[SerializeField]
	FacebookHelper facebookHelper = null;

	Action<bool> activeLoginCallback = null;
	Action<bool> activeLogoutCallback = null;
	Action<bool, List<string>> getFriendsCallback;

	bool isLoggingIn = false;
	bool isLoggingOut = false;

	/// <summary>
	/// Starts from FB.IsLoggedIn in Awake; it becomes true on any login event, false on logout, and
	/// FB.IsLoggedIn again after a failed or cancelled login.
	/// </summary>
	public EventVariable<TSFacebookUtil, bool> UserLoginState;

	protected override void Awake()
	{
		SetInstance(this);

		UserLoginState = new EventVariable<TSFacebookUtil, bool>(this, FB.IsLoggedIn, false);
		facebookHelper.onLogin += FacebookHelper_onLogin;
		facebookHelper.onFirstLogin += FacebookHelper_onFirstLogin;
		facebookHelper.onLoginCancelled += FacebookHelper_onLoginCancelled;
		facebookHelper.onLoginError += FacebookHelper_onLoginError;
		facebookHelper.onLogout += FacebookHelper_onLogout;
		facebookHelper.onSwitchPlayerAccount += FacebookHelper_onSwitchPlayerAccount;
	}

	protected override void OnDestroy()
	{
		facebookHelper.onLogin -= FacebookHelper_onLogin;
		facebookHelper.onFirstLogin -= FacebookHelper_onFirstLogin;
		facebookHelper.onLoginCancelled -= FacebookHelper_onLoginCancelled;
		facebookHelper.onLoginError -= FacebookHelper_onLoginError;
		facebookHelper.onLogout -= FacebookHelper_onLogout;
		facebookHelper.onSwitchPlayerAccount -= FacebookHelper_onSwitchPlayerAccount;
	}

	private void FacebookHelper_onLogin()
	{
		Debug.Log("FacebookHelper_onLogin as user: " + facebookHelper.userName);

		// Only a login started by TryLoginInternal balances its MasterOverlay.Inc and gets the
		// callback; logins from elsewhere still update UserLoginState below.
		if (isLoggingIn)
		{
			isLoggingIn = false;
			MasterOverlay.Desc();

			if (activeLoginCallback != null)
			{
				activeLoginCallback(true);
				activeLoginCallback = null;
			}
		}

		UserLoginState.value = true;
	}

	private void FacebookHelper_onFirstLogin(string loginReward)
	{
	}

	private void FacebookHelper_onLoginCancelled()
	{
		Debug.Log("FacebookHelper_onLoginCancelled, handing like error but without showing error popup");
		HandleLoginError(false);
	}

	private void FacebookHelper_onLoginError()
	{
		Debug.LogError("FacebookHelper_onLoginError: " + facebookHelper.lastError);
		HandleLoginError(true);
	}

	private void FacebookHelper_onLogout()
	{
		Debug.Log("FacebookHelper_onLogout");

		if (isLoggingOut)
		{
			isLoggingOut = false;
			MasterOverlay.Desc();

			if (activeLogoutCallback != null)
			{
				activeLogoutCallback(true);
				activeLogoutCallback = null;
			}
		}

		UserLoginState.value = false;
	}

	private void FacebookHelper_onSwitchPlayerAccount(string uid, string token)
	{
		// Account switches are handled only while a login started here is pending.
		if (!isLoggingIn) return;

		// For an existing uid the profile is switched through Google Play Services or Game Center,
		// whichever has a verified player, checked in that order; with neither, it goes straight
		// to the switch popup.
		if (uid != "NEW")
		{
			if (GooglePlayServicesHelper.Instance.PlayerVerified)
			{
				GooglePlayServicesHelper.Instance.SwitchProfile(uid, token, OnSwitchedProfile);
			}
			else if (GameCenterHelper.Instance.PlayerVerified)
			{
				GameCenterHelper.Instance.SwitchProfile(uid, token, OnSwitchedProfile);
			}
			else
			{
				OnSwitchedProfile(true);
			}
		}
		else
		{
			// For "NEW", the uid and token are stored on UserData and then synced; an error at
			// either step is handled as a login error, which still sees isLoggingIn set.
			UserData.SetIdAndToken(uid, token, err =>
			{
				if (err != null)
				{
					FacebookHelper_onLoginError();
				}
				else
				{
					UserData.Sync((error, recv, changes) =>
					{
						if (error != null)
							FacebookHelper_onLoginError();
						else OnSwitchedProfile(true);
					});
				}
			});
		}
	}

	/// <summary>
	/// success is not read. Clearing isLoggingIn here keeps a later error event from calling
	/// MasterOverlay.Desc twice; confirming the popup logs in again and then reloads scene 0.
	/// </summary>
	private void OnSwitchedProfile(bool success)
	{
		isLoggingIn = false;
		MasterOverlay.Desc();

		TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.LoadingMessage, "popup_accountswitch_facebook_title", "popup_accountswitch_facebook_message", () =>
		{
			MasterOverlay.Inc();
			facebookHelper.Login(() =>
			{
				MasterOverlay.Desc();
				UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			});
		});
	}

	private void HandleLoginError(bool showPopup)
	{
		// Cleanup runs only for a login begun here; a cancellation passes false, so the generic
		// error popup appears only on a real failure.
		if (isLoggingIn)
		{
			isLoggingIn = false;
			MasterOverlay.Desc();

			if (showPopup)
			{
				TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () => { });
			}

			if (activeLoginCallback != null)
			{
				activeLoginCallback(false);
				activeLoginCallback = null;
			}
		}

		UserLoginState.value = FB.IsLoggedIn;
	}

	/// <summary>
	/// A request made while one is pending, or while the helper is logging in or out, gets false at
	/// once and changes no state; the outcome arrives through the helper's events, not the empty
	/// lambda.
	/// </summary>
	void TryLoginInternal(Action<bool> callback)
	{
		if (activeLoginCallback != null)
		{
			if (callback != null)
				callback(false);
			return;
		}

		if (facebookHelper.IsLoginInProgress || facebookHelper.IsLogOutInProgress)
		{
			if (callback != null)
				callback(false);
			return;
		}

		isLoggingIn = true;
		activeLoginCallback = callback;

		MasterOverlay.Inc();

		facebookHelper.Login(() =>
		{
		});
	}

	void TryLogoutInternal(Action<bool> callback)
	{
		if (activeLogoutCallback != null)
		{
			if (callback != null)
				callback(false);
			return;
		}

		if (facebookHelper.IsLoginInProgress || facebookHelper.IsLogOutInProgress)
		{
			if (callback != null)
				callback(false);
			return;
		}

		isLoggingOut = true;
		activeLogoutCallback = callback;

		MasterOverlay.Inc();

		facebookHelper.Logout();
	}

	void GetFriendsInternal(bool invitableOnly, Action<bool, List<string>> callback)
	{
		// Only one friends request may be pending; any other gets false and null at once.
		if (getFriendsCallback != null)
		{
			if (callback != null) callback(false, null);
			return;
		}

		getFriendsCallback = callback;

		if (invitableOnly)
		{
			FBAPIUtil.GetFriends(GetFriendsResponse);
		}
		else
		{
			FBAPIUtil.GetInvitableFriends(GetFriendsResponse);
		}
	}

	void GetFriendsResponse(bool success, Facebook.Unity.IGraphResult result)
	{
		if (getFriendsCallback != null)
		{
			// The field is cleared before the callback runs, so the callback can start another
			// request.
			Action<bool, List<string>> callback = getFriendsCallback;
			getFriendsCallback = null;
			callback(success, null);
		}
	}

	public static void TryLogin(Action<bool> callback = null)
	{
		if (!TSFacebookUtil.Exists)
		{
			if (callback != null) callback(false);
			return;
		}

		Instance.TryLoginInternal(callback);
	}

	public static void TryLogout(Action<bool> callback = null)
	{
		if (!TSFacebookUtil.Exists)
		{
			if (callback != null) callback(false);
			return;
		}

		Instance.TryLogoutInternal(callback);
	}

	public static void GetFriends(bool invitableOnly, Action<bool, List<string>> callback)
	{
		if (!TSFacebookUtil.Exists)
		{
			if (callback != null) callback(false, null);
			return;
		}

		Instance.GetFriendsInternal(invitableOnly, callback);
	}

	public static bool IsUserLoggedIn
	{
		get
		{
			// FriendsFNModel.ENABLE_TEST forces true; otherwise the result is false when no
			// instance exists.
			if (FriendsFNModel.ENABLE_TEST) return true;
			return TSFacebookUtil.Exists ? Instance.UserLoginState.value : false;
		}
	}

	public static string GetFacebookUserId()
	{
		// Returns an empty string rather than null when no token is present.
		if (AccessToken.CurrentAccessToken == null)
		{
			return string.Empty;
		}

		return AccessToken.CurrentAccessToken.UserId;
	}
}
