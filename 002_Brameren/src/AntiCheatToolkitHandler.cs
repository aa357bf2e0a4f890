/*
 * Two detection callbacks that each log an error naming the kind of cheat detected, and do nothing
 * else.
 */
using UnityEngine;

public class AntiCheatToolkitHandler : MonoBehaviour
{
	public void OnObscuredCheatDetected()
	{
		Debug.LogError((object)"OnObscuredCheatDetected");
	}

	public void OnSpeedHackCheatDetected()
	{
		Debug.LogError((object)"OnSpeedHackCheatDetected");
	}
}
