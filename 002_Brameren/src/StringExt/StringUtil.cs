using System.Text;

namespace StringExt
{
	public static class StringUtil
	{
		/// <summary>
		/// Removes emoji: pictographs outside the basic plane, the symbol and dingbat blocks, and the
		/// joiners, variation selectors and keycap marks that combine them.
		/// </summary>
		public static string StripEmojiCharacters(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			foreach (Rune rune in text.EnumerateRunes())
			{
				int c = rune.Value;
				bool isEmoji = (c >= 0x1F000 && c <= 0x1FAFF) || (c >= 0x2600 && c <= 0x27BF) || (c >= 0x2B00 && c <= 0x2BFF) ||
					(c >= 0xFE00 && c <= 0xFE0F) || c == 0x200D || c == 0x20E3 || (c >= 0xE0020 && c <= 0xE007F);
				if (!isEmoji)
				{
					builder.Append(rune.ToString());
				}
			}
			return builder.ToString();
		}
	}
}
