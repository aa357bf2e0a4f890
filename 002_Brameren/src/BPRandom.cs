/*
 * A single static wrapper around one seeded System.Random. Every static member reads Instance, so
 * Create must run before any of them. Calling Create again replaces the generator and starts a
 * fresh sequence from the new seed. Equal seeds give equal sequences.
 */
using System;
using UnityEngine;

public class BPRandom
{
	public static BPRandom Instance;

	private System.Random random;

	private int originalSeed;

	private BPRandom(int seed)
	{
		originalSeed = seed;
		random = new System.Random(seed);
	}

	public static void Create(int seed)
	{
		Instance = new BPRandom(seed);
		Debug.Log("Create " + seed);
	}

	public static int GetOriginalSeed()
	{
		return Instance.originalSeed;
	}

	/// <summary>
	/// Only the seed is returned, not how far the sequence has advanced, so reproducing later
	/// values means replaying the same calls in the same order.
	/// </summary>
	public static int GetSaveData()
	{
		return Instance.originalSeed;
	}

	public static int Next()
	{
		return Instance.random.Next();
	}

	public static int Next(int maxValue)
	{
		return Instance.random.Next(maxValue);
	}

	public static int Next(int minValue, int maxValue)
	{
		return Instance.random.Next(minValue, maxValue);
	}

	public static bool PassedRandomCheck(byte chanceThreshhold)
	{
		return NextRandomCheck() < chanceThreshhold;
	}

	/// <summary>
	/// The upper bound is exclusive, so results run from 0 to 253; PassedRandomCheck(0) never
	/// passes, 254 or 255 always pass, and 127 passes for 127 of the 254 values.
	/// </summary>
	public static byte NextRandomCheck()
	{
		return (byte)Next(0, 254);
	}

	public static double NextDouble()
	{
		return Instance.random.NextDouble();
	}
}
