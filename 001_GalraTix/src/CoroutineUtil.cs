/*
 * Hands out shared yield instructions for coroutines so that repeated waits can reuse one object
 * instead of allocating a new one each time. The end-of-frame and fixed-update waits are single
 * static instances. WaitForSeconds objects are cached per duration in two dictionaries, one keyed
 * by int and one by float, so 2 and 2f get separate entries. Realtime waits are created fresh on
 * every call, and the caches are never emptied.
 */
using System.Collections.Generic;
using UnityEngine;
public class CoroutineUtil
{
	private static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
	private static WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
	private static Dictionary<int, WaitForSeconds> WaitForSecondsICache = new Dictionary<int, WaitForSeconds>();
	private static Dictionary<float, WaitForSeconds> WaitForSecondsFCache = new Dictionary<float, WaitForSeconds>();
	public static WaitForEndOfFrame WaitForEndOfFrame { get { return endOfFrame; } }
	public static WaitForFixedUpdate WaitForFixedUpdate { get { return fixedUpdate; } }
	public static WaitForSeconds WaitForSeconds(int seconds)
	{
		// The first call with 3 creates and stores the wait, and later calls with 3 return that
		// same object.
		if (WaitForSecondsICache.ContainsKey(seconds))
		{
			return (WaitForSecondsICache[seconds]);
		}
		WaitForSeconds wait = new WaitForSeconds(seconds);
		WaitForSecondsICache.Add(seconds, wait);
		return wait;
	}
	public static WaitForSeconds WaitForSeconds(float seconds)
	{
		if (WaitForSecondsFCache.ContainsKey(seconds))
		{
			return (WaitForSecondsFCache[seconds]);
		}
		WaitForSeconds wait = new WaitForSeconds(seconds);
		WaitForSecondsFCache.Add(seconds, wait);
		return wait;
	}
	public static WaitForSecondsRealtime WaitForSecondsRealtime(int seconds)
	{
		WaitForSecondsRealtime wait = new WaitForSecondsRealtime(seconds);
		return wait;
	}
	public static WaitForSecondsRealtime WaitForSecondsRealtime(float seconds)
	{
		WaitForSecondsRealtime wait = new WaitForSecondsRealtime(seconds);
		return wait;
	}
}
