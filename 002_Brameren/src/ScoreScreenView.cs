/*
 * Shows and hides the end-of-match score screen through coroutines started on an owner
 * MonoBehaviour, which SetData must supply before Show or Hide. Showing refreshes the table and
 * winner text, rewinds the exit effect, plays a win or lose sting based on the local player's
 * position, and starts the cell animation. When that animation finishes it sets
 * IsDoneAnimatingCells and may advance a tutorial step. Hiding plays the exit effect, then
 * deactivates the container and runs the callback. IsShowing keeps both paths from repeating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScoreScreenView
{
    //Public Data
    public bool IsShowing { get; private set; }
    public bool IsDoneAnimatingCells { get; private set; }

    public GameObject scoreScreenViewContainer;
    public ScoreScreenTableView tableView;

    public Text nameWinsTextCollection;

    public TSEffectsGroup scoresOut;

    private MonoBehaviour owner;

    private string nameWinsFormat;

    public void SetData(MonoBehaviour owner, ResultViewData resultViewData)
    {
        this.owner = owner;
        this.tableView.resultViewData = resultViewData;

        IsDoneAnimatingCells = false;
    }

    public Coroutine Show()
    {
        return owner.StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        if (IsShowing)
        {
            // A second Show while already visible returns at once, so the sting and cell animation
            // are not replayed.
            yield break;
        }

        IsDoneAnimatingCells = false;

        UpdateVisuals();

        // Stops and rewinds the exit effect that Hide plays, before the container is shown again.
        scoresOut.ForceStopManual();
        scoresOut.ResetToStart();

        IsShowing = true;
        scoreScreenViewContainer.SetActive(true);

        long localUID = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.uid;
        int localPlayerPosition = SingleSceneSingleton<BoardManager>.Instance.ScoreManager.GetPlayerPosition(localUID);
        // A position of 1 or lower counts as a win; for example, position 2 plays the lose sting.
        bool isWinner = localPlayerPosition <= 1;
        if (isWinner)
        {
            AudioController.Play( "StingsMatchWin" );
        } 
        else 
        {
            AudioController.Play( "StingsMatchLose" );
        }

        tableView.AnimateCells(OnAnimateCellsFinished);
    }

    public Coroutine Hide(System.Action onFinished)
    {
        return owner.StartCoroutine(HideRoutine(onFinished));
    }

    private IEnumerator HideRoutine(System.Action onFinished)
    {
        if (!IsShowing)
        {
            // When the screen is not shown, the callback still runs at once, so callers get it on
            // either path.
            if (onFinished != null)
            {
                onFinished();
            }
            yield break;
        }

        scoresOut.Play(true);
        // Waits on IsPlaying, so the container is only hidden once the effect has stopped.
        while (scoresOut.IsPlaying)
        {
            yield return null;
        }
        scoreScreenViewContainer.SetActive(false);

        IsShowing = false;

        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void OnDisable()
    {
        // Clearing the flag lets the next Show run instead of returning early.
        IsShowing = false;
    }

    // Private
    private void UpdateVisuals()
    {
        tableView.ReloadData();

        string winningPlayer = tableView.GetWinningPlayerName();

        //Update the winner 
        if (nameWinsTextCollection != null)
        {
            // The original text is kept as the format string, so every call fills the {0}
            // placeholder with the current winner's name.
            if (nameWinsFormat == null)
            {
                nameWinsFormat = nameWinsTextCollection.text;
            }
            nameWinsTextCollection.text = string.Format(nameWinsFormat, winningPlayer);
        }
    }

    private void OnAnimateCellsFinished()
    {
        IsDoneAnimatingCells = true;
        // The finished animation advances the tutorial only when the current tutorial step is
        // waiting for results.
        if (TutorialStepMessenger.IsInTutorial)
        {
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_WaitForResults())
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }
    }

    public CellInstance GetPlayerCellFromTableView()
    {
        return tableView.LocalPlayerCell;
    }

    public RectTransform GetIconEmoteRectTransformForPlayer(long uid)
    {
        return tableView.GetIconEmoteRectTransformForPlayer(uid);
    }

    public RectTransform GetMessageEmoteRectTransformForPlayer(long uid)
    {
        return tableView.GetMessageEmoteRectTransformForPlayer(uid);
    }

    public void EndPart()
    {
        tableView.DidClickEnd = true;
    }
}
