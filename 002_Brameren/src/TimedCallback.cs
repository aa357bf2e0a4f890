using System;
using UnityEngine;

/// <summary>
/// Calls a callback once after a delay. The timer is a component on the owner, so it runs only
/// while the owner is alive and active, and is dropped with it.
/// </summary>
public class TimedCallback : MonoBehaviour
{
	private Action<object[]> callback;
	private float timeLeft;
	private object[] data;

	/// <summary>
	/// Starts a timer on owner that calls callback with data after time seconds of game time.
	/// </summary>
	public static TimedCallback InstantiateTimer(Action<object[]> callback, float time, GameObject owner, params object[] data)
	{
		TimedCallback timer = owner.AddComponent<TimedCallback>();
		timer.callback = callback;
		timer.timeLeft = time;
		timer.data = data;
		return timer;
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		if (callback == null || timeLeft > 0f)
		{
			return;
		}
		// Cleared before the call, so the callback fires once even if it throws.
		Action<object[]> call = callback;
		callback = null;
		Destroy(this);
		call(data);
	}
}
