/*
 * Bundles the settings needed to start a match: map tier or game event, match rules, online flag
 * and Photon region. Each constructor fills one source of rules, either a town tier, a game event,
 * or rules passed in directly, and leaves the other identifiers at their defaults. The tier and
 * event paths look up a rules id through DataManager and build MatchRules from it, so those models
 * must be loaded first.
 */
using UnityEngine;

[System.Serializable]
public class GameStartParams
{
    public MatchRules MatchRules;
    public TownTiersIdentifier TownTiersIdentifier;
    public GameEventIdentifier GameEventIdentifier;
    public int GameEventMultiplierIndex;
    public bool IsCustomMatch;
    public bool IsOnline;
    public int PhotonRegion;

    public GameStartParams(){}

    /// <summary>
    /// An online start pings Photon for the best region (-1); an offline one names region 0, so it
    /// never touches Photon.
    /// </summary>
    public GameStartParams(TownTiersIdentifier townTierId, bool isOnline = true) : this(townTierId, isOnline, isOnline ? -1 : 0)
    {
    }
    
    /// <summary>
    /// The region is stored exactly as passed. MatchRules is resolved from the tier, while the
    /// event identifier and multiplier keep their default values.
    /// </summary>
    public GameStartParams(TownTiersIdentifier townTierId, bool isOnline, int photonRegion)
    {
        TownTiersIdentifier = townTierId;
        IsOnline = isOnline;
        PhotonRegion = photonRegion;

        MatchRulesIdentifier matchRulesIdentifier = DataManager.TownTiersModel.GetMatchRules(TownTiersIdentifier);
        MatchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(matchRulesIdentifier);
    }

    /// <summary>
    /// Mirrors the tier constructor, but takes its rules id from the game event model, and the
    /// multiplier index is stored unchanged.
    /// </summary>
    public GameStartParams(GameEventIdentifier gameEventId, int gameEventMultiplierIndex, bool isOnline = true, int photonRegion = -1)
    {
        GameEventIdentifier = gameEventId;
        GameEventMultiplierIndex = gameEventMultiplierIndex;
        IsOnline = isOnline;
        PhotonRegion = photonRegion;

        MatchRulesIdentifier matchRulesIdentifier = DataManager.GameEventModel.GetMatchRules(GameEventIdentifier);
        MatchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(matchRulesIdentifier);
    }

    /// <summary>
    /// A match built from explicit rules is always marked online, whatever region is passed. Both
    /// identifiers stay at their defaults.
    /// </summary>
    public GameStartParams(MatchRules matchRules, int photonRegion = -1, bool isCustomMatch = true)
    {
        MatchRules = matchRules;
        IsOnline = true;
        PhotonRegion = photonRegion;
        IsCustomMatch = isCustomMatch;
    }

    public void SetPhotonRegion(CloudRegionCode code)
    {
        // Overwrites any -1 or 0 region chosen by a constructor with the enum's integer value.
        this.PhotonRegion = (int)code;
    }

    public void TutorialForceMatchRules(MatchRulesIdentifier matchRulesIdentifier)
    {
        // Replaces only the rules. The identifiers, region and flags keep their values.
        MatchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(matchRulesIdentifier);
    }
}
