using System.Collections.Generic;

/// <summary>
/// Picks one of its elements at random, each with a chance proportional to its weight. An element
/// whose weight is zero or less is never added, so it can never be picked.
/// </summary>
public class WeightedDoubleRandomizer<T>
{
	private readonly List<T> elements = new List<T>();
	private readonly List<double> weights = new List<double>();
	private double totalWeight;

	public void AddElement(T element, double weight)
	{
		if (weight <= 0.0)
		{
			return;
		}
		elements.Add(element);
		weights.Add(weight);
		totalWeight += weight;
	}

	/// <summary>
	/// The number of elements that can be picked.
	/// </summary>
	public int GetElementCount()
	{
		return elements.Count;
	}

	/// <summary>
	/// The roll comes from BPRandom, so every client replaying the same seed picks the same element
	/// (the match's AI picks its acts with it during the calculation); only with useSeededRandom
	/// false from UnityEngine.Random. Returns default with no elements.
	/// </summary>
	public T GetRandomElement(bool useSeededRandom = true)
	{
		if (elements.Count == 0)
		{
			return default(T);
		}
		double roll = (useSeededRandom ? BPRandom.NextDouble() : UnityEngine.Random.Range(0f, 1f)) * totalWeight;
		double cumulative = 0.0;
		for (int i = 0; i < elements.Count; i++)
		{
			cumulative += weights[i];
			if (roll < cumulative)
			{
				return elements[i];
			}
		}
		// Only a roll of exactly the total weight gets here.
		return elements[elements.Count - 1];
	}
}
