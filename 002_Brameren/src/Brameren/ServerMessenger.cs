/*
 * Keeps one client session with the game server over a ServerConnection and routes all request and
 * reply traffic through Unity's Update loop. The connection's callbacks only set flags or queue
 * raw text; Update turns these into events, parses replies, matches them to queued Message objects
 * by index, marks overdue ones as stalled, reconnects on a timer, pings when idle and sends
 * whatever is still unsent. The Send overloads only queue a Message, and nothing reaches the
 * socket until Update finds the connection open and, for everything except the "gu3session"
 * handshake, the session ready. Awake must run first to create the queues; Start then wires the
 * connection's handlers and makes the first connection attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Brameren
{
    public partial class ServerMessenger : MonoBehaviour
    {
        /// <summary>
        /// Used as the local address when no address has been stored in PlayerPrefs.
        /// </summary>
        private const string DEFAULT_LOCAL_SERVER_ADDRESS = "ws://localhost:9001";
        /// <summary>
        /// Each PlayerPrefs key is rebuilt through BuildVersion.GetStreamUniqueKey every time the
        /// property is read.
        /// </summary>
        private static string PREFS_USELOCALSERVER { get { return BuildVersion.GetStreamUniqueKey("shared:uselocalserver"); } }
        private static string PREFS_IGNORE_CONNECTION_STALL { get { return BuildVersion.GetStreamUniqueKey("shared:ignoreconnectionstall"); } }        
        private static string PREFS_USELOCALSERVER_ADDRESS { get { return BuildVersion.GetStreamUniqueKey("shared:localserveraddress"); } }

        public static string serverAddress;

        private ServerConnection connection;
        /// <summary>
        /// Counts handshakes whose reply was accepted; the handshake sends this plus one, so the
        /// first session reports connectcnt 1.
        /// </summary>
        private int timesConnected;

        // session ID of current connection
        public string sessionId { get; private set; }
        // server version
        public string serverVersion { get; private set; }
        /// <summary>
        /// Returns the third dot-separated part of serverVersion, e.g. "1.4.200" gives "200", and
        /// the initial "0.0.0" gives "0".
        /// </summary>
        public string serverBuild { get { string[] ver = serverVersion.Split('.'); return ver[2]; } }
        /// <summary>
        /// Returns the first two parts, e.g. "1.4.200" gives "1.4".
        /// </summary>
        public string serverVersionMajorMinor { get { string[] ver = serverVersion.Split('.'); return ver[0]+"."+ver[1]; } }

        /// <summary>
        /// Stored as an int, 1 for true and 0 for false. Awake reads it once into localServer, so a
        /// change only affects the address chosen on a later Awake.
        /// </summary>
        public static bool useLocalServer
        {
            get
            {
                return PlayerPrefs.GetInt(PREFS_USELOCALSERVER, 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(PREFS_USELOCALSERVER, value ? 1 : 0);
            }
        }

        public static string localServerAddress
        {
            get
            {
                return PlayerPrefs.GetString(PREFS_USELOCALSERVER_ADDRESS, DEFAULT_LOCAL_SERVER_ADDRESS);
            }
            set
            {
                PlayerPrefs.SetString(PREFS_USELOCALSERVER_ADDRESS, value);
            }
        }

        /// <summary>
        /// When true, Update never marks overdue messages as stalled, so the stall-triggered
        /// reconnect in Update never fires.
        /// </summary>
        public static bool ignoreConnectionStall
        {
            get
            {
                return PlayerPrefs.GetInt(PREFS_IGNORE_CONNECTION_STALL, 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(PREFS_IGNORE_CONNECTION_STALL, value ? 1 : 0);
            }
        }

        public static bool localServer = false;
        /// <summary>
        /// The HTTPS endpoint on the same host that FetchPublicIp queries.
        /// </summary>
        public static string serverForPublicIp = "https://" + BuildVersion.ServerAddress;

        /// <summary>
        /// Every event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event StatusCallback onConnect = delegate () { };
        public event StatusCallback onDisconnect = delegate () { };
        public event MaintenanceCallback onMaintenance = delegate (bool on) { };
        public event StatusCallback onUpgradeClient = delegate () { };
        public event PushMessageCallback onPushMessage = delegate (string id, List<ParseNode> payload) { };
        public event StatusCallback onPlayingOnAnotherDevice = delegate () { };
        public event DeviceLimitCallback onDeviceLimit = delegate (bool on) { };
        public event StatusCallback onTuningDataChanged = delegate () { };

        /// <summary>
        /// Starts at 1 and grows by one for each queued message; replies are matched back by this
        /// index, while push messages are told apart by a negative index.
        /// </summary>
        private int messageIndex = 1;
        /// <summary>
        /// Holds each message until its reply has been handled or, for no-reply messages, until it
        /// has been written. The handshake is put at position 0, and SetMessagePriority keeps
        /// higher priorities nearer the front.
        /// </summary>
        private List<Message> messageQueue;
        /// <summary>
        /// Raw reply text from OnMessage, drained and parsed in Update.
        /// </summary>
        private Queue<string> pendingReplies;

        /// <summary>
        /// A pool of cleared Json builders shared by GetJsonBuilder and AddJsonBuilder. It stays
        /// null until Awake runs, and SendInternal checks this to refuse sends before then.
        /// </summary>
        private Stack<Json> jsonBuilders;

        public bool autoreconnect = true;
        // indicates whether session was completed, meaning ready to accept data
        private bool sessionReady;
        /// <summary>
        /// Set when the handshake reply is accepted; read through GetSessionStartTime.
        /// </summary>
        private DateTime sessionStartTime;

        public bool maintenance;
        public bool upgradeClient;
        public bool deviceLimit;
        public string minimumRequiredVersion;
        public string publicIp;

        /// <summary>
        /// Polled by Update, which clears it and calls Disconnect.
        /// </summary>
        public bool forceDisconnect;

        // server push message queue
        private Queue<PushMessage> pushQueue;
        // receive message queue
        private Queue<Message> listRecv;
        // send message queue
        private Queue<Message> listSend;

        // evaluate socket condition
        private bool connectionOpened;
        /// <summary>
        /// Set by OnMessage for any incoming text, including pongs, so Update can refresh
        /// lastIoTime.
        /// </summary>
        private bool receivedMessage;
        /// <summary>
        /// Raised in OnDisconnect so that onDisconnect is fired from Update.
        /// </summary>
        private bool announceDisconnect;

        //Disconnect later
        private bool pendingDisconnect;
        /// <summary>
        /// Makes Update call OnMaintenance(true) once maintenance is not yet on.
        /// </summary>
        private bool pendingMaintenance;

        // interval to reconnect
        private float lastReconnectTime;
        /// <summary>
        /// Time of the last send or receive; a ping goes out once PING_INTERVAL passes without
        /// either.
        /// </summary>
        private long lastIoTime;
        /// <summary>
        /// TimeHelper.now at the latest Update. It serves as the clock for message sent times and
        /// stall checks.
        /// </summary>
        private long lastTickTime;

        /// <summary>
        /// Minimum gap between reconnect checks, in the units of TimeHelper.timeSinceStartup.
        /// Update multiplies it by 5 while maintenance or the device limit is on.
        /// </summary>
        private const long RECONNECT_INTERVAL = 5000;
        /// <summary>
        /// Idle gap, measured with TimeHelper.now, after which Update sends "gu3ping".
        /// </summary>
        private const long PING_INTERVAL = 45000;

        /// <summary>
        /// Returns the session start only while the session is ready; otherwise it returns the
        /// current time, so any elapsed-time calculation gives zero.
        /// </summary>
        public DateTime GetSessionStartTime()
        {
            if (sessionReady)
            {
                return sessionStartTime;
            }
            return TimeHelper.nowDT;
        }

        /// <summary>
        /// Reuses a pooled builder when one is available. A builder returned through AddJsonBuilder
        /// must not be used afterwards, because the next caller gets it back cleared.
        /// </summary>
        public Json GetJsonBuilder()
        {
            Json json;

            if (jsonBuilders.Count > 0)
            {
                json = jsonBuilders.Pop();
            }
            else
            {
                json = new Json();
            }

            return json;
        }

        /// <summary>
        /// Null is ignored; the builder is cleared before it returns to the pool.
        /// </summary>
        public void AddJsonBuilder(Json json)
        {
            if (json != null)
            {
                jsonBuilders.Push(json.Clear());
            }
        }

        /// <summary>
        /// Grows on each Connect attempt and by 3 on each failed public IP fetch. It resets to 0
        /// when OnConnect runs and when an IP fetch succeeds.
        /// </summary>
        public int connectionAttempts { get; private set; }

        /// <summary>
        /// Fixes serverAddress for the lifetime of the process and creates every queue. Until this
        /// runs, SendInternal returns 0 without queuing anything.
        /// </summary>
        protected void Awake()
        {
            localServer = useLocalServer;

            serverAddress = localServer ? localServerAddress : "wss://" + BuildVersion.ServerAddress;
            messageQueue = new List<Message>(8);
            pendingReplies = new Queue<string>(8);
            jsonBuilders = new Stack<Json>(8);
            pushQueue = new Queue<PushMessage>(8);
            listRecv = new Queue<Message>(8);
            listSend = new Queue<Message>(8);

            sessionId = string.Empty;
            serverVersion = "0.0.0";
        }

        /// <summary>
        /// A connection installed beforehand through SetConnection, such as a StubConnection, is
        /// kept; otherwise a WebSocketConnection to serverAddress is created. The handlers are
        /// attached to whichever connection is in place before the first attempt.
        /// </summary>
        protected void Start()
        {
            if (connection == null)
            {
                connection = new WebSocketConnection(serverAddress, true);
            }

            connection.OnMessage += OnMessage;
            connection.OnError += OnError;
            connection.OnOpen += OnConnectAsync;
            connection.OnClose += OnDisconnect;

            Connect();
        }

        /// <summary>
        /// Closes the connection only if it is neither closing nor already closed.
        /// </summary>
        protected void OnDestroy()
        {
            if (connection != null && !connection.IsClosing() && !connection.IsClosed())
            {
                connection.Close();
            }
        }

        /// <summary>
        /// True only when the socket is open and the handshake reply has also been accepted.
        /// </summary>
        public bool connected
        {
            get
            {
                return connection != null && connection.IsOpen() && sessionReady;
            }
        }

        /// <summary>
        /// Must be called before Start for the given connection to get its handlers and the first
        /// attempt.
        /// </summary>
        public void SetConnection(ServerConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Skips the attempt when the device reports no internet reachability. It only proceeds
        /// when the connection reports closed or connecting.
        /// </summary>
        private void Connect()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            if (!connection.IsClosed() && !connection.IsConnecting())
            {
                return;
            }

            connectionAttempts++;
            Debug.Logf("connecting to {0}, attempt #{1}", serverAddress, connectionAttempts);
            connection.Connect();
        }

        /// <summary>
        /// Only records the event; Update calls OnConnect when it sees the flag and the connection
        /// is not closing.
        /// </summary>
        private void OnConnectAsync()
        {
            connectionOpened = true;
        }

        /// <summary>
        /// Does nothing unless the connection is open or connecting, and never closes one that is
        /// already closing or closed.
        /// </summary>
        public void Disconnect()
        {
            if (!connection.IsOpen() && !connection.IsConnecting())
            {
                return;
            }

            if (!connection.IsClosing() && !connection.IsClosed())
            {
                Debug.Log("disconnecting from server");
                connection.Close();
            }
        }

        private void OnError(string error)
        {
            Debug.LogWarning(error);
        }

        /// <summary>
        /// Runs from Update after each socket open. It builds the handshake object, queues it as
        /// "gu3session" ahead of everything else, and marks every queued message for resending.
        /// </summary>
        private void OnConnect()
        {
            Debug.Logf("connected to server, attempt #{0}", connectionAttempts);
            connectionAttempts = 0;
            announceDisconnect = false;
            pendingDisconnect = false;

            // tmz carries the local UTC offset in hours, e.g. UTC+5:30 is sent as 5.5.
            TimeZone localZone = TimeZone.CurrentTimeZone;
            DateTime currentDate = DateTime.Now;
            TimeSpan timeZoneSpan = localZone.GetUtcOffset(currentDate);

            Json json = GetJsonBuilder();
            json.BeginObject()
                .Name("sid").Value(sessionId)
                .Name("gid").Value("bp")
                .Name("build").Value("29290")
                .Name("unity").Value(Application.unityVersion)
                .Name("ver").Value("1.1.29290")
                .Name("env").EscapedValue("production")
                .Name("stream").Value("livex")
                .Name("os").EscapedValue(SystemInfo.operatingSystem)
                .Name("platform").EscapedValue(Application.platform.ToString())
                .Name("devmodel").EscapedValue(SystemInfo.deviceModel)
                .Name("devname").EscapedValue(DeviceHelper.GetDeviceName())
                .Name("devid").Value(DeviceHelper.GetDeviceId())
                .Name("devhash").Value(DeviceHelper.GetDeviceHash(string.Empty))
                .Name("adid").Value(DeviceHelper.GetDeviceAdId())
                .Name("lang").Value(Application.systemLanguage.ToString())
                .Name("tmz").Value(timeZoneSpan.TotalHours)
                .Name("devtime").Value(currentDate.ToString())
                .Name("sideloaded").Value(!DeviceHelper.InstalledFromStore)
                .Name("devsig").Value(DeviceHelper.GetPackageSignatures())
                ;

            if (Application.genuineCheckAvailable)
            {
                json.Name("tmprless").Value(Application.genuine);
            }
            else
            {
                json.Name("tmprless").Value("unknown");
            }

            if (!string.IsNullOrEmpty(publicIp))
            {
                json.Name("ip").Value(publicIp);
            }

            // connectcnt is the number of this session attempt, counting from 1.
            json.Name("connectcnt").Value((long)(timesConnected + 1));
            json.Name("android").Value(1L);

            json.EndObject();

            // The reply callback ignores errors, so the session stays not ready. It also stops
            // after ParseSession when maintenance or an upgrade was reported. Otherwise it marks
            // the session ready, raises onConnect and starts fetching the public IP if it is still
            // unknown.
            var resendInfo = GetMessageByIndex(SendInternal("gu3session", json.ToString(), 15000, delegate (string error, List<ParseNode> recv, string recvText)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    return;
                }

                ParseSession(recvText);

                if (maintenance || upgradeClient)
                {
                    return;
                }

                Debug.Log("connected to game server");
                sessionReady = true;
                sessionStartTime = TimeHelper.nowDT;
                timesConnected++;

                onConnect();

                if (string.IsNullOrEmpty(publicIp))
                {
                    StartCoroutine(FetchPublicIp());
                }
            }));

            // Priority 100 places the handshake above ordinary messages, which start at 0.
            resendInfo.priority = 100;
            // Removes any earlier handshake and clears its text so it is never sent. The new one
            // is removed too, since it shares the id, and is put back at the front on the next
            // line.
            RemoveAllMessagesById("gu3session", resendInfo);
            messageQueue.Insert(0, resendInfo);

            // Every queued message becomes unsent again, so requests written on the previous
            // socket go out again. The send loop in Update holds them back until the handshake,
            // now first in the queue, has made the session ready.
            ResendAllMessages();

            AddJsonBuilder(json);
        }

        /// <summary>
        /// Clearing sessionReady here stops Update from sending anything but a handshake. The
        /// onDisconnect event itself is raised later from Update.
        /// </summary>
        private void OnDisconnect()
        {
            sessionReady = false;

            announceDisconnect = true;
            pendingDisconnect = false;
        }        

        private void OnMaintenance(bool on)
        {
            maintenance = on;
            pendingMaintenance = false;
            onMaintenance(on);
        }

        /// <summary>
        /// Any call with true disconnects, even when the flag is already on; the event is raised
        /// only when the value changes. While the limit is on, reconnect checks are five times
        /// further apart.
        /// </summary>
        public void OnDeviceLimit(bool on)
        {
            if (on)
            {
                Disconnect();
            }

            if (deviceLimit == on)
            {
                return;
            }

            Debug.LogWarningf("device limit is now {0}, was {1}", on ? "ON" : "OFF", deviceLimit ? "ON" : "OFF");
            deviceLimit = on;
            onDeviceLimit(on);
        }

        /// <summary>
        /// Ignored while the device limit is on.
        /// </summary>
        public void OnPlayingOnAnotherDevice()
        {
            if (deviceLimit)
            {
                return;
            }

            Debug.Logf("detected playing on another device");
            onPlayingOnAnotherDevice();
        }

        private void OnUpgradeClient()
        {
            upgradeClient = true;
            onUpgradeClient();
        }

        private void OnTuningDataChanged()
        {
            onTuningDataChanged();
        }

        /// <summary>
        /// Control strings are handled here and never reach OnReply. "gu3pong" only marks activity.
        /// "maintenance" schedules a disconnect unless maintenance is already on or a disconnect is
        /// pending. Everything else is queued for Update.
        /// </summary>
        private void OnMessage(string reply)
        {
            receivedMessage = true;

            if (reply == "gu3pong")
            {
                return;
            }
            else if (reply == "maintenance")
            {
                Debug.Log("maintenance signal received");
                if (!maintenance && !pendingDisconnect)
                {
                    pendingDisconnect = true;
                    pendingMaintenance = true;
                }
                return;
            }
            else if (reply == "tuning")
            {
                Debug.Log("tuning changed signal received");
                OnTuningDataChanged();
                return;
            }

            pendingReplies.Enqueue(reply);
        }

        /// <summary>
        /// ReplyHeader.Read fills the shared header fields, and a reply without a payload position
        /// is dropped. A negative index together with an id marks a server push. Otherwise the
        /// reply is stored on the queued message with the same index, and Update's message loop
        /// later hands it to the callback.
        /// </summary>
        private void OnReply(string reply)
        {
            Debug.Log("reply received: " + reply);

            if (!ReplyHeader.Read(reply))
            {
                return;
            }

            // A positive timestamp resynchronises TimeHelper with the server clock.
            if (ReplyHeader.timestamp > 0)
            {
                TimeHelper.SetServerTime(ReplyHeader.timestamp, ReplyHeader.timestampOffset);
            }
            
            if (ReplyHeader.index < 0 && !string.IsNullOrEmpty(ReplyHeader.id))
            {
                // server push message
                PushMessage pushMessage;
                pushMessage = new PushMessage();
                pushMessage.id = ReplyHeader.id;
                pushMessage.payload = ReplyHeader.GetPayload(reply);

                pushQueue.Enqueue(pushMessage);
            }
            else
            {
                int i = 0;
                for (; i < messageQueue.Count; i++)
                {
                    if (messageQueue[i].index == ReplyHeader.index)
                    {
                        messageQueue[i].recvPayload = ReplyHeader.GetPayload(reply);
                        messageQueue[i].recvText = reply;
                        messageQueue[i].error = ReplyHeader.error;

                        if (messageQueue[i].stalled)
                        {
                            Debug.LogWarning("this was a stalled message");
                        }

                        break;
                    }
                }

                // An unmatched handshake reply is not logged, since earlier handshakes are dropped
                // from the queue whenever a new one is queued.
                if (i == messageQueue.Count && ReplyHeader.id != "gu3session")
                {
                    Debug.LogErrorf("message not found {0}:{1}", ReplyHeader.id, ReplyHeader.index);
                }
            }
        }

        /// <summary>
        /// Uses a wait time of 15000 before the message counts as stalled.
        /// </summary>
        public int Send(string id, Json payload, ReplyCallback cb = null)
        {
            return Send(id, payload, 15000, cb);
        }

        public int Send(string id, Json payload, int waitTime, ReplyCallback cb = null)
        {
            // A null payload leaves the "payload" field out of the envelope.
            return Send(id, payload == null ? null : payload.ToString(), waitTime, cb);
        }

        /// <summary>
        /// Without a callback the message is sent with noreply and leaves the queue once written. A
        /// callback is wrapped so it never sees the raw reply text.
        /// </summary>
        public int Send(string id, string payload, int waitTime, ReplyCallback cb = null)
        {
            if (cb == null)
            {
                return SendInternal(id, payload, waitTime, null);
            }
            return SendInternal(id, payload, waitTime, delegate (string error, List<ParseNode> recv, string text) { cb.Invoke(error, recv); });
        }

        public int Send(string id, string payload, int waitTime, ReplyCallbackWithText cb)
        {
            return SendInternal(id, payload, waitTime, cb);
        }

        /// <summary>
        /// Builds the envelope {"id","index","noreply"?,"payload"?} and queues it without writing
        /// anything. The payload text is inserted verbatim, so it must already be valid JSON.
        /// Returns the new index, or 0 before Awake has run.
        /// </summary>
        private int SendInternal(string id, string payload, int waitTime, ReplyCallbackWithText cb)
        {
            if (jsonBuilders == null)
            {
                // during unit test, message might not be sent but queued in odd order
                return 0;
            }

            Message message = new Message();

            message.id = id;
            message.index = messageIndex++;
            message.priority = 0;
            message.recvPayload = null;
            message.cb = cb;

            message.createdTime = lastTickTime;
            // -1 means not yet written; the send loop in Update picks up only messages with this
            // value.
            message.sentTime = -1;
            message.waitTime = waitTime;
            message.stalled = false;
            message.noReply = cb == null;

            Json json = GetJsonBuilder().BeginObject()
                .Name("id").Value(message.id)
                .Name("index").Value((long)message.index);

            if (message.noReply)
            {
                json.Name("noreply").Value(true);
            }

            if (payload != null)
            {
                json.Name("payload").Verbatim(payload);
            }

            json.EndObject();

            message.sentMsg = json.ToString();
            AddJsonBuilder(json);

            // Only messages that expect a reply carry the hash, which the send loop appends after
            // the JSON text.
            if (!message.noReply)
            {
                message.hash = GetRequestHash(message.sentMsg);
            }

            messageQueue.Add(message);

            if (message.id != "gu3log")
            {
                Debug.Log("message queued: " + message.sentMsg);
            }
            return message.index;
        }

        /// <summary>
        /// Unknown indexes are ignored. The message is reinserted before the first entry whose
        /// priority is less than or equal to the new one, e.g. queue priorities [100, 5, 0] with a
        /// new 5 become [100, 5 (moved), 5, 0].
        /// </summary>
        public void SetMessagePriority(int index, int priority)
        {
            Message msg = GetMessageByIndex(index);
            if (msg == null)
            {
                return;
            }

            messageQueue.Remove(msg);

            for (int i = 0; i < messageQueue.Count; i++)
            {
                if (messageQueue[i].priority <= priority)
                {
                    messageQueue.Insert(i, msg);
                    return;
                }
            }

            messageQueue.Add(msg);

        }

        /// <summary>
        /// Marks each queued message as unsent and not stalled, so Update writes them all again on
        /// the current socket.
        /// </summary>
        private void ResendAllMessages()
        {
            for (int i = 0, n = messageQueue.Count; i < n; i++)
            {
                messageQueue[i].sentTime = -1;
                messageQueue[i].stalled = false;
            }
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not skip entries. Removed messages other than
        /// keepRef lose their text.
        /// </summary>
        private void RemoveAllMessagesById(string id, Message keepRef)
        {
            for (int i = messageQueue.Count - 1; i >= 0; --i)
            {
                if (messageQueue[i].id == id)
                {
                    if (messageQueue[i] != keepRef)
                    {
                        messageQueue[i].sentMsg = null;
                    }
                    messageQueue.RemoveAt(i);
                }
            }
        }

        private Message GetMessageByIndex(int index)
        {
            for (int i = 0; i < messageQueue.Count; i++)
            {
                if (messageQueue[i].index == index)
                {
                    return messageQueue[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Counts messages that have been written and are still in the queue, i.e. those awaiting a
        /// reply.
        /// </summary>
        private int GetPendingMessagesCount()
        {
            int count = 0;
            for (int i = 0; i < messageQueue.Count; i++)
            {
                if (messageQueue[i].sentTime > -1)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The three classes mirror the handshake reply for JsonUtility:
        /// {"payload":{"_custom":{"sid","ver","ip","maintenance","upgrade"}}}.
        /// </summary>
        [Serializable]
        public class SessionPayload
        {
            public SessionData _custom;
        }

        [Serializable]
        public class SessionData
        {
            public string sid;
            public string ver;
            public string ip;
            public int maintenance;
            public string upgrade;
        }

        [Serializable]
        public class SessionResponse
        {
            public SessionPayload payload;
        }

        /// <summary>
        /// Each step depends on the state left by the one before: connection events, reply parsing,
        /// disconnect and maintenance handling, stall and reconnect checks, ping, push dispatch,
        /// and finally delivering replies and sending queued messages.
        /// </summary>
        private void Update()
        {
            if (connection == null)
            {
                return;
            }

            if (forceDisconnect)
            {
                forceDisconnect = false;
                Disconnect();
            }

            if (connectionOpened && !connection.IsClosing())
            {
                connectionOpened = false;
                OnConnect();
            }

            if (receivedMessage)
            {
                receivedMessage = false;
                lastIoTime = TimeHelper.now;
            }

            // Matches every waiting reply to its message before the later loop delivers the
            // results.
            if (pendingReplies.Count > 0)
            {
                Debug.BeginSample("Process replies");
                do
                {
                    OnReply(pendingReplies.Dequeue());
                }
                while (pendingReplies.Count > 0);
                Debug.EndSample();
            }

            //disconnect management
            if (announceDisconnect)
            {
                onDisconnect();
                announceDisconnect = false;
                pendingDisconnect = false;
            }

            //maintenance management
            if (pendingMaintenance && !maintenance)
            {
                OnMaintenance(true);
            }

            // The pending disconnect from a maintenance signal waits until no written message is
            // still awaiting its reply.
            if (pendingDisconnect && GetPendingMessagesCount() == 0)
            {
                Debug.LogWarningf("server: all messages sent, time to disconnect");
                Disconnect();
            }

            bool bIsOpen = connection.IsOpen();
            // Only the head of the queue is checked; a stalled head forces a reconnect, and the
            // handshake after reopening resends everything.
            if (bIsOpen && messageQueue.Count > 0 && messageQueue[0].stalled)
            {
                Debug.LogWarningf("server: stalled message {0}; reconnecting...", messageQueue[0].id);
                Disconnect();
                bIsOpen = false;
            }

            bool bIsClosing = connection.IsClosing();

            lastTickTime = TimeHelper.now;

            // On each interval, a connection that is neither open nor closing is closed if it is
            // not already closed (for example, while still connecting), and a closed one is
            // reconnected. Nothing happens when autoreconnect is off or an upgrade is required.
            if (TimeHelper.timeSinceStartup - lastReconnectTime > RECONNECT_INTERVAL* ((maintenance || deviceLimit) ? 5 : 1) ) 
            {
                lastReconnectTime = TimeHelper.timeSinceStartup;
                if (!bIsOpen && !bIsClosing && autoreconnect && !upgradeClient)
                {
                    if (!connection.IsClosed())
                    {
                        connection.Close();
                    }
                    else
                    {
                        Connect();
                    }
                }
            }

            // Idle means no send or receive for PING_INTERVAL; lastIoTime is reset even if the
            // socket is not open.
            if (lastTickTime - lastIoTime > PING_INTERVAL)
            {
                lastIoTime = lastTickTime;
                if (bIsOpen && !bIsClosing)
                {
                    connection.Send("gu3ping");
                }
            }

            if (pushQueue.Count > 0)
            {
                Debug.BeginSample("Push messsages");
                while (pushQueue.Count > 0)
                {
                    PushMessage msg = pushQueue.Dequeue();
                    onPushMessage.Invoke(msg.id, msg.payload);
                }
                Debug.EndSample();
            }

            // A written message becomes stalled once sentTime plus waitTime falls behind
            // lastTickTime, e.g. one sent at 100000 with 15000 stalls at the first tick after
            // 115000. The same pass collects answered messages and, while open and no disconnect
            // is pending, unsent ones.
            for (int i = 0; i < messageQueue.Count; i++)
            {
                Message msg = messageQueue[i];

                if (!msg.stalled && msg.sentTime > 0 && msg.sentTime + msg.waitTime < lastTickTime)
                {
                    if (!ignoreConnectionStall)
                    {
                        if (msg.id != "gu3log")
                        {
                            Debug.LogWarningf("stalled message {0}:{1}, waitTime={2}", msg.id, msg.index, msg.waitTime);
                        }
                        msg.stalled = true;
                    }
                }

                if (msg.recvPayload != null)
                {
                    listRecv.Enqueue(msg);
                }
                if (msg.sentTime == -1 && bIsOpen && !pendingDisconnect)
                {
                    listSend.Enqueue(msg);
                }
            }

            // Answered messages leave the queue before their callback runs; errors other than
            // those on "gu3log" are checked for a forced upgrade first.
            if (listRecv.Count > 0)
            {
                Debug.BeginSample("Process received");
                while (listRecv.Count > 0)
                {
                    var msg = listRecv.Dequeue();
                    messageQueue.Remove(msg);
                    if (msg.id != "gu3log")
                    {
                        if (msg.error != null)
                        {
                            Debug.LogErrorf("error for message {0} - {1}", msg.id, msg.error);
                            ParseErrorResponse(msg.error, msg.recvPayload);
                        }
                    }
                    msg.cb(msg.error, msg.recvPayload, msg.recvText);
                    msg.sentMsg = null;
                }
                Debug.EndSample();
            }

            if (!bIsClosing && bIsOpen && listSend.Count > 0)
            {
                Debug.BeginSample("Process sends");
                lastIoTime = TimeHelper.now;
                while (listSend.Count > 0)
                {
                    var msg = listSend.Dequeue();
                    // While the session is not ready, the first message that is not a handshake
                    // discards the rest of this batch; they remain queued and unsent for a later
                    // Update.
                    if (msg.id != "gu3session" && !sessionReady)
                    {
                        //wait until session established
                        listSend.Clear();
                        break;
                    }

                    if (msg.sentMsg != null)
                    {
                        if (msg.id != "gu3log")
                        {
                            Debug.Logf("sending message {0}:{1}", msg.id, msg.index);
                        }
                        string sentMsg = msg.sentMsg;

                        if (!string.IsNullOrEmpty(msg.hash))
                        {
                            sentMsg = sentMsg + msg.hash;
                        }

                        connection.Send(sentMsg);
                        msg.sentTime = lastTickTime;
                    }
                    // No-reply messages leave the queue once the send loop reaches them.
                    if (msg.noReply)
                    {
                        messageQueue.Remove(msg);
                        msg.sentMsg = null;
                    }
                }
                Debug.EndSample();
            }
        }

        /// <summary>
        /// Returns MD5 over the ASCII bytes of the message plus a version string and a fixed
        /// suffix, keeping the first 4 bytes as lowercase hex, so the result is 8 characters.
        /// </summary>
        private string GetRequestHash(string message)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(message + "1.1.29290" + "REQUEST_KEY_SALT_PLACEHOLDER"));
            StringBuilder resultGen = new StringBuilder();
            for (int i = 0, n = 4; i < n; ++i)
            {
                resultGen.Append(hash[i].ToString("x2"));
            }
            return resultGen.ToString();
        }

        /// <summary>
        /// Retries every 5 seconds after a network error and adds 3 to connectionAttempts on each
        /// failure. An empty or unparsable answer ends the fetch without reporting anything. A
        /// valid address is stored and reported once as "gu3ip".
        /// </summary>
        private IEnumerator FetchPublicIp()
        {
            while (true)
            {
                Debug.Log("server: fetching public IP from " + serverForPublicIp);
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("brameren-request", "get-ip");
                WWW www = new WWW(serverForPublicIp, null, headers);
                yield return www;
                if (www.error != null)
                {
                    Debug.Log("server: cannot fetch public IP because " + www.error);
                    connectionAttempts += 3;
                    yield return new WaitForSeconds(5);
                    continue;
                }

                connectionAttempts = 0;
                string ip = www.text;
                Debug.Logf("server: public IP is {0}", ip);

                if (string.IsNullOrEmpty(ip))
                {
                    yield break;
                }

                System.Net.IPAddress ipAddress;
                bool ipOk = System.Net.IPAddress.TryParse(ip, out ipAddress);
                if (!ipOk)
                {
                    yield break;
                }

                publicIp = ip;

                Json json = GetJsonBuilder().BeginObject();
                json.Name("ip").Value(publicIp);
                json.EndObject();
                Send("gu3ip", json, delegate (string error, List<ParseNode> recv)
                {
                    Debug.Log("server: IP reported");
                });
                AddJsonBuilder(json);

                yield break;
            }
        }

        /// <summary>
        /// Only "ERR_DOWNGRADE_NEEDED" is handled. The minimum version is taken from the value node
        /// after the "upgrade" key inside "_custom", and stays "?" when it is absent. Setting
        /// upgradeClient through OnUpgradeClient also stops Update from reconnecting.
        /// </summary>
        private void ParseErrorResponse(string error, List<ParseNode> recv)
        {
            if (error == "ERR_DOWNGRADE_NEEDED")
            {
                string minimumVersion = "?";

                for (int i = 0; i < recv.Count; i++)
                {
                    if (recv[i].token != ParseToken.Let)
                    {
                        continue;
                    }

                    if (((string)recv[i].value) != "_custom")
                    {
                        continue;
                    }

                    List<ParseNode> customData = recv[i + 1].value as List<ParseNode>;

                    for (int j = 0; j < customData.Count; j++)
                    {
                        if (customData[j].token != ParseToken.Let)
                        {
                            continue;
                        }

                        if ((string)customData[j].value == "upgrade")
                        {
                            minimumVersion = (string)customData[j + 1].value;
                        }
                    }
                }

                Disconnect();
                Debug.LogWarning("client must be upgraded to " + minimumVersion);
                minimumRequiredVersion = minimumVersion;
                OnUpgradeClient();
            }
        }

        /// <summary>
        /// Empty fields keep their previous values. A positive maintenance value disconnects and
        /// returns before the upgrade field is checked, while a zero value clears maintenance that
        /// was on before.
        /// </summary>
        private void ParseSession(string json)
        {
            SessionResponse resp = JsonUtility.FromJson<SessionResponse>(json);
            SessionData session = resp.payload._custom;

            if (!string.IsNullOrEmpty(session.sid))
            {
                sessionId = session.sid;
                Debug.Logf("sessionId: {0}", sessionId);
            }

            if (!string.IsNullOrEmpty(session.ver))
            {
                serverVersion = session.ver;
                Debug.Logf("server version: {0}", serverVersion);
            }

            if (!string.IsNullOrEmpty(session.ip))
            {
                publicIp = session.ip;
                Debug.Logf("reported IP: {0}", publicIp);
            }

            if (session.maintenance > 0)
            {
                Disconnect();
                Debug.LogWarning("entering maintenance mode");
                OnMaintenance(true);
                return;
            }
            else
            {
                if (maintenance)
                {
                    OnMaintenance(false);
                }
            }

            if (!string.IsNullOrEmpty(session.upgrade))
            {
                Disconnect();
                Debug.LogWarning("client must be upgraded to " + session.upgrade);
                minimumRequiredVersion = session.upgrade;
                OnUpgradeClient();
            }
        }

        /// <summary>
        /// One queued request. sentMsg is nulled once the message is finished or replaced, sentTime
        /// is -1 until it is written, and recvPayload becomes non-null when its reply arrives.
        /// </summary>
        private class Message
        {
            public string id;
            public int index;
            public int priority;
            public string sentMsg;
            public List<ParseNode> recvPayload;
            public string recvText;
            public string error;
            public ReplyCallbackWithText cb;
            public long createdTime;
            public long sentTime;
            public int waitTime;
            public bool stalled;
            public bool noReply;
            public string hash;
        }

        private struct PushMessage
        {
            public string id;
            public List<ParseNode> payload;
        }

        private static partial class ReplyHeader
        {
            /// <summary>
            /// Static fields shared by every reply and overwritten by each Read, so GetPayload must
            /// be called before the next reply is read. payload is the position handed to
            /// Parse.Tree to reach the reply's payload.
            /// </summary>
            public static long payload;
            public static long timestamp;
            public static long timestampOffset;
            public static string error;
            public static string id;
            public static int index;

            public static List<ParseNode> GetPayload(string reply)
            {
                return (List<ParseNode>)Parse.Tree(reply, payload)[0].value;
            }

            /// <summary>
            /// Resets every field, lets Parse.Text report nodes to OnParse, and succeeds only if a
            /// payload position above 0 was recorded.
            /// </summary>
            public static bool Read(string reply)
            {
                ReplyHeader.payload = 0;
                ReplyHeader.timestamp = 0;
                ReplyHeader.timestampOffset = 0;
                ReplyHeader.error = null;
                ReplyHeader.id = null;
                ReplyHeader.index = 0;

                Debug.BeginSample("Parse reply");
                Parse.Text(reply, OnParse);
                Debug.EndSample();

                return payload > 0;
            }
        }

        public delegate void DeviceLimitCallback(bool on);
        public delegate void MaintenanceCallback(bool on);
        public delegate void PushMessageCallback(string id, List<ParseNode> payload);
        public delegate void ReplyCallback(string error, List<ParseNode> payload);
        public delegate void ReplyCallbackWithText(string error, List<ParseNode> payload, string text);
        public delegate void StatusCallback();
    }
}
