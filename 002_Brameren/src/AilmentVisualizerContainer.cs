/*
 * Keeps one AilmentVisualizer per ailment as children of this object, creating it on
 * OnCreateAilment, forwarding duration changes, and destroying it on removal. Awake must run
 * before any call, because the map is created there.
 */
using System.Collections.Generic;
using UnityEngine;

// Visualizes the ailments on the visual board object above a certain height
public class AilmentVisualizerContainer : MonoBehaviour
{
	// Inspector fields
	[SerializeField] private AilmentVisualizer ailmentVisualizerPrefab;


	// Internal data
	private Dictionary<BaseAilment, AilmentVisualizer> ailmentVisualizers;


	// Lifecycle
	private void Awake()
	{
		ailmentVisualizers = new Dictionary<BaseAilment, AilmentVisualizer>();
	}

	// Spawning behaviours
	public void OnCreateAilment(BaseAilment ailment, int startDuration)
	{
		AilmentVisualizer visualizer = Instantiate(ailmentVisualizerPrefab, transform);
		// Dictionary.Add throws if the same ailment is created twice without an OnRemoveAilment in
		// between.
		ailmentVisualizers.Add(ailment, visualizer);
		visualizer.BindAilment(ailment, startDuration);
	}

	public void OnUpdateAilment(BaseAilment ailment, int duration)
	{
		// The indexer throws for an ailment that was never created here; the null check only
		// catches a visualizer whose object has already been destroyed.
		AilmentVisualizer visualizer = ailmentVisualizers[ailment];
		if (visualizer != null)
		{
			visualizer.UpdateAilment(duration);
		}
	}

	public void OnRemoveAilment(BaseAilment ailment)
	{
		AilmentVisualizer visualizer = ailmentVisualizers[ailment];
		ailmentVisualizers.Remove(ailment);
		if (visualizer != null)
		{
			Destroy(visualizer.gameObject);
		}
	}
}
