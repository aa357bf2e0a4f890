/*
 * Keeps the friend uid list from the profile's friends section and fetches those friends' details
 * from the server, caching the result for ten seconds. OnFriendsChanged replaces the uid list and
 * invalidates the cache. GetFriendsData either returns the cached list or sends one request,
 * parses the reply through ReadFriendPlayer and ReadFromFriendProfileData, and sets
 * IsUpdatingFriends around the request. With ENABLE_TEST set, it builds a local list of fake
 * friends once and returns that instead.
 */
using System;
using System.Collections.Generic;
using Brameren;
using TSFoxgloveExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FriendsFNModel : BaseFoxgloveNetworkModel
{
    /// <summary>
    /// Uids in the order the friends section lists them, sent as friendIDs in the request.
    /// </summary>
    private List<string> friendListUids = new List<string>();
    /// <summary>
    /// Outside the test path, the same list instance is given to callbacks and cleared on the next
    /// successful fetch, so a caller keeping the reference sees it change.
    /// </summary>
    private List<FriendData> lastFriendsData = new List<FriendData>();

    public EventVariable<FriendsFNModel, bool> IsUpdatingFriends;

    /// <summary>
    /// True only after a reply that contained a friends array; OnFriendsChanged and each new
    /// request reset it.
    /// </summary>
    private bool isLastFriendsDataValid = false;
    private float friendsRetrievedTimestamp;
    /// <summary>
    /// Seconds of unscaled time during which a valid cached list is returned without a request.
    /// </summary>
    private const float retrieveFriendsCooldown = 10.0f;

    public FriendsFNModel(Brameren.Dataset userData)
        : base(userData)
    {
        // Starts as false; GetFriendsData sets it to true for the duration of a request.
        IsUpdatingFriends = new EventVariable<FriendsFNModel, bool>(this, false, false);
    }

    #region FoxgloveNetworkModel

    /// <summary>
    /// Replaces the uid list and marks the cached details stale, so the next GetFriendsData call
    /// goes to the server.
    /// </summary>
    public override void OnFriendsChanged(DataSection ds)
    {
        friendListUids.Clear();
        ds.Get("list", friendListUids);
        isLastFriendsDataValid = false;
    }

    public void GetFriendsData(Action<List<FriendData>> callback)
    {
        //test
        if(ENABLE_TEST)
        {
            // Built only while the list is empty. Each fake friend is one minute older than the
            // previous one, so 15 names give last-online times from now minus 1 to now minus 15
            // minutes; the first entry is overwritten and the list is sorted by nickname.
            if (lastFriendsData.Count == 0)
            {
                lastFriendsData = new List<FriendData>();
                DateTime time = TimeHelper.nowDT;
                long lastTime = time.Ticks;
                string[] names = { "dxbvdf", "hyrjsr", "thrjy", "gjeuioj", "tywer", "gerahh", "xvni", "qrwet", "joiutjyi", "gtrhrt", "qwewqz", "vmio", "opka", "pvpaiok", "lobcoz" };
                for (int i = 0; i < names.Length; ++i)
                {
                    time = time.Subtract(new TimeSpan(0, 1, 0));
                    int uid = UnityEngine.Random.Range(0, 631563);
                    long lastonlineTimestamp = time.Ticks;
                    lastFriendsData.Add(new FriendData() { nickName = names[i], uid = uid, lastOnlinetimestamp = lastonlineTimestamp, lastSignInVer = SingleSceneSingleton<PlayerProfile>.Instance.LastSignInVer });
                }

                if (SingleSceneSingleton<PlayerProfile>.Instance.UID == 10901)
                {
                    lastFriendsData[0].nickName = "_Joke";
                    lastFriendsData[0].uid = 10401;
                }
                else
                {
                    lastFriendsData[0].nickName = "_Jake";
                    lastFriendsData[0].uid = 10901;
                }

                lastFriendsData.Sort(delegate (FriendData a, FriendData b)
                {
                    return a.nickName.CompareTo(b.nickName);
                }
                );
            }

            if (callback != null)
                callback(lastFriendsData);

            return;
        }

        // For example, a fetch finished at 50.0 s serves cached data to calls made before 60.0 s.
        if (isLastFriendsDataValid && Time.unscaledTime < (friendsRetrievedTimestamp + retrieveFriendsCooldown))
        {
            if (callback != null)
                callback(lastFriendsData);
            return;
        }

        // Invalidated before the request, so a failed request leaves the cache stale and the next
        // call fetches again.
        isLastFriendsDataValid = false;
        IsUpdatingFriends.value = true;

        UserData.Execute("get friends", _json =>
        {
            _json.Name("showActivity").Value(false);
            _json.Name("friendIDs").ArrayValue(friendListUids);
        },
        (error, recv, changes) => // result
        {
            // On error, the previous list is left as it was and still passed to the callback, but
            // the cache stays invalid.
            if (!String.IsNullOrEmpty(error))
            {
                Debug.LogError("GetFriendsData error = " + error);
            }
            else
            {
                Debug.Log("GetFriendsData success!");
                friendsRetrievedTimestamp = Time.unscaledTime;

                lastFriendsData.Clear();
                List<ParseNode> friends;

                // A successful reply without a friends array leaves an empty list and an invalid
                // cache.
                if (recv.TryGetValue("friends", out friends) && friends != null)
                {
                    isLastFriendsDataValid = true;
                    // Friend objects are separated by comma tokens, and the index steps over a
                    // comma before reading; for [A, ',', B], A is read at 0 and B at 2.
                    for (int i = 0; i < friends.Count; )
                    {
                        if (friends[i].token == ParseToken.Comma)
                        {
                            ++i;
                        }

                        FriendData friendData = ReadFriendPlayer((List<ParseNode>)friends[i].value);
                        lastFriendsData.Add(friendData);

                        ++i;
                    }
                }
            }

            IsUpdatingFriends.value = false;

            if (callback != null)
                callback(lastFriendsData);
        });
    }

    /// <summary>
    /// Reads key/value pairs from one friend object: the key sits at j and its value at j + 1, and
    /// unknown keys are skipped. The uid arrives as a string and is parsed to long.
    /// </summary>
    FriendData ReadFriendPlayer(List<ParseNode> data)
    {
        FriendData recvData = new FriendData();
        for (int j = 0; j < data.Count; ++j)
        {
            if (data[j].token == ParseToken.Comma)
            {
                ++j;
            }
            // The post-increment moves j onto the value, and the loop's ++j then moves past it to
            // the next key.
            switch ((string)data[j++].value)
            {
                case "profile":
                    List<ParseNode> profileData = (List<ParseNode>)data[j].value;
                    FriendData profile = ReadFromFriendProfileData(profileData);
                    recvData.nickName = profile.nickName;
                    recvData.lastOnlinetimestamp = profile.lastOnlinetimestamp;
                    recvData.lastSignInVer = profile.lastSignInVer;
                    break;
                case "uid":
                    recvData.uid = long.Parse((string)data[j].value);
                    break;
            }
        }

        return recvData;
    }

    /// <summary>
    /// Values are unboxed with direct casts, so each node must hold exactly a string, long or int
    /// for nick, last_online_ts and lastSignInVer, or the cast throws.
    /// </summary>
    FriendData ReadFromFriendProfileData(List<ParseNode> data)
    {
        FriendData recvData = new FriendData();
        for (int j = 0; j < data.Count; ++j)
        {
            if (data[j].token == ParseToken.Comma)
            {
                ++j;
            }
            switch ((string)data[j++].value)
            {
                case "nick":
                    recvData.nickName = (string)data[j].value;
                    break;
                case "last_online_ts":
                    recvData.lastOnlinetimestamp = (long)data[j].value;
                    break;
                case "lastSignInVer":
                    recvData.lastSignInVer = (int)data[j].value;
                    break;
            }
        }

        return recvData;
    }

    /// <summary>
    /// Answers from the uid list, so it works before any details have been fetched.
    /// </summary>
    public bool HasAnyFriends()
    {
        return friendListUids.Count > 0;
    }

    #endregion //FoxgloveNetworkModel

    /// <summary>
    /// Static, so it switches every instance to the fake data path at once.
    /// </summary>
    public static bool ENABLE_TEST = false;
}

/// <summary>
/// One friend's details as filled by the parsers or the test path; fields the reply lacks keep
/// their default values.
/// </summary>
[Serializable]
public class FriendData
{
    public long uid;
    public string nickName;
    public long lastOnlinetimestamp;
    public int lastSignInVer;
}
