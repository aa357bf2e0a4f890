/*
 * Feeds an EnhancedScroller with one row per fame board tier, and picks a small or large row
 * prefab depending on whether the tier has a checkpoint reward. Initialize stores the view
 * controller and event identifier. It then builds the rows through RefreshData and moves the
 * scroller to its reset position. The scroller calls back through the delegate methods, which all
 * read the same dataSet list, so the row views and row sizes stay in step. Claim presses from rows
 * are forwarded to the view controller.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class FameBoardTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate {
	// ===========================
	// INPUT DATA
	// ===========================
	[SerializeField] private FameBoardRowCell smallCellPrefab;
	[SerializeField] private FameBoardRowCell largeCellPrefab;
	[SerializeField] private EnhancedScroller scroller;

	// ===========================
	// INTERNAL
	// ===========================
	private FameBoardViewController viewController;

	private GameEventIdentifier gameEventIdentifier;
	private List<FameBoardCellData> dataSet = new List<FameBoardCellData>();

	private void Awake() {
		// Registering in Awake lets the scroller ask for rows at any time; until RefreshData runs,
		// dataSet is empty and the scroller gets zero rows.
		scroller.Delegate = this;
	}

	// ===========================
	// PUBLIC METHODS
	// ===========================
	public void Initialize(FameBoardViewController vc, GameEventIdentifier gameEventIdentifier, PlayerFameBoardTierData userData) {
		viewController = vc;

		this.gameEventIdentifier = gameEventIdentifier;

		// gameEventIdentifier must be assigned first, because RefreshData uses it to look up the
		// board name.
		RefreshData(userData);

		ResetScrollerPosition();
	}

	public void RefreshData(PlayerFameBoardTierData userData) {
		string fameBoardName = DataManager.GameEventModel.GetFameBoardName(this.gameEventIdentifier);
		List<FameBoardRecord> records = DataManager.FameBoardModel.GetTierListForBoard(fameBoardName);
		// The rows are built in a local list and swapped in at the end, so the delegate callbacks
		// never read a half-filled list.
		List<FameBoardCellData> dataSet = new List<FameBoardCellData>(records.Count);
		for (int i = 0; i < records.Count; i++) {

			FameBoardRecord record = records[i];
			// Example: with currentTierLevel 3, tier 3 is current and unlocked, tier 2 is unlocked
			// only, and tier 4 is neither.
			bool isCurrentTier = (record.tier == userData.currentTierLevel);
			bool isUnlockedTier = (record.tier <= userData.currentTierLevel);
			bool isCheckpointRewardClaimed = false;
			// Claimed status is looked up only for tiers with a checkpoint reward; every other row
			// stays unclaimed.
			if (record.HasCheckpointReward()) {
				foreach (int tierclaimed in userData.checkpointRewardClaimedTiers) {
					if (record.tier == tierclaimed) {
						isCheckpointRewardClaimed = true;
						break;
					}
				}
			}

			// The top tier is taken to be the last record, so this depends on the order
			// GetTierListForBoard returns.
			bool isTopTier = (i == records.Count - 1);
			dataSet.Add(new FameBoardCellData(record, isCurrentTier, isUnlockedTier, isCheckpointRewardClaimed, isTopTier));
		}

		this.dataSet = dataSet;
		// Passing the current normalized position keeps the view where it was while the row
		// contents change.
		scroller.ReloadData(scroller.NormalizedScrollPosition);
	}

	/// <summary>
	/// tierIndex is matched against record.tier values, not list positions; a tier that is not in
	/// the list leaves the scroller untouched.
	/// </summary>
	public void JumpToRow(int tierIndex, bool instant) {
		int dataIndex = GetDataIndexForTierIndex(tierIndex);
		if (dataIndex == -1) {
			return;
		}

		// An instant jump uses the immediate tween with zero duration; otherwise it eases over 0.4
		// seconds. Visible rows are refreshed when the jump completes.
		scroller.JumpToDataIndex(dataIndex, 0.05f, 0f, true, (instant ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.easeInOutSine), (instant ? 0f : 0.4f), true, false, false, ()=>{ scroller.RefreshActiveCellViews(); });
	}

	private int GetDataIndexForTierIndex(int tierIndex) {
		for (int i = 0; i < dataSet.Count; i++) {
			if (dataSet[i].record.tier == tierIndex) {
				return i;
			}
		}
		return -1;
	}

	public void ResetScrollerPosition() {
		if (scroller.IsTweening) { // if the scroller is tweening (same as scrolling), we need to do 1 frame of unreasonable forced jumping
			scroller.JumpToDataIndex(0, 0f, 0f, false, EnhancedScroller.TweenType.immediate, 0f, null, true);
		}

		// After any running tween has been cut off, the position is set directly from the
		// scroller's resetToNormalizedPosition.
		scroller.ScrollPosition = scroller.resetToNormalizedPosition;
	}

	// ===========================
	// EVENTS
	// ===========================
	public void OnCellPressClaimCheckpointReward(FameBoardIdentifier identifier, Action<bool, object> callback) {
		viewController.TryClaimCheckpointReward(identifier, callback);
	}

	// ===========================
	// INTERFACE METHODS
	// ===========================
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		FameBoardCellData data = dataSet[dataIndex];
		// Rows with a checkpoint reward use the large prefab; GetCellViewSize applies the same
		// test, so each view gets the matching height.
		bool isLarge = data.record.HasCheckpointReward();
		FameBoardRowCell cellView;
		if (isLarge) {
			cellView = scroller.GetCellView(largeCellPrefab) as FameBoardRowCell;
		} else {
			cellView = scroller.GetCellView(smallCellPrefab) as FameBoardRowCell;
		}

		cellView.SetData(this, dataSet[dataIndex]);

		return cellView;
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return dataSet.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
		FameBoardCellData data = dataSet[dataIndex];
		bool isLarge = data.record.HasCheckpointReward();
		if (isLarge) {
			// The row height is the prefab's RectTransform sizeDelta.y, read from the prefab
			// rather than from a spawned cell.
			return (largeCellPrefab.transform as RectTransform).sizeDelta.y;
		}

		return (smallCellPrefab.transform as RectTransform).sizeDelta.y;
	}
}
