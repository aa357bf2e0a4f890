/*
 * Holds the match-wide multiplayer result and, for each player, two records. One is small static
 * data: ante, matchmaking and UI index, region, nickname and host flag. The other is a
 * serializable player record: uid, classes, Photon id, AI flag and match tally.
 * MultiplayerCollectionData forwards its properties to those two records, so setting a property
 * writes into the record underneath, and it derives the player's skull and display colors from the
 * UI index. MultiplayerData bundles the players with map, seed, room and custom-match flag, and
 * counts real players.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerCollectionData
{
    public MultiplayerStaticData staticData; // small number of data that defines the collection data (*Array? uid, matchanteid, matchmakingindex, uiindex, photonvalues, photonstuff, nickname)
    public MultiplayerPlayerData serializeData; // bigger, more variable data -- this is what is sent around (* for custom matches? uid, classdata, classpassives, max + current health)

    public MultiplayerCollectionData()
    {
        this.staticData = new MultiplayerStaticData();
        this.serializeData = new MultiplayerPlayerData();
    }

    /// <summary>
    /// Keeps the passed objects by reference; no copies are made.
    /// </summary>
    public MultiplayerCollectionData(MultiplayerStaticData staticData, MultiplayerPlayerData serializeData)
    {
        this.staticData = staticData;
        this.serializeData = serializeData;
    }

    public void UpdateMultiplayerData(MultiplayerPlayerData serializeData)
    {
        // Replaces only the player record; static data such as nickname and UI index is kept.
        this.serializeData = serializeData;
    }

    public SkullColorType skullColor
    {
        get
        {
            // UI indexes 0 to 3 map to the four listed colors; any other index gets black.
            switch (staticData.uiIndex)
            {
                case 0:
                    return SkullColorType.Blue;
                case 1:
                    return SkullColorType.Orange;
                case 2:
                    return SkullColorType.Green;
                case 3:
                    return SkullColorType.Purple;
            }
            return SkullColorType.Black;
        }
    }

    public Color playerColor
    {
        get
        {
            // The PlayerColors setting is a comma-separated list of color strings, indexed by UI
            // index with spaces trimmed. Example: index 1 in "#112233, #445566" yields #445566.
            string colorsJson;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PlayerColors, out colorsJson);

            var split = colorsJson.Split(',');
            // An index past the end of the list logs a warning and falls back to red instead of
            // throwing.
            if (split.Length <= staticData.uiIndex)
            {
                Debug.LogWarning("There are more players than colors defined in settings datasheet --> player colors.");
                return Color.red;
            }

            var colorHtmlValue = split[this.staticData.uiIndex].Trim(' ');
            Color parsedColor;
            if (!ColorUtility.TryParseHtmlString(colorHtmlValue, out parsedColor))
            {
                Debug.LogWarning($"Could not parse value {colorHtmlValue} into a color. Returning color red instead.");
                return Color.red;
            }

            return parsedColor;
        }
    }

    public string playerColorHex
    {
        get
        {
            string colorsJson;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PlayerColors, out colorsJson);

            // Same lookup as playerColor, but it returns the trimmed string without parsing it;
            // the fallback is red's hex value.
            var split = colorsJson.Split(',');
            if (split.Length <= staticData.uiIndex)
            {
                Debug.LogWarning("There are more players than colors defined in settings datasheet --> player colors.");
                return "#ff0000";
            }

            return split[this.staticData.uiIndex].Trim(' ');
        }
    }

    public bool WillBecomeWanted()
    {
        // Custom matches never mark anyone wanted; in other matches, a kill streak at or above the
        // settings threshold does.
        if (Singleton<GameController>.Instance.GameModeData.isCustomMatch)
            return false;

        var killsNeeded = DataManager.SettingsModel.GetKillsToBecomeWanted();
        if (this.MatchResolveData.killStreak < killsNeeded)
            return false;

        return true;
    }

    //MultiplayerStaticData
    public MatchAnteIdentifier matchAnte
    {
        get { return staticData.matchAnte; }
        set { staticData.matchAnte = value; }
    }
    public int matchMakingIndex
    {
        get { return staticData.matchMakingIndex; }
        set { staticData.matchMakingIndex = value; }
    }
    public int uiIndex
    {
        get { return staticData.uiIndex; }
        set { staticData.uiIndex = value; }
    }
    public long photonRegion
    {
        get { return staticData.photonRegion; }
        set { staticData.photonRegion = value; }
    }
    public string nickName
    {
        get { return staticData.nickName; }
        set { staticData.nickName = value; }
    }
    public bool isCustomGameHost
    {
        get { return staticData.isCustomGameHost; }
        set { staticData.isCustomGameHost = value; }
    }

    //MultiplayerPlayerData
    public ClassData[] selectedClasses
    {
        get { return serializeData.selectedClasses; }
        set { serializeData.selectedClasses = value; }
    }

    public long uid
    {
        get { return serializeData.uid; }
        set { serializeData.uid = value; }
    }
    public int photonId
    {
        get { return serializeData.photonId; }
        set { serializeData.photonId = value; }
    }
    public bool aiControlled
    {
        get { return serializeData.aiControlled; }
        set { serializeData.aiControlled = value; }
    }
    public MatchResolveData MatchResolveData
    {
        get { return serializeData.MatchResolveData; }
        set { serializeData.MatchResolveData = value; }
    }
}

public class MultiplayerData
{
    public MultiplayerResponseType responseType;
    public MapIdentifier mapIdentifier;
    public MultiplayerCollectionData[] playersData;
    public int randomSeed;
    public string photonRoom;
    public bool isCustomMatch;
    public int initialPlayerCount; // never changes after match starts -- so we can track how many drops we have during a match 

    /// <summary>
    /// Used when only a response type is known; the players array stays null.
    /// </summary>
    public MultiplayerData(MultiplayerResponseType errType)
    {
        this.responseType = errType;
    }

    public MultiplayerData(MultiplayerResponseType errType, MapIdentifier mapIdentifier, MultiplayerCollectionData[] playersData, int randomSeed, string photonRoom, bool isCustomMatch = false)
    {
        this.responseType = errType;
        this.mapIdentifier = mapIdentifier;
        this.playersData = playersData;
        this.randomSeed = randomSeed;
        this.photonRoom = photonRoom;
        this.isCustomMatch = isCustomMatch;
    }

    public string Log()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Counts entries that are not null and have a positive uid. Example: uids 12, 0 and 7 plus a
    /// null slot count as 2.
    /// </summary>
    public int GetRealPlayerCount()
    {
        var result = 0;
        foreach (var playerData in this.playersData)
        {
            if (playerData == null)
                continue;

            if (playerData.uid <= 0)
                continue;

            result += 1;
        }
        return result;
    }
}
