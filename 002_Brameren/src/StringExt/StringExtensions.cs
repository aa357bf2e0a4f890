using System.Globalization;
using System.Text;

namespace StringExt
{
	/// <summary>
	/// String helpers that do not depend on the device language.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Removes every whitespace character, not only the leading and trailing ones.
		/// </summary>
		public static string ClearWhitespaces(this string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				if (!char.IsWhiteSpace(text[i]))
				{
					builder.Append(text[i]);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// string.Format with the invariant culture, so numbers format the same everywhere.
		/// </summary>
		public static string InvariantFormat(this string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// Ordinal comparison: character by character, with no culture rules.
		/// </summary>
		public static bool EndsWithFast(this string text, string value)
		{
			return text.EndsWith(value, System.StringComparison.Ordinal);
		}

		/// <summary>
		/// Ordinal comparison: character by character, with no culture rules.
		/// </summary>
		public static bool StartsWithFast(this string text, string value)
		{
			return text.StartsWith(value, System.StringComparison.Ordinal);
		}

		/// <summary>
		/// True when the text holds a character that StringUtil.StripEmojiCharacters would remove.
		/// </summary>
		public static bool ContainsEmoji(this string text)
		{
			return StringUtil.StripEmojiCharacters(text) != text;
		}
	}
}
