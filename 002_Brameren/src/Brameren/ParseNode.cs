using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brameren
{
    /// <summary>
    /// One node of a parsed tree. The token tells the value's kind: Let and Str, Word and Raw hold
    /// a string, Int a boxed long, Float a boxed double, Comma null, and Brace and Bracket a
    /// List&lt;ParseNode&gt; of their members. An object's list is flat: a Let key, then its value,
    /// with a Comma node before each further pair; an array's list has a Comma between elements.
    /// </summary>
    public class ParseNode
    {
        public ParseToken token;
        public object value;

        public ParseNode(ParseToken token, object value)
        {
            this.token = token;
            this.value = value;
        }

        /// <summary>
        /// Converts a parsed value to T: numbers between number types, enums from their number,
        /// bools from true/false or a number, and anything to string. A value that does not fit
        /// gives false.
        /// </summary>
        internal static bool TryConvert<T>(object value, out T result)
        {
            result = default(T);
            if (value == null)
            {
                return false;
            }
            if (value is T)
            {
                result = (T)value;
                return true;
            }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                {
                    result = (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                else if (type == typeof(string))
                {
                    result = (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    result = (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a node back as JSON text.
        /// </summary>
        internal static void Write(Json json, ParseNode node)
        {
            switch (node.token)
            {
                case ParseToken.Brace:
                    json.BeginObject();
                    foreach (ParseNode n in (List<ParseNode>)node.value)
                    {
                        if (n.token == ParseToken.Let) json.Name((string)n.value);
                        else if (n.token != ParseToken.Comma) Write(json, n);
                    }
                    json.EndObject();
                    break;
                case ParseToken.Bracket:
                    json.BeginArray();
                    foreach (ParseNode n in (List<ParseNode>)node.value)
                    {
                        if (n.token != ParseToken.Comma) Write(json, n);
                    }
                    json.EndArray();
                    break;
                case ParseToken.Int:
                    json.Value((long)node.value);
                    break;
                case ParseToken.Float:
                    json.Value((double)node.value);
                    break;
                case ParseToken.Word:
                    json.Verbatim((string)node.value);
                    break;
                default:
                    json.Value((string)node.value);
                    break;
            }
        }
    }
}
