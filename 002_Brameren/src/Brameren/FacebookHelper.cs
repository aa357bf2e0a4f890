/*
 * Links the player's Facebook account to the game server and loads the profile, avatar, granted
 * permissions and friends' pictures. Start hooks the messenger's connect event and initialises the
 * SDK, and both the init callback and each reconnect call SyncWithServer. SyncWithServer starts a
 * silent Login only when the SDK is ready, the player is already logged in and the messenger is
 * connected. Login keeps the caller's callback in loginInProgress and runs the SDK dialog if
 * needed, then LoginCompleteCallback sends the token with "gu3fblogin". The reply either switches
 * to another player account or fills the name fields, fetches permissions and the avatar, and
 * raises onLogin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using AccessToken = Facebook.Unity.AccessToken;

namespace Brameren
{
/// <summary>
/// Needs userData assigned before Start, because Start dereferences userData.messenger right away.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    /// <summary>
    /// Gives access to the server: its messenger drives reconnect syncing, and Execute carries
    /// "gu3fblogin".
    /// </summary>
    public Dataset userData;

    /// <summary>
    /// The three name fields are set from the "gu3fblogin" reply only for keys present in it, so a
    /// missing key leaves the earlier value.
    /// </summary>
    public string userName;
    public string userFirstName;
    public string userLastName;

    /// <summary>
    /// Replaced only when a picture request returns a texture, and set to null by Logout.
    /// </summary>
    public Texture2D userPicture;

    public delegate void FbCallback();
    /// <summary>
    /// These events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event FbCallback onLogin = delegate { };
    public event FbCallback onLoginCancelled = delegate { };
    public event FbCallback onLoginError = delegate { };
    public event FbCallback onAvatarLoaded = delegate { };

    public delegate void FbStringCallback(string val);
    public event FbStringCallback onFirstLogin = delegate { };

    public delegate void FbSwitchPlayerAccount(string uid, string token);
    /// <summary>
    /// Has no default handler; it is raised with the other account's uid and token when the server
    /// reply names one.
    /// </summary>
    public event FbSwitchPlayerAccount onSwitchPlayerAccount;
    
    public delegate void FbLogout();
    public event FbLogout onLogout;

    /// <summary>
    /// The setting is static, so it applies to every instance and to later avatar and friend
    /// requests; height comes first, e.g. (64, 32) gives
    /// "/picture?type=square&amp;height=64&amp;width=32".
    /// </summary>
    public static void SetPictureDimensions(int height, int width)
    {
        pictureApiURL = String.Format(pictureApiURLFormat, height, width);
    }

    /// <summary>
    /// Set after a "gu3fblogin" reply, including an error reply, but not after an account switch;
    /// once set, reconnects no longer start a login.
    /// </summary>
    private bool syncedWithServer = false;

    /// <summary>
    /// Holds the pending caller callback; a non-null value blocks Login and SyncWithServer and is
    /// what CancelLogin completes.
    /// </summary>
    private FbCallback loginInProgress = null;
    /// <summary>
    /// Raised by CancelLogin so that the SDK login result arriving later is dropped; that result
    /// clears it again.
    /// </summary>
    private bool cancelLoginInProgress = false;
    private bool isLogginOutInProgress = false;

    /// <summary>
    /// Null until first fetched, and again after Logout; IsPermitted answers false while it is
    /// null.
    /// </summary>
    private Dictionary<string, bool> permissions = null;

    private static string pictureApiURL = "/picture?type=square&height=128&width=128";
    private const string pictureApiURLFormat = "/picture?type=square&height={0}&width={1}";

    /// <summary>
    /// Requested by every login; RequestPermission starts its list from these.
    /// </summary>
    private static readonly List<string> DEFAULT_PERMISSIONS = new List<string> { "public_profile", "user_friends" };
    
    IEnumerator Start()
    {
        // Either order is fine: a connect before init stops at the FB.IsInitialized check, and the
        // init callback retries.
        userData.messenger.onConnect += OnConnect;

        // Load progress for this step goes 0.1 before init, 0.3 after it, 0.5 when an SDK login
        // returns and 1 when the flow ends, whether it succeeds or fails.
        BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 0.1f);

        FB.Init(delegate()
        {
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 0.3f);

            Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

            UnityEngine.AndroidJNIHelper.debug = false;

            FB.ActivateApp();

            SyncWithServer();
        });

        yield break;
    }

    private void OnConnect()
    {
        SyncWithServer();
    }

    private void SyncWithServer()
    {
        if (syncedWithServer)
        {
            Debug.Log("FacebookHelper: already synced with server");
            return;
        }
        if (loginInProgress != null)
        {
            Debug.Log("FacebookHelper: login is already in progress");
            return;
        }
        if (!FB.IsInitialized)
        {
            Debug.Log("FacebookHelper: Facebook not initialized");
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 1);
            return;
        }
        // With no Facebook session nothing more will happen, so progress is marked complete so
        // loading does not wait.
        if (!FB.IsLoggedIn)
        {
            Debug.Log("FacebookHelper: not logged in to Facebook");
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 1);
            return;
        }
        // Progress is left as it is here because OnConnect will run this check again once the
        // server connects.
        if (!userData.messenger.connected)
        {
            Debug.Log("FacebookHelper: not connected to server");
            return;
        }
        Debug.Log("FacebookHelper: autoconnecting to Facebook");
        // Automatic login has no caller to notify, so the callback is empty.
        Login(() => { });
    }

    /// <summary>
    /// onAvatarLoaded fires even when the request failed; in that case userPicture keeps its
    /// previous value.
    /// </summary>
    private void OnFbGotPicture(IGraphResult result)
    {
        if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("FbGetPicture: " + result.Error);
        }

        if (result.Texture != null)
            userPicture = result.Texture;

        onAvatarLoaded();
    }
    
    public string lastError { get; private set; }
    private void LoginCompleteCallback(FbCallback cb)
    {
        // The SDK session is missing, so the server is not contacted: the failure is reported, cb
        // runs, and the lock is released.
        if (!FB.IsLoggedIn)
        {
            lastError = "Facebook login failed";
            onLoginError();
            cb();
            loginInProgress = null;

            BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 1);
            
            return;
        }
        userData.Execute("gu3fblogin", delegate(Json json)
        {
            json.Name("user_id").Value(AccessToken.CurrentAccessToken.UserId);
            json.Name("access_token").EscapedValue(AccessToken.CurrentAccessToken.TokenString);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 1);

            if (error != null)
            {
                lastError = error;
                Debug.LogError(error);
                FB.LogOut();
                onLoginError();
            }
            else
            {
                Debug.Log("FB login completed");

                string firstLoginReward = null;
                string switchUid = null;
                string switchToken = null;

                ParseNode node;

                // An account switch returns before syncedWithServer is set, so a later connect can
                // run the automatic login again.
                if (recv.TryGetValue("switchUid", out node))
                {
                    switchUid = node.value as string;
                    recv.TryGetValue("switchToken", out node);
                    switchToken = node.value as string;

                    Debug.Logf("switching to another account uid={0}", switchUid);
                    onSwitchPlayerAccount(switchUid, switchToken);
                    loginInProgress = null;
                    cb();
                    return;
                }

                // The permissions refresh and the avatar request run in parallel and finish in any
                // order after onLogin.
                UpdateGrantedPermissions(null);
                FB.API("me" + pictureApiURL, HttpMethod.GET, OnFbGotPicture);

                if (recv.TryGetValue("name", out node))
                    userName = node.value as string;
                if (recv.TryGetValue("firstName", out node))
                    userFirstName = node.value as string;
                if (recv.TryGetValue("lastName", out node))
                    userLastName = node.value as string;

                // onFirstLogin is raised only for a non-empty reward string, and always before
                // onLogin.
                if (recv.TryGetValue("fbLoginReward", out node))
                {
                    firstLoginReward = node.value as string;
                    if (!String.IsNullOrEmpty(firstLoginReward))
                    {
                        onFirstLogin(firstLoginReward);
                    }
                }
                onLogin();
                cb();
            }

            syncedWithServer = true;
            loginInProgress = null;
        });
    }

    // login to facebook and obtain an authToken
    public void Login(FbCallback cb)
    {
        // A second caller gets its cb at once, while the first caller's cb still fires when that
        // login finishes.
        if (loginInProgress != null)
        {
            Debug.LogWarning("Facebook login already in progress");
            cb();
            return;
        }

        if (!FB.IsInitialized)
        {
            Debug.LogError("Facebook not initialized");
            cb();
            return;
        }
        // The lock is taken before the SDK call so that SyncWithServer and other Login calls back
        // off while the dialog is open.
        loginInProgress = cb;

        if (!FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(DEFAULT_PERMISSIONS, delegate(ILoginResult result)
            {
                BPLoadProgressor.SetProgressForId(BPLoadProcessType.Facebook, 0.5f);

                // CancelLogin has already completed this login, so this late result only resets
                // the flag and skips LoginCompleteCallback.
                if (cancelLoginInProgress)
                {
                    cancelLoginInProgress = false;
                    loginInProgress = null;
                    Debug.Log("Facebook login canceled callback");
                    onLoginCancelled();
                    return;
                }
                // All three outcomes fall through to LoginCompleteCallback, which checks
                // FB.IsLoggedIn itself and takes its failure path if there is no session.
                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                }
                else if (!FB.IsLoggedIn)
                {
                    Debug.Log("Login cancelled by Player");
                    Debug.Log(result.RawResult);
                    onLoginCancelled();
                }
                else
                {
                    Debug.Log(String.Format("Facebook login success (user_id: {0})",
                                                AccessToken.CurrentAccessToken.UserId));
                }

                LoginCompleteCallback(cb);
            });
        }
        else
        {
            LoginCompleteCallback(cb);
        }
    }

    /// <summary>
    /// Finishes the pending platform login immediately; a server link already under way is left to
    /// complete. The platform result that arrives later is discarded through cancelLoginInProgress.
    /// </summary>
    public void CancelLogin()
    {
        // Once the SDK reports a session, the login can no longer be cancelled and runs through to
        // the server.
        if (loginInProgress == null || FB.IsLoggedIn)
            return;
        cancelLoginInProgress = true;
        onLoginCancelled();
        // FB.IsLoggedIn is false here, so this takes the failure path: onLoginError and cb fire
        // after onLoginCancelled, and the lock is cleared.
        LoginCompleteCallback(loginInProgress);
    }

    public bool IsLoginInProgress { get { return loginInProgress != null; } }

    // logout from fb and forget about it
    public void Logout()
    {
        // Does nothing when there is no session, and onLogout is not raised in that case.
        if (FB.IsLoggedIn)
        {
            isLogginOutInProgress = true;
            FB.LogOut();

            // erase data
            userPicture = null;
            permissions = null;

            this.StartCoroutine("CheckLogOutComplete");
        }
    }
    
    /// <summary>
    /// Polls once per frame until the SDK reports no session, then clears the flag and raises
    /// onLogout.
    /// </summary>
    private IEnumerator CheckLogOutComplete()
    {
        while (FB.IsLoggedIn)
            yield return null;
    
        isLogginOutInProgress = false;
        if (onLogout != null)
            onLogout();
    }

    public bool IsLogOutInProgress { get { return isLogginOutInProgress; } }

    public delegate void UpdatedPermissionsCallback();
    private void UpdateGrantedPermissions(UpdatedPermissionsCallback callback)
    {
        // The map is replaced at once with an empty one, so IsPermitted returns false until the
        // response is parsed.
        permissions = new Dictionary<string, bool>();
        FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response)
		{
			if (string.IsNullOrEmpty(response.Error))
            {
                var nodes = Parse.Tree(response.RawResult, 0L);
                if (nodes.Count > 0)
                {
                    // {data:[{permission:'user_friends',status:'granted'},{permission:'public_profile',status:'granted'}]}
                    var data = (nodes[0].value as List<ParseNode>);
                    for (int i = 0; i < data.Count; i++)
                    {
                        // Finds the key token "data" among the top-level tokens; its array value
                        // is the next token.
                        if (data[i].token == ParseToken.Let && (string)data[i].value == "data")
                        {
                            var dataArr = data[i + 1].value as List<ParseNode>;
                            foreach (var entry in dataArr)
                            {
                                if (entry.token == ParseToken.Brace)
                                {
                                    var items = entry.value as List<ParseNode>;
                                    // "permission"
                                    if ((string)items[0].value == "permission")
                                    {
                                        string permName = (string)items[1].value;
                                        // "status"
                                        bool permGranted = (string)items[4].value == "granted";
                                        permissions[permName] = permGranted;
                                    }
                                }
                            }

                            break;
                        }
                    }
                }
			}
			else
			{
				Debug.Log("FB Permission error! " + response.Error);
			}

            // The callback also runs after an error, leaving the permission map empty.
            if (callback != null)
                callback();
		});
    }

    /// <summary>
    /// Returns false for a permission that is unknown, declined or not yet loaded.
    /// </summary>
    public bool IsPermitted(string permission)
    {
        if (permissions == null) return false;
        bool granted = false;
        permissions.TryGetValue(permission, out granted);
        return granted;
    }

    public delegate void RequestComplete(bool success);
    public void RequestPermission(string newPermission, RequestComplete callback)
    {
        bool wasLoggedIn = FB.IsLoggedIn;

        // For example, if the granted map is {public_profile:true, user_friends:true, email:false}
        // and the new permission is "user_birthday", the request becomes [public_profile,
        // user_friends, user_birthday]; email is left out because it was declined.
        var permissions = new List<string>(DEFAULT_PERMISSIONS);
        permissions.Add(newPermission);
        if (this.permissions != null)
        {
            foreach (var kv in this.permissions)
            {
                if (!permissions.Contains(kv.Key) && kv.Value)
                    permissions.Add(kv.Key);
            }
        }
        FB.LogInWithReadPermissions(permissions, delegate(ILoginResult result)
        {
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                callback(false);
            }
            else if (!FB.IsLoggedIn)
            {
                Debug.Log("Login cancelled by Player");
                onLoginCancelled();
                callback(false);
            }
            else
            {
                // If this request created the session, the server link runs through
                // LoginCompleteCallback directly, without taking the loginInProgress lock.
                if (!wasLoggedIn)
                {
                    Debug.Log(String.Format("Facebook login success (user_id: {0})", AccessToken.CurrentAccessToken.UserId));
                    LoginCompleteCallback(() => { });
                }

				// Success means the new permission shows as granted after a fresh permissions
				// fetch, not merely that the dialog returned.
				UpdateGrantedPermissions(delegate()
				{
					callback(IsPermitted(newPermission));
				});
            }
        });
    }

    public void DownloadFriendsPictures(List<string> fbIDs, FbFriendsPicturesCallback cb)
    {
        StartCoroutine(DoDownloadFriendsPictures(fbIDs, cb));
    }

    public delegate void FbFriendsPicturesCallback(Dictionary<string, Texture2D> friendsPictures);
    /// <summary>
    /// Shared between the coroutine and FbGetFriendPicture: the flag is a hand-off, and the texture
    /// holds the last result.
    /// </summary>
    private bool _waitingForPicture = false;
    private Texture2D _friendPicture = null;
    private void FbGetFriendPicture(IGraphResult result)
    {
        if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("FbGetFriendPicture: " + result.Error);
        }

        if (result.Texture != null)
            _friendPicture = result.Texture;

        // Cleared on errors too, so the coroutine always moves on to the next ID.
        _waitingForPicture = false;
    }

    private IEnumerator DoDownloadFriendsPictures(List<string> fbIDs, FbFriendsPicturesCallback cb)
    {
        Dictionary<string, Texture2D> pictures = new Dictionary<string, Texture2D>();
        // An empty or null list returns an empty dictionary at once, within the same call.
        if (fbIDs == null || fbIDs.Count == 0)
        {
            cb(pictures);
            yield break;
        }
        // Requests go out one at a time, each waiting for its response before the next starts.
        for (int i = 0; i < fbIDs.Count; i++)
        {
            _waitingForPicture = true;
            FB.API(fbIDs[i] + pictureApiURL, HttpMethod.GET, FbGetFriendPicture);
            while (_waitingForPicture)
                yield return null;
            pictures[fbIDs[i]] = _friendPicture;
        }

        _friendPicture = null;
        cb(pictures);
    }
}
}
