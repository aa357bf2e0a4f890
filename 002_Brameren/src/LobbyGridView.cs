using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Serialization;

public class LobbyGridView : MonoBehaviour
{
	[SerializeField]
	private LobbyPlayerCell lobbyPlayerCell = null;

	private List<LobbyPlayerCell> playerCells = new List<LobbyPlayerCell>();

	/// <summary>
	/// Subscribes and then rebuilds immediately, so the grid matches the current players when
	/// shown.
	/// </summary>
	private void OnEnable()
	{
		SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.OnPlayersChanged += OnPlayersChanged;

		OnPlayersChanged(SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.LobbyPlayerData);
	}

	/// <summary>
	/// Removes the handler while hidden, only if the manager still exists, so each OnEnable
	/// adds it back once.
	/// </summary>
	private void OnDisable()
	{
		if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Exists) {
			SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.OnPlayersChanged -= OnPlayersChanged;
		}
	}

	/// <summary>
	/// The handler is also removed on destroy, and only if the manager still exists.
	/// </summary>
	private void OnDestroy()
	{
		if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Exists) {
			SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.OnPlayersChanged -= OnPlayersChanged;
		}
	}

	private void OnPlayersChanged(List<LobbyMultiplayerPlayerData> newPlayerList)
	{
		RegenerateCells(newPlayerList);
	}

	public void RegenerateCells(List<LobbyMultiplayerPlayerData> playerList)
	{
		for (int i = 0; i < playerCells.Count; ++i) {
			Destroy(playerCells[i].gameObject);
		}
		playerCells.Clear();

		GameStartParams startParams = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetActiveStartParams();
		// One cell is made per configured player slot, not per joined player. This needs
		// playerList to hold at least that many entries, or the indexing throws.
		int playerAmount = startParams.MatchRules.players;
		for (int i = 0; i < playerAmount; ++i) {
			LobbyPlayerCell newCell = Instantiate(lobbyPlayerCell, transform);
			newCell.ApplyData(new LobbyPlayerCellData(i, playerList[i]));
			playerCells.Add(newCell);
		}
	}
}
