/*
 * Runs a two-party exchange over a shared Dataset of model "wtchannel": a session handshake, then
 * transmissions of numbered data chunks. CreateChannel builds or reuses the Dataset for the pair,
 * and OpenChannel subscribes to its changes and replays what is already there. The session calls
 * (NewSession, AcceptSession) and the transmission calls (BeginTransmission, Send,
 * EndTransmission) each post a "brameren wtchannel" command. Changes arrive in OnDsetChange, where
 * session sections are delivered at once and chunk sections are buffered until a batch finishes,
 * then delivered in index order. State queries read the "config" and "s_<id>" sections, and binary
 * mode passes data through base64 and the two MemoryStreams.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Brameren
{
    public class WTChannel : MonoBehaviour
    {
        public delegate void OnReady();
        /// <summary>
        /// Every callback starts as an empty delegate, so it can be invoked without a null check.
        /// </summary>
        public OnReady onReady = delegate() {};

        public delegate void OnSessionData(bool ours, string data);
        public OnSessionData onSessionData = delegate(bool ours, string data) {};

        public delegate void OnTransmissionData(bool ours, string data);
        public OnTransmissionData onTransmissionData = delegate(bool ours, string data) {};
        public delegate void OnTransmissionEnded(bool ours);
        public OnTransmissionEnded onTransmissionEnded = delegate(bool ours) {};
        public delegate void OnTransmissionStarted(bool ours);
        public OnTransmissionStarted onTransmissionStarted = delegate(bool ours) {};

        // this is the wire version
        public const int version = 1;
        /// <summary>
        /// Set when the open command's reply arrives, at the same moment onReady fires.
        /// </summary>
        public bool ready = false;
        /// <summary>
        /// Created only in binary mode. Bytes written to outgoingStream replace the data string on
        /// the next Send, and incomingStream holds the decoded bytes of each delivery while its
        /// callback runs.
        /// </summary>
        public MemoryStream outgoingStream;
        public MemoryStream incomingStream;

        private Dataset dset;
        /// <summary>
        /// Local flag between BeginTransmission and EndTransmission; it is not read from the
        /// dataset.
        /// </summary>
        private bool sending;
        /// <summary>
        /// newSession and acceptSession let one Send through outside a transmission and are cleared
        /// when that command replies.
        /// </summary>
        private bool newSession;
        private bool acceptSession;
        /// <summary>
        /// Counts Sends since BeginTransmission; 0 marks the next chunk as the start of a new
        /// message.
        /// </summary>
        private int chunkIndex;
        private SortedDictionary<int, string> OrderedData = new SortedDictionary<int, string>();
        /// <summary>
        /// Chunk parts gathered from Modified changes, keyed by part index, until a Finish flushes
        /// them.
        /// </summary>
        private SortedDictionary<int, string> messageData = new SortedDictionary<int, string>();

        private static string myUid
        {
            get
            {
                return Dataset.userUniqueId;
            }
        }

        public static WTChannel CreateChannel(ServerMessenger messenger, string targetUid, bool binary = false)
        {
            // Without a local user id there is no pair name to build, so no channel is made.
            if (string.IsNullOrEmpty(myUid)) return null;

            // Both peers build the same name by putting the lower id first: with myUid "b" and
            // target "a" the name is "wt1-a-b".
            string uid = string.Format("wt{0}-{1}-{2}", version, 
                myUid.CompareTo(targetUid) < 0 ? myUid : targetUid, 
                myUid.CompareTo(targetUid) < 0 ? targetUid : myUid);

            // An existing object of that name is reused along with its Dataset, so repeated calls
            // share one dataset; a new object survives scene loads.
            GameObject go = GameObject.Find(uid);
            Dataset dset;
            if (go == null)
            {
                go = new GameObject(uid);
                Object.DontDestroyOnLoad(go);
                dset = go.AddComponent<Dataset>();
                dset.model = "wtchannel";
                dset.uniqueId = uid;
                dset.messenger = messenger;
                dset.Init();
            }
            else
            {
                dset = go.GetComponent<Dataset>();
            }

            // A fresh WTChannel component is added on every call, even when the object is reused.
            WTChannel wt = go.AddComponent<WTChannel>();
            wt.dset = dset;

            // initialize data streams
            if (binary)
            {
                wt.outgoingStream = new MemoryStream();
                wt.incomingStream = new MemoryStream();
            }

            return wt;
        }

        public void OpenChannel()
        {
            // Subscribes before posting the command so changes that arrive afterwards aren't
            // missed; ReplayData then runs right after the command is issued, without waiting for
            // its reply.
            dset.Subscribe(OnDsetChange);
            dset.Execute("brameren wtchannel open", json =>
            {
            },
            (error, recv, changes) =>
            {
                ready = true;
                Debug.Logf("WTChannel: ready! intr:{0}, send:{1}, recv:{2}, from:{3}, to:{4}, last from us: {7}, handshaking:{5}, should accept:{6}",
                    IsInTransmission(), IsSending(), IsReceiving(), GetFrom(), GetTo(), IsHandshaking(), ShouldAcceptSession(), IsLastTransmissionFromUs());
                onReady();

            });
            ReplayData();
        }

        public void CloseChannel()
        {
            dset.Unsubscribe(OnDsetChange);
            // Destroys only this component; the GameObject and its Dataset stay for the next
            // CreateChannel.
            GameObject.Destroy(this);
        }

        public void ResetChannel()
        {
            if (dset == null) 
            {
                Debug.Logf("WTChannel: channel not opened");
                return;
            }
            dset.Execute("brameren wtchannel reset", json =>
            {
            },
            (error, recv, changes) =>
            {
                Debug.Log("WTChannel: channel reset");

            });

        }

        public void NewSession(string data)
        {
            // The flag lets Send through outside a transmission and makes it write newSession.
            newSession = true;
            this.Send(data);
        }

        public void AcceptSession(string data)
        {
            // Accepting needs an open session that is still in handshake and was started by the
            // other peer.
            if (GetLong("session") == 0)
            {
                Debug.LogError("WTChannel: no open session to accept");
                return;
            }
            if (!IsHandshaking())
            {
                Debug.LogError("WTChannel: session already negotiated");
                return;
            }
            if (GetFrom() == myUid)
            {
                Debug.LogError("WTChannel: cannot accept own sessions");
                return;
            }

            acceptSession = true;
            this.Send(data);
        }

        /// <summary>
        /// Only local state changes here; the first Send that follows carries newMessage.
        /// </summary>
        public void BeginTransmission()
        {
            if (IsHandshaking())
            {
                Debug.LogError("WTChannel: cannot begin transmission before the handshaking is over");
                return;
            }
            if (IsReceiving())
            {
                Debug.LogError("WTChannel: cannot begin transmission when in receiving state");
                return;
            }
            sending = true;
            chunkIndex = 0;
        }

        public void EndTransmission()
        {
            if (!IsSending())
            {
                Debug.LogError("WTChannel: cannot end transmission when not in sending state");
                return;
            }
            // sending is cleared before the end command is posted, so any Send after this call is
            // refused.
            sending = false;
            dset.Execute("brameren wtchannel end", json =>
            {
            },
            (error, recv, changes) =>
            {
            });
        }

        /// <summary>
        /// Posts one "send" command. Only one marker is written, in this order of precedence:
        /// newSession, acceptSession, then newMessage on the first chunk.
        /// </summary>
        public void Send(string data, System.Action<string> cb = null)
        {
            if (!IsSending() && !newSession && !acceptSession)
            {
                Debug.LogError("WTChannel: cannot send data when not in sending state");
                if (cb != null) cb("WTChannel: cannot send data when not in sending state");
                return;
            }
            // In binary mode the bytes in outgoingStream replace the argument. GetBuffer may be
            // longer than what was written, so only Position bytes are encoded, and the stream is
            // then emptied for the next chunk.
            if (outgoingStream != null && outgoingStream.Position > 0)
            {
                byte[] b = outgoingStream.GetBuffer();
                data = System.Convert.ToBase64String(b, 0, (int)outgoingStream.Position);
                outgoingStream.Seek(0, SeekOrigin.Begin);
                outgoingStream.SetLength(0);
            }
            if (string.IsNullOrEmpty(data))
            {
                Debug.LogWarning("WTChannel: no data to send; bailing out");
                if (cb != null) cb("WTChannel: no data to send; bailing out");
                return;
            }

            // The flags are copied so the request built for this call uses their current values,
            // even if the fields change before the builder runs.
            bool thisNewSession = newSession;
            bool thisAcceptSession = acceptSession;
            bool newMessage = (sending && chunkIndex == 0);
            // Counted on every Send that passes the checks, including session Sends outside a
            // transmission.
            chunkIndex++;
            dset.Execute("brameren wtchannel send", json =>
            {
                if (thisNewSession)
                {
                    json.Name("newSession").Value(true);
                }
                else if (thisAcceptSession)
                {
                    json.Name("acceptSession").Value(GetLong("session"));
                }
                else if (newMessage)
                {
                    json.Name("newMessage").Value(true);
                }
                json.Name("data").EscapedValue(data);
            },
            (error, recv, changes) =>
            {
                // Both flags are cleared on reply whether or not it carries an error.
                newSession = false;
                acceptSession = false;
                if (cb != null) cb(error);
            });

        }

        /// <summary>
        /// True when the current session exists, was opened by the other peer as uid1 and has no
        /// uid2 yet.
        /// </summary>
        public bool ShouldAcceptSession()
        {
            long sid = GetLong("session");
            if (sid == 0) return false;
            DataSection ds = dset.GetSection(string.Format("s_{0}", sid));
            if (ds == null) return false;
            string uid1, uid2;
            if (!ds.Get("uid1", out uid1) || !ds.Get("uid2", out uid2)) return false;
            return uid1 != myUid && string.IsNullOrEmpty(uid2);
        }

        /// <summary>
        /// The handshake lasts until the session section has both uid1 and uid2; having no session
        /// id or no section counts as still handshaking.
        /// </summary>
        public bool IsHandshaking()
        {
            long sid = GetLong("session");
            if (sid == 0) return true;
            DataSection ds = dset.GetSection(string.Format("s_{0}", sid));
            if (ds == null) return true;
            string uid1, uid2;
            if (!ds.Get("uid1", out uid1) || !ds.Get("uid2", out uid2)) return true;
            return string.IsNullOrEmpty(uid1) || string.IsNullOrEmpty(uid2);
        }

        /// <summary>
        /// A nonzero config.open means a transmission is in progress.
        /// </summary>
        public bool IsInTransmission()
        {
            return GetLong("open") != 0;
        }

        public bool IsLastTransmissionFromUs()
        {
            return GetFrom() == myUid;
        }

        public string GetFrom()
        {
            return GetStr("from");
        }

        public string GetTo()
        {
            return GetStr("to");
        }

        /// <summary>
        /// Rebuilds the list from all "p" sections on each call, ordered by numeric section id and
        /// leaving out the trbegin and trend markers; returns null when there are no data parts.
        /// </summary>
        public string[] GetData()
        {
            if (OrderedData == null)
            {
                OrderedData = new SortedDictionary<int, string>();
            }
            else
            {
                OrderedData.Clear();
            }
            dset.EnumSections("p", ds => {
                string p;
                int idx = int.Parse(ds.id);
                ds.Get("data", out p);
                if (p != "trbegin" && p != "trend") OrderedData[idx] = p;
            });
            if (OrderedData.Count == 0) return null;
            string[] ary = new string[OrderedData.Count];
            OrderedData.Values.CopyTo(ary, 0);
            return ary;
        }

        /// <summary>
        /// Feeds the cached sections through OnDsetChange as if they had just arrived, then sends a
        /// Finish so that buffered chunks are delivered.
        /// </summary>
        public void ReplayData()
        {
            dset.EnumSections(null, ds =>
            {
                OnDsetChange(SectionChange.Added, ds);
                OnDsetChange(SectionChange.Modified, ds);
            });
            OnDsetChange(SectionChange.Finish, null);
        }

        public bool IsSending()
        {
            return sending;
        }

        /// <summary>
        /// True while a transmission is open and addressed to us.
        /// </summary>
        public bool IsReceiving()
        {
            string to = GetStr("to");
            return IsInTransmission() && to == myUid;
        }

        /// <summary>
        /// In binary mode the data must be base64. Its bytes replace incomingStream's contents and
        /// the stream is rewound so handlers read from the start, then rewound again afterwards for
        /// later readers.
        /// </summary>
        private void OnData(bool session, bool mine, string data)
        {
            if (incomingStream != null)
            {
                byte[] bytesdata = System.Convert.FromBase64String(data);
                incomingStream.Seek(0, SeekOrigin.Begin);
                incomingStream.SetLength(0);
                incomingStream.Write(bytesdata, 0, bytesdata.Length);
                incomingStream.Seek(0, SeekOrigin.Begin);
            }

            if (session)
            {
                Debug.Logf("WTChannel: session data {0}: {1}", mine ? "sent" : "received", data);
                onSessionData(mine, data);
            }
            else
            {
                Debug.Logf("WTChannel: transmission data {0}: {1}", mine ? "sent" : "received", data);
                onTransmissionData(mine, data);
            }


            if (incomingStream != null)
            {
                incomingStream.Seek(0, SeekOrigin.Begin);
            }
        }

        private void OnDsetChange(SectionChange change, DataSection ds)
        {
            // Only Modified and Finish are handled; Added is ignored.
            if (change == SectionChange.Modified)
            {
                if (ds.type == "p")
                {
                    // add all parts to the message data buffer
                    int idx = int.Parse(ds.id);
                    string p;
                    if (ds.Get("data", out p)) messageData[idx] = p;
                }
                else if (ds.type == "s")
                {
                    // check all sessions for both uids
                    string data;
                    string uid;
                    // Each participant's data is delivered immediately, marked as ours by
                    // comparing that participant's uid with ours.
                    if (ds.Get("uid1", out uid) && !string.IsNullOrEmpty(uid))
                    {
                        ds.Get("data1", out data);
                        OnData(true, uid == myUid, data);
                    }
                    if (ds.Get("uid2", out uid) && !string.IsNullOrEmpty(uid))
                    {
                        ds.Get("data2", out data);
                        OnData(true, uid == myUid, data);
                    }
                }
            }
            else if (change == SectionChange.Finish)
            {
                // Every part in the batch is attributed to the current config.from sender.
                bool mine = GetStr("from") == myUid;
                // SortedDictionary yields the parts in index order, so chunks and markers are
                // replayed in the order they were numbered.
                foreach (KeyValuePair<int, string> p in messageData)   
                {
                    if (p.Value == "trbegin")
                    {
                        Debug.Logf("WTChannel: transmission started by {0}", mine ? "us" : "them");
                        this.onTransmissionStarted(mine);
                    }
                    else if (p.Value == "trend")
                    {
                        Debug.Logf("WTChannel: transmission ended by {0}", mine ? "us" : "them");
                        this.onTransmissionEnded(mine);
                    }
                    else
                    {
                        OnData(false, mine, p.Value);
                    }
                }
                // Cleared so the next Finish delivers only new parts.
                messageData.Clear();
            }
        }

        /// <summary>
        /// Reads from the "config" section; gives null when the section or key is missing, and
        /// GetLong gives 0.
        /// </summary>
        private string GetStr(string key)
        {
            string s = null;
            var ds = dset.GetSection("config");
            if (ds != null) ds.Get(key, out s);
            return s;
        }

        private long GetLong(string key)
        {
            long l = 0;
            var ds = dset.GetSection("config");
            if (ds != null) ds.Get(key, out l);
            return l;
        }

    }
}
