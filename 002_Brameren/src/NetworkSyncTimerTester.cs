/*
 * Debug overlay that creates a timer with a 5 second sync window and a 20 second wait window, and
 * shows its state on each GUI pass while connected. The button calls StartTimer, which writes
 * stamps only when the room has none for this timer. The labels show the sync and wait flags, the
 * elapsed times and the times left.
 */
using UnityEngine;

public class NetworkSyncTimerTester : MonoBehaviour
{
    private NetworkSyncTimer syncTimer;

    private void Awake()
    {
        syncTimer = new NetworkSyncTimer("SyncTest", 5, 20);
    }

    private void OnGUI()
    {
        // Draws nothing until connected, because the timer reads room properties.
        if (!SingleSceneSingleton<NetworkConnectionManager>.Exists ||
            !NetworkConnectionManager.IsConnectedAndReady)
        {
            return;
        }

        GUI.Box(new Rect(0, 0, 300, 400), string.Empty);
        GUI.Box(new Rect(0, 0, 300, 400), string.Empty);
        GUI.Box(new Rect(0, 0, 300, 400), string.Empty);

        GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.fontSize = 28;

        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 28;

        if (GUI.Button(new Rect(10, 10, 150, 100), "Reset timer", buttonStyle))
        {
            syncTimer.StartTimer();
        }

        GUI.Label(new Rect(10, 120, 300, 35), syncTimer.IsSyncWaiting.ToString(), labelStyle);
        GUI.Label(new Rect(10, 160, 300, 35), syncTimer.SyncTime.ToString(), labelStyle);
        GUI.Label(new Rect(10, 200, 300, 35), syncTimer.SyncTimeLeft.ToString(), labelStyle);

        GUI.Label(new Rect(10, 280, 300, 35), syncTimer.IsWaiting.ToString(), labelStyle);
        GUI.Label(new Rect(10, 320, 300, 35), syncTimer.WaitingTime.ToString(), labelStyle);
        GUI.Label(new Rect(10, 360, 300, 35), syncTimer.WaitingTimeLeft.ToString(), labelStyle);
    }
}
