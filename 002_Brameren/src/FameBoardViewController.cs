/*
 * Screen controller for one game event's fame board. It shows total fame, spurs, the current and
 * next tier and a progress bar, and drives the tier table. SetSource must run before the view
 * appears, because ViewWillAppear builds the player's board data from the stored event identifier
 * and passes it to the table. While the view is enabled, player event updates rebuild that data,
 * the table and the labels. One frame after enabling, the table scrolls to the first unclaimed
 * reward tier. Row claim requests are passed to the game event system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using FENRIREX;

public class FameBoardViewController : TSViewController {
	// ===========================
	// INPUT DATA
	// ===========================
    [SerializeField] private FameBoardTableViewHandler tableView;
    [SerializeField] private Text fameAmountText;
    [SerializeField] private Text spursAmountText;

    [SerializeField] private Text currentTierText;
    [SerializeField] private Text nextTierText;
    [SerializeField] private Text fameProgressText;
    [SerializeField] private Image fameProgressBar;
    [SerializeField] private Color fameProgressBarNormal = Color.white;
    [SerializeField] private Color fameProgressBarMax = Color.white;

    // ===========================
    // INTERNAL
    // ===========================
    private GameEventIdentifier gameEventIdentifier;
    /// <summary>
    /// The latest board data for the event. UpdateValues and DelayJumpTableView read it, and each
    /// update replaces it.
    /// </summary>
    private PlayerFameBoardTierData activeUserBoardData;

    // ===========================
    // PUBLIC METHODS
    // ===========================
    public void SetSource(GameEventIdentifier gameEventIdentifier) {
		this.gameEventIdentifier = gameEventIdentifier;
	}

    // ===========================
    // LIFECYCLE
    // ===========================
    public override void ViewWillAppear(bool animated) {
		activeUserBoardData = MetaGame.GameEvents.CreateBoardDataFromEvent(gameEventIdentifier);
		tableView.Initialize(this, gameEventIdentifier, activeUserBoardData);

        UpdateValues();
    }

    public override void OnViewEnabled() {
		// Subscribing here and unsubscribing in OnViewDisabled keeps updates flowing only while
		// the view is enabled.
		MetaGame.GameEvents.OnPlayerEventDataUpdated += OnPlayerEventDataUpdated;

		// We need to wait for the UI to initialize, so waiting 1 frame before jumping instead of instantly jumping
		StartCoroutine(DelayJumpTableView());
	}

	public override void OnViewDisabled() {
		MetaGame.GameEvents.OnPlayerEventDataUpdated -= OnPlayerEventDataUpdated;
	}

	// ===========================
	// EVENTS
	// ===========================
	private void OnPlayerEventDataUpdated() {
		activeUserBoardData = MetaGame.GameEvents.CreateBoardDataFromEvent(gameEventIdentifier);
		tableView.RefreshData(activeUserBoardData);
		UpdateValues();
	}

	// ===========================
	// METHODS
	// ===========================
	private void UpdateValues() {
		// Float division of total fame by the fame needed for the next tier; for example, 150 of
		// 200 gives 0.75. A nextTierFame of zero yields infinity or NaN rather than an exception.
		float fillPercent = (float)activeUserBoardData.totalFame / (float)activeUserBoardData.nextTierFame;
		// The top tier is recognised when the next tier level equals the current one; the bar is
		// then drawn full in the max colour.
		bool isMaxTier = activeUserBoardData.currentTierLevel == activeUserBoardData.nextTierLevel;
		if (isMaxTier) {
			fillPercent = 1f;
		}

		GUIUtil.SetTextNumber(fameAmountText, (long) activeUserBoardData.totalFame);
        GUIUtil.SetTextNumber(spursAmountText, (long) activeUserBoardData.totalSpurs);
        GUIUtil.SetText(currentTierText, activeUserBoardData.currentTierLevel.ToString());
        GUIUtil.SetText(nextTierText, activeUserBoardData.nextTierLevel.ToString());

    string currentFameString = GUIUtil.CalculateNumberString(activeUserBoardData.totalFame);
    string nextFameString = GUIUtil.CalculateNumberString(activeUserBoardData.nextTierFame);
    // The progress label shows the formatted current fame, then a slash, then the formatted target
    // fame.
    GUIUtil.SetText(fameProgressText, string.Format("{0} / {1}", currentFameString, nextFameString));
		GUIUtil.SetImageFillAmount(fameProgressBar, fillPercent);
		GUIUtil.SetImageColor(fameProgressBar, isMaxTier ? fameProgressBarMax : fameProgressBarNormal);
	}

	IEnumerator DelayJumpTableView() {
		yield return null;
		// -1 means there is no unclaimed reward tier, and tier 1 is used instead. JumpToRow
		// matches tier values, so 1 names the tier record, not the second row.
		int jumpToRow = activeUserBoardData.firstUnclaimedRewardTier;
		if (jumpToRow == -1) {
			jumpToRow = 1;
		}

		tableView.JumpToRow(jumpToRow, false);
	}

	private void OnPressBack() {
		// Back does nothing when there is no navigation controller or a transition is running, so
		// a pop never starts in the middle of another transition.
		if (NavigationController == null || NavigationController.IsInTransition) { 
			return; 
		}

		NavigationController.PopViewController(false);
	}

	public override void Back() {
		OnPressBack();
	}

	// ===========================
	// REWARDS
	// ===========================
	public void TryClaimCheckpointReward(FameBoardIdentifier boardIdentifier, Action<bool, object> callback) {
		// The row's callback is handed on unchanged and later receives the success flag and the
		// result object.
		MetaGame.GameEvents.TryClaimCheckpointRewardForEvent(gameEventIdentifier, boardIdentifier, callback);
	}
}
