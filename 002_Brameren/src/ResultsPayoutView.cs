/*
 * Builds and animates the payout breakdown shown after a match. Show stores the payout groups and
 * starts a coroutine that clears old rows. For each group that is kept, it adds a banner, one line
 * per row and a total line, and then plays the in effect. Hide waits for the reward manager and
 * the out effect, then destroys every spawned row. Show resets IsReadyToContinue to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultsPayoutView : MonoBehaviour
{
	[SerializeField] private RectTransform parent;
	[SerializeField] private ResultsBanner bannerPrefab;
	[SerializeField] private ResultsLine linePrefab;
	[SerializeField] private FENRIREX.TSEffectsGroup inEffect;
	[SerializeField] private FENRIREX.TSEffectsGroup outEffect;
	[SerializeField] private ResultsLine totalFamePrefab;
	[SerializeField] private ResultsLine totalGoldPrefab;
	[SerializeField] private ResultsLine totalXpPrefab;

	/// <summary>
	/// Set to false by Show.
	/// </summary>
	public bool IsReadyToContinue { get; private set; }

	private List<ResultsObjectBase> instances = new List<ResultsObjectBase>();
	private List<PayoutData> datas;

	/// <summary>
	/// The returned coroutine ends only when the in effect stops playing, so a caller can yield on
	/// it.
	/// </summary>
	public Coroutine Show(List<PayoutData> datas)
	{
		this.datas = datas;
		this.IsReadyToContinue = false;

		return StartCoroutine(this.ShowRoutine());
	}

	private IEnumerator ShowRoutine()
	{
		this.parent.gameObject.SetActive(true);

		// Rows from an earlier Show are destroyed before new ones are built.
		foreach (ResultsObjectBase instance in instances)
		{
			Destroy(instance.gameObject);
		}

		var gameModeData = Singleton<GameController>.Instance.GameModeData;
		// Game events show fame but not experience; other matches show experience but not fame.
		// Groups with no rows are skipped entirely.
		bool isGameEvent = gameModeData.gameEventId != GameEventIdentifier.None;

		instances.Clear();

		foreach (PayoutData data in datas)
		{
			if (data.data.Count == 0)
			{
				continue;
			}

			if (isGameEvent && data.type == ResultsRewardType.Experience)
			{
				continue;
			}

			if (!isGameEvent && data.type == ResultsRewardType.Fame)
			{
				continue;
			}
			
			ResultsRewardType type = data.type;
			List<ResultViewDataRow> instanceRows = data.data;

			ResultsBanner banner = Instantiate(this.bannerPrefab, this.parent);
			banner.Set(type);
			// Banners and lines are jumped to their end state at once; only the group-level in
			// effect animates.
			banner.SkipToEnd();
			this.instances.Add(banner);

			float total = 0;

			for (int i = 0; i < instanceRows.Count; i++)
			{
				ResultViewDataRow row = instanceRows[i];

				ResultsLine line = Instantiate(this.linePrefab, this.parent);
				line.Set(type, row.category, row.description, row.value, row.value);
				this.instances.Add(line);

				// Each line folds its value into the running total through AddValue, and the
				// result feeds the group's total line.
				total = line.AddValue(total);
				line.SkipToEnd();
			}

			ResultsLine totalLine = null;
			// Each group type maps to its own total prefab, and only these three types are
			// handled.
			switch (type)
			{
				case ResultsRewardType.Experience:
					totalLine = this.totalXpPrefab;
					break;
				case ResultsRewardType.Gold:
					totalLine = this.totalGoldPrefab;
					break;
				case ResultsRewardType.Fame:
					totalLine = this.totalFamePrefab;
					break;
			}

			ResultsLine total_part = Instantiate(totalLine, this.parent);
			this.instances.Add(total_part);
			total_part.SkipToEnd();
			// The total line is labelled "TOTAL" and carries the summed value for both value
			// arguments.
			total_part.Set(data.type, ResultsCategoryType.Total, "TOTAL", total, total);

			// During the tutorial, this check runs once for each group shown and advances the step
			// when the strongbox-results wait is the current step.
			if (TutorialStepMessenger.IsInTutorial)
			{
                if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_WaitForStrongboxResultsScreen())
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }
			}
		}

		this.inEffect.ResetToStart();
		this.inEffect.Play(true);

		while (this.inEffect.IsPlaying)
		{
			yield return null;
		}
	}

	public Coroutine Hide(Action onFinished = null)
	{
		return StartCoroutine(this.HideRoutine(onFinished));
	}

	private IEnumerator HideRoutine(Action onFinished)
	{
		// don't destroy the instances until reward manager is done animating the instances

		while (RewardManager.Instance.IsShowingRewards)
		{
			yield return null;
		}

		// The out effect is rewound and then played, and the rows are destroyed only once it has
		// stopped.
		this.outEffect.ResetToStart();
		this.outEffect.Play(true);

		while (this.outEffect.IsPlaying)
		{
			yield return null;
		}

		foreach (ResultsObjectBase instance in instances)
		{
			Destroy(instance.gameObject);
		}

		instances.Clear();

		// onFinished is optional and runs after the rows have been destroyed.
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
