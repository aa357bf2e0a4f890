using System.Collections.Generic;
using System.Globalization;

namespace Brameren
{
    /// <summary>
    /// Reader for the JSON text of the server protocol and for CSV sheets. Parsing starts at an
    /// offset and reads one value only, so text after it (such as the request hash appended to a
    /// message) is ignored. Keys may be quoted or bare; bare text that is not a number is a Word.
    /// </summary>
    public static unsafe class Parse
    {
        /// <summary>
        /// Called for every key (Let), value and Comma in document order. depth is the nesting
        /// level of the container holding the item (0 for the outermost value) and position its
        /// offset in the text; for an object or array that is the offset of its opening bracket.
        /// </summary>
        public delegate void TextCallback(ParseToken token, ParseValue value, int depth, long position);

        public delegate void CsvCallback(ParseCsv csv);

        /// <summary>
        /// Walks the value at the start of text and calls cb for each item. Returns false when the
        /// text ends early or is malformed; the items before the fault have been reported by then.
        /// </summary>
        public static bool Text(string text, TextCallback cb)
        {
            return Text(text, 0, cb);
        }

        /// <summary>
        /// Builds the tree of the value at offset: a list holding that one node. A malformed or
        /// empty text gives an empty list.
        /// </summary>
        public static List<ParseNode> Tree(string text, long offset)
        {
            List<ParseNode> root = new List<ParseNode>();
            List<List<ParseNode>> open = new List<List<ParseNode>>();
            open.Add(root);
            bool ok = Text(text, offset, (token, value, depth, position) =>
            {
                // an item at a lower depth than the last one means the deeper containers ended
                open.RemoveRange(depth + 1, open.Count - depth - 1);
                object v = null;
                List<ParseNode> members = null;
                switch (token)
                {
                    case ParseToken.Brace:
                    case ParseToken.Bracket:
                        v = members = new List<ParseNode>();
                        break;
                    case ParseToken.Int: v = value.i; break;
                    case ParseToken.Float: v = value.f; break;
                    case ParseToken.Comma: break;
                    default: v = new string(value.s); break;
                }
                open[depth].Add(new ParseNode(token, v));
                if (members != null)
                {
                    open.Add(members);
                }
            });
            if (!ok)
            {
                root.Clear();
            }
            return root;
        }

        /// <summary>
        /// Reads a CSV text whose first line names the columns and hands the reader to cb once;
        /// cb reads row after row until csv.done. A tuner, when given, may replace cell values.
        /// </summary>
        public static void CsvText(string text, CsvTuner tuner, CsvCallback cb)
        {
            cb(new ParseCsv(text, tuner));
        }

        static bool Text(string text, long offset, TextCallback cb)
        {
            if (text == null || offset < 0 || offset >= text.Length)
            {
                return false;
            }
            // unescaped text is never longer than its source, so one buffer serves every token
            char[] buffer = new char[text.Length + 1];
            fixed (char* buf = buffer)
            {
                int pos = (int)offset;
                return ReadValue(text, ref pos, 0, buf, cb);
            }
        }

        static void SkipSpace(string t, ref int pos)
        {
            while (pos < t.Length && char.IsWhiteSpace(t[pos])) pos++;
        }

        static bool ReadValue(string t, ref int pos, int depth, char* buf, TextCallback cb)
        {
            SkipSpace(t, ref pos);
            if (pos >= t.Length)
            {
                return false;
            }
            ParseValue pv = new ParseValue();
            pv.s = buf;
            int start = pos;
            char c = t[pos];
            if (c == '{' || c == '[')
            {
                char close = c == '{' ? '}' : ']';
                cb(c == '{' ? ParseToken.Brace : ParseToken.Bracket, pv, depth, start);
                pos++;
                SkipSpace(t, ref pos);
                if (pos < t.Length && t[pos] == close)
                {
                    pos++;
                    return true;
                }
                while (true)
                {
                    if (c == '{')
                    {
                        SkipSpace(t, ref pos);
                        int keyStart = pos;
                        if (pos >= t.Length || !(t[pos] == '"' ? ReadString(t, ref pos, buf) : ReadBare(t, ref pos, buf)))
                        {
                            return false;
                        }
                        cb(ParseToken.Let, pv, depth + 1, keyStart);
                        SkipSpace(t, ref pos);
                        if (pos >= t.Length || t[pos] != ':')
                        {
                            return false;
                        }
                        pos++;
                    }
                    if (!ReadValue(t, ref pos, depth + 1, buf, cb))
                    {
                        return false;
                    }
                    SkipSpace(t, ref pos);
                    if (pos >= t.Length)
                    {
                        return false;
                    }
                    if (t[pos] == close)
                    {
                        pos++;
                        return true;
                    }
                    if (t[pos] != ',')
                    {
                        return false;
                    }
                    cb(ParseToken.Comma, pv, depth + 1, pos);
                    pos++;
                }
            }
            if (c == '"')
            {
                if (!ReadString(t, ref pos, buf))
                {
                    return false;
                }
                cb(ParseToken.Str, pv, depth, start);
                return true;
            }
            if (!ReadBare(t, ref pos, buf))
            {
                return false;
            }
            string word = t.Substring(start, pos - start);
            ParseToken token = ParseToken.Word;
            if (c == '-' || c == '.' || char.IsDigit(c))
            {
                if (long.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out pv.i))
                {
                    token = ParseToken.Int;
                }
                else if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out pv.f))
                {
                    token = ParseToken.Float;
                }
            }
            cb(token, pv, depth, start);
            return true;
        }

        /// <summary>
        /// Copies unquoted text up to the next delimiter into buf. Fails on an empty run, e.g. a
        /// stray ':' or a missing value.
        /// </summary>
        static bool ReadBare(string t, ref int pos, char* buf)
        {
            int n = 0;
            while (pos < t.Length)
            {
                char c = t[pos];
                if (char.IsWhiteSpace(c) || c == ',' || c == ':' || c == '{' || c == '}' || c == '[' || c == ']' || c == '"')
                {
                    break;
                }
                buf[n++] = c;
                pos++;
            }
            buf[n] = '\0';
            return n > 0;
        }

        /// <summary>
        /// Copies a quoted string, with its escapes resolved, into buf. Fails when the closing
        /// quote is missing.
        /// </summary>
        static bool ReadString(string t, ref int pos, char* buf)
        {
            int n = 0;
            pos++;
            while (pos < t.Length)
            {
                char c = t[pos++];
                if (c == '"')
                {
                    buf[n] = '\0';
                    return true;
                }
                if (c == '\\')
                {
                    if (pos >= t.Length)
                    {
                        return false;
                    }
                    c = t[pos++];
                    switch (c)
                    {
                        case 'b': c = '\b'; break;
                        case 'f': c = '\f'; break;
                        case 'n': c = '\n'; break;
                        case 'r': c = '\r'; break;
                        case 't': c = '\t'; break;
                        case 'u':
                            int code;
                            if (pos + 4 > t.Length || !int.TryParse(t.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                return false;
                            }
                            c = (char)code;
                            pos += 4;
                            break;
                    }
                }
                buf[n++] = c;
            }
            return false;
        }
    }
}
