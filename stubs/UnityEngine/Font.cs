// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Font. A font is a name and a size; no glyphs are
// loaded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { name = string.Empty; }
		public Font(string name) { this.name = name; }

		public int fontSize { get; private set; }

		/// <summary>The names (file names without extension) of the font files in the system's and user's font folders.</summary>
		public static string[] GetOSInstalledFontNames()
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			var folders = new[]
			{
				Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
				"/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts"),
				"/Library/Fonts", "/System/Library/Fonts", Path.Combine(home, "Library/Fonts"),
			};
			var names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)).Distinct())
			{
				try
				{
					foreach (string file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
					{
						string ext = Path.GetExtension(file).ToLowerInvariant();
						if (ext == ".ttf" || ext == ".otf" || ext == ".ttc") names.Add(Path.GetFileNameWithoutExtension(file));
					}
				}
				catch (UnauthorizedAccessException) { }
				catch (IOException) { }
			}
			return names.ToArray();
		}

		public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
	}
}
