/*
 * Tracks Unity Social local-user state flags and moves the Dataset to another player profile.
 * SwitchProfile fetches a token with "gu3gettoken" when given a uid but no token. It then sets the
 * id and token and syncs, and only when Authenticated it runs "gu3setdefgcid" with the previous
 * profile's credentials. Each failure or final result is reported through the single bool
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Brameren
{
public class GameCenterHelper : MonoBehaviour
{
    public Dataset UserData;
    private string bundleId;

    public static GameCenterHelper Instance { get; private set; }
    /// <summary>
    /// Ready is set in Awake, but Instance is set only in Start, so other scripts' Awake methods
    /// cannot rely on Instance.
    /// </summary>
    public void Awake()
    {
        Ready = true;
    }

    public bool Ready
    {
        get; private set;
    }

    public bool Authenticating
    {
        get; private set;
    }

    public bool Authenticated
    {
        get; private set;
    }

    public bool PlayerVerified
    {
        get; private set;
    }

    private const float TIMEOUT = 45.0f;

    // Use this for initialization
    public IEnumerator Start()
    {
        Instance = this;
        yield break;
    }

    private string GetLocalUserId()
    {
        // Returns an empty string when there is no local user, instead of null.
        return Social.localUser == null ? string.Empty : Social.localUser.id;
    }

    private string GetLocalUserName()
    {
        return Social.localUser == null ? string.Empty : Social.localUser.userName;
    }

    public void OnSignatureGenerated(string jsonstr)
    {
    }

    public void OnDebugMessage(string msg)
    {
    }

    public void SwitchProfile(string uid, string token, Action<bool> cb)
    {
        // The credentials are captured before switching so that "gu3setdefgcid" can still send the
        // profile being replaced.
        string refUid = UserData.uniqueId;
        string refToken = UserData.token;

        Action fn = () =>
        {
            UserData.SetIdAndToken(uid, token, delegate(string err)
            {
                if (err != null)
                {
                    cb(false);
                    return;
                }

                UserData.Sync(delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
                {
                    if (error != null)
                    {
                        cb(false);
                        return;
                    }

                    // When not Authenticated, the switch counts as complete after the sync and the
                    // default-profile step is skipped.
                    if (!Authenticated)
                    {
                        cb(true);
                        return;
                    }

                    UserData.Execute("gu3setdefgcid", delegate(Json json)
                    {
                        // The reference pair is sent only when the previous profile had an id.
                        if (!String.IsNullOrEmpty(refUid))
                        {
                            json.Name("refUid").Value(refUid);
                            json.Name("refToken").Value(refToken);
                        }
                    }, delegate(string error2, Dictionary<string, ParseNode> recv2, List<Dataset.DataChange> changes2)
                    {
                        cb(String.IsNullOrEmpty(error2));
                    });
                });
            });
        };


        // Only a uid without a token needs a lookup: ("abc", null) fetches a token first, while
        // ("abc", "t") or ("", null) switch directly.
        if (String.IsNullOrEmpty(uid) || !String.IsNullOrEmpty(token))
        {
            fn();
            return;
        }

        UserData.Execute("gu3gettoken", delegate(Json json)
        {
            json.Name("userId").Value(uid);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            if (error != null)
            {
                cb(false);
                return;
            }

            Debug.Log("token acquired successfully");
            token = recv["userToken"].value as string;
            fn();
        });
    }
}
}
