/*
 * Holds per-player payloads gathered for a sync call and picks the value most players agree on.
 * NetworkSyncByteDataNode and NetworkSyncDataNode are base containers keyed by Photon player id,
 * one for byte arrays and one for strings. Each exposes a WaitUntil and a done flag that
 * subclasses drive. NetworkSyncDataNodeUtil reduces such a dictionary to its most frequent
 * non-empty value, counting distinct values in ascending player-id order.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkSyncByteDataNode
{
    public int callID;

    /// <summary>
    /// Built by subclasses; a base node leaves it null.
    /// </summary>
    protected WaitUntil waitUntilDone;
    /// <summary>
    /// Public so code outside the hierarchy can set it; it starts false.
    /// </summary>
    public bool waitIsDone;

    public Dictionary<int, byte[]> playersData = new Dictionary<int, byte[]>();

    protected NetworkSyncByteDataNode()
    {
    }

    public WaitUntil WaitUntilDone { get { return waitUntilDone; } }
    public bool WaitIsDone { get { return waitIsDone; } }

    /// <summary>
    /// 0 when there is no local Photon player.
    /// </summary>
    public int LocalPlayerID
    {
        get
        {
            if (PhotonNetwork.player == null)
            {
                return 0;
            }

            int playerId = PhotonNetwork.player.ID;
            return playerId;
        }
    }


    /// <summary>
    /// Null when there is no local player or the local player has not contributed.
    /// </summary>
    public byte[] LocalPlayerData
    {
        get
        {
            if (PhotonNetwork.player == null)
            {
                return null;
            }

            int playerId = PhotonNetwork.player.ID;
            if (!playersData.ContainsKey(playerId))
            {
                return null;
            }

            return playersData[playerId];
        }
    }

    public virtual void StartTimeoutTimer(float extraTime = 0f, bool isLocalPlayerReconnected = false)
    {

    }

    /// <summary>
    /// -1 means no timeout is running.
    /// </summary>
    public virtual float GetTimeoutTimerTimeLeft()
    {
        return -1f;
    }
}

public class NetworkSyncDataNode
{
    public int callID;

    protected WaitUntil waitUntilDone;
    protected bool waitIsDone;

    public Dictionary<int, string> playersData = new Dictionary<int, string>();


    public event System.Action<int> OnReceivedDataFromPlayer;

    protected NetworkSyncDataNode()
    {
    }

    public WaitUntil WaitUntilDone { get { return waitUntilDone; } }
    public bool WaitIsDone { get { return waitIsDone; } }

    /// <summary>
    /// The first value stored for a player wins. Repeats are ignored and do not raise
    /// OnReceivedDataFromPlayer, which fires only for newly added players.
    /// </summary>
    public void AddPlayerData(int playerId, string playerData)
    {
        if (playersData.ContainsKey(playerId))
        {
            return;
        }

        playersData.Add(playerId, playerData);

        if (OnReceivedDataFromPlayer != null)
        {
            OnReceivedDataFromPlayer(playerId);
        }
    }

    public void RemovePlayerData(int playerId)
    {
        playersData.Remove(playerId);
    }

    public int LocalPlayerID
    {
        get
        {
            if (PhotonNetwork.player == null)
            {
                return 0;
            }

            int playerId = PhotonNetwork.player.ID;
            return playerId;
        }
    }


    public string LocalPlayerData
    {
        get
        {
            if (PhotonNetwork.player == null)
            {
                return default(string);
            }

            int playerId = PhotonNetwork.player.ID;
            if (!playersData.ContainsKey(playerId))
            {
                return default(string);
            }

            return playersData[playerId];
        }
    }

    public virtual void StartTimeoutTimer(float extraTime = 0f)
    {

    }

    public virtual float GetTimeoutTimerTimeLeft()
    {
        return -1f;
    }
}

public static class NetworkSyncDataNodeUtil
{
    /// <summary>
    /// Example: {3:"a", 1:"b", 2:"a"} is visited as ids 1, 2, 3, giving counts b=1 and a=2. After
    /// the ascending sort by count, the last entry, "a", is returned. Null or empty values are
    /// skipped, and an empty dictionary or all-empty values yield string.Empty.
    /// </summary>
    public static string GetMostCommonData(Dictionary<int, string> data)
    {
        if (data.Count == 0)
        {
            return string.Empty;
        }

        int[] playerIds = ArrayEx.ToArray(data.Keys);

        // order by playerid
        System.Array.Sort(playerIds);

        List<DistinctCount> distinctNameCount = new List<DistinctCount>();

        foreach (int playerID in playerIds)
        {
            string dataValue = data[playerID];

            if (string.IsNullOrEmpty(dataValue))
            {
                continue;
            }

            // Values are matched by ordinal string equality, so a difference in case counts as a
            // different value.
            int indexInList = distinctNameCount.FindIndex(x => x.data == dataValue);
            if (indexInList == -1)
            {
                distinctNameCount.Add(new DistinctCount(dataValue));
            }
            else
            {
                distinctNameCount[indexInList].Increment();
            }
        }

        if (distinctNameCount.Count == 0)
        {
            return string.Empty;
        }

        distinctNameCount.Sort();

        return distinctNameCount[distinctNameCount.Count - 1].data;
    }

    /// <summary>
    /// Same counting as the string overload, but arrays are matched element by element rather than
    /// by reference. An empty dictionary, or one holding only null or empty arrays, yields an empty
    /// array.
    /// </summary>
    public static byte[] GetMostCommonData(Dictionary<int, byte[]> data)
    {
        if (data.Count == 0)
        {
            return new byte[0];
        }

        int[] playerIds = ArrayEx.ToArray(data.Keys);
        
        // order by playerid
        System.Array.Sort(playerIds);

        List<DistinctCountBytes> distinctNameCount = new List<DistinctCountBytes>();

        foreach (int playerID in playerIds)
        {
            byte[] dataValue = data[playerID];

            if (dataValue == null || dataValue.Length == 0)
            {
                continue;
            }

            int indexInList = distinctNameCount.FindIndex(dc => 
                dc.CheckBytesEqual(dataValue));
            if (indexInList == -1)
            {
                distinctNameCount.Add(new DistinctCountBytes(dataValue));
            }
            else
            {
                distinctNameCount[indexInList].Increment();
            }
        }

        if (distinctNameCount.Count == 0)
        {
            return new byte[0];
        }

        // Ascending by count, so the most frequent array ends up last.
        distinctNameCount.Sort((DistinctCountBytes a, DistinctCountBytes b) => a.count.CompareTo(b.count));

        return distinctNameCount[distinctNameCount.Count - 1].data;
    }

     public class DistinctCount : System.IComparable
    {
        public int count { get; private set; }
        public string data { get; private set; }

        public DistinctCount(string data)
        {
            this.count = 1;
            this.data = data;
        }

        public void Increment()
        {
            count++;
        }

        public int CompareTo(DistinctCount other)
        {
            return count.CompareTo(other.count);
        }

        /// <summary>
        /// A non-null argument must be a DistinctCount or the cast throws; null sorts below every
        /// instance.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            return CompareTo((DistinctCount)obj); 
        }
    }

    public class DistinctCountBytes
    {
        public int count { get; private set; }
        public byte[] data { get; private set; }

        public DistinctCountBytes(byte[] data)
        {
            this.count = 1;
            this.data = data;
        }

        public void Increment()
        {
            count++;
        }

        /// <summary>
        /// otherData must be non-null; GetMostCommonData passes only non-empty arrays.
        /// </summary>
        public bool CheckBytesEqual(byte[] otherData)
        {
            if (data.Length != otherData.Length)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != otherData[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
