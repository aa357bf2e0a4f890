/*
 * Mirrors a networked sync timer. Initialize creates the timer under a name made unique by a call
 * id from the game controller. While that timer waits to sync, the base class skips updates.
 */
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class OnlineTurnTimer : BaseTurnTimer
{
	//DESIGN - Reduced sync time for test
	private const float SYNC_TIME = 0.5f;

	private NetworkSyncTimer syncTimer;

	/// <summary>
	/// Must run before Start, UpdateSub, IsFinished or IsInitializing, since each of them uses
	/// syncTimer.
	/// </summary>
	public override void Initialize(float turnTime)
	{
		turnTimeLeft.value = turnTime;

		int callId = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.Timer);

		syncTimer = new NetworkSyncTimer("TurnTimer" + callId, SYNC_TIME, turnTime);

		Debug.Log("OnlineTurnTimer::Initialize with callID: " + callId);
	}

	public override void StartSub()
	{
		syncTimer.StartTimer();
		Debug.Log("OnlineTurnTimer::StartSub raised, doing sync");
	}

	public override void UpdateSub()
	{
		// Time left is copied from the sync timer on each update rather than counted here.
		turnTimeLeft.value = syncTimer.WaitingTimeLeft;
	}

	public override bool IsFinished()
	{
		return syncTimer.IsFinished;
	}

	public override bool IsInitializing()
	{
		if (syncTimer.IsSyncWaiting)
		{
			return true;
		}

		// Normal waiting.
		return false;
	}
}
