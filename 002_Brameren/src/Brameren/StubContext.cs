/*
 * Serves requests locally in place of a server, keeping per-user data in PlayerPrefs and answering
 * with JSON. A subclass supplies InitData and Execute(msgId). SetUid must come first: it loads the
 * saved index of sections and keys, or seeds fresh data. Each Execute(msgId, payload) call clears
 * the request and response maps and pushes a full snapshot on the first call. It then stores
 * payload section values through Set, collects plain and "_custom" arguments for the Req helpers,
 * runs the subclass handler and serializes whatever Send queued. Values live under
 * "uid.section.key", and the index lives under "uid:sectnames" and "uid:section:keynames" as
 * colon-wrapped entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brameren
{
    public abstract class StubContext
    {
        /// <summary>
        /// Prefix of every PlayerPrefs key, so data of different users never shares a key.
        /// </summary>
        protected string uid;
        /// <summary>
        /// Section list such as ":shop::bag:"; each name is wrapped in colons so a lookup of
        /// ":bag:" can't hit a longer name like ":bags:".
        /// </summary>
        string sectionsCache;
        /// <summary>
        /// False until the first Execute, which uses it to queue the full snapshot once per
        /// instance.
        /// </summary>
        bool connected = false;
        /// <summary>
        /// Arguments of the current message, read by the Req helpers; rebuilt on every Execute.
        /// </summary>
        Dictionary<string, object> request = new Dictionary<string, object>();
        /// <summary>
        /// Reply being built: top-level values or per-section maps, turned into JSON by
        /// FormatResponse.
        /// </summary>
        Dictionary<string, object> response = new Dictionary<string, object>();
        /// <summary>
        /// Maps each indexed section to its key list, e.g. ":gold-i::items-ai:", where the part
        /// after the dash is the type tag SendAllData uses to read the value back.
        /// </summary>
        Dictionary<string, string> keysCache = new Dictionary<string, string>();
        public abstract void InitData();
        public abstract void Execute(string msgId);

        public void SetUid(string uid)
        {
            this.uid = uid;
            // Empty when nothing has been saved for this uid yet.
            sectionsCache = PlayerPrefs.GetString(uid + ":sectnames", string.Empty);
            Debug.Log("[stub]sectionsCache=" + sectionsCache);
            if (string.IsNullOrEmpty(sectionsCache))
            {
                // Nothing saved, so the subclass seeds data; any Set it makes rebuilds the index
                // through UpdateCache.
                this.InitData();
            }
            else
            {
                // Splitting ":a::b:" gives empty pieces around and between the names; those are
                // skipped below.
                string[] sections = sectionsCache.Split(':');
                for (int i = 0; i < sections.Length; i++)
                {
                    if (!string.IsNullOrEmpty(sections[i]))
                    {
                        keysCache[sections[i]] = PlayerPrefs.GetString(uid + ":" + sections[i] + ":keynames", string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every stored value and index entry known to keysCache, reseeds through InitData
        /// and queues the reseeded values plus fullSync in response.
        /// </summary>
        public void ResetData()
        {
            foreach (KeyValuePair<string, string> kvp in keysCache)
            {
                string[] vars = kvp.Value.Split(':');
                for (int j = 0; j < vars.Length; j++)
                {
                    if (string.IsNullOrEmpty(vars[j])) continue;
                    // An entry "gold-i" splits into name "gold" and type "i"; only the name is
                    // needed to build the value key.
                    string[] varFields = vars[j].Split('-');
                    string key = uid + "." + kvp.Key + "." + varFields[0];
                    PlayerPrefs.DeleteKey(key);
                }
                PlayerPrefs.DeleteKey(uid + ":" + kvp.Key + ":keynames");
            }
            PlayerPrefs.DeleteKey(uid + ":sectnames");
            keysCache.Clear();
            sectionsCache = string.Empty;
            // sectionsCache is emptied first so that UpdateCache, reached through Set inside
            // InitData, re-adds each section.
            this.InitData();
            this.SendAllData();
        }

        /// <summary>
        /// Handles one message and returns the JSON reply. The payload is a flat list in which each
        /// Let node holding a name is followed by its value node, which is why i + 1 is read as the
        /// value.
        /// </summary>
        public string Execute(string msgId, List<ParseNode> payload)
        {
            // Both maps belong to one message; anything left over from the last call would leak
            // into this reply.
            request.Clear();
            response.Clear();

            if (!connected)
            {
                // The snapshot is queued after the clear, so the first reply carries all stored
                // data plus fullSync=true.
                SendAllData();     
                connected = true;
            }

            if (payload != null)
            {
                for (int i = 0; i < payload.Count; i++)
                {
                    if (payload[i].token != ParseToken.Let) continue;
                    if (payload[i].value as string == "_custom") // request toplevel custom
                    {
                        // Entries inside "_custom" become request arguments, not stored data; a
                        // later duplicate name overwrites an earlier one.
                        List<ParseNode> let = payload[i + 1].value as List<ParseNode>;
                        for (int j = 0; j < let.Count; j++)
                        {
                            if (let[j].token != ParseToken.Let) continue;
                            request[let[j].value as string] = let[j + 1].value;
                        }
                    }
                    else if (payload[i + 1].value is List<ParseNode>)
                    {
                        // A nested list names a section; each pair is stored with send=false, so
                        // the applied values are not queued into the response.
                        List<ParseNode> let = payload[i + 1].value as List<ParseNode>;
                        for (int j = 0; j < let.Count; j++)
                        {
                            if (let[j].token != ParseToken.Let) continue;
                            Debug.Logf("[stub]setting {0}.{1}={2}",
                                payload[i].value as string, let[j].value as string, let[j+1].value);
                            this.Set(payload[i].value as string, let[j].value as string, let[j+1].value, false);
                        }
                    }
                    else
                    {
                        // A plain top-level value is an argument of a command sent through
                        // ServerMessenger.Send (e.g. matchmake); a "_custom" argument of the same
                        // name wins.
                        request.TryAdd(payload[i].value as string, payload[i + 1].value);
                    }
                }
            }

            // The subclass handler runs only after all payload values are stored and request is
            // filled, so it can read both.
            this.Execute(msgId);

            string result = this.FormatResponse();
            return result;
        }

        /// <summary>
        /// Only string, long, int, bool, nested dictionaries, int or string lists and lists of
        /// objects are written; any other type is logged and left out of the output.
        /// </summary>
        void FormatValue(Json json, string key, object val)
        {
            // Each test matches only the exact boxed type, and long is tested before int, so a
            // boxed long is written as a long; null matches no branch and is logged.
            if (val is string)
                json.Name(key).Value((string)val);
            else if (val is long)
                json.Name(key).Value((long)val);
            else if (val is int)
                json.Name(key).Value((int)val);
            else if (val is bool)
                json.Name(key).Value((bool)val);
            else if (val is Dictionary<string, object>)
            {
                json.Name(key).BeginObject();
                foreach (KeyValuePair<string, object> kv in val as Dictionary<string, object>)
                {
                    this.FormatValue(json, kv.Key, kv.Value);
                }
                json.EndObject();
            }
            else if (val is Dictionary<string, int>)
            {
                // This is the shape GetIntDict returns and SendAllData queues for keys tagged
                // "mi".
                json.Name(key).BeginObject();
                foreach (KeyValuePair<string, int> kv in val as Dictionary<string, int>)
                {
                    this.FormatValue(json, kv.Key, kv.Value);
                }
                json.EndObject();
            }
            else if (val is List<int>)
            {
                json.Name(key).BeginArray();
                foreach (int v in val as List<int>) json.Value(v);
                json.EndArray();
            }
            else if (val is List<string>)
            {
                json.Name(key).BeginArray();
                foreach (string v in val as List<string>) json.Value(v);
                json.EndArray();
            }
            else if (val is List<Dictionary<string, object>>)
            {
                // Each map becomes an anonymous object in the array, and its values recurse
                // through FormatValue.
                json.Name(key).BeginArray();
                foreach (Dictionary<string, object> o in val as List<Dictionary<string, object>>)
                {
                    json.BeginObject();
                    foreach (KeyValuePair<string, object> kv in o) this.FormatValue(json, kv.Key, kv.Value);
                    json.EndObject();
                }
                json.EndArray();
            }
            else
            {
                Debug.LogErrorf("[stub]unsupported response value: {0}={1}", key, val);
            }
        }

        /// <summary>
        /// Writes response as one top-level object: plain keys such as fullSync become fields, and
        /// sections become nested objects through the Dictionary&lt;string, object&gt; branch.
        /// </summary>
        string FormatResponse()
        {
            Json json = new Json().BeginObject();
            foreach (KeyValuePair<string, object> kv in this.response)
            {
                FormatValue(json, kv.Key, kv.Value);
            }
            json.EndObject();
            return json.ToString();
        }

        /// <summary>
        /// Queues a value under the "_custom" section rather than under a stored section.
        /// </summary>
        protected void Send(string key, object val)
        {
            Send("_custom", key, val);
        }

        protected void Send(string section, string key, object val)
        {
            Debug.Logf("[stub]send {0}.{1}={2}", section, key, val);
            // A null or empty section puts the key at top level. Otherwise the section's map is
            // created on first use, and a later send to the same key replaces the earlier one
            // within this reply.
            if (string.IsNullOrEmpty(section))
            {
                this.response[key] = val;
            }
            else
            {
                if (!this.response.ContainsKey(section))
                {
                    this.response[section] = new Dictionary<string, object>();
                }
                (this.response[section] as Dictionary<string, object>)[key] = val;
            }
        }

        /// <summary>
        /// Reads back every indexed key with the reader that matches its type tag, queues it under
        /// its section, then adds top-level fullSync=true.
        /// </summary>
        protected void SendAllData()
        {
            foreach (KeyValuePair<string, string> kvp in keysCache)
            {
                string[] vars = kvp.Value.Split(':');
                for (int j = 0; j < vars.Length; j++)
                {
                    if (string.IsNullOrEmpty(vars[j])) continue;
                    string[] varFields = vars[j].Split('-');
                    object val = null;
                    // A tag outside these six leaves val null, which FormatValue logs instead of
                    // writing.
                    switch (varFields[1])
                    {
                        case "s": val = GetStr(kvp.Key, varFields[0]); break;
                        case "i": val = GetInt(kvp.Key, varFields[0]); break;
                        case "l": val = GetLong(kvp.Key, varFields[0]); break; 
                        case "ai": val = GetIntList(kvp.Key, varFields[0]); break;
                        case "as": val = GetStrList(kvp.Key, varFields[0]); break;
                        case "mi": val = GetIntDict(kvp.Key, varFields[0]); break; 
                    }
                    this.Send(kvp.Key, varFields[0], val);
                }
            }
            this.Send(null, "fullSync", true);
        }

        /// <summary>
        /// Keeps the index in step with stored values and is called by Set after each write.
        /// Sections and keys are added once and persisted straight away, so a key keeps the type
        /// tag from its first Set.
        /// </summary>
        protected void UpdateCache(string section, string key, string type, object val)
        {
            Debug.Logf("[stub]save {0}.{1}={2}", section, key, val);
            // Values with no section are written by Set but never indexed, so SendAllData and
            // ResetData don't see them.
            if (string.IsNullOrEmpty(section)) return;
            if (sectionsCache.IndexOf(":" + section + ":") == -1)
            {
                sectionsCache += ":" + section + ":";
                PlayerPrefs.SetString(uid + ":sectnames", sectionsCache);
                keysCache[section] = string.Empty;
            }
            // Searching for ":gold-" rather than ":gold" keeps "gold" from matching an entry such
            // as ":goldMax-i:".
            if (keysCache[section].IndexOf(":" + key + "-") == -1)
            {
                keysCache[section] += ":" + key + "-" + type + ":";
                PlayerPrefs.SetString(uid + ":" + section + ":keynames", keysCache[section]);
            }
        }

        /// <summary>
        /// Precondition: the section must be in keysCache (see HasSection), since the indexer below
        /// throws otherwise. Removes the section's values and index from PlayerPrefs and memory,
        /// then queues "$delete"="1" for it.
        /// </summary>
        protected void DeleteSection(string section)
        {
            sectionsCache = sectionsCache.Replace(":" + section + ":", string.Empty);
            string[] vars = keysCache[section].Split(':');
            for (int j = 0; j < vars.Length; j++)
            {
                if (string.IsNullOrEmpty(vars[j])) continue;
                string[] varFields = vars[j].Split('-');
                string key = uid + "." + section + "." + varFields[0];
                PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.DeleteKey(uid + ":" + section + ":keynames");
            PlayerPrefs.SetString(uid + ":sectnames", sectionsCache);
            keysCache.Remove(section);
            this.Send(section, "$delete", "1");
        }

        /// <summary>
        /// Writes the value under "uid.section.key" in an encoding chosen by its type, records it
        /// in the index and, unless send is false, queues it for the reply.
        /// </summary>
        public void Set(string section, string key, object val, bool send = true)
        {
            string actualKey = uid + "." + section + "." + key;
            if (val is string)
            {
                PlayerPrefs.SetString(actualKey, (string)val);
                UpdateCache(section, key, "s", val);
            }
            else if (val is long)
            {
                // PlayerPrefs has no long setter, so longs are stored as decimal text and parsed
                // back by GetLong.
                PlayerPrefs.SetString(actualKey, val.ToString());
                UpdateCache(section, key, "l", val);
            }
            else if (val is int)
            {
                PlayerPrefs.SetInt(actualKey, (int)val);
                UpdateCache(section, key, "i", val);
            }
            else if (val is List<int>)
            {
                // [3,7] is stored as "3,7", and GetIntList splits it back.
                string concat = string.Join(",", (val as List<int>).Select(x => x.ToString()).ToArray());
                PlayerPrefs.SetString(actualKey, concat);
                UpdateCache(section, key, "ai", val);
            }
            else if (val is List<string>)
            {
                string concat = string.Join(",", (val as List<string>).ToArray());
                PlayerPrefs.SetString(actualKey, concat);
                UpdateCache(section, key, "as", val);
            }
            else if (val is List<ParseNode>)
            {
                // make sure it's a list of ints
                string concat = string.Empty;
                // A parsed list from a payload: non-Int nodes are dropped, so [1,"x",2] is stored
                // as "1,2" under tag "ai".
                foreach (ParseNode node in val as List<ParseNode>)
                {
                    if (node.token != ParseToken.Int) continue;
                    if (concat != string.Empty) concat += ",";
                    concat += node.value.ToString();
                }

                PlayerPrefs.SetString(actualKey, concat);
                UpdateCache(section, key, "ai", val);
            }
            else if (val is Dictionary<string, int>)
            {
                // Flattened as alternating key and value: {gold:5, gems:2} becomes
                // "gold,5,gems,2", which GetIntDict reads two tokens at a time.
                Dictionary<string, int> mi = (Dictionary<string, int>)val;
                string concat = string.Empty;
                foreach (KeyValuePair<string, int> kv in mi)
                {
                    if (concat != string.Empty) concat += ",";
                    concat += kv.Key + "," + kv.Value.ToString();
                }
                PlayerPrefs.SetString(actualKey, concat);
                UpdateCache(section, key, "mi", val);
            }
            else
            {
                // Unsupported types are logged and are neither stored, indexed nor sent.
                Debug.LogErrorf("[stub]setting unknown type: {0}.{1}={2} (type={3})",
                    section, key, val, val == null ? "<null>" : val.GetType().ToString());
                return;
            }
            if (send) Send(section, key, val);
        }

        /// <summary>
        /// Replaces one entry of an int map; a missing map starts empty, and the whole map is
        /// rewritten and sent.
        /// </summary>
        public void Set(string section, string key, string k, int amount)
        {
            Dictionary<string, int> mi = this.GetIntDict(section, key);
            mi[k] = amount;
            this.Set(section, key, mi);
        }

        /// <summary>
        /// True only for sections in the index, meaning loaded by SetUid or written since.
        /// </summary>
        public bool HasSection(string section)
        {
            return keysCache.ContainsKey(section);
        }

        public string GetStr(string section, string key)
        {
            string actualKey = uid + "." + section + "." + key;
            return PlayerPrefs.GetString(actualKey);
        }

        public int GetInt(string section, string key)
        {
            string actualKey = uid + "." + section + "." + key;
            // A missing key reads as 0, the PlayerPrefs default.
            return PlayerPrefs.GetInt(actualKey); 
        }

        /// <summary>
        /// Reads one element of an int list; an index at or past the end gives 0.
        /// </summary>
        public int GetInt(string section, string key, int idx)
        {
            List<int> ai = GetIntList(section, key);
            if (idx < ai.Count) return ai[idx];
            return 0;
        }

        /// <summary>
        /// A missing map entry reads as 0.
        /// </summary>
        public int GetInt(string section, string key, string subk)
        {
            Dictionary<string, int> mi = GetIntDict(section, key);
            if (mi.ContainsKey(subk)) return mi[subk];
            return 0;
        }

        /// <summary>
        /// Read-modify-write on a missing key starts from 0, so Inc by 5 on nothing stores 5.
        /// </summary>
        public void Inc(string section, string key, int amount)
        {
            Set(section, key, GetInt(section, key) + amount);
        }

        public void Inc(string section, string key, long amount)
        {
            // The sum goes through Set's long branch and is stored as text.
            Set(section, key, GetLong(section, key) + amount);
        }

        /// <summary>
        /// Adds to one map entry, creating it with amount if absent, then rewrites and sends the
        /// whole map.
        /// </summary>
        public void Inc(string section, string key, string k, int amount)
        {
            Dictionary<string, int> mi = GetIntDict(section, key);
            if (mi.ContainsKey(k)) mi[k] += amount;
            else mi[k] = amount;
            Set(section, key, mi);
        }

        public long GetLong(string section, string key)
        {
            string l = GetStr(section, key);
            // Empty or missing text means 0.
            return string.IsNullOrEmpty(l) ? 0 : long.Parse(l);
        }
        public List<int> GetIntList(string section, string key)
        {
            string concat = GetStr(section, key);
            List<int> ai = new List<int>();
            // A missing key gives an empty list instead of parsing an empty string.
            if (string.IsNullOrEmpty(concat)) return ai;
            string[] tok = concat.Split(',');
            for (int i = 0; i < tok.Length; i++)
                ai.Add(int.Parse(tok[i]));
            return ai;
        }

        public List<string> GetStrList(string section, string key)
        {
            string concat = GetStr(section, key);
            List<string> as_ = new List<string>();
            if (string.IsNullOrEmpty(concat)) return as_;
            string[] tok = concat.Split(',');
            for (int i = 0; i < tok.Length; i++)
                as_.Add(tok[i]);
            return as_;
        }

        public Dictionary<string, int> GetIntDict(string section, string key)
        {
            string concat = GetStr(section, key);
            Dictionary<string, int> mi = new Dictionary<string, int>();
            if (string.IsNullOrEmpty(concat)) return mi;
            string[] tok = concat.Split(',');
            // Tokens come in key,value pairs: "gold,5,gems,2" gives gold=5 and gems=2.
            for (int i = 0; i < tok.Length; i += 2)
                mi[tok[i]] = int.Parse(tok[i + 1]);
            return mi;
        }

        /// <summary>
        /// The default is returned only when the key is absent; a present value of another type
        /// fails the cast.
        /// </summary>
        public string ReqStr(string key, string dflt)
        {
            if (!request.ContainsKey(key)) return dflt;
            return this.ReqStr(key);
        }

        public string ReqStr(string key)
        {
            return (string)request[key];
        }

        public int ReqInt(string key, int dflt)
        {
            if (!request.ContainsKey(key)) return dflt;
            return this.ReqInt(key);
        }

        public int ReqInt(string key)
        {
            // The value is unboxed as long before narrowing, so it must be a boxed long; a boxed
            // int here would throw InvalidCastException.
            return (int)(long)request[key];
        }

        /// <summary>
        /// The key must be present and hold a parsed list; nodes that aren't Int are skipped.
        /// </summary>
        public List<int> ReqIntList(string key)
        {
            List<int> ai = new List<int>();
            List<ParseNode> values = request[key] as List<ParseNode>;
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].token != ParseToken.Int) continue;
                ai.Add((int)(long)values[i].value);
            }
            return ai;
        }

        public List<string> ReqStrList(string key)
        {
            List<string> as_ = new List<string>();
            List<ParseNode> values = request[key] as List<ParseNode>;
            for (int i = 0; i < values.Count; i++)
            {
                // Same rule as ReqIntList, keeping only Str nodes.
                if (values[i].token != ParseToken.Str) continue;
                as_.Add((string)values[i].value);
            }
            return as_;
        }
    }
}
