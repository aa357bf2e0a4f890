/*
 * Runs a two-phase countdown shared by all clients in a Photon room, based on server time.
 * StartTimer writes a start stamp and a target stamp (start plus the sync duration) into room
 * custom properties, and only the first writer sets them. Every later query compares those
 * properties with PhotonNetwork.ServerTimestamp. The sync window runs from start to target, then
 * the wait window runs for waitTime after the target. Without a ready connection or the stamps,
 * the checks report not waiting and the time getters report the full duration.
 */
using UnityEngine;

public class NetworkSyncTimer
{
    private string syncTimerNameKey;
    /// <summary>
    /// Key of the stamp holding start plus syncTime.
    /// </summary>
    private string targetTimerNameKey;

    private NetworkPhotonTimeData syncTime;
    private NetworkPhotonTimeData waitTime;

    /// <summary>
    /// Scratch values overwritten by each query; they carry no state between calls.
    /// </summary>
    private NetworkPhotonTimeData timeStamp;
    private NetworkPhotonTimeData currentTime;
    private NetworkPhotonTimeData deltaTime;



    /// <summary>
    /// Milliseconds held unsigned, so server timestamps that go negative as ints stay in order
    /// across the wrap.
    /// </summary>
    private struct NetworkPhotonTimeData
    {
        private uint time;

        public NetworkPhotonTimeData(uint time)
        {
            this.time = time;
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes uint.MaxValue.
        /// </summary>
        public NetworkPhotonTimeData(int integerTime) // Hack to pass into a uint
        {
            this.time = (uint)integerTime;
        }

        /// <summary>
        /// Whole milliseconds with fractions truncated, e.g. 0.5 seconds becomes 500.
        /// </summary>
        public NetworkPhotonTimeData(float seconds)
        {
            this.time = (uint)(seconds * 1000f);
        }

        public int IntegerTime
        {
            get
            {
                return (int)time;
            }
        }

        public float Seconds
        {
            get
            {
                return time / 1000f;
            }
        }

        /// <summary>
        /// Elapsed time from stamp to target, treating a target below the stamp as having wrapped
        /// past uint.MaxValue. For example, stamp uint.MaxValue - 100 and target 50 give 150.
        /// </summary>
        public static NetworkPhotonTimeData GetPositiveDelta(NetworkPhotonTimeData stamp, NetworkPhotonTimeData target)
        {
            if (stamp.time <= target.time)
            {
                return new NetworkPhotonTimeData(target.time - stamp.time);
            }
            else
            {
                return new NetworkPhotonTimeData((uint.MaxValue - stamp.time) + target.time);
            }
        }

        public static NetworkPhotonTimeData operator +(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            return new NetworkPhotonTimeData(x.time + y.time);
        }

        public static NetworkPhotonTimeData operator -(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            // Unity will throw an exception if this goes negative (overflows an uint). We need it to
            // wrap around, so it's an unchecked operation. This will only ever be done on positive
            // deltas where we allow for the wrap through max uint.
            unchecked
            {
                return new NetworkPhotonTimeData(x.time - y.time);
            }
        }

        public static bool operator ==(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            return x.time == y.time;
        }

        public static bool operator !=(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            return x.time != y.time;
        }

        public static bool operator <=(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            return x.time <= y.time;
        }

        public static bool operator >=(NetworkPhotonTimeData x, NetworkPhotonTimeData y)
        {
            return x.time >= y.time;
        }


        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }



    public NetworkSyncTimer(string timerNameKey, float syncTime, float waitTime)
    {
        this.syncTimerNameKey = "Sync" + timerNameKey;
        this.targetTimerNameKey = "Target" + timerNameKey;

        this.syncTime = new NetworkPhotonTimeData(syncTime);
        this.waitTime = new NetworkPhotonTimeData(waitTime);
    }

    public void StartTimer()
    {
        if (PhotonRoom == null)
        {
            return;
        }

        // An existing stamp means another client or an earlier call already started this timer, so
        // those stamps are kept.
        if (PhotonRoom.CustomProperties.ContainsKey(syncTimerNameKey))
        {
            return;
        }

        ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();

        NetworkPhotonTimeData time = new NetworkPhotonTimeData(PhotonNetwork.ServerTimestamp);
        hashtable.Add(syncTimerNameKey, time.IntegerTime);

        NetworkPhotonTimeData targetTime = time + syncTime;
        hashtable.Add(targetTimerNameKey, targetTime.IntegerTime);

        // Room properties reach every client, which is how all of them share one start time.
        PhotonRoom.SetCustomProperties(hashtable, null, false);
    }

