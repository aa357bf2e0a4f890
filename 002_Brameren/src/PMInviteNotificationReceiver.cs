/*
 * Bridges private match invite events to the notification manager. Start waits each frame until
 * MetaGame exists, then subscribes. OnDestroy unsubscribes if PrivateMatch is still set. Invites
 * queue a 4-second toast, and declines remove the matching one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PMInviteNotificationReceiver : NotificationReceiver
{
    [SerializeField]
    private PMInviteNotificationToast notificationPrefab = null;
    protected override IEnumerator Start()
    {
        while (!SingleSceneSingleton<MetaGame>.Exists)
            yield return null;

        MetaGame.PrivateMatch.OnNewPlayerInvite += OnNewPlayerInvite;
        MetaGame.PrivateMatch.OnPlayerInviteDeclined += OnPlayerInviteDeclined;
    }

    protected override void OnDestroy()
    {
        // Start may not have subscribed yet; removing a handler that was never added is harmless
        // for a C# event.
        if(MetaGame.PrivateMatch != null)
        {
            MetaGame.PrivateMatch.OnNewPlayerInvite -= OnNewPlayerInvite;
            MetaGame.PrivateMatch.OnPlayerInviteDeclined -= OnPlayerInviteDeclined;
        }
    }

    private void OnNewPlayerInvite(ServerGameInvite gameInvite)
    {
        // No invite toast is shown while already inside a private lobby.
        if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Exists && SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby)
        {
            return;
        }

        float displayDuration = 4f;
        SingleSceneSingleton<NotificationManager>.Instance.AddNotification(new PMInviteNotificationData(notificationPrefab, displayDuration)
        {
            hostName = gameInvite.hostName,
            hostUID = gameInvite.hostUID
        });
    }

    private void OnPlayerInviteDeclined(ServerGameInvite gameInvite)
    {
        float displayDuration = 4f;
        // Only hostUID is filled because that is all Equals compares; prefab and duration play no
        // part in the removal.
        SingleSceneSingleton<NotificationManager>.Instance.RemoveNotification(new PMInviteNotificationData(notificationPrefab, displayDuration)
        {
            hostUID = gameInvite.hostUID
        });
    }
}
