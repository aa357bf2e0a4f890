using System.Collections.Generic;

namespace Brameren
{
    /// <summary>
    /// One named section of a Dataset: a set of keyed values as the server sent them. A name like
    /// "character_3" has type "character" and id "3" (Dataset.CreateSection sets them).
    /// </summary>
    public class DataSection
    {
        public string id;
        public string name;
        public string type;
        /// <summary>
        /// Set when a value was changed locally; Dataset then sends the section with its next
        /// request.
        /// </summary>
        public bool modified;
        public Dataset dataset;

        private readonly Dictionary<string, DataValue> values = new Dictionary<string, DataValue>();

        public DataSection(Dataset dataset)
        {
            this.dataset = dataset;
        }

        /// <summary>
        /// The value under key, or null when the section has none.
        /// </summary>
        public DataValue Get(string key)
        {
            DataValue dv;
            values.TryGetValue(key, out dv);
            return dv;
        }

        public DataValue GetOrCreate(string key)
        {
            DataValue dv = Get(key);
            if (dv == null)
            {
                dv = new DataValue(this);
                values[key] = dv;
            }
            return dv;
        }

        /// <summary>
        /// Reads key as T (see ParseNode.TryConvert). Returns false and gives dflt when the key is
        /// missing or its value does not convert.
        /// </summary>
        public bool Get<T>(string key, out T value, T dflt = default(T))
        {
            DataValue dv = Get(key);
            if (dv != null && ParseNode.TryConvert(dv.value, out value))
            {
                return true;
            }
            value = dflt;
            return false;
        }

        /// <summary>
        /// Appends the elements of the array under key to list, each converted to T; elements
        /// that do not convert are left out. Returns false when the key holds no array.
        /// </summary>
        public bool Get<T>(string key, List<T> list)
        {
            DataValue dv = Get(key);
            List<ParseNode> nodes = dv == null ? null : dv.value as List<ParseNode>;
            if (nodes == null)
            {
                return false;
            }
            foreach (ParseNode node in nodes)
            {
                T v;
                if (node.token != ParseToken.Comma && ParseNode.TryConvert(node.value, out v))
                {
                    list.Add(v);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the locally modified values as members of the open JSON object and clears their
        /// flags and the section's.
        /// </summary>
        public void Save(Json json)
        {
            foreach (KeyValuePair<string, DataValue> kv in values)
            {
                DataValue dv = kv.Value;
                if (!dv.modified)
                {
                    continue;
                }
                json.Name(kv.Key);
                switch (dv.type)
                {
                    case DataType.Int: json.Value(dv.l); break;
                    case DataType.Float: json.Value(dv.d); break;
                    case DataType.Str: json.EscapedValue(dv.s); break;
                    case DataType.List: ParseNode.Write(json, new ParseNode(ParseToken.Bracket, dv.value)); break;
                    case DataType.Dictionary: ParseNode.Write(json, new ParseNode(ParseToken.Brace, dv.value)); break;
                }
                dv.modified = false;
            }
            modified = false;
        }
    }
}
