/*
 * Shows or hides one reload marker according to its state. State changes and OnEnable both go
 * through HandleMarkerState. previousReload shows the marker with its blinking effect reset,
 * currentReload shows it and plays the blinking, and futureReload deactivates it.
 */
using UnityEngine;
using FENRIREX;

public class DemolitionistReloadMarker : MonoBehaviour
{
	#region Serialized Variables
	[SerializeField] TSEffectsGroup blinkingEffectsGroup;
	#endregion


	#region Instance Variables
	public readonly EventVariable<DemolitionistReloadMarker, DemolitionistReloadMarkerState> reloadMarkerState;
	#endregion 


	#region MonoBehaviour
	DemolitionistReloadMarker()
	{
		// A marker starts as futureReload, so it is hidden once that state is handled.
		reloadMarkerState = new EventVariable<DemolitionistReloadMarker, DemolitionistReloadMarkerState>(this,  DemolitionistReloadMarkerState.futureReload, false);
	}

	void Awake()
	{
		reloadMarkerState.onValueChangeImmediate += OnValueChanged_ReloadMarkerState;
	}

	void OnEnable()
	{
		// Applies the stored state again each time the object is enabled, so the blinking restarts
		// to match the current value.
		HandleMarkerState(reloadMarkerState.value);
	}
	#endregion 


	#region Events
	void OnValueChanged_ReloadMarkerState(DemolitionistReloadMarker source, DemolitionistReloadMarkerState oldValue, DemolitionistReloadMarkerState newValue)
	{
		HandleMarkerState(newValue);
	}

	void HandleMarkerState(DemolitionistReloadMarkerState state)
	{
		switch(state)
		{
			case DemolitionistReloadMarkerState.previousReload:
			{
				gameObject.SetActive(true);
				blinkingEffectsGroup.ResetToStart();
			}
			break;

			case DemolitionistReloadMarkerState.currentReload:
			{
				gameObject.SetActive(true);
				blinkingEffectsGroup.Play(true);
			}
			break;
			
			case DemolitionistReloadMarkerState.futureReload:
			{
				// futureReload deactivates the marker's own object. It returns only when a later
				// state change runs one of the other cases, which call SetActive(true).
				gameObject.SetActive(false);
			}
			break;
		}
	}

	void OnDestroy()
	{
		// Awake subscribed through onValueChangeImmediate, which adds to onValueChange.
		reloadMarkerState.onValueChange -= OnValueChanged_ReloadMarkerState;
	}
	#endregion 
}
