/*
 * Pairs a parsed value with its token kind and lets word-like tokens be compared directly against
 * a string, reading the value as a zero-terminated character buffer.
 */
using UnityEngine;

namespace Brameren
{
    public struct ParsePair
    {
        public ParseValue pv;
        public ParseToken pt;

        public ParsePair(ParseValue pv, ParseToken pt)
        {
            this.pv = pv;
            this.pt = pt;
        }

        public unsafe static bool operator == (ParsePair pc, string s)
        {
            unchecked
            {
                // Only token kinds ordered from Word to Raw compare as text, and every other kind
                // is unequal.
                if (pc.pt < ParseToken.Word || pc.pt > ParseToken.Raw) return false;
                int len = s.Length;
                if (pc.pv.s == null) return len == 0;
                for (int i = 0; i < len; ++i)
                {
                    // Hitting the terminator before s ends means the buffer is shorter than s.
                    if (*(pc.pv.s + i) == 0 || *(pc.pv.s + i) != s[i])
                        return false;
                }
                // The buffer must end just after the compared characters, so "abc" does not equal
                // "ab".
                return pc.pv.s != null ? *(pc.pv.s + len) == 0 : len == 0;
            }
        }

        public static bool operator != (ParsePair pc, string s)
        {
            return !(pc == s);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object o)
        {
            return false;
        }
    }
}
