/*
 * A Unity component that keeps named DataSections in step with a server through a ServerMessenger.
 * Execute queues commands, and Update starts them one at a time. Each request carries the caller's
 * parameters under "_custom" plus every modified section. SyncReply applies each reply, and each
 * push, by creating, updating or deleting sections and reporting them to subscribers through
 * onSectionChange. Update also queues a Sync at most once per second while data is modified and no
 * command is in flight, and PauseSyncing holds all of this back. For the "user" model, the uid and
 * token are mirrored into static fields and into the Keychain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Brameren {
    public class Dataset : MonoBehaviour {

        /// <summary>
        /// Static copies of the uid and token of the "user" model dataset, written by Init,
        /// SetIdAndToken and SyncReply, so they can be read without a Dataset reference.
        /// </summary>
        public static string userUniqueId = string.Empty;
        public static string userToken = string.Empty;

        public string uniqueId = string.Empty;
        public string token = string.Empty;

        /// <summary>
        /// When false, Sync with no uniqueId calls back with all nulls instead of queuing gu3new.
        /// </summary>
        public bool allowNew = true;

        // primary keys
        public const string UID_KEY_REMOTE = "uid";
        public const string TOKEN_KEY_REMOTE = "token";
        /// <summary>
        /// Keychain key names; Init switches them to the ".local" variants when
        /// ServerMessenger.localServer is set, keeping local and remote credentials under separate
        /// keys.
        /// </summary>
        public string uidKey = UID_KEY_REMOTE;
        public string tokenKey = TOKEN_KEY_REMOTE;
        public static string userAssistId {
            get {
                // Requires userToken to have at least three characters; otherwise Substring
                // throws, which includes the empty initial value.
                return userUniqueId + ":" + userToken.Substring(0, 3);
            }
        }
        public const string UID_KEY_LOCAL = "uid.local";
        public const string TOKEN_KEY_LOCAL = "token.local";

        public const string UID_KEY_OFFLINE = "uid.offline";
        public const string TOKEN_KEY_OFFLINE = "token.offline";


        public ServerMessenger messenger = null;

        /// <summary>
        /// Keyed by full section name; null until Init finds a messenger, and only EnumSections
        /// checks for null.
        /// </summary>
        Dictionary<string, DataSection> sections = null;

        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check when nobody has
        /// subscribed.
        /// </summary>
        event OnSectionChange onSectionChange = delegate {};


        /// <summary>
        /// Set through DataValue.Set and cleared by Save; Update only syncs while it is true.
        /// </summary>
        public bool modified;

        public string model;

        public bool dev = false;

        /// <summary>
        /// Stays false if Init finds no ServerMessenger, because Init returns before reaching the
        /// end.
        /// </summary>
        public bool ready = false;


        /// <summary>
        /// Both come from TimeHelper.now: lastChange after a reply that changed sections, lastSync
        /// after every reply.
        /// </summary>
        public long lastChange;
        public long lastSync;
        /// <summary>
        /// When true, every request built by ExecuteNext includes "readOnly": true.
        /// </summary>
        public bool readOnly = false;

        /// <summary>
        /// True from the start of SetIdAndToken until its close step succeeds; if the close fails
        /// it stays true.
        /// </summary>
        public bool closing = false;


        void Awake() {
            Init();
        }
        public void Init() {
            // The queue is created before the messenger check, so it exists even when Init returns
            // early.
            execQueue = new Queue<ExecData>(8);

            if (messenger == null) { messenger = GetComponent<ServerMessenger>(); }
            if (messenger == null) { return; }

            if (ServerMessenger.localServer) {
                uidKey = UID_KEY_LOCAL;
                tokenKey = TOKEN_KEY_LOCAL;
            }
            messenger.onConnect += OnConnect;
            messenger.onPushMessage += OnPushMessage;

            sections = new Dictionary<string, DataSection>();

            // For the "user" model, a preset uniqueId and token are written to the Keychain, and
            // an empty one is loaded from it; either way the static fields then mirror the result.
            if (model == "user") {
                if (string.IsNullOrEmpty(uniqueId)) {
                    uniqueId = Keychain.Get(uidKey, string.Empty);
                    token = Keychain.Get(tokenKey, string.Empty);
                } else { 
                    Keychain.Set(uidKey, uniqueId);
                    Keychain.Set(tokenKey, token);
                }
                userUniqueId = uniqueId;
                userToken = token;

            }
            Debug.Log(string.Format("dataset ready with uniqueId={0}, model={1}, local={2}", uniqueId, model, ServerMessenger.localServer));

            ready = true;

        }


        void OnDestroy() {
            messenger.onPushMessage -= OnPushMessage;
            messenger.onConnect -= OnConnect;
        }

        void Start() {}

        /// <summary>
        /// Every connect triggers a sync unless syncing is paused.
        /// </summary>
        void OnConnect() {
            if (pauseCounter > 0) {
                return;
            }
            Sync();
        }

        /// <summary>
        /// Replays the current state to the new callback: each existing section as Added then
        /// Modified, then one Finish with null, the same shape of events that a sync reply
        /// produces.
        /// </summary>
        public void Subscribe(OnSectionChange cbSectionChanged) {
            onSectionChange += cbSectionChanged;
            EnumSections(null, (ds) => {
                cbSectionChanged(SectionChange.Added, ds);
                cbSectionChanged(SectionChange.Modified, ds);
            });
            cbSectionChanged(SectionChange.Finish, null);
        }

        public void Unsubscribe(OnSectionChange cbSectionChange) {
            onSectionChange -= cbSectionChange;
        }


        const char GROUPDELIM = '_';

        /// <summary>
        /// Splits the name at the first underscore, so "item_sword" gets type "item" and id
        /// "sword". A name without one keeps the whole name as id and a null type. Returns null for
        /// a name already present.
        /// </summary>
        public DataSection CreateSection(string name) {
            if (sections.ContainsKey(name)) {
                Debug.LogError("section already exists: " + name);
                return null;
            }

            var ds = new DataSection(this);
            ds.name = name; ds.id = name; ds.type = null;

            int delim = name.IndexOf(GROUPDELIM);
            if (delim > -1) {
                ds.id = name.Substring(delim + 1);
                ds.type = name.Substring(0, delim);
            }
            sections[name] = ds;

            try { onSectionChange(SectionChange.Added, ds); }
            catch (Exception ex) { Debug.LogException(ex); }

            return ds;
        }

        /// <summary>
        /// Looks up the exact full name first, then the first section whose id matches, then the
        /// first whose type matches. With several candidates, Dictionary enumeration order decides,
        /// so GetSection("item") can return any "item_*" section.
        /// </summary>
        public DataSection GetSection(string name) {
            DataSection ds;
            if (sections.TryGetValue(name, out ds)) { return ds; }
            foreach (var kv in sections) {
                if (kv.Value.id == name) {
                    return kv.Value;
                }
            }
            foreach (var kv in sections) {
                if (kv.Value.type == name) {
                    return kv.Value;
                }
            }
            return null;

        }

        /// <summary>
        /// A null type enumerates every section.
        /// </summary>
        public void EnumSections(string type, EnumSectionsCallback cb) {
            if (sections == null) { return; }
            foreach (var kv in sections) {
                if (type == null || kv.Value.type == type) {
                    cb(kv.Value);
                }
            }
        }

        // PERSISTENCE -------------------------

        void Save(Json json) {
            // Always writes uid and model, writes the token only when set, and adds one nested
            // object per modified section under its full name. Clearing modified afterwards stops
            // Update from resyncing until another DataValue.Set.
            json.Name(UID_KEY_REMOTE).Value(uniqueId);
            json.Name("model").Value(model);
            if (!string.IsNullOrEmpty(token)) {
                json.Name(TOKEN_KEY_REMOTE).Value(token);
            }
            foreach (var kv in sections) {
                if (!kv.Value.modified) {
                    continue;
                }
                json.Name(kv.Key).BeginObject();
                kv.Value.Save(json);
                json.EndObject();
            }
            modified = false;
        }

        void Update() {
            // While paused, neither queued commands nor periodic syncs start.
            if (pauseCounter > 0) {
                return;
            }
            // Only one command is in flight at a time; the send callback resets currentExec, so
            // the next one starts on a later frame.
            if (!currentExec.valid && execQueue.Count > 0) {
                currentExec = execQueue.Dequeue();
                ExecuteNext();
            }

            // Example: if the last check ran at 5000, nothing happens until timeSinceStartup
            // reaches 6000; lastSyncTime moves on every check, even when nothing is sent.
            if (lastSyncTime + 1000L > TimeHelper.timeSinceStartup) {
                // only sync once per second
                return;
            }
            lastSyncTime = TimeHelper.timeSinceStartup;
            // Sync only enqueues, so the request itself is built on a later Update.
            if (!modified || currentExec.valid) {
                return;
            }
            Debug.Log("syncing pending changes");
            Sync();
        }

        /// <summary>
        /// Only "gu3sync" pushes are handled. In the flat payload each Let node is followed by its
        /// value at i + 1, and a "uid" that differs from uniqueId drops the push. Otherwise it is
        /// applied like a reply, but without res or changes lists.
        /// </summary>
        void OnPushMessage(string id, List<ParseNode> payload) {
            if (id != "gu3sync") {
                return;
            }
            // only recv push message when current uid matches
            for (int i = 0; i < payload.Count; ++i) {
                if (payload[i].token != ParseToken.Let) {
                    continue;
                }
                if ((string)(payload[i].value) == UID_KEY_REMOTE) {
                    string uid = payload[i + 1].value as string;
                    if (uid != uniqueId) {
                        return;
                    }
                }
            }
            SyncReply(payload, null, null);
        }

        /// <summary>
        /// A nesting counter: each PauseSyncing needs a matching ResumeSyncing before Update and
        /// OnConnect act again.
        /// </summary>
        int pauseCounter = 0;
        public void PauseSyncing() {
            pauseCounter ++;
        }

        public void ResumeSyncing() {
            pauseCounter --;
            if (pauseCounter < 0) {
                Debug.LogError("Dataset: negative sync counter");
            }
        }


        long lastSyncTime = 0;

        // HELPERS -----------------------

        public class DataChange {
            public string sect;
            public string key;
            public DataSection ds;
            public DataType type;
            public object oldv;
            public object newv;
        }

        /// <summary>
        /// Linear search that returns the first change with the same section and key, or null.
        /// </summary>
        public DataChange FindChange(string sect, string key, List<DataChange> list) {
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].sect == sect && list[i].key == key) {
                    return list[i];
                }
            }
            return null;
        }


        /* CLOUD CODE COMMANDS */

        public void Sync(ResultCallback cb = null) {
            // With no uniqueId, gu3new is queued when allowNew is set; SyncReply then adopts the
            // uid and token from the reply for the "user" model.
            if (cb == null) {
                cb = delegate {};
            }
            if (string.IsNullOrEmpty(uniqueId)) {
                if (allowNew) {
                    Execute("gu3new", delegate {}, cb);    
                } else {
                    cb(null, null, null);
                }
            } else {
                Execute("gu3sync", delegate {}, cb);
            }
        }
        /// <summary>
        /// currentExec is the command in flight; default(ExecData), with valid false, means idle.
        /// </summary>
        Queue<ExecData> execQueue;
        ExecData currentExec;


        public delegate void FillParamsCallback(Json json);
        public delegate void ResultCallback(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes);


        /// <summary>
        /// messageIndex holds whatever messenger.Send returned for this command.
        /// </summary>
        public struct ExecData {
            public string cmd;
            public FillParamsCallback fillcb;
            public ResultCallback cb;
            public int messageIndex;
            public bool valid;
        }

        /// <summary>
        /// Only enqueues; Update starts the command once nothing else is in flight and syncing is
        /// not paused.
        /// </summary>
        public void Execute(string cmd, FillParamsCallback fillcb, ResultCallback cb) {
            ExecData d = new ExecData();
            d.cmd = cmd;
            d.fillcb = fillcb;
            d.cb = cb;
            d.valid = true;
            execQueue.Enqueue(d);
        }

        public delegate void SetIdAndTokenCallback(string err);

        // SETFINAL uid, token
        // == clear current uid/tokens ==
        // close current uid, set new id, notify watchers, open new id/token
        public void SetIdAndToken(string uid, string token, SetIdAndTokenCallback cb) {


            // Runs after the old uid is closed. On error it only passes the error to cb. Otherwise
            // it deletes every section with a Deleted event, discards all queued commands, stores
            // the new uid and token, and queues gu3sync for a non-empty uid.
            SetIdAndTokenCallback fn = delegate(string error) {
               
                if (error != null) {
                    cb(error);
                    return;
                }
                // delete the current data
                if (sections != null) {
                    // Removal goes over a copy of the values, because the dictionary cannot change
                    // while it is being enumerated.
                    List<DataSection> lds = new List<DataSection>(sections.Values);
                    foreach (var ds in lds) {
                        sections.Remove(ds.name);
                        try { onSectionChange(SectionChange.Deleted, ds); }
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
                }
                execQueue = new Queue<ExecData>(8);
                sections = new Dictionary<string, DataSection>();

                if (model == "user") {
                    userUniqueId = uid;
                    userToken = token;
                    Keychain.Set(uidKey, uid);
                    Keychain.Set(tokenKey, token);
                }

                // set the uids and save them

                this.uniqueId = uid;
                this.token = token;

                closing = false;
                if (string.IsNullOrEmpty(uid)) {
                    cb(null);
                } else {
                    // then download it
                    Execute("gu3sync", delegate {}, delegate(string err, Dictionary<string, ParseNode> res, List<DataChange> ch) {
                        cb(err);
                    });
                }

            };

            // With no current uid there is nothing to close, so fn runs at once; otherwise it
            // waits for the gu3close reply.
            closing = true;
            if (string.IsNullOrEmpty(uniqueId)) {
                fn(null);
            } else {
                Execute("gu3close", delegate {}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes) {
                    fn(error);
                });
            }
        }
        public delegate void OnSectionChange(SectionChange change, DataSection ds);

        public delegate void EnumSectionsCallback(DataSection section);

        /// <summary>
        /// Applies a reply as a flat list of Let name nodes, each followed by its value node. It
        /// picks up credentials, flags and "_custom" results. Each object-valued entry is treated
        /// as a section whose keys are written without marking them modified. It then fires one
        /// Finish if any section was changed or deleted.
        /// </summary>
        void SyncReply(List<ParseNode> recv, Dictionary<string, ParseNode> res, List<DataChange> changes) {

            long t = 0;
            double s = 0;
            Debug.Tick(ref t);

            if (!string.IsNullOrEmpty(uniqueId)) {
                Debug.Log("syncing " + uniqueId);
            }

            int modcount = 0;
            bool fullsync = false;

            List<string> newlist = new List<string>();

            string new_uid = null;
            string new_token = null;

            // on a full sync, the client removes any section unknown to the server
            for (int i = 0; i < recv.Count; ++i) {
                
                // Non-Let nodes are skipped; for each Let the value is read from the following
                // node.
                if (recv[i].token != ParseToken.Let) {
                    continue;
                }
                if ((string)(recv[i].value) == UID_KEY_REMOTE) {                    
                    if (model == "user") {
                        new_uid = recv[i + 1].value as string;
                    }
                } else if ((string)(recv[i].value) == TOKEN_KEY_REMOTE) {
                    if (model == "user") {
                        new_token = recv[i + 1].value as string;
                    }
                } else if ((string)(recv[i].value) == "fullSync") {
                    fullsync = true;
                } else if ((string)(recv[i].value) == "dev" && recv[i + 1].token == ParseToken.Int) {
                    dev = (long)(recv[i + 1].value) > 0;
                    if (dev) {
                        Debug.Log("this is a developers profile");
                    }
                } else if ((string)(recv[i].value) == "devhash") {
                    if (model == "user") {
                        string devhash = recv[i + 1].value as string;                        
                        // The server's devhash is compared with the first seven characters of the
                        // local device hash, and a mismatch is passed to
                        // messenger.OnPlayingOnAnotherDevice.
                        if (devhash != DeviceHelper.GetDeviceHash(string.Empty).Substring(0, 7)) {
                            // conflict
                            messenger.OnPlayingOnAnotherDevice();
                        }
                    }
                } else if ((string)(recv[i].value) == "_custom") {
                    // Push messages pass a null res, so "_custom" results are dropped for them.
                    if (res != null) {
                        var resnodes = recv[i + 1].value as List<ParseNode>;
                        for (int j = 0; j < resnodes.Count; ++j) {
                            if (resnodes[j].token != ParseToken.Let) {
                                continue;
                            }
                            res[resnodes[j].value as string] = resnodes[j + 1];
                        }
                    }
                } else if (recv[i + 1].token == ParseToken.Str
                 || recv[i + 1].token == ParseToken.Int
                 || recv[i + 1].token == ParseToken.Float
                 || recv[i + 1].token == ParseToken.Bracket) {
                } else if (recv[i + 1].token == ParseToken.Brace) {
                    

                    // new section
                    string sid = recv[i].value as string;

                    // Object-valued entries are sections, while top-level scalars and lists fall
                    // into the empty branch above. The reply name goes into newlist, which a full
                    // sync uses to keep sections.
                    var section = GetSection(sid);
                    newlist.Add(sid);
                    bool remove = false;

                    if (section == null) {
                        section = CreateSection(sid);
                    }

                    // fill in keys
                    var vs = recv[i + 1].value as List<ParseNode>;
                    for (int j = 0; j < vs.Count; ++j) {
                        if (vs[j].token != ParseToken.Let) {
                            continue;
                        }
                        string key = vs[j].value as string;
                        // "$delete" stops reading further keys and removes the section; keys
                        // before it have already been applied and recorded.
                        if (key == "$delete") {
                            remove = true;
                            break;
                        }
                        // record data modifications
                        var dc = new DataChange();
                        dc.sect = sid; dc.key = key; dc.ds = section;
                        var dv = section.Get(key);
                        dc.oldv = dv == null ? null : dv.value;
                        if (dv == null) {
                            dv = section.GetOrCreate(key);
                        }
                        switch (vs[j + 1].token) {
                        case ParseToken.Str:
                            // modify is false so that server values are not sent back as pending
                            // changes.
                            dv.Set(DataType.Str, vs[j + 1].value, false);
                            break;
                        case ParseToken.Int:
                            dv.Set(DataType.Int, vs[j + 1].value, false);
                            break;
                        case ParseToken.Float:
                            dv.Set(DataType.Float, vs[j + 1].value, false);
                            break;
                        case ParseToken.Bracket:
                            dv.Set(DataType.List, vs[j + 1].value, false);
                            break;
                        case ParseToken.Brace:
                            dv.Set(DataType.Dictionary, vs[j + 1].value, false);
                            break;
                        default:
                            // An unknown token leaves the stored value unchanged, but the change
                            // is still recorded with the raw value.
                            Debug.LogWarning("invalid token " + vs[j + 1].token + "; key=" + key);
                            break;
                        }
                        
                        dc.newv = (object)vs[j + 1].value;
                        if (changes != null) { changes.Add(dc); }

                    }

                    // Both deletion and update count towards modcount, which decides whether
                    // Finish fires.
                    if (remove) {
                        // this section has become invalid!
                        sections.Remove(sid);
                        try { onSectionChange(SectionChange.Deleted, section); }
                        catch (Exception ex) { Debug.LogException(ex); }
                        ++modcount;
                    } else {                        
                        try {
                            onSectionChange(SectionChange.Modified, section);
                        } catch (Exception ex) {
                            Debug.LogException(ex);
                        }
                        ++modcount;
                    }

                }
            }

            // Credentials change only when both arrived, which only happens for the "user" model,
            // since other models never set new_uid or new_token.
            if (new_uid != null && new_token != null) {
    
                // global login update
                if (new_uid != uniqueId || new_token != token) {
                    Debug.Log(string.Format("updating uid={0}", new_uid));
                    uniqueId = new_uid;
                    token = new_token;
                    
                    // update static userdata fields                  
                    if (model == "user") {
                        userUniqueId = new_uid;
                        userToken = new_token;
                        Keychain.Set(uidKey, new_uid);                        
                        Keychain.Set(tokenKey, new_token);
                    }
                }

            }

            // Sections named nowhere in this reply are collected first and removed afterwards,
            // since the dictionary cannot change while it is being enumerated.
            if (fullsync) {
                List<DataSection> deletelist = null;
                foreach (var sect in sections) {
                    if (newlist.Contains(sect.Key)) {
                        continue;
                    }

                    // the server no longer contains this section!
                    if (deletelist == null) {
                        deletelist = new List<DataSection>();
                    }
                    deletelist.Add(sect.Value);

                }

                if (deletelist != null) {
                    foreach (var delete in deletelist) {
                        sections.Remove(delete.name);
                        try { onSectionChange(SectionChange.Deleted, delete); }
                        catch (Exception ex) { Debug.LogException(ex); }
                        ++modcount;
                    }
                }
            }

            // Finish fires once, after all Added, Modified and Deleted events of this reply.
            if (modcount > 0) {
                try { onSectionChange(SectionChange.Finish, null); }

                catch (Exception ex) { Debug.LogException(ex); }
                lastChange = TimeHelper.now;
            }
            // OnSyncReady fires on every reply, whether or not anything changed.
            if (OnSyncReady != null) {
                OnSyncReady();
            }
            lastSync = TimeHelper.now;
            Debug.Tock(t, ref s);
            Debug.Logf("SyncReply: took {0}ms", s * 1000);
        }

        public Action OnSyncReady;

        void ExecuteNext() {

            // Builds one JSON object with the caller's parameters under "_custom", an optional
            // readOnly flag, and then Save's uid, model, token and modified sections. It sends
            // this as currentExec.cmd with a timeout argument of 15 * 1000.
            var changes = new List<DataChange>();
            var res = new Dictionary<string, ParseNode>();

            // base post payload
            var js = messenger.GetJsonBuilder().BeginObject();

            // custom request data
            js.Name("_custom").BeginObject();
            currentExec.fillcb(js);
            js.EndObject();

            if (readOnly) {
                js.Name("readOnly").Value(true);
            }

            // save modified data
            Save(js);
            js.EndObject();

            currentExec.messageIndex = messenger.Send(currentExec.cmd, js.ToString(), 15 * 1000, (error, recv) => {

                if (model == "user") {
                    if (error != null && error == "ERR_DEVICELIMIT") {
                        // Device limit is reported as true only for ERR_DEVICELIMIT, and as false
                        // for every other result, success included.
                        messenger.OnDeviceLimit(true);
                    } else {
                        messenger.OnDeviceLimit(false);
                    }
                }

                // SyncReply fills res and changes before the caller's callback sees them;
                // resetting currentExec afterwards lets Update start the next queued command.
                SyncReply(recv, res, changes);
                currentExec.cb(error, res, changes);
                currentExec = new ExecData();
            });

            // js.ToString() was already passed to Send, so the builder is given back to the
            // messenger here.
            messenger.AddJsonBuilder(js);

        }
    }
}
