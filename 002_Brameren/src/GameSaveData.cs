/*
 * Serializable snapshot of one game moment: player data, map identity and state, score and seed.
 * The next board object ID, the turn and the phase are read from running singletons, so
 * construction needs the player manager, board manager and simulation to be present.
 */
using LinqExtensions;
using System;

[Serializable]
public class GameSaveData
{
    public MultiplayerPlayerData[] multiPlayerPlayerData;

    public MapIdentifier mapIdentifier;

    public MapDataSaveData mapDataSaveData;

    public BaseScoreBoardSaveData scoreData;

    public int seedData;

    public short currentBoardObjectID;

    public byte currentTurn;

    public byte currentPhase;

    public GameSaveData(MapIdentifier mapIdentifier, MapDataSaveData mapData, BaseScoreBoardSaveData scoreData, int seedData)
    {
        // Each player's serializeData is wrapped in a new MultiplayerPlayerData through its
        // constructor rather than stored directly.
        MultiplayerPlayerData[] multiPlayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.SelectSafeArray(i => i.serializeData);
        multiPlayerPlayerData = new MultiplayerPlayerData[multiPlayerData.Length];
        for (int i = 0; i < multiPlayerData.Length; i++)
        {
            multiPlayerPlayerData[i] = new MultiplayerPlayerData(multiPlayerData[i]);
        }

        this.mapIdentifier = mapIdentifier;
        this.mapDataSaveData = mapData;
        this.scoreData = scoreData;
        this.seedData = seedData;
        currentBoardObjectID = BoardObject.currentUniqueIdentifier;
        currentTurn = SingleSceneSingleton<BoardManager>.Instance.CurrentTurn;
        currentPhase = SingleSceneSingleton<GameSimulation>.Instance.CurrentPhaseIndex;
    }
}
