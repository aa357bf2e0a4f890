/*
 * Drives a three-marker reload counter from a single ActionIconType value. When actionIconType
 * changes, the handler turns the first, second or third reload value into a
 * previous/current/future state for each marker and shows the button. Any other value only hides
 * the button. Each marker reacts to its own state value.
 */
using UnityEngine;

public class DemolitionistReloadCounterActionButton : MonoBehaviour
{
	#region Instance Variables
	/// <summary>
	/// This is the only input to the counter. Callers set its value, and
	/// OnValueChanged_ActionIconType turns each change into marker states and visibility.
	/// </summary>
	public readonly EventVariable<DemolitionistReloadCounterActionButton, ActionIconType> actionIconType;
	#endregion


	#region Serialized Variables
	[SerializeField] DemolitionistReloadMarker firstMarker;
	[SerializeField] DemolitionistReloadMarker secondMarker;
	[SerializeField] DemolitionistReloadMarker thirdMarker;
	#endregion


	#region MonoBehaviour
	DemolitionistReloadCounterActionButton()
	{
		// The initial value is None, which the switch sends to the default branch, so a handled
		// initial value hides the button.
		actionIconType = new EventVariable<DemolitionistReloadCounterActionButton, ActionIconType>(this, ActionIconType.None, false);
	}

	void Awake()
	{
		actionIconType.onValueChangeImmediate += OnValueChanged_ActionIconType;
	}
	#endregion


	#region Events
	/// <summary>
	/// Only newValue is used. Every value other than the three reload cases, None included, falls
	/// through to SetState_Default.
	/// </summary>
	void OnValueChanged_ActionIconType(DemolitionistReloadCounterActionButton source, ActionIconType oldValue, ActionIconType newValue)
	{
		switch(newValue)
		{
			case ActionIconType.DemolitionistReloadFirst:
			{
				SetState_FirstReload();
			}
			break;
			
			case ActionIconType.DemolitionistReloadSecond:
			{
				SetState_SecondReload();
			}
			break;

			case ActionIconType.DemolitionistReloadThird:
			{
				SetState_ThirdReload();
			}
			break;
			
			default:
			{
				SetState_Default();
			}
			break;
		}
	}

	/// <summary>
	/// Markers before the current reload get previousReload, the current one gets currentReload and
	/// later ones get futureReload. For example, the second reload gives previous, current, future.
	/// </summary>
	void SetState_FirstReload()
	{
		firstMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.currentReload;
		secondMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.futureReload;
		thirdMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.futureReload;
		// The button is activated again on every reload state because SetState_Default deactivates
		// it.
		gameObject.SetActive(true);
	}

	void SetState_SecondReload()
	{
		firstMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.previousReload;
		secondMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.currentReload;
		thirdMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.futureReload;
		gameObject.SetActive(true);
	}

	void SetState_ThirdReload()
	{
		firstMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.previousReload;
		secondMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.previousReload;
		thirdMarker.reloadMarkerState.value = DemolitionistReloadMarkerState.currentReload;
		gameObject.SetActive(true);
	}

	void SetState_Default()
	{
		// Only the button is hidden. The marker states stay as they were until the next reload
		// case sets all three again.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Awake subscribes through onValueChangeImmediate, which adds the handler to onValueChange, so
	/// removing it from onValueChange undoes that.
	/// </summary>
	void OnDestroy()
	{
		actionIconType.onValueChange -= OnValueChanged_ActionIconType;
	}
	#endregion
}
