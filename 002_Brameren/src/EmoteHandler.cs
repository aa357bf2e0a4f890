/*
 * Shows player emotes and shares them with other players, at most one per player uid each second.
 * A local emote is sent as JSON to the other players when the match is online, then shown locally.
 * Remote emotes arrive through a network callback that is registered only while the component is
 * enabled; they are parsed, throttled and shown. Showing an emote raises OnShowEmote for
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class EmoteHandler : SingleSceneSingleton<EmoteHandler>
{
    public const float C_EmoteCooldown = 1f;
    /// <summary>
    /// Last accepted emote time per uid, in unscaled seconds, shared by the outgoing send check and
    /// the incoming show check.
    /// </summary>
    Dictionary<long, float> emoteUseTimestamps = new Dictionary<long, float>();

    protected override void Awake()
    {
        base.SetInstance(this);
        
    }

    private void OnEnable()
    {
        NetworkSendDataToOthersHandler.AddCallback(NetworkSendDataTypes.Emote, OnEmoteReceived);
    }

    private void OnDisable()
    {
        NetworkSendDataToOthersHandler.RemoveCallback(NetworkSendDataTypes.Emote, OnEmoteReceived);
    }

    public void SendEmote(int emoteIndex)
    {
        var uid = PlayerProfile.Instance.UID;
        var isOnline = GameController.Instance.GameModeData.isOnline;
        if (isOnline)
        {
            this.SendEmote(uid, emoteIndex);
        }
        this.ShowEmote(uid, emoteIndex);
    }

    void SendEmote(long uid, int emoteIndex)
    {
        if (!emoteUseTimestamps.ContainsKey(uid))
            emoteUseTimestamps.Add(uid, float.MinValue);

        // Example: a send accepted at 10.0 s blocks everything up to and including 11.0 s; a send
        // at 11.01 s goes through.
        if (Time.unscaledTime <= emoteUseTimestamps[uid] + C_EmoteCooldown)
            return;

        emoteUseTimestamps[uid] = Time.unscaledTime;

        EmoteNetworkData data = new EmoteNetworkData
        {
            uid = uid,
            emoteIndex = emoteIndex
        };

        var json = JsonUtility.ToJson(data);
        NetworkSendDataToOthersHandler.SendDataToOtherPlayers(NetworkSendDataTypes.Emote, json);
    }

    void OnEmoteReceived(string json)
    {
        // Remote emotes are dropped until GameController has finished waiting for data and turned
        // emotes on.
        if (!Singleton<GameController>.Instance.emotesEnabled)
            return;
        
        Debug.Log("OnEmoteReceived " + json);

        EmoteNetworkData data = null;
        try
        {
            data = JsonUtility.FromJson<EmoteNetworkData>(json);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        if (data == null)
            return;

        this.ShowEmote(data.uid, data.emoteIndex);
    }

    void ShowEmote(long uid, int emoteIndex)
    {
        // The local player's own emotes skip this throttle; for them only the network send is
        // limited.
        if (uid != PlayerProfile.Instance.UID)
        {
            if (!emoteUseTimestamps.ContainsKey(uid))
                emoteUseTimestamps.Add(uid, float.MinValue);

            if (Time.unscaledTime <= emoteUseTimestamps[uid] + C_EmoteCooldown)
                return;

            emoteUseTimestamps[uid] = Time.unscaledTime;
        }

        Debug.Log("ShowEmote " + uid + ", index " + emoteIndex);
        TriggerShowEmote(uid, emoteIndex);
    }

    public event Action<long, int> OnShowEmote;

    public void TriggerShowEmote(long uid, int emoteIndex)
    {
        if (this.OnShowEmote != null)
            this.OnShowEmote(uid, emoteIndex);
    }
}
