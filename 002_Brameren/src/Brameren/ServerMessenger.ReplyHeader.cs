namespace Brameren
{
    public partial class ServerMessenger
    {
        private static partial class ReplyHeader
        {
            /// <summary>
            /// The header field whose value the parser reports next; null for none.
            /// </summary>
            private static string field;

            /// <summary>
            /// Fills the header from a reply frame {"id":..,"index":..,"ts":..,"tsoffset":..,
            /// "error":..,"payload":{..}}: payload gets the offset of the payload object. An
            /// "error" string at the top of the payload counts as the reply's error as well, as
            /// the offline server sends it there.
            /// </summary>
            private static void OnParse(ParseToken token, ParseValue value, int depth, long position)
            {
                if (token == ParseToken.Let)
                {
                    field = null;
                    ParsePair key = new ParsePair(value, token);
                    if (key == "error" && depth <= 2) field = "error";
                    else if (depth != 1) return;
                    else if (key == "id") field = "id";
                    else if (key == "index") field = "index";
                    else if (key == "ts") field = "ts";
                    else if (key == "tsoffset") field = "tsoffset";
                    else if (key == "payload") field = "payload";
                    return;
                }
                if (field == null || token == ParseToken.Comma)
                {
                    return;
                }
                string f = field;
                field = null;
                bool number = token == ParseToken.Int || token == ParseToken.Float;
                long n = token == ParseToken.Float ? (long)value.f : value.i;
                unsafe
                {
                    switch (f)
                    {
                        case "id": id = token == ParseToken.Str ? new string(value.s) : number ? n.ToString() : id; break;
                        case "index": if (number) index = (int)n; break;
                        case "ts": if (number) timestamp = n; break;
                        case "tsoffset": if (number) timestampOffset = n; break;
                        case "payload": if (token == ParseToken.Brace) payload = position; break;
                        case "error": if (token == ParseToken.Str) error = new string(value.s); break;
                    }
                }
            }
        }
    }
}
