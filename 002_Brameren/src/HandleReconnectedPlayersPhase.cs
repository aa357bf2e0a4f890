using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandleReconnectedPlayersPhase : Phase {
    protected override IEnumerator ExecuteRoutine() {

        List<int> reconnectedPlayerIds = SingleSceneSingleton<BoardManager>.Instance.reconnectedPlayerIds;

        NetworkSyncByteDataNode resolvePhaseNode = SingleSceneSingleton<BoardManager>.Instance.resolvePhaseNode;
        // if none reconnected, or no resolve node, nothing to do here! return early
        if (reconnectedPlayerIds.Count == 0 || resolvePhaseNode == null) {
            yield break;
        }

        Debug.Log("HandleReconnectedPlayersPhase updating playerdata of reconnected players to match new photonId & turning off aiControlled state");
        for (int i = 0; i < reconnectedPlayerIds.Count; i++) {
            // first get the new photonId from the match
            int reconnectedPhotonId = reconnectedPlayerIds[i];

            // still need the node data keyed by photonId
            if (resolvePhaseNode.playersData.ContainsKey(reconnectedPhotonId)) {
                // Returns -1 when the photon id matches no known player.
                long playerUid = SingleSceneSingleton<NetworkPlayersManager>.Instance.GetPhotonPlayerUID(reconnectedPhotonId);
                if (playerUid == -1) {
                    Debug.Log("HandleReconnectedPlayersPhase failed to find photon player uid matching photon id: " + reconnectedPhotonId);
                } else {
                    // now loop through current mapData playersData to find entry matching playerUid
                    MultiplayerCollectionData[] playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
                    foreach (MultiplayerCollectionData playerData in playersData) {
                        // if we find it
                        if (playerData.uid == playerUid) {
                            // now set aiControlled to false, and update the photonId
                            bool needsUpdatedPhotonId = playerData.aiControlled;

                            Debug.Log("HandleReconnectedPlayersPhase found matching player, setting aiControlled to false");
                            playerData.aiControlled = false;

                            if (playerData.photonId != reconnectedPhotonId) {
                                needsUpdatedPhotonId = true;
                                string extraInfo = string.Format("(old: {0}, new: {1})", playerData.photonId, reconnectedPhotonId);
                                Debug.Log("HandleReconnectedPlayersPhase photonId is no longer accurate! Updating it now" + extraInfo);
                                playerData.photonId = reconnectedPhotonId;
                            }

                            if (needsUpdatedPhotonId) { 
                                // we should add a reconnect act to the user's path now.
                                PlayerObject playerObject = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(playerUid, true);
                                if (playerObject != null) {
                                    SingleSceneSingleton<BoardManager>.Instance.reconnectActs.Add(new SaveableReconnectAct(playerObject, reconnectedPhotonId));
                                }
                            }
                            
                            // Player uids are treated as unique, so the search stops at the first
                            // match.
                            break;
                        }
                    }
                }
            }
        }

        Debug.Log("HandleReconnectedPlayersPhase done updating playerdata");

        // leaving some helpful feedback here in case something goes wrong here with photonId => uids mapping
        yield break;
    }
}
