/*
 * Base for views that rebuild themselves from one data value. Subclasses override InstantiateUI,
 * ClearUI and CreateUI. Awake subscribes to data and builds for the current value. Each later
 * change clears the old value's UI before creating the new one.
 */
using UnityEngine;

public abstract class EventDrivenUI<T> : MonoBehaviour
{
	#region Instance Variables
	public readonly EventVariable<MonoBehaviour, T> data;
	#endregion 


	#region Constructor
	public EventDrivenUI()
	{
		data = new EventVariable<MonoBehaviour, T>(this, default(T), false);
	}
	#endregion


	#region MonoBehaviour
	void Awake()
	{
		data.onValueChange += Data_onValueChange;

		// InstantiateUI runs once in Awake even for the default value. CreateUI runs only for a
		// non-null value.
		InstantiateUI(data.value);
		if(data.value != null)
		{
			CreateUI(data.value);
		}
	}

	void OnDestroy()
	{
		data.onValueChange -= Data_onValueChange;
	}
	#endregion 


	#region Events
	/// <summary>
	/// A null old value skips ClearUI and a null new value skips CreateUI, so setting data to null
	/// only clears.
	/// </summary>
	void Data_onValueChange(MonoBehaviour source, T oldValue, T newValue)
	{
		if(oldValue != null)
		{
			ClearUI(oldValue);
		}
		if(newValue != null)
		{
			CreateUI(newValue);
		}
	}
	#endregion 


	#region Logic to override
	protected virtual void InstantiateUI(T value)
	{
	}

	protected virtual void ClearUI(T oldValue)
	{
	}

	protected virtual void CreateUI(T newValue)
	{
	}
	#endregion 
}
