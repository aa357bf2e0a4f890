/*
 * Builds private-lobby match data on the client instead of searching for players. StartMatchmake
 * is not supported; CreatePrivateMultiplayerData assembles a one-player MultiplayerData from the
 * local profile, the selected team and the lobby's network details. The rules' player count is
 * stored separately as initialPlayerCount. CreateAIMultiplayerPlayerData builds bot entries with
 * the same team size as the local selection.
 */
using System;
using System.Collections.Generic;
using Brameren;
using ParseExtensions;
using UnityEngine;

public class PrivateMatchMaking : BaseMatchMaking
{
    private static PrivateMatchMaking instance;

    public static PrivateMatchMaking Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PrivateMatchMaking();
            }
            return instance;
        }
    }

    public PrivateMatchMaking() { }

    public override void StartMatchmake(GameStartParams data, Action<MultiplayerData> callback)
    {
        // This always throws, so this matchmaker never claims the callback slot when starting.
        throw new NotSupportedException();
    }

    public static MultiplayerData CreatePrivateMultiplayerData(GameStartParams startParams, LobbyMultiplayerPlayerData playerData)
    {
        int randomNum = UnityEngine.Random.Range(0, 10000);

        // Only the local player is listed, so the array size sets how many entries are returned,
        // not the rules' player count.
        MultiplayerCollectionData[] matchedPlayers = new MultiplayerCollectionData[1];

        matchedPlayers[0] = CreateLocalMultiplayerPlayerData(playerData.matchMakingPlayerIndex);
        // The lobby's values overwrite the region of 0 that CreateLocalMultiplayerPlayerData sets.
        matchedPlayers[0].photonId = playerData.photonId;
        matchedPlayers[0].photonRegion = playerData.photonRegion;

        for (int i = 0; i < matchedPlayers.Length; i++)
        {
            LocalValidatePlayerDataForMode(startParams.MatchRules, matchedPlayers[i]);
        }

        // The map is picked at random from the rules' filters, and the integer Range excludes its
        // upper bound.
        int mapFilterIndex = UnityEngine.Random.Range(0, startParams.MatchRules.mapFilters.Length);
        MapIdentifier mapIdentifier = startParams.MatchRules.mapFilters[mapFilterIndex];

        MultiplayerData mpData = new MultiplayerData(MultiplayerResponseType.Success, mapIdentifier,
            matchedPlayers, randomNum, string.Empty, true);
        mpData.initialPlayerCount = startParams.MatchRules.players;
        return mpData;
    }


    /// <summary>
    /// Clears any pending callback with a Cancelled answer, then calls cb with null.
    /// </summary>
    public override void CancelMatchMake(Action<string> cb)
    {
        DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
        cb?.Invoke(null);
    }

    private static MultiplayerCollectionData CreateLocalMultiplayerPlayerData(int index)
    {
        long uid;

        uid = PlayerProfile.Instance.UID;

        // There is one class entry per card in the selected team, each with that card's current
        // rarity and saved gear selection.
        ClassData[] classData = new ClassData[MetaGame.CharacterCards.TeamSelected.Length];

        for (int i = 0; i < MetaGame.CharacterCards.TeamSelected.Length; i++)
        {
            PlayerClassIdentifier pci = MetaGame.CharacterCards.TeamSelected[i];

            classData[i] = new ClassData
            {
                playerClass = pci,
                rarity = MetaGame.CharacterCards.GetCurrentRarity(pci),
                gears = MetaGame.CharacterCards.GetCardData(pci).gearSelection
            };
        }

        var lvl = PlayerProfile.Instance.Level.value;
        string nickName = PlayerProfile.Instance.Nick.value;
        bool AI;
        var wanted = false;
        var killStreak = 0;
        var wantedBounty = 0;

        AI = false;

        var rMatchResolveData = new MatchResolveData();
        rMatchResolveData.wanted = wanted;
        rMatchResolveData.killStreak = (byte)killStreak;
        rMatchResolveData.wantedBounty = wantedBounty;

        return new MultiplayerCollectionData()
        {
            matchMakingIndex = index,
            nickName = nickName,
            photonRegion = 0,
            selectedClasses = classData,
            uid = uid,
            MatchResolveData = rMatchResolveData
        };
    }

    public static MultiplayerCollectionData CreateAIMultiplayerPlayerData(int index)
    {
        const bool AI = true;
        // A bot's uid comes from its index and is never positive; matchMakingIndex is not set and
        // keeps its default.
        long uid = -index;
        var wanted = false;
        var killStreak = 0;
        var wantedBounty = 0;
        string nickName = DataManager.SettingsModel.TryGetRandomBotName();

        List<PlayerClassIdentifier> allClasses = DataManager.PlayerClassModel.GetClassList();
        ClassData[] classData = new ClassData[MetaGame.CharacterCards.TeamSelected.Length];

        for (int i = 0; i < classData.Length; i++)
        {
            // Classes are drawn independently, so a bot can repeat a class. Rarity runs from 1 up
            // to, but not including, RarityCount, and bots carry no gear.
            PlayerClassIdentifier plyIdent = allClasses[UnityEngine.Random.Range(0, allClasses.Count)];

            classData[i] = new ClassData
            {
                playerClass = plyIdent,
                rarity = (CardRarityIdentifier)UnityEngine.Random.Range(1, DataManager.CardRarityModel.RarityCount),
                gears = new GearIdentifier[0]
            };
        }

        MatchResolveData resolveData = new MatchResolveData();
        resolveData.wanted = wanted;
        resolveData.killStreak = (byte)killStreak;
        resolveData.wantedBounty = wantedBounty;

        return new MultiplayerCollectionData()
        {
            nickName = nickName,
            photonRegion = 0,
            selectedClasses = classData,
            uid = uid,
            aiControlled = AI,
            MatchResolveData = resolveData
        };
    }
}
