/*
 * Coordinates the in-game HUD screen: the turn timer and turn-action indicator, the next-class
 * chooser, the player action controls, and the stats panels for the local player and for each slot
 * in opponentStatsViews. BindPlayers and BindPlayersFromSaveData assign each PlayerObject to the
 * local panel or to an opponent slot and set unused slots to null. Other methods then find a panel
 * by player uid to get emote anchors, skull fly-off points or the panel itself. Most other public
 * methods forward straight to a child view, and UpdateFirstPlaceIcons recomputes the leader marker
 * from each panel's cached score.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using LinqExtensions;

public class HUDViewController : TSViewController
{
    [Header("Timer")]
    [SerializeField]
    private TurnActionIndicator turnActionIndicator;

    [SerializeField]
    private TurnTimerView turnTimerView;

    [Header("Player Action")]
    [SerializeField]
    private PlayerChooseNextClassView playerChooseNextClassView;

    [SerializeField]
    private PlayerControllerView    playerControllerView;

    [SerializeField]
    private Text                    noActionTextCollection;

    [Header("Player View & Stats")]
    [SerializeField]
    private GameObject              playerViewContainer;

    [SerializeField]
    private GameObject              emotesViewContainer;

    [SerializeField]
    public HUDPlayerStatsView       playerStatsView;

    [SerializeField]
    private List<HUDOpponentStatsView>  opponentStatsViews;

    [SerializeField]
    private AdvancedHUDOpponentStatsView    advancedHUD;

    [SerializeField]
    private Button                  pauseButton;

    [HideInInspector]
    public bool IsInitialized = false;

    /// <summary>
    /// Subscribers attach directly to playerControllerView's submit event; this controller keeps no
    /// handler list of its own.
    /// </summary>
    public event Action OnPlayerActionSubmit
    {
        add
        {
            playerControllerView.OnSubmitAction += value;
        }
        remove
        {
            playerControllerView.OnSubmitAction -= value;
        }
    }

    public void SetPauseButtonInteractableState(bool interactable)
    {
        pauseButton.interactable = interactable;
    }

    /// <summary>
    /// Starts with the timer hidden and the stats shown instead of emotes, and sets IsInitialized
    /// only after both.
    /// </summary>
    private void Awake()
    {
        HideTurnTimer();

        UpdatePlayerView(false);

        IsInitialized = true;
    }

    public override void ViewWillAppear(bool animated)
    {
        MetaAnalytics.SetUIScreen("hud");
    }

    public void SetNewTurnTimer(BaseTurnTimer turnTimer)
    {
        turnTimerView.SetNewTurnTimer(turnTimer);
        turnTimerView.Show();
    }

    public void ResetTurnActionIndicator(int totalPlayerCount, int[] participatingUIIndexes)
    {
        turnActionIndicator.ResetTurnActions(totalPlayerCount, participatingUIIndexes);
    }

    public void TriggerTurnAction(int playerUIIndex)
    {
        turnActionIndicator.TriggerTurnAction(playerUIIndex);
    }

    public void EnableChooseClass(MultiplayerCollectionData playerData, Action<NewSaveableBoardAct> callback)
    {
        playerChooseNextClassView.SetData(playerData, callback);

        playerChooseNextClassView.Show();
    }

    public void DisableChooseClass()
    {
        playerChooseNextClassView.Hide();
    }

    public void ResetChooseClass()
    {
        playerChooseNextClassView.Reset();
    }

    public void EnablePlayerControl(PlayerObject playerObject)
    {
        // Only the no-action text is set; the playerObject argument is not read.
        SetNoActionText("hud_noaction_choose");
    }

    public void DisablePlayerControl()
    {
        // Turns the submit button off with no target tile and no action icon.
        playerControllerView.UpdateSubmitButton(false, null, ActionIconType.None);
    }

    public void HideTurnTimer()
    {
        turnTimerView.Hide();
    }

    public void SetNoActionText(string text)
    {
        GUIUtil.SetTextLocalization(noActionTextCollection, text);
    }

    public void UpdateSubmitButton(bool enabled, Tile tile, ActionIconType actionIconType)
    {
        playerControllerView.UpdateSubmitButton(enabled, tile, actionIconType);
    }

    public void EnableActionButtonRaycasting()
    {
        playerControllerView.EnableActionButtonRaycasting();
    }

    public void DisableActionButtonRaycasting()
    {
        playerControllerView.DisableActionButtonRaycasting();
    }

    /// <summary>
    /// Players still on the map and removed players are merged and sorted by their stored uiIndex,
    /// so opponent slots follow that earlier order.
    /// </summary>
    public void BindPlayers(MapData mapData)
    {
        List<PlayerObject> allPlayers = new List<PlayerObject>(mapData.playerObjects);

        allPlayers.AddRange(mapData.removedPlayerObjects);

        allPlayers.Sort( (PlayerObject a, PlayerObject b) => 
        {
            return a.playerData.uiIndex.CompareTo(b.playerData.uiIndex);
        });

        int hudOpponentCount = 0;

        for(int i = 0; i < allPlayers.Count; i++)
        {
            // uiIndex is rewritten: the local player gets 0 and opponents get 1, 2 and so on in
            // sorted order, one more than their slot. With sorted players A, local, B, A gets slot
            // 0 and uiIndex 1, and B gets slot 1 and uiIndex 2.
            long uid = allPlayers[i].playerData.uid;

            if(uid != MultiplayerPlayerManager.Instance.playingPlayerData.uid)
            {
                allPlayers[i].playerData.uiIndex = hudOpponentCount + 1;
                // Every opponent needs a slot, so the opponent count must not exceed
                // opponentStatsViews.Count.
                opponentStatsViews[hudOpponentCount].playerObject.value = allPlayers[i];
                hudOpponentCount++;
            }
            else
            {
                allPlayers[i].playerData.uiIndex = 0;
                playerStatsView.playerObject.value = allPlayers[i];
            }
        }

        // Each remaining slot gets null, which unbinds any player it held before.
        for(; hudOpponentCount < opponentStatsViews.Count; hudOpponentCount ++)
        {
            opponentStatsViews[hudOpponentCount].playerObject.value = null;
        }
    }

    /// <summary>
    /// Rebuilds the bindings from the player manager's list and places each opponent by its saved
    /// uiIndex instead of recomputing it.
    /// </summary>
    public void BindPlayersFromSaveData(MapData mapData)
    {
        int hudOpponentCount = 0;

        MultiplayerCollectionData[] playersData = MultiplayerPlayerManager.Instance.PlayersData;

        for(int i = 0; i < playersData.Length; i++)
        {
            MultiplayerCollectionData mcd = playersData[i];

            PlayerObject fPo = mapData.playerObjects.FindSafe(po => po.playerData.uid == mcd.uid);

            // A player missing from the map is searched for among removed players. The loop runs
            // backwards and keeps the last match it finds, so with duplicate uids the earliest
            // entry wins, and with no match the slot gets null.
            if(fPo == null)
            {
                for(int u = mapData.removedPlayerObjects.Count - 1; u >= 0; u--)
                {
                    if(mapData.removedPlayerObjects[u].playerData.uid == mcd.uid)
                    {
                        fPo = mapData.removedPlayerObjects[u];
                    }
                }
            }

            if(mcd.uid == MultiplayerPlayerManager.Instance.playingPlayerData.uid)
            {
                playerStatsView.playerObject.value = fPo;
            }
            else
            {
                // Expects opponents' uiIndex to start at 1, as BindPlayers assigns it.
                opponentStatsViews[mcd.uiIndex - 1].playerObject.value = fPo;
                hudOpponentCount++;
            }
        }

        for(; hudOpponentCount < opponentStatsViews.Count; hudOpponentCount++)
        {
            opponentStatsViews[hudOpponentCount].playerObject.value = null;
        }
    }

    /// <summary>
    /// Checks the local panel first, then the opponents in slot order; it returns false with a null
    /// out value when no bound panel has the uid.
    /// </summary>
    public bool TryGetEmoteRectTransformForPlayer(long uid, out RectTransform emoteRectTransform)
    {
        if(playerStatsView.playerObject.value != null && playerStatsView.playerObject.value.playerData.uid == uid)
        {
            emoteRectTransform = playerStatsView.emoteRectTransform;
            return true;
        }

        foreach(HUDOpponentStatsView opStat in opponentStatsViews)
        {
            if(opStat.playerObject.value != null && opStat.playerObject.value.playerData.uid == uid)
            {
                emoteRectTransform = opStat.emoteRectTransform;
                return true;
            }
        }

        emoteRectTransform = null;
        return false;
    }

    public void UnBindPlayers()
    {
        playerStatsView.playerObject.value = null;

        foreach(HUDOpponentStatsView va in opponentStatsViews)
        {
            va.playerObject.value = null;
        }
    }

    public void OnPressEmotesShow()
    {
        UpdatePlayerView(true);
    }

    public void OnPressEmotesHide()
    {
        UpdatePlayerView(false);
    }

    public void UpdatePlayerView(bool showEmotes)
    {
        playerViewContainer.SetActive(!showEmotes);
        emotesViewContainer.SetActive(showEmotes);
    }

    /// <summary>
    /// Clears the advanced opponent HUD before showing the pause screen; Back routes here as well.
    /// </summary>
    public void OnPressMenu()
    {
        advancedHUD.SetPlayerObject(null);

        IngameGUIManager.Instance.ShowPauseScreen();
    }



    public override void Back()
    {
        OnPressMenu();
    }

    /// <summary>
    /// hudPlayer is set to the local panel even when the result is false, so callers must check the
    /// return value.
    /// </summary>
    public bool TryGetBoundPlayerHud(long uid, out HUDPlayerStatsView hudPlayer)
    {
        hudPlayer = playerStatsView;

        if(playerStatsView.playerObject.value == null || playerStatsView.playerObject.value.playerData.uid != uid)
        {
            return false;
        }

        return true;
    }

    public bool TryGetBoundOpponentHud(long uid, out HUDOpponentStatsView hudOpponent)
    {
        hudOpponent = null;

        foreach(HUDOpponentStatsView opStat in opponentStatsViews)
        {
            if(opStat.playerObject.value == null || opStat.playerObject.value.playerData.uid != uid)
            {
                continue;
            }

            hudOpponent = opStat;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns Vector3.zero when no panel is bound to the uid.
    /// </summary>
    public Vector3 GetPlayerFlyOffSkullLocation(long uid)
    {
        if(playerStatsView.playerObject.value != null && playerStatsView.playerObject.value.playerData.uid == uid)
        {
            return playerStatsView.FlyOffSkullLocation.position;
        }

        foreach(HUDOpponentStatsView opStat in opponentStatsViews)
        {
            if(opStat.playerObject.value != null && opStat.playerObject.value.playerData.uid == uid)
            {
                return opStat.FlyOffSkullLocation.position;
            }
        }

        return default(Vector3);
    }

    /// <summary>
    /// Finds the highest cached score, then marks every panel that matches it. Ties all get the
    /// marker, and no panel does when the top score is 0 or less; scores 3, 3 and 1 mark the first
    /// two.
    /// </summary>
    public void UpdateFirstPlaceIcons()
    {
        int leadingScore = playerStatsView.currentScore;

        foreach(HUDOpponentStatsView aj in opponentStatsViews)
        {
            if(leadingScore < aj.currentScore)
            {
                leadingScore = aj.currentScore;
            }
        }

        playerStatsView.AdjustPosition(leadingScore == playerStatsView.currentScore && leadingScore > 0);

        foreach(HUDOpponentStatsView ak in opponentStatsViews)
        {
            ak.AdjustPosition(leadingScore == ak.currentScore && leadingScore > 0);
        }
    }
}
