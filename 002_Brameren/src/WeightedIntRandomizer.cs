using System.Collections.Generic;

/// <summary>
/// Picks one of its elements at random, each with a chance of its weight out of the total weight.
/// An element whose weight is zero or less is never added, so it can never be picked.
/// </summary>
public class WeightedIntRandomizer<T>
{
	private readonly List<T> elements = new List<T>();
	private readonly List<int> weights = new List<int>();
	private int totalWeight;

	public void AddElement(T element, int weight)
	{
		if (weight <= 0)
		{
			return;
		}
		elements.Add(element);
		weights.Add(weight);
		totalWeight += weight;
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
		int roll = useSeededRandom ? BPRandom.Next(totalWeight) : UnityEngine.Random.Range(0, totalWeight);
		for (int i = 0; i < elements.Count; i++)
		{
			roll -= weights[i];
			if (roll < 0)
			{
				return elements[i];
			}
		}
		return elements[elements.Count - 1];
	}
}
