// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Random, one process-wide generator.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>An int in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			lock (generator)
			{
				if (maxExclusive > minInclusive) return generator.Next(minInclusive, maxExclusive);
				if (maxExclusive < minInclusive) return generator.Next(maxExclusive + 1, minInclusive + 1);
				return minInclusive;
			}
		}

		/// <summary>A float in [minInclusive, maxInclusive].</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			double t;
			lock (generator) t = generator.Next(0, 0x1000001) / (double)0x1000000;
			return (float)(minInclusive + (maxInclusive - minInclusive) * t);
		}
	}
}
