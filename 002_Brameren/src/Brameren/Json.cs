using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Brameren
{
    /// <summary>
    /// Fluent JSON writer: every call appends to the text and returns the writer, and commas are
    /// put in where needed, e.g. new Json().BeginObject().Name("a").Value(1).EndObject() gives
    /// {"a":1}. Nothing checks that the calls nest correctly.
    /// </summary>
    public class Json
    {
        private readonly StringBuilder sb = new StringBuilder(256);
        // true after a complete value, so the next key or value needs a comma first
        private bool comma;

        public Json BeginObject()
        {
            Separate();
            sb.Append('{');
            comma = false;
            return this;
        }

        public Json EndObject()
        {
            sb.Append('}');
            comma = true;
            return this;
        }

        public Json BeginArray()
        {
            Separate();
            sb.Append('[');
            comma = false;
            return this;
        }

        public Json EndArray()
        {
            sb.Append(']');
            comma = true;
            return this;
        }

        public Json Name(string name)
        {
            Separate();
            AppendString(name, false);
            sb.Append(':');
            comma = false;
            return this;
        }

        /// <summary>
        /// A null string is written as null.
        /// </summary>
        public Json Value(string value)
        {
            Separate();
            if (value == null) sb.Append("null");
            else AppendString(value, false);
            comma = true;
            return this;
        }

        /// <summary>
        /// Like Value, but every character outside printable ASCII is written as a \u escape, for
        /// text from the device or the user.
        /// </summary>
        public Json EscapedValue(string value)
        {
            Separate();
            if (value == null) sb.Append("null");
            else AppendString(value, true);
            comma = true;
            return this;
        }

        public Json Value(long value)
        {
            return Verbatim(value.ToString(CultureInfo.InvariantCulture));
        }

        public Json Value(int value)
        {
            return Verbatim(value.ToString(CultureInfo.InvariantCulture));
        }

        public Json Value(bool value)
        {
            return Verbatim(value ? "true" : "false");
        }

        public Json Value(double value)
        {
            return Verbatim(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public Json Value(float value)
        {
            return Verbatim(value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the values as an array: strings quoted, enums and other numbers as numbers.
        /// </summary>
        public Json ArrayValue<T>(IEnumerable<T> values)
        {
            BeginArray();
            foreach (T v in values)
            {
                object o = v;
                if (o == null || o is string) Value((string)o);
                else if (o is bool) Value((bool)o);
                else if (o is float || o is double || o is decimal) Value(Convert.ToDouble(o, CultureInfo.InvariantCulture));
                else Value(Convert.ToInt64(o, CultureInfo.InvariantCulture));
            }
            return EndArray();
        }

        /// <summary>
        /// Appends text that is already JSON, as one value.
        /// </summary>
        public Json Verbatim(string json)
        {
            Separate();
            sb.Append(json);
            comma = true;
            return this;
        }

        public Json Clear()
        {
            sb.Length = 0;
            comma = false;
            return this;
        }

        public override string ToString()
        {
            return sb.ToString();
        }

        private void Separate()
        {
            if (comma)
            {
                sb.Append(',');
                comma = false;
            }
        }

        private void AppendString(string s, bool escapeAll)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || (escapeAll && c > '~'))
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
