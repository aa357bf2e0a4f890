/*
 * Keeps a forced Photon region, restored from PlayerPrefs only in debug builds, and finds the best
 * region for a caller. The forced region is set from saved prefs at startup, changed by the
 * MultiplayerRegionForced command handler, and read by NetworkConnectionManager when it picks a
 * region. GetBestPhotonRegion answers with the forced region, then with a best region already in
 * preferences, and otherwise connects in BestRegion mode. NetworkConnectionManager passes its
 * OnConnectedToMaster on to this class; while pingTestCallback is set, that call runs the region
 * ping, which clears the callback before reporting.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections;
using UnityEngine;

public static class NetworkPingPhotonRegions
{
    /// <summary>
    /// Non-null only while a best-region lookup waits for the master connection or its ping; while
    /// it is set, NetworkConnectionManager skips its room step.
    /// </summary>
    static Action pingTestCallback;

    static CloudRegionCode forcedRegion = CloudRegionCode.none;
    public static CloudRegionCode ForcedRegion
    {
        get { return forcedRegion; }
    }

    public static void InitForcedRegionHandling()
    {
        CommandHandlers.RegisterCommandHandlers(typeof(NetworkPingPhotonRegions));
        if (Debug.isDebugBuild)
        {
            // int.MinValue marks a missing key. The saved value is only read in debug builds, so
            // in other builds this method never changes forcedRegion.
            int savedRegion = PlayerPrefs.GetInt("multiplayer_region_forced", int.MinValue);
            if (savedRegion != int.MinValue)
            {
                Debug.LogWarning("multiplayer_region_forced was found, setting forced region to " + ((CloudRegionCode)savedRegion).ToString());
                forcedRegion = (CloudRegionCode)savedRegion;
            }
        }
    }

    /// <summary>
    /// Returns true when the master connection was taken by a pending ping test.
    /// </summary>
    public static bool OnConnectedToMaster()
    {
        if (pingTestCallback != null)
        {
            pingTestCallback();
            return true;
        }
        return false;
    }

    public static void GetBestPhotonRegion(Action<CloudRegionCode> callback)
    {
        if (ForcedRegion != CloudRegionCode.none)
        {
            Debug.LogWarning("GetBestPhotonRegion: Forced region active, returning " + ForcedRegion);
            if (callback != null)
            {
                callback(ForcedRegion);
            }
            return;
        }
        GetBestPhotonRegionInternal(callback);
    }

    private static void GetBestPhotonRegionInternal(Action<CloudRegionCode> callback)
    {
        // A region already known from preferences is returned at once, without connecting.
        CloudRegionCode bestRegion = PhotonHandler.BestRegionCodeInPreferences;
        if (bestRegion != CloudRegionCode.none)
        {
            callback(bestRegion);
            return;
        }

        pingTestCallback = () =>
        {
            PhotonHandler.SP.StartCoroutine(PingPhotonRegionsRoutine((bestRegionCode) =>
            {
                pingTestCallback = null;
                callback(bestRegionCode);
            }));
        };

        string appVersion = "1.1.29290";

        PhotonNetwork.AuthValues = new AuthenticationValues(SingleSceneSingleton<PlayerProfile>.Instance.UID.ToString());
        PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
        PhotonNetwork.ConnectUsingSettings(appVersion);
    }

    private static IEnumerator PingPhotonRegionsRoutine(Action<CloudRegionCode> callback)
    {
        // Start the ping routine and wait for it to complete before sending response
        yield return PhotonHandler.SP.StartCoroutine(PhotonHandler.SP.PingAvailableRegionsCoroutine(false));
        callback(PhotonHandler.BestRegionCodeInPreferences);
    }

    /// <summary>
    /// Passing enabled as false clears the forced region. Clearing deletes the saved key; any other
    /// region is saved, and InitForcedRegionHandling reads it back in debug builds.
    /// </summary>
    [CommandHandler(Name = "MultiplayerRegionForced")]
    private static void NetworkSendSyncCall(CloudRegionCode region, bool enabled = true)
    {
        if (!enabled)
        {
            region = CloudRegionCode.none;
        }

        forcedRegion = region;
        if (forcedRegion == CloudRegionCode.none)
        {
            PlayerPrefs.DeleteKey("multiplayer_region_forced");
        }
        else
        {
            PlayerPrefs.SetInt("multiplayer_region_forced", (int)forcedRegion);
        }
    }
}
