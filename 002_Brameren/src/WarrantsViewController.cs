/*
 * Drives a popup that shows daily quest cells, a row of stamps joined by lines that lead to a
 * chest, and a grand prize shown either as a class card or as a strongbox image. ViewWillAppear
 * rebuilds all three parts and sets the pending-reward flags, and the coroutine started in
 * ViewDidAppear reads those flags. The coroutine animates new quests, then quest progress, then
 * stamps, and then waits for the grand-prize event from MetaGame.DailyQuests before it plays
 * effects and shows prepared rewards. The same flags drive BackSub, which returns false while any
 * of them is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using FENRIREX;

using StringExt;
using IdentifierExtensions;

public class WarrantsViewController : PopupMenuViewController
{
	#region Constants

	/// <summary>
	/// Grand prize ids with this prefix name a class card. After splitting on '-', only element 1
	/// is parsed, so "Class-A-B" yields "A".
	/// </summary>
	private const string CLASS_CARD_REWARD_PREFIX = "Class-";

	#endregion

	#region Quest Cells

	[Header("Quest Cells")]

	[SerializeField]
	private float cellSize = 370f;

	[SerializeField]
	private float cellSpacing = 10f;

	[SerializeField]
	private WarrantsQuestCell cellQuestPrefab;

	[SerializeField]
	private RectTransform cellContainer;

	#endregion
	#region Grand Prize

	[Header("Grand Prize")]

	[SerializeField]
	private WarrantsStamp stampPrefab;

	[SerializeField]
	private GameObject linePrefab;

	[SerializeField]
	private ClassGridViewCell classCellPrefab;

	[SerializeField]
	private CanvasGroup grandPrizeCanvasGroup;


	[SerializeField]
	private GameObject grandPrizeDefaultContainer;

	[SerializeField]
	private GameObject grandPrizeClassCardContainer;

	[SerializeField]
	private GameObject grandPrizeCompletedObject;

	[SerializeField]
	private Text grandPrizeCompletedTextTimer;

	/// <summary>
	/// Stamps alternate vertically: even indices sit at -stampYOffset and odd indices at
	/// +stampYOffset, which gives a zigzag.
	/// </summary>
	[SerializeField]
	private float stampYOffset = 60f;

	[SerializeField]
	private RectTransform stampParent;

	[SerializeField]
	private RectTransform lineParent;

	[SerializeField]
	private RectTransform chestContainer;

	[SerializeField]
	private RectTransform chestTooltipLocation;

	[SerializeField]
	private TooltipLocation location;

	[SerializeField]
	private RawImage[] grandPrizeImages;

	[Header("Effects")]
	[SerializeField]
	private List<TSEffectsGroup> grandPrizeReceivedEffects1 = new List<TSEffectsGroup>();

	[SerializeField]
	private float grandPrizeReceivedEffects1WaitTime = 0f;

	[SerializeField]
	private TSEffectsGroup grandPrizeReceivedEffect2 = null;

	[SerializeField]
	private float grandPrizeReceivedEffect2WaitTime = 0f;

	

	#endregion

	/// <summary>
	/// Each instance below is created by a Reload method and destroyed on the next reload, so
	/// nothing is reused between showings.
	/// </summary>
	private ClassGridViewCell classCellInstance;
	private List<WarrantsQuestCell> instances = new List<WarrantsQuestCell>();
	private List<WarrantsStamp> stampInstances = new List<WarrantsStamp>();
	private List<GameObject> lineInstances = new List<GameObject>();

	/// <summary>
	/// True during the quest and stamp phase, false while waiting for the grand-prize event, then
	/// true again during the prize effects.
	/// </summary>
	public bool IsPlayingAnimations { get; private set; }

	/// <summary>
	/// Set by ReloadQuests and ReloadStamps when progress has not been viewed yet, and cleared by
	/// PlayAnimationsFlow once that part has played.
	/// </summary>
	private bool willGetQuestReward;
	private bool willGetGrandPrize;
	/// <summary>
	/// Set only by the grand-prize event handler, and cleared when the prize sequence finishes or
	/// the view is disabled.
	/// </summary>
	private bool didGetGrandPrize;

	public WarrantsViewController() {}

	private void OnEnable()
	{
		MetaGame.DailyQuests.OnDailyQuestsUpdated += this.OnDailyQuestsUpdated;
		MetaGame.DailyQuests.OnDailyQuestReplaced += this.OnDailyQuestReplaced;
		MetaGame.DailyQuests.OnDailyQuestsGrandPrizeReceived += this.OnDailyQuestsGrandPrizeReceived;
	}

	private void OnDisable()
	{
		// didGetGrandPrize is otherwise cleared only at the end of PlayAnimationsFlow. Resetting
		// it here keeps an event from one showing from skipping the wait in the next.
		this.willGetQuestReward = false;
		this.willGetGrandPrize = false;
		this.didGetGrandPrize = false;
		this.IsPlayingAnimations = false;

		if(MetaGame.DailyQuests != null)
		{
			MetaGame.DailyQuests.OnDailyQuestsUpdated -= this.OnDailyQuestsUpdated;
			MetaGame.DailyQuests.OnDailyQuestReplaced -= this.OnDailyQuestReplaced;
			MetaGame.DailyQuests.OnDailyQuestsGrandPrizeReceived -= this.OnDailyQuestsGrandPrizeReceived;
		}
	}

	public override void ViewWillAppear(bool animated)
	{
		// Order matters: these calls set willGetQuestReward and willGetGrandPrize before the
		// coroutine started in ViewDidAppear reads them.
		this.ReloadQuests();
		this.ReloadStamps();
		this.ReloadGrandPrize();
	}

	public override void ViewDidAppear(bool animated)
	{
		this.StartCoroutine(this.PlayAnimationsFlow());
	}

	public override void ViewWillDisappear(bool animated)
	{
		// Returns the player stats display to instant, auto-updating values, undoing the counting
		// mode PlayAnimationsFlow may have set.
		if (SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.ChangeSetMethod(PlayerStatsViewController.SetMethod.Instant);
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.SetAutoUpdateValues(true, true);
		}
	}

	private IEnumerator PlayAnimationsFlow()
	{
		this.IsPlayingAnimations = true;

		// Counting mode with auto-update off is used only when a reward is coming, so the stats
		// can count up to the new values.
		if(this.willGetQuestReward || this.willGetGrandPrize)
		{
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.ChangeSetMethod(PlayerStatsViewController.SetMethod.Counting);
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.SetAutoUpdateValues(false, false);
		}

		MetaGame.DailyQuests.TriggerAllQuestsViewed(true);

		for(int i = 0; i < this.instances.Count; i++)
		{
			this.instances[i].SetUIToInitialState();
		}

		List<Coroutine> routines = new List<Coroutine>();
		// All cell animations start in the same frame. A null routine means that cell has nothing
		// to animate.
		for(int i = 0; i < this.instances.Count; i++)
		{
			Coroutine routine = this.instances[i].PlayUIAnimateNewQuest();
			if(routine != null)
			{
				routines.Add(routine);
			}
		}

		// Wait for all animations to complete
		foreach(Coroutine routine in routines)
		{
			yield return routine;
		}
		routines.Clear();

		for(int i = 0; i < this.instances.Count; i++)
		{
			Coroutine routine = this.instances[i].PlayUIAnimateProgress();
			if(routine != null)
			{
				routines.Add(routine);
			}
		}

		// Wait for all animations to complete
		foreach(Coroutine routine in routines)
		{
			yield return routine;
		}
		routines.Clear();

		// Quest rewards have been shown by now, so BackSub no longer blocks on them.
		this.willGetQuestReward = false;

		// anyStampIn is true if any stamp reports that it stamped in, which adds an extra
		// half-second pause after the stamp phase.
		bool anyStampIn = false;
		for(int i = 0; i < this.stampInstances.Count; i++)
		{
			bool stampIn;
			Coroutine routine = this.stampInstances[i].PlayStampEffect(out stampIn);
			if(routine != null)
			{
				routines.Add(routine);
			}

			if(stampIn)
				anyStampIn = true;
		}

		// Wait for all animations to complete
		foreach(Coroutine routine in routines)
		{
			yield return routine;
		}
		routines.Clear();

		if(anyStampIn)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
		}

		this.IsPlayingAnimations = false;

		// Waits on unscaled time, so the pause still passes when Time.timeScale is zero.
		float waitUntilTime = Time.unscaledTime + 0.5f;
		while(waitUntilTime > Time.unscaledTime)
		{
			yield return null;
		}

		// From here the coroutine idles each frame until OnDailyQuestsGrandPrizeReceived sets
		// didGetGrandPrize; no other code ends this loop.
		this.willGetGrandPrize = false;
		while(!this.didGetGrandPrize)
		{
			yield return null;
		}

		this.IsPlayingAnimations = true;

		foreach(var effect in this.grandPrizeReceivedEffects1)
		{
			if(effect != null)
			{
				effect.gameObject.SetActive(true);
				effect.Play(true);
			}
		}

		yield return CoroutineUtil.WaitForSecondsRealtime(grandPrizeReceivedEffects1WaitTime);

		if(this.grandPrizeReceivedEffect2 != null)
		{
			this.grandPrizeReceivedEffect2.gameObject.SetActive(true);
			this.grandPrizeReceivedEffect2.Play(true);
		}

		yield return CoroutineUtil.WaitForSecondsRealtime(grandPrizeReceivedEffect2WaitTime);

		// The reward routine is not awaited. A non-null result only adds a half-second wait before
		// the completed state is applied.
		Coroutine rewardRoutine = null;
		if (SingleSceneSingleton<RewardManager>.Exists)
		{
			rewardRoutine = SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
		}

		if (SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.ChangeSetMethod(PlayerStatsViewController.SetMethod.Instant);
			SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.SetAutoUpdateValues(true, true);
		}

		if(rewardRoutine != null)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
		}

		// Applied only after the effects, so the prize area dims and shows the renew timer after
		// the celebration rather than before it.
		SetCompletedState(MetaGame.DailyQuests.DidClaimGrandPrize);

		this.didGetGrandPrize = false;
		this.IsPlayingAnimations = false;
	}

	#region Quests

	/// <summary>
	/// Destroys the old cells, then builds one cell per slot from the slot-count setting,
	/// defaulting to 3. A slot with no quest still gets a cell, with null data, so the layout keeps
	/// a fixed count.
	/// </summary>
	private void ReloadQuests()
	{
		for(int i = 0; i < this.instances.Count; i++)
		{
			Destroy(this.instances[i].gameObject);
		}
		this.instances.Clear();

		int numQuests;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattlePassIntSlotsCount, out numQuests))
		{
			numQuests = 3;
		}

		List<BPQuest> allQuests = BPQuestManager.Instance.GetAllQuests();
		allQuests.Sort((BPQuest a, BPQuest b) => {
			return a.SlotIndex.CompareTo(b.SlotIndex);
		});

		List<BPQuest> orderedQuests = new List<BPQuest>(numQuests);

		for(int i = 0; i < numQuests; i++)
		{
			// Looks up each slot by SlotIndex. Duplicate slot indices resolve to the first match
			// in the sorted list.
			BPQuest quest = allQuests.Find((BPQuest q) => {
				return q.SlotIndex == i;
			});
			orderedQuests.Add(quest);
		}

		this.willGetQuestReward = false;
		foreach(BPQuest quest in orderedQuests)
		{
			if(quest == null)
				continue;
			
			// A quest counts as newly completed when it has reached its target but the viewed
			// value has not. For example, Target 5, ViewedProgress 3 and Progress 5 sets the flag.
			if(quest.ViewedProgress < quest.Target && quest.Progress >= quest.Target)
			{
				this.willGetQuestReward = true;
				break;
			}
		}

		for(int i = 0; i < numQuests; i++)
		{
			BPQuest quest = (i < orderedQuests.Count) ? orderedQuests[i] : null;

			WarrantsQuestCell cell = Instantiate<WarrantsQuestCell>(this.cellQuestPrefab, this.cellContainer);

			Vector3 pos = Vector3.zero;
			pos.y -= (this.cellSize * i) + (this.cellSpacing * i);
			RectTransform parentRectTransform = cell.transform as RectTransform;
			parentRectTransform.anchoredPosition = pos;

			cell.SetOwner(this);

			cell.SetData(quest);

			cell.SetUIToInitialState();

			this.instances.Add(cell);
		}
	}

	private void OnDailyQuestsUpdated()
	{
	}

	/// <summary>
	/// Every cell refreshes its replace UI. Only the cell holding the old quest id plays the swap
	/// to the new quest, which is fetched by id.
	/// </summary>
	private void OnDailyQuestReplaced(string oldQuestId, string newQuestId)
	{
		for(int i = 0; i < this.instances.Count; i++)
		{
			this.instances[i].RefreshQuestReplaceUI();

			if(this.instances[i].data != null && this.instances[i].data.Identifier == oldQuestId)
			{
				BPQuest qsQuest = BPQuestManager.Instance.GetQuestById(newQuestId);
				this.instances[i].PlayUIReplaceWithNewQuest(qsQuest);
			}
		}
	}

	private void OnDailyQuestsGrandPrizeReceived()
	{
		this.didGetGrandPrize = true;
	}

	#endregion

	#region Stamps

	public void ShowStampFlyoff()
	{
		string label = TSLocalization.GetTranslation("warrants_stamp_flyoff", false, true);
		
		UICommonFlyoff.Play(label);
	}

	/// <summary>
	/// Builds the stamp count from its setting, defaulting to 7, and lays stamps out right to left
	/// from the chest. Index i shows clue numQuests - i - 1, so the stamp next to the chest shows
	/// the last clue.
	/// </summary>
	private void ReloadStamps()
	{
		int numQuests;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattlePassIntDailyQuestSize, out numQuests))
		{
			numQuests = 7;
		}

		for(int i = 0; i < this.stampInstances.Count; i++)
		{
			Destroy(this.stampInstances[i].gameObject);
		}
		this.stampInstances.Clear();

		for(int i = 0; i < this.lineInstances.Count; i++)
		{
			Destroy(this.lineInstances[i].gameObject);
		}
		this.lineInstances.Clear();

		float parentWidth = UIHelpers.GetWidth(stampParent);
		float stampWidth = UIHelpers.GetWidth(this.stampPrefab.transform as RectTransform);

		// Spacing is (parentWidth - stampWidth/2) / numQuests. For example, 700, 100 and 7 give
		// about 92.86, which puts stamp 0 at x = -100 and stamp 1 at x ≈ -192.86.
		var lineBetweenSize = parentWidth / numQuests - stampWidth * 0.5f / numQuests;
		var startingOffsetX = stampWidth;

		this.willGetGrandPrize = false;

		for(int i = 0; i < numQuests; i++)
		{
			BPStamp stamp = BPQuestManager.Instance.GetClueByIndex(numQuests - i - 1);
			if(stamp == null)
				continue;

			// Any stamp that is complete but not yet viewed as complete means the grand prize will
			// be granted. The first one found ends the scan.
			if(stamp.viewedProgress < 1f && stamp.progress >= 1f)
			{
				this.willGetGrandPrize = true;
				break;
			}
		}

		bool didClaim = MetaGame.DailyQuests.DidClaimGrandPrize;

		BPStamp clueToday = BPQuestManager.Instance.GetClueOfToday();
		for(int i = 0; i < numQuests; i++)
		{
			WarrantsStamp stampInstance = Instantiate<WarrantsStamp>(this.stampPrefab, this.stampParent);

			BPStamp stampData = BPQuestManager.Instance.GetClueByIndex(numQuests - i - 1);
			// Reference comparison against the clue returned for today.
			bool isToday = stampData == clueToday;
			stampInstance.SetData(stampData, isToday, didClaim);
			stampInstance.RefreshAllUI();

			this.stampInstances.Add(stampInstance);

			RectTransform stampInstanceTrans = stampInstance.transform as RectTransform;

			float xPos = -1 * startingOffsetX - lineBetweenSize * i;
			float yPos = (i % 2 == 0) ? -stampYOffset : stampYOffset;
			stampInstanceTrans.anchoredPosition = new Vector2(xPos, yPos);

			// Each stamp gets one line, starting at the stamp and stretched and rotated toward the
			// previous stamp, or toward the chest for stamp 0.
			GameObject lineObj = Instantiate<GameObject>(linePrefab, lineParent);
			lineInstances.Add(lineObj);

			RectTransform lineTrans = lineObj.transform as RectTransform;
			lineTrans.position = stampInstanceTrans.position;

			RectTransform targetTrans;
			if(i == 0)
			{
				targetTrans = this.chestContainer;
			}
			else
			{
				targetTrans = stampInstances[i - 1].transform as RectTransform;
			}

			float distance = Vector2.Distance(stampInstanceTrans.anchoredPosition, targetTrans.anchoredPosition);
			UIHelpers.SetWidth(lineTrans, distance);

			var angle = GetAngle(lineTrans.position, targetTrans.position);
			lineTrans.transform.eulerAngles = new Vector3(0, 0, angle);
		}

		
		
		SetCompletedState(didClaim);
	}

	/// <summary>
	/// When claimed, the prize area is shown at half alpha and stops blocking raycasts, and the
	/// countdown to renewal is shown. The class card's unlocked flag is read from
	/// DidClaimGrandPrize, not from the state argument.
	/// </summary>
	private void SetCompletedState(bool state)
	{
		this.grandPrizeCanvasGroup.alpha = state ? 0.5f : 1f;
		this.grandPrizeCanvasGroup.blocksRaycasts = state ? false : true;

		GUIUtil.SetActive(this.grandPrizeCompletedObject, state);

		if (state)
		{
			float timeSeconds = BPQuestManager.Instance.GetSecondsUntilRenew();
			string timeText = TimeToStringUtil.SecondsToStringDynamic(timeSeconds, true);
			GUIUtil.SetText(this.grandPrizeCompletedTextTimer, timeText);
		}

		if(this.classCellInstance != null)
		{
			this.classCellInstance.data.isUnlocked = MetaGame.DailyQuests.DidClaimGrandPrize;
			this.classCellInstance.Refresh();
		}
	}

	/// <summary>
	/// Shows a class card when the id has the class prefix, and otherwise puts the grand-prize
	/// strongbox texture on every image in grandPrizeImages. In both cases it hides the effects and
	/// resets them to the start, ready for PlayAnimationsFlow.
	/// </summary>
	private void ReloadGrandPrize()
	{
		if(this.classCellInstance != null)
		{
			GameObject.Destroy(this.classCellInstance.gameObject);
			this.classCellInstance = null;
		}

		string grandPrizeId = MetaGame.DailyQuests.CurrentGrandPrizeId;
		if(!string.IsNullOrEmpty(grandPrizeId) && grandPrizeId.StartsWithFast(CLASS_CARD_REWARD_PREFIX))
		{
			GUIUtil.SetActive(this.grandPrizeDefaultContainer, false);
			GUIUtil.SetActive(this.grandPrizeClassCardContainer, true);

			string[] prefabSplit = grandPrizeId.Split(new char[] { '-' });
			PlayerClassIdentifier classIdentifier = prefabSplit[1].ParseIdentifierEnum<PlayerClassIdentifier>();

			this.classCellInstance = Instantiate<ClassGridViewCell>(this.classCellPrefab, this.grandPrizeClassCardContainer.transform);

			RectTransform classGridViewCellTransform = (RectTransform)this.classCellInstance.transform;
			// Centred pivot and anchors are set before snapping, so the card is centred in its
			// container.
			classGridViewCellTransform.pivot = new Vector2(0.5f, 0.5f);
			classGridViewCellTransform.anchorMin = new Vector2(0.5f, 0.5f);
			classGridViewCellTransform.anchorMax = new Vector2(0.5f, 0.5f);
			classGridViewCellTransform.SnapToParent(this.grandPrizeClassCardContainer.transform);

			// First sibling draws first, so the card sits behind the container's other children.
			classGridViewCellTransform.SetAsFirstSibling();

			this.classCellInstance.data = new ClassGridViewData(true)
			{
				classIdentifier = classIdentifier,
				isAvailable = true,
				isUnlocked = MetaGame.DailyQuests.DidClaimGrandPrize,
				showLevelProgress = false
			};

			this.classCellInstance.Refresh();
		}
		else
		{
			GUIUtil.SetActive(this.grandPrizeDefaultContainer, true);
			GUIUtil.SetActive(this.grandPrizeClassCardContainer, false);

			Texture2D tex = DataManager.StrongboxModel.GetStrongboxTexture(StrongboxIdentifier.GrandPrize);
			foreach(RawImage image in this.grandPrizeImages)
			{
				image.texture = tex;
			}
		}

		foreach(var effect in this.grandPrizeReceivedEffects1)
		{
			if(effect != null)
			{
				effect.gameObject.SetActive(false);
				effect.ResetToStart();
			}
		}

		if(this.grandPrizeReceivedEffect2 != null)
		{
			this.grandPrizeReceivedEffect2.gameObject.SetActive(false);
			this.grandPrizeReceivedEffect2.ResetToStart();
		}
	}

	/// <summary>
	/// Returns the angle in degrees, between -180 and 180, of the vector from vec1 to vec2. For
	/// example, (0,0) to (0,1) gives 90.
	/// </summary>
	public static float GetAngle(Vector3 vec1, Vector3 vec2)
	{
		float radians = Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
		return radians * 180 / Mathf.PI;
	}

	
	/// <summary>
	/// For a class-card prize, shows the class tooltip. Otherwise it builds the key
	/// "GrandPrize-&lt;level&gt;" (for example "GrandPrize-12" at level 12), and if that key parses
	/// as a StrongboxRewardsIdentifier it shows the guaranteed strongbox tooltip.
	/// </summary>
	public void OnPressGrandPrizeInfo()
	{
		string grandPrizeId = MetaGame.DailyQuests.CurrentGrandPrizeId;
		if(!string.IsNullOrEmpty(grandPrizeId) && grandPrizeId.StartsWithFast(CLASS_CARD_REWARD_PREFIX))
		{
			string[] prefabSplit = grandPrizeId.Split(new char[] { '-' });
			PlayerClassIdentifier classIdentifier = prefabSplit[1].ParseIdentifierEnum<PlayerClassIdentifier>();
			

			string title = DataManager.PlayerClassModel.GetTooltipTitle(classIdentifier);
			string desc = DataManager.PlayerClassModel.GetTooltipDescription(classIdentifier);
			
			UITooltip.Show(chestTooltipLocation, title, desc, TooltipLocation.Automatic);
		}
		else
		{
			string currentStrongbox = StrongboxIdentifier.GrandPrize.ToString();
			string playerLevel = SingleSceneSingleton<PlayerProfile>.Instance.Level.value.ToString();
			string key = string.Format("{0}-{1}", currentStrongbox, playerLevel);
			// If no rewards identifier exists for this level, the key does not parse and no
			// tooltip is shown.
			if(!key.TryParseIdentifierEnum(out StrongboxRewardsIdentifier id))
			{
				return;
			}
			
			UITooltip.ShowGuaranteedStrongboxTooltip(this.chestTooltipLocation, StrongboxIdentifier.GrandPrize, id, this.location);
		}
	}

	#endregion

	/// <summary>
	/// Returns false while a quest reward or grand prize is pending or mid-sequence, and true once
	/// all three flags are clear.
	/// </summary>
	public override bool BackSub()
	{
		if(this.willGetQuestReward || this.willGetGrandPrize || this.didGetGrandPrize)
			return false;

		return true;
	}
}
