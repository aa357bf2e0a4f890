/*
 * Displays one numbered day stamp in a sequence. It highlights today's stamp, shows a completed
 * mark, and labels the stamp with its day number or its completion date. SetData stores the stamp
 * and flags, and RefreshAllUI must follow it to draw them. PlayStampEffect animates a stamp whose
 * progress reached 1 but whose viewedProgress has not. It updates viewedProgress before the effect
 * plays, so the animation runs once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class WarrantsStamp : MonoBehaviour
{
	[SerializeField] private Color stampNormal = Color.white;
	[SerializeField] private Color stampToday = Color.white;
	[SerializeField] private GameObject highlightContainer = null;
	[SerializeField] private GameObject completedContainer = null;
	[SerializeField] private Text stampIndexText = null;
	[SerializeField] private Text timeCompletedText = null;
	[SerializeField] private TSEffectsGroup stampIn = null;
	[SerializeField] private Image completedImage = null;

	private BPStamp data;
	private bool isStampOfToday;
	private bool didClaimGrandPrize;

	public void SetData(BPStamp data, bool isStampOfToday, bool didClaimGrandPrize)
	{
		this.data = data;
		this.isStampOfToday = isStampOfToday;
		this.didClaimGrandPrize = didClaimGrandPrize;
	}

	public void RefreshAllUI()
	{
		GUIUtil.SetActive(highlightContainer, isStampOfToday);
		GUIUtil.SetImageColor(completedImage, isStampOfToday ? stampToday : stampNormal);

		// Completion is judged from viewedProgress, so a stamp completed but not yet animated
		// still draws as incomplete.
		bool isCompleted = data.viewedProgress >= 1f;
		GUIUtil.SetActive(completedContainer, isCompleted);
		GUIUtil.SetActive(stampIndexText, !isCompleted);

		string dayText = TSLocalization.GetTranslation("common_day");
		// The label is one-based. For example, index 0 gives the "common_day" translation followed
		// by " 1".
		string dayWithNumber = dayText + " " + (data.index + 1);
		// Once the grand prize is claimed, completed stamps fall back to the day-number label.
		if (isCompleted && !didClaimGrandPrize)
		{
			long achievedDayStamp = data.achievedDayTimestamp;
			// A timestamp of 0 means no completion time is recorded, so the day-number label is
			// shown.
			if (achievedDayStamp == 0)
			{	
				GUIUtil.SetText(timeCompletedText, dayWithNumber);
			}
			else
			{
				// Set the completion data.
				DateTime completionDT = new DateTime(achievedDayStamp);
				DateTime nowDT = Brameren.TimeHelper.nowDT;
				TimeSpan diff = nowDT - completionDT;
				int dayDiff = diff.Days;

				// Show time of completion
				if (dayDiff < 1)
				{
					GUIUtil.SetTextLocalization(timeCompletedText, "common_today");
				}
				else
				{
					string completionMonthText = GetMonthTranslation(completionDT.Month);
					int completionDay = completionDT.Day;
					string completedDateText = string.Format("{0} {1}", completionMonthText, completionDay);
					GUIUtil.SetText(timeCompletedText, completedDateText);
				}
			}
		}
		else
		{
			// Set the index
			GUIUtil.SetText(timeCompletedText, dayWithNumber);
			GUIUtil.SetTextNumber(stampIndexText, data.index + 1);
		}
	}

	public Coroutine PlayStampEffect(out bool showingIn)
	{
		// The effect plays only when progress is exactly 1 and that completion has not been viewed
		// yet. showingIn tells the caller whether a coroutine was started.
		if (data.progress != 1f || data.viewedProgress == 1f)
		{
			showingIn = false;
			return null;
		}

		showingIn = true;
		return StartCoroutine(PlayStampEffectRoutine());
	}

	private IEnumerator PlayStampEffectRoutine()
	{
		// Marking the stamp as viewed first means a repeated PlayStampEffect call returns null
		// instead of playing again.
		data.viewedProgress = data.progress;
		GUIUtil.SetActive(completedContainer, data.viewedProgress >= 1f);
		stampIn.Play();

		// Waits frame by frame until the stamp effect stops, then redraws the rest of the stamp.
		while (stampIn.IsPlaying)
		{
			yield return null;
		}

		RefreshAllUI();
	}

	private string GetMonthTranslation(int month)
	{
		string key = string.Empty;
		// The month comes from DateTime.Month, which ranges from 1 to 12, so one of the cases
		// always sets the key.
		switch (month)
		{
			case 1: key = "common_month_january_short"; break;
			case 2: key = "common_month_february_short"; break;
			case 3: key = "common_month_march_short"; break;
			case 4: key = "common_month_april_short"; break;
			case 5: key = "common_month_may_short"; break;
			case 6: key = "common_month_june_short"; break;
			case 7: key = "common_month_july_short"; break;
			case 8: key = "common_month_august_short"; break;
			case 9: key = "common_month_september_short"; break;
			case 10: key = "common_month_october_short"; break;
			case 11: key = "common_month_november_short"; break;
			case 12: key = "common_month_december_short"; break;
		}

		return TSLocalization.GetTranslation(key);
	}
}
