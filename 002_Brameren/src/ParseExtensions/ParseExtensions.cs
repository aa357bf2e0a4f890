/*
 * String extension methods that parse numbers with NumberStyles.Any and the invariant culture, so
 * the same text parses alike on any device locale; one float variant uses en-US instead. Each
 * returns the TryParse result and sets value to zero on failure.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ParseExtensions
{
    /// <summary>
    /// Provides some useful language independent extension methods.
    /// </summary>
    public static class ParseExtensions
    {
        /// <summary>
        /// Any permits surrounding whitespace, a sign, thousands separators, an exponent and a
        /// currency symbol, so "1,234.5" parses as 1234.5 in TryParseFloat.
        /// </summary>
        private static NumberStyles defaultNumberStyles = NumberStyles.Any;
        private static CultureInfo defaultCulture = CultureInfo.InvariantCulture;
        private static CultureInfo usCulture = CultureInfo.GetCultureInfo("en-US");

        public static bool TryParseInt(this string text, out int value)
        {
            return int.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }
        public static bool TryParseFloat(this string text, out float value)
        {
            return float.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }
        public static bool TryParseDouble(this string text, out double value)
        {
            return double.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }
        public static bool TryParseLong(this string text, out long value)
        {
            return long.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }

        public static bool TryParseFloatUSCulture(this string text, out float value)
        {
            return float.TryParse(text, defaultNumberStyles, usCulture, out value);
        }
    }

}