    /// <summary>
    /// During the sync window the target stamp is still in the future. IsWaiting's delta then wraps
    /// to a huge value and reports false, so callers check IsSyncWaiting first.
    /// </summary>
    public bool IsSyncWaiting { get { return IsCurrentTimeInTargetTime(syncTimerNameKey, syncTime); } }
    public bool IsWaiting { get { return IsCurrentTimeInTargetTime(targetTimerNameKey, waitTime); } }
    /// <summary>
    /// Also true when there is no room or no stamps exist.
    /// </summary>
    public bool IsFinished { get { return !IsSyncWaiting && !IsWaiting; } }

    /// <summary>
    /// Example with syncTime 0.5 and waitTime 5: a start stamp of 1000 gives a target of 1500. At
    /// server time 3000 the sync check sees 2000 &gt; 500 and returns false, while the wait check
    /// sees 1500 &lt;= 5000 and returns true.
    /// </summary>
    private bool IsCurrentTimeInTargetTime(string timeNameKey, NetworkPhotonTimeData targetTime)
    {
        if (PhotonRoom == null)
        {
            return false;
        }

        if (!PhotonRoom.CustomProperties.ContainsKey(timeNameKey))
        {
            return false;
        }

        timeStamp = new NetworkPhotonTimeData((int)PhotonRoom.CustomProperties[timeNameKey]);
        currentTime = new NetworkPhotonTimeData(PhotonNetwork.ServerTimestamp);

        deltaTime = NetworkPhotonTimeData.GetPositiveDelta(timeStamp, currentTime);

        return deltaTime <= targetTime;
    }


    public float SyncTime { get { return GetCurrentTimeOrTargetTime(syncTimerNameKey, syncTime); } }
    public float SyncTimeLeft { get { return syncTime.Seconds - GetCurrentTimeOrTargetTime(syncTimerNameKey, syncTime); } }

    public float WaitingTime { get { return GetCurrentTimeOrTargetTime(targetTimerNameKey, waitTime); } }
    public float WaitingTimeLeft { get { return waitTime.Seconds - GetCurrentTimeOrTargetTime(targetTimerNameKey, waitTime); } }

    /// <summary>
    /// Elapsed seconds since the stamp, capped at the duration. In the same example WaitingTime is
    /// 1.5 and WaitingTimeLeft is 3.5.
    /// </summary>
    private float GetCurrentTimeOrTargetTime(string timeNameKey, NetworkPhotonTimeData targetTime)
    {
        if (PhotonRoom == null)
        {
            return targetTime.Seconds;
        }

        if (!PhotonRoom.CustomProperties.ContainsKey(timeNameKey))
        {
            return targetTime.Seconds;
        }

        timeStamp = new NetworkPhotonTimeData((int)(PhotonRoom.CustomProperties[timeNameKey]));
        currentTime = new NetworkPhotonTimeData(PhotonNetwork.ServerTimestamp);

        deltaTime = NetworkPhotonTimeData.GetPositiveDelta(timeStamp, currentTime);

        return Mathf.Min(deltaTime.Seconds, targetTime.Seconds);
    }

    public string LogTimer()
    {
        string log = "{\n";

        string fieldFormat = "\t{0} = {1}\n";

        log += string.Format(fieldFormat, "syncTimerNameKey", syncTimerNameKey.ToString());
        log += string.Format(fieldFormat, "syncTime.IntegerTime", syncTime.IntegerTime.ToString());
        log += string.Format(fieldFormat, "targetTimerNameKey", targetTimerNameKey.ToString());
        log += string.Format(fieldFormat, "waitTime.IntegerTime", waitTime.IntegerTime.ToString());
        log += string.Format(fieldFormat, "IsSyncWaiting", IsSyncWaiting.ToString());
        log += string.Format(fieldFormat, "IsWaiting", IsWaiting.ToString());
        log += string.Format(fieldFormat, "IsFinished", IsFinished.ToString());
        log += string.Format(fieldFormat, "SyncTime", SyncTime.ToString());
        log += string.Format(fieldFormat, "SyncTimeLeft", SyncTimeLeft.ToString());
        log += string.Format(fieldFormat, "WaitingTime", WaitingTime.ToString());
        log += string.Format(fieldFormat, "WaitingTimeLeft", WaitingTimeLeft.ToString());

        log += "}";

        return log;
    }

    /// <summary>
    /// Null unless the connection manager reports connected and ready.
    /// </summary>
    private Room PhotonRoom
    {
        get
        {
            if (!NetworkConnectionManager.IsConnectedAndReady)
            {
                return null;
            }

            return PhotonNetwork.room;
        }
    }
}
