/*
 * Serializable lobby entry for one player: identity and Photon ids, host flag, the class, rarity
 * and gears picked in the lobby, and the player's connection state.
 */
using UnityEngine;

[System.Serializable]
public class LobbyMultiplayerPlayerData
{
    public long uid;
    public string nickName; //uifields
    public bool isCustomGameHost;
    public int photonId;
    public int matchMakingPlayerIndex = 1000;
    public long photonRegion; 
    public PlayerClassIdentifier selectedClass; //lobby selection
    public CardRarityIdentifier selectedClassRarity; //lobby selection
    public GearIdentifier[] selectedGears; //lobby selection
    public State connectionState;

    public enum State
    {
        None,
        Invited,
        Declined,
        Connected,
        Disconnected,
        Kicked,
    }
}
