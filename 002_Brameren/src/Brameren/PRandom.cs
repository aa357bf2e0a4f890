/*
 * Deterministic pseudo-random helpers on a caller-held int seed: Next advances the seed, and the
 * float and int helpers scale its new value.
 */
namespace Brameren
{
	using UnityEngine;

    public static class PRandom
    {
        public const float denominator = 4.656613e-10f;

        public static int Next(ref int seed, int salt = 0)
        {
            // Since + binds tighter than ^, this computes ((seed + 0x8BAD) ^ salt) * 0x7A51,
            // wrapping on overflow, and stores the result back into seed.
            return seed = (seed + 0x00008BAD ^ salt) * 0x00007A51;
        }

        public static float PlusMinusOne(ref int seed, int salt = 0)
        {
            return Next(ref seed, salt) * denominator; // [-1; 1]
        }

        public static float ZeroToOne(ref int seed, int salt = 0)
        {
            return (PlusMinusOne(ref seed, salt) + 1f) * 0.5f; // [0; 1]
        }

        public static float FloatRange(float min, float max, ref int seed, int salt = 0)
        {
            return ZeroToOne(ref seed, salt) * (max - min) + min; // [min; max]
        }

        public static int IntRange(int min, int max, ref int seed, int salt = 0)
        {
            // Example: IntRange(0, 10) with ZeroToOne 0.37 gives floor(3.7) = 3; a value of 1
            // would give 10, clamped to 9.
            return (min >= max - 1) ? min : Mathf.Clamp(Mathf.FloorToInt(ZeroToOne(ref seed, salt) * (max - min)) + min, min, max - 1); // [min; max)
        }
    }
}
