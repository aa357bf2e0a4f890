/*
 * Spawns emote bubbles when EmoteHandler raises OnShowEmote. Each bubble is placed under the
 * assigned canvas and aimed at the sender's board object. playerObjectRefs holds the latest bubble
 * per player uid, so a new emote fades out the previous one for that player first. EmoteHandler
 * may appear or vanish while this component is enabled, so Update polls for it and subscribes or
 * unsubscribes to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmoteShower : MonoBehaviour
{
	#region Serialized Variables
	[SerializeField] EmoteObject prefab;
	[SerializeField] EmoteReferenceData emoteReferenceData;
	[SerializeField] Canvas canvas;
	[SerializeField] Vector2 offset;
	#endregion 
	

	#region Instance Variables
	/// <summary>
	/// Set only by a successful subscribe. TryUnregisterForEmote clears it even when the handler no
	/// longer exists, so Update can subscribe again later.
	/// </summary>
	bool didRegisterForEmoteHandler = false;
	Dictionary<long, EmoteObject> playerObjectRefs = new Dictionary<long, EmoteObject>();
	#endregion 


	#region MonoBehaviour
	void OnEnable()
	{
		TryRegisterForEmote();
	}

	void OnDisable()
	{
		TryUnregisterForEmote();

        Resources.UnloadAsset(emoteReferenceData);
    }
    #endregion

    #region Management  
    void TryRegisterForEmote()
	{
		if (SingleSceneSingleton<EmoteHandler>.Exists)
		{
			SingleSceneSingleton<EmoteHandler>.Instance.OnShowEmote += OnShowEmote;
			didRegisterForEmoteHandler = true;
		}
	}

	void TryUnregisterForEmote()
	{
		if (SingleSceneSingleton<EmoteHandler>.Exists)
		{
			SingleSceneSingleton<EmoteHandler>.Instance.OnShowEmote -= OnShowEmote;
		}
		didRegisterForEmoteHandler = false;

	}

	void Update()
	{
		if (!didRegisterForEmoteHandler && SingleSceneSingleton<EmoteHandler>.Exists)
		{
			TryRegisterForEmote();
		}
		else if (didRegisterForEmoteHandler && !SingleSceneSingleton<EmoteHandler>.Exists)
		{
			TryUnregisterForEmote();
		}
	}
	#endregion 


	#region Emote
	void OnShowEmote(long playerUID, int emoteIndex)
	{
		Debug.Log("Showing emote for player: " + playerUID + ", emote index = " + emoteIndex);
		CreateEmoteIcon(playerUID, emoteIndex);
	}

	public void CreateEmoteIcon(long uid, int emoteIndex)
	{
		// Destroy previous emote icon if one exists
		if(playerObjectRefs.ContainsKey(uid))
		{
			EmoteObject existing = playerObjectRefs[uid];
			if(existing != null)
			{
				existing.ForceStop();
			}
			playerObjectRefs.Remove(uid);
		}

		// Get info
		EmoteReferenceData.EmoteReference emoteReference = emoteReferenceData.GetReference(emoteIndex);

		// Create the on-screen indicator.
		PlayerObject player = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(uid, true);
		BaseVisualBoardObject visObj = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualBoardObject(player);

		EmoteObject emoteObject = Instantiate(prefab, canvas.transform);
		emoteObject.Play(canvas, uid, visObj, emoteReference);

		playerObjectRefs.Add(uid, emoteObject);
	}
	#endregion
}
