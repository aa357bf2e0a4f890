/*
 * Holds the one pending matchmaking callback that the offline, online and private matchmakers
 * share, and the server round trip that starts a match. TrySetCallback claims that slot and stamps
 * it with the current real time. Asynchronous replies carry the stamp and are dropped unless the
 * same request still owns the slot. DoCallback frees the slot before it invokes the stored
 * callback, so the slot answers each request at most once. Subclasses supply matchmaking and
 * cancellation.
 */
using System;
using System.Collections.Generic;
using Brameren;
using TSFoxgloveExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;

public abstract class BaseMatchMaking
{
    protected float startMatchMakeTimestamp;

    protected Action<MultiplayerData> activeMatchmakeCallback;

    public abstract void StartMatchmake(GameStartParams data, Action<MultiplayerData> callback);
    public abstract void CancelMatchMake(Action<string> cb);

    public void StartMatch(GameModeData data, Action<MultiplayerData> callback)
    {
        // A match request may name a town tier or a game event, but not both. This check runs
        // before the slot is claimed, so the error goes straight to the caller.
        if (data.townTierId != TownTiersIdentifier.None && data.gameEventId != GameEventIdentifier.None)
        {
            Debug.LogError("BaseMatchMaking::StartMatch: Error, towntier & gamevent are both set, that shouldn't be possible!");
            callback?.Invoke(new MultiplayerData(MultiplayerResponseType.StartMatchError));
            return;
        }
        float callbackTimestamp;
        // When the slot is taken or the callback is null, the caller gets the error directly and
        // any callback already pending is left untouched.
        if (!TrySetCallback(callback, out callbackTimestamp))
        {
            callback?.Invoke(new MultiplayerData(MultiplayerResponseType.StartMatchError));
            return;
        }

        // The reply handler captures this request's stamp so ServerMMResponse can tell this
        // request apart from a later one.
        SingleSceneSingleton<MetaGame>.Instance.UserData.Execute("start match",
            json =>
            {
                json.Name("isCustomMatch").Value(data.isCustomMatch ? 1 : 0);
                json.Name("townTierId").Value((short)data.townTierId);
                json.Name("gameEventId").Value((short) data.gameEventId);
                json.Name("gameEventMultiplierIndex").Value(data.gameEventMultiplierIndex);
                json.Name("matchAnteIdentifier").Value((short)data.goldMatchAnte);

            }, (error, recv, changes) => ServerMMResponse(error, recv, changes, callbackTimestamp));
    }
    private void ServerMMResponse(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes,
		float callbackTimestamp)
    {
		// An empty slot means the request was cancelled or already answered, and a different stamp
		// means a newer request owns the slot; in both cases the reply is ignored.
		if (activeMatchmakeCallback == null || startMatchMakeTimestamp != callbackTimestamp)
		{
			return;
		}

		if (error != null)
		{
			Debug.LogErrorFormat("StartMatch error response: {0}", error);
			DoCallback(new MultiplayerData(MultiplayerResponseType.StartMatchError));
			return;
		}

		string errCode;
		// A reply that arrives without a transport error can still carry an errCode entry from the
		// server, and that entry is treated as a failure.
		if (recv.TryGetValue("errCode", out errCode))
		{
			Debug.LogErrorFormat("Server returned error: {0}", errCode);
			DoCallback(new MultiplayerData(MultiplayerResponseType.StartMatchError));
			return;
		}

	    DoCallback(new MultiplayerData(MultiplayerResponseType.Success));
    }

    protected bool TrySetCallback(Action<MultiplayerData> callback, out float callbackTimestamp)
    {
        callbackTimestamp = Time.realtimeSinceStartup;

        if (activeMatchmakeCallback != null)
        {
            Debug.LogError("A callback already exists! If current must be stopped, cancel it!");
            return false;
        }

        if (callback == null)
        {
            Debug.LogError("Invalid request, cannot set null callback!");
            return false;
        }

        startMatchMakeTimestamp = callbackTimestamp;
        activeMatchmakeCallback = callback;
        return true;
    }

    protected void DoCallback(MultiplayerData data)
    {
        // The slot is cleared before the invoke so the callback can start a new request without
        // TrySetCallback rejecting it.
        var cb = activeMatchmakeCallback;
        startMatchMakeTimestamp = 0;
        activeMatchmakeCallback = null;
        cb?.Invoke(data);
    }

    /// <summary>
    /// Changes the given player's class entries in place and returns the same object. When the
    /// rules disallow player gear, every selected class gets an empty gear array.
    /// </summary>
    protected static MultiplayerCollectionData LocalValidatePlayerDataForMode(MatchRules matchRules,
        MultiplayerCollectionData player)
    {
        if (!matchRules.usePlayerGear)
        {
            foreach (var cls in player.selectedClasses)
            {
                cls.gears = new GearIdentifier[0];
            }
        }

        return player;
    }
}
