// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Hash128, a 128-bit hash written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		uint u0, u1, u2, u3;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }

		/// <summary>Reads the 32 hex digits that ToString writes; anything else gives the all-zero hash.</summary>
		public static Hash128 Parse(string hashString)
		{
			if (hashString == null || hashString.Length != 32) return new Hash128();
			var parts = new uint[4];
			for (int i = 0; i < 4; i++)
				if (!uint.TryParse(hashString.Substring(i * 8, 8), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out parts[i]))
					return new Hash128();
			return new Hash128(parts[0], parts[1], parts[2], parts[3]);
		}

		public override string ToString() => $"{u0:x8}{u1:x8}{u2:x8}{u3:x8}";

		public bool Equals(Hash128 other) => u0 == other.u0 && u1 == other.u1 && u2 == other.u2 && u3 == other.u3;
		public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
		public override int GetHashCode() => HashCode.Combine(u0, u1, u2, u3);
		public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
		public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
	}
}
