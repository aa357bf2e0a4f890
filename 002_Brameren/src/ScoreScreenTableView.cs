/*
 * Drives an end-of-match score table: it builds one cell per player, positions and animates the
 * cells by rank, and then plays a chained reveal of final places, bullet effects, a rewards banner
 * and reward cells before the continue button becomes usable. ReloadData is the entry point that
 * creates or re-sorts cells and pushes each player's data into them. AnimateCells then runs
 * StartShowFinalScorePositions, which must run after resultViewData is assigned because the reward
 * cells are built from it. The cellInstances order is shared by the layout, animation and delay
 * logic, so every sort changes which position and delay each cell gets.
 */
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player rank is read through the private ScoreManager property at the bottom of the class. It
/// returns null when no BoardManager exists, so each ranking call assumes a board is present.
/// </summary>
public class ScoreScreenTableView : MonoBehaviour
{
    const float cellCenterHeight = 0;
    const float cellHeightPlayer = 300;
    const float cellHeightOpponent = 236;
    const float cellHeightSpacing = 64;
    const float cellAnimationTime = 1.0f;

    [SerializeField] private Text potSizeValueText;
    [SerializeField] private Transform container;
    [SerializeField] private ScoreViewCell cellPlayerPrefab;
    [SerializeField] private ScoreViewCell cellOpponentPrefab;
    [SerializeField] private AnimationCurve cellPositionAnimateCurve;

    /// <summary>
    /// Keeps cells from being created twice when no cell belongs to the local player, because in
    /// that case LocalPlayerCell stays null.
    /// </summary>
    private bool didInitCells;

    /// <summary>
    /// Rebuilt on every ReloadData that reaches a score manager. GetWinningPlayerName also scans
    /// it, so it is empty until the first such reload.
    /// </summary>
    private List<ScoreViewCellData> data = new List<ScoreViewCellData>();
    /// <summary>
    /// List order is the display order. Index i receives position i from the height calculators and
    /// a reveal delay chosen by i.
    /// </summary>
    private List<CellInstance> cellInstances = new List<CellInstance>();

    /// <summary>
    /// Must be set before StartShowFinalScorePositions or the payout button is used, because
    /// SetRewards and OnPressGoldInfoButton read its rows with no null check.
    /// </summary>
    public ResultViewData resultViewData;
    /// <summary>
    /// When set, the wait in AnimateCellsToPositions ends early. The per-cell animations it already
    /// started keep running.
    /// </summary>
    public bool DidClickEnd;

    public CellInstance LocalPlayerCell { get; private set; }

    void Awake()
    {
        // Created here so SetRewards can destroy and clear earlier reward cells on its first call.
        rewardCellInstances = new List<ResultRewardCell>();
    }

    /// <summary>
    /// On the first call, LocalPlayerCell is still null, so this instantiates cells. On later calls
    /// the existing cells are re-sorted by rank and animated to new slots. The sort reads each
    /// cell's data, so it relies on SetData having filled the cells on an earlier ReloadData.
    /// </summary>
    void InitCells()
    {
        if (LocalPlayerCell != null)
        {
            // Passing true keeps the cell's world position while it moves back under container.
            LocalPlayerCell.cell.transform.SetParent(container, true);
            LocalPlayerCell.cell.SetScorePayoutState(false);

            // Sort by position
            cellInstances.Sort((a, b) =>
            {
                int aPos = ScoreManager.GetPlayerPosition(a.cell.data.player.uid);
                int bPos = ScoreManager.GetPlayerPosition(b.cell.data.player.uid);
                var result = aPos.CompareTo(bPos);
                if (result == 0)
                {
                    //both have same rank, sort based on uiIndex
                    int aIndex = a.cell.data.player.uiIndex;
                    int bIndex = b.cell.data.player.uiIndex;
                    result = aIndex.CompareTo(bIndex);
                }
                return result;
            });

            StartCoroutine(AnimateCellsToPositions(CalculateCellHeightPositions(), 0));
            return;
        }

        if(didInitCells)
        {
            return;
        }
        didInitCells = true;

        // Init player cells
        var playerDataArray = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        long playingPlayerUID = SingleSceneSingleton<PlayerProfile>.Instance.UID;
        // The local player gets the larger player prefab. Every other entry gets the opponent
        // prefab, in PlayersData order.
        for (int i = 0; i < playerDataArray.Length; ++i)
        {
            bool isLocalPlayer = playerDataArray[i].uid == playingPlayerUID;
            ScoreViewCell cellPrefab = GetCellPrefab(isLocalPlayer);
            var cell = GameObject.Instantiate(cellPrefab, container);

            var cellInstance = new CellInstance(this, cell, playerDataArray[i].uid);
            cellInstances.Add(cellInstance);
            if (isLocalPlayer)
            {
                LocalPlayerCell = cellInstance;
            }
        }

        var cellPositions = CalculateCellHeightPositions();
        StartCoroutine(AnimateCellsToPositions(cellPositions, 0));
    }

    public ScoreViewCell GetCellPrefab(bool isLocalPlayer)
    {
        return isLocalPlayer ? cellPlayerPrefab : cellOpponentPrefab;
    }

    /// <summary>
    /// Order matters here: cells must exist before SetData can match them by uid. The pot text is
    /// updated even when no score manager exists, but player data is only pushed once one does.
    /// </summary>
    public void ReloadData()
    {
        InitCells();

        MatchAnteIdentifier goldMatchAnte = Singleton<GameController>.Instance.GameModeData.goldMatchAnte;
        var potSize = DataManager.MatchAnteModel.GetPotSize(goldMatchAnte);
        GUIUtil.SetTextNumber(potSizeValueText, potSize);

        if (!SingleSceneSingleton<BoardManager>.Exists || SingleSceneSingleton<BoardManager>.Instance.ScoreManager == null)
        {
            return;
        }

        // Create data for each player
        data.Clear();
        var playerDataArray = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        foreach(var playerData in playerDataArray)
        {
            data.Add(new ScoreViewCellData(playerData));
        }
        SetData(data);
    }

    /// <summary>
    /// Starts the full final-result reveal. onFinished is passed to StartShowFinalScorePositions.
    /// </summary>
    public void AnimateCells(System.Action onFinished)
    {
        StartCoroutine(StartShowFinalScorePositions(onFinished));
    }

    /// <summary>
    /// Starts one movement coroutine per cell, so newPositions needs at least cellInstances.Count
    /// entries. Both callers pass a duration of 0, which makes the wait loop exit on its first
    /// check.
    /// </summary>
    IEnumerator AnimateCellsToPositions(List<float> newPositions, float durationPerCell)
    {
        AudioController.Play("SfxShufflePlayers");

        for (int i = 0; i < cellInstances.Count; ++i)
        {
            StartCoroutine(cellInstances[i].AnimateToPosition(cellPositionAnimateCurve, newPositions[i], durationPerCell));
        }

        var startTime = Time.unscaledTime;
        while (startTime + durationPerCell > Time.unscaledTime)
        {
            if (DidClickEnd)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Stacks cells downward from zero and then shifts them all by half the total span. Example for
    /// a local cell followed by two opponent cells: the raw heights are 0, -364 and -664, and the
    /// span ends at -900. Halving gives -450, so the final heights are 450, 86 and -214.
    /// </summary>
    List<float> CalculateCellHeightPositions()
    {
        var cellHeightPositions = new List<float>();

        var currentHeight = cellCenterHeight;
        for (int i = 0; i < cellInstances.Count; ++i)
        {
            cellHeightPositions.Add(currentHeight);

            if (cellInstances[i].GetIsLocalPlayer())
            {
                currentHeight -= cellHeightPlayer;
            }
            else
            {
                currentHeight -= cellHeightOpponent;
            }

            // Spacing only goes between cells, never after the last one, so the halved span stays
            // symmetric.
            if (i < cellInstances.Count - 1)
            {
                currentHeight -= cellHeightSpacing;
            }
        }

        currentHeight /= 2;

        for (int i = 0; i < cellHeightPositions.Count; ++i)
        {
            cellHeightPositions[i] -= currentHeight;
        }

        return cellHeightPositions;
    }

    /// <summary>
    /// Returns the nickname of the first player in data whose position is 1. It returns an empty
    /// string when no one is in position 1 or data is empty.
    /// </summary>
    public string GetWinningPlayerName()
    {
        foreach (var playerData in data)
        {
            int position = ScoreManager.GetPlayerPosition(playerData.player.uid);
            if(position == 1)
            {
                var playerDataArray = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
                return playerDataArray.Find(p => (p.uid == playerData.player.uid)).nickName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Each data entry goes to the first cell with a matching uid. Entries with no matching cell
    /// are skipped without notice.
    /// </summary>
    void SetData(List<ScoreViewCellData> data)
    {
        foreach (var playerData in data)
        {
            foreach (var cellInstance in cellInstances)
            {
                if(cellInstance.uid == playerData.player.uid)
                {
                    cellInstance.cell.SetData(playerData);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns null when no cell exists for the uid, so callers must handle a missing player.
    /// </summary>
    public RectTransform GetIconEmoteRectTransformForPlayer(long uid)
    {
        var cell = GetCellByUID(uid);
        if(cell == null)
        {
            return null;
        }
        return cell.GetEmoteIconReferenceRectTransform();
    }

    public RectTransform GetMessageEmoteRectTransformForPlayer(long uid)
    {
        var cell = GetCellByUID(uid);
        if (cell == null)
        {
            return null;
        }
        return cell.GetEmoteMessageReferenceRectTransform();
    }

    ScoreViewCell GetCellByUID(long uid)
    {
        for(int i = 0; i < cellInstances.Count; ++i)
        {
            if(cellInstances[i].uid == uid)
            {
                return cellInstances[i].cell;
            }
        }
        return null;
    }

    List<Coroutine> playingRoutines;

    /// <summary>
    /// Setup must come first. The cells are re-sorted and placed, the bullets hidden and the reward
    /// cells rebuilt before the sequence graph is built, because the graph captures the current
    /// cell order and reward cell instances.
    /// </summary>
    public IEnumerator StartShowFinalScorePositions(System.Action onFinished)
    {
        skipRaycastable.SetActive(true);
        SetCellPositions();
        ResetBulletAnimations();
        SetRewards();

        continueEffectsGroup.ResetToStart();
        continueCanvasGroup.interactable = false;

        // Graph: startingSection leads to each cell's result reveal, then midSection, then each
        // cell's final place plus one flash per cell, then tutorialWantedSequence. That leads to
        // the bullets and the continue button; the bullets lead to the banner, then each reward,
        // then endingSequence.
        var startingSection = new EmptySequence();

        var tutorialWantedSequence = new CustomSequence(TutorialWanted);

        var bulletsSequence = new EmptySequence();

        var midSection = new EmptySequence();

        var bannerSequence = new CallbackSequence(PlayShowBannerAnimation);

        var continueButtonSequence = new EffectsGroupSequence(continueEffectsGroup);

        tutorialWantedSequence.AddFollowupSequence(bulletsSequence);
        tutorialWantedSequence.AddFollowupSequence(continueButtonSequence);

        var endingSequence = new CallbackSequence(() => { continueCanvasGroup.interactable = true; });

        // Cells are ranked at this point, so index 0 (best rank) waits delayFourth, index 1 waits
        // delayThird and index 2 waits delaySecond. Index 3 and above share delayFirst.
        for (int i = 0; i < cellInstances.Count; i++)
        {
            var cell = cellInstances[i];

            float timeDeay;
            switch (i)
            {
                case 0:
                    timeDeay = delayFourth;
                    break;

                case 1:
                    timeDeay = delayThird;
                    break;

                case 2:
                    timeDeay = delaySecond;
                    break;

                default:
                    timeDeay = delayFirst;
                    break;
            }

            SequenceCollection showingResult = cell.cell.CreateFinalResultShowingSequence(timeDeay);
            // Every cell's reveal hangs off the same root, so all reveals start together and
            // differ only by their delay.
            startingSection.AddFollowupSequence(showingResult.firstSequence);
            showingResult.lastSequence.AddFollowupSequence(midSection);

            SequenceCollection finalPlace = cell.cell.CreateFinalPlaceSequence();
            midSection.AddFollowupSequence(finalPlace.firstSequence);

            midSection.AddFollowupSequence(new EffectsGroupSequence(flashEffectsGroup));

            // tutorialWantedSequence becomes a follow-up of every cell's final-place sequence.
            finalPlace.lastSequence.AddFollowupSequence(tutorialWantedSequence);
        }

        for (int i = 0; i < bulletEffects.Count; i++)
        {
            var bulletEffect = bulletEffects[i];

            // Each bullet waits its own waitTime and is then activated through
            // PlayBulletAnimations. Each one also leads to the shared banner sequence.
            var starEffectSequence = new WaitSequence(bulletEffect.waitTime);
            var bulletEffectSequence = new CallbackSequence<BulletEffect>(PlayBulletAnimations, bulletEffect);

            bulletsSequence.AddFollowupSequence(starEffectSequence);
            starEffectSequence.AddFollowupSequence(bulletEffectSequence);
            bulletEffectSequence.AddFollowupSequence(bannerSequence);
        }

        foreach (var rewardCell in rewardCellInstances)
        {
            SequenceCollection showingReward = rewardCell.CreateShowRewardSequence();
            bannerSequence.AddFollowupSequence(showingReward.firstSequence);
            showingReward.lastSequence.AddFollowupSequence(endingSequence);
        }

        // The started coroutines are stored so OnPressSkipRoutines can stop them. Yielding each
        // one in turn makes this routine wait for all of them.
        playingRoutines = startingSection.Start(this);
        for (int i = 0; i < playingRoutines.Count; ++i)
        {
            yield return playingRoutines[i];
        }

        playingRoutines.Clear();
        skipRaycastable.gameObject.SetActive(false);

        continueCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Jumps every part of the reveal to its end state: it stops tracked coroutines, finishes
    /// rewards, shows all bullets, finishes cells and effect groups, and then enables continue. It
    /// does nothing during the tutorial.
    /// </summary>
    public void OnPressSkipRoutines()
    {
        if (TutorialStepMessenger.IsInTutorial)
        {
            return;
        }

        for (int i = 0; i < playingRoutines.Count; ++i)
        {
            StopCoroutine(playingRoutines[i]);
        }

        foreach (var rewardCell in rewardCellInstances)
        {
            rewardCell.SkipAnimation();
        }

        for (int i = 0; i < bulletEffects.Count; ++i)
        {
            bulletEffects[i].gameObject.SetActive(true);
        }
        foreach (var cell in cellInstances)
        {
            cell.cell.SkipFinalResult();
        }

        flashEffectsGroup.ForceStopManual();
        flashEffectsGroup.SkipToEnd();

        rewardsBannerEffectsGroup.ForceStopManual();
        rewardsBannerEffectsGroup.SkipToEnd();

        continueEffectsGroup.ForceStopManual();
        continueEffectsGroup.SkipToEnd();
        continueCanvasGroup.interactable = true;

        playingRoutines.Clear();
        skipRaycastable.gameObject.SetActive(false);
        continueCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Reveal delays, picked by rank index in StartShowFinalScorePositions. Despite the names, the
    /// best-ranked cell uses delayFourth.
    /// </summary>
    [SerializeField] private float delayFirst;
    [SerializeField] private float delaySecond;
    [SerializeField] private float delayThird;
    [SerializeField] private float delayFourth;

    [SerializeField] private List<BulletEffect> bulletEffects;

    [SerializeField]
    private RectTransform rewardsParent;
    [SerializeField] private ResultRewardCell_Strongbox prefabStrongbox;
    [SerializeField] private ResultRewardCell_Card prefabCard;
    [SerializeField] private ResultRewardCell_GoldAndExperience prefabGoldAndExperience;

    List<ResultRewardCell> rewardCellInstances;

    [SerializeField] private CanvasGroup rewardsBannerCanvasGroup;

    [SerializeField] private FENRIREX.TSEffectsGroup rewardsBannerEffectsGroup;

    [SerializeField] private GameObject payoutContainer;
    [SerializeField] private ResultsPayoutView payoutView;
    [SerializeField] private CanvasGroup tableViewCanvasGroup;
    [SerializeField] private FENRIREX.TSEffectsGroup rewardsScreenOut;
    [SerializeField] private FENRIREX.TSEffectsGroup rewardsScreenIn;

    [SerializeField] private FENRIREX.TSEffectsGroup continueEffectsGroup;
    [SerializeField] private CanvasGroup continueCanvasGroup;

    [SerializeField] private FENRIREX.TSEffectsGroup emoteButtonFadeOut;
    [SerializeField] private FENRIREX.TSEffectsGroup emoteButtonFadeIn;

    [SerializeField] private CanvasGroup fadeButtonCanvasGroup;

    [SerializeField] private FENRIREX.TSEffectsGroup flashEffectsGroup;
    [SerializeField] private Transform flashContainer;

    [SerializeField] private GameObject skipRaycastable;

    /// <summary>
    /// Blocks the payout button while a show or hide transition runs. It is cleared at the end of
    /// PlayResultsPayoutView or OnPayoutViewDone.
    /// </summary>
    bool transitioning;

    /// <summary>
    /// Flipped before the transition starts, so it describes the state the view is heading to.
    /// </summary>
    bool showingPayout = false;

    /// <summary>
    /// Final-result layout values, used only by CalculateFinalResultCellHeightPositions.
    /// </summary>
    private const float cellFinalResultCenterHeight = 0;
    private const float cellFinalResultHeightPlayer = 320;
    private const float cellFinalResultHeightOpponent = 236;
    private const float cellFinalResultHeightSpacing = 20;
    private const float cellFinalResultHeightOffset = 300;


    void ResetBulletAnimations()
    {
        foreach (BulletEffect bulletEffect in bulletEffects)
        {
            bulletEffect.gameObject.SetActive(false);
        }
    }

    void PlayBulletAnimations(BulletEffect bulletEffect)
    {
        bulletEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Snaps cells to final-result slots with no animation, and sets sibling order so better-ranked
    /// cells draw on top. Example ranks [1,1,2,3]: lastFirstPlaceIndex is 1, and the final sibling
    /// order is D, C, flash, B, A. The flash then renders above the lower ranks and below both
    /// winners.
    /// </summary>
    void SetCellPositions()
    {
        // Sort by position
        cellInstances.Sort((a, b) =>
        {
            int aPos = ScoreManager.GetPlayerPosition(a.cell.data.player.uid);
            int bPos = ScoreManager.GetPlayerPosition(b.cell.data.player.uid);
            var result = aPos.CompareTo(bPos);
            if(result == 0)
            {
                //both have same rank, sort based on uiIndex
                int aIndex = a.cell.data.player.uiIndex;
                int bIndex = b.cell.data.player.uiIndex;
                result = aIndex.CompareTo(bIndex);
            }
            return result;
        });

        // This is the number of position-1 cells minus one. When no cell is in position 1 it
        // becomes -1, which matches no index, and the flash container keeps its place.
        int lastFirstPlaceIndex = cellInstances.CountSafe(i =>
       {
           return ScoreManager.GetPlayerPosition(i.cell.data.player.uid) == 1;
       }) - 1;

        var cellPositions = CalculateFinalResultCellHeightPositions();
        for (int i = 0; i < cellInstances.Count; ++i)
        {
            var newPosition = (cellInstances[i].cell.transform as RectTransform).anchoredPosition;
            newPosition.y = cellPositions[i];
            (cellInstances[i].cell.transform as RectTransform).anchoredPosition = newPosition;
            // Each cell processed is moved to the front of the sibling list. Later, lower-ranked
            // cells therefore end up behind earlier ones.
            cellInstances[i].cell.transform.SetAsFirstSibling();

            if (i == lastFirstPlaceIndex)
            {
                flashContainer.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Works like CalculateCellHeightPositions but with larger local cells and tighter spacing, and
    /// shifts the column up by 300. Example for an opponent then the local player: the raw heights
    /// are 0 and -256, and the span is -576. Halving gives -288, and the offset makes it -588, so
    /// the heights are 588 and 332.
    /// </summary>
    List<float> CalculateFinalResultCellHeightPositions()
    {
        var cellHeightPositions = new List<float>();

        var currentHeight = cellFinalResultCenterHeight;
        for (int i = 0; i < cellInstances.Count; ++i)
        {
            cellHeightPositions.Add(currentHeight);

            if (cellInstances[i].GetIsLocalPlayer())
            {
                currentHeight -= cellFinalResultHeightPlayer;
            }
            else
            {
                currentHeight -= cellFinalResultHeightOpponent;
            }

            if (i < cellInstances.Count - 1)
            {
                currentHeight -= cellFinalResultHeightSpacing;
            }
        }

        currentHeight /= 2;
        currentHeight -= cellFinalResultHeightOffset;

        for (int i = 0; i < cellHeightPositions.Count; ++i)
        {
            cellHeightPositions[i] -= currentHeight;
        }

        return cellHeightPositions;
    }

    /// <summary>
    /// Each press toggles between showing and hiding the payout view. Gold, experience and fame
    /// rows are packed in that order for the show path.
    /// </summary>
    public void OnPressGoldInfoButton()
    {
        if (transitioning) return;

        List<PayoutData> payoutData = new List<PayoutData>();

        var gold = new PayoutData();
        gold.data = resultViewData.goldRows;
        gold.type = ResultsRewardType.Gold;
        payoutData.Add(gold);

        var xp = new PayoutData();
        xp.data = resultViewData.xpRows;
        xp.type = ResultsRewardType.Experience;
        payoutData.Add(xp);

        var fame = new PayoutData();
        fame.data = resultViewData.fameRows;
        fame.type = ResultsRewardType.Fame;
        payoutData.Add(fame);

        Sequence sequence;
        if (!showingPayout)
        {
            sequence = new CustomSequence<List<PayoutData>>(PlayResultsPayoutView, payoutData);
        }
        else
        {
            sequence = new CustomSequence(OnPayoutViewDone);
        }

        showingPayout = !showingPayout;

        transitioning = true;

        sequence.Start(this);
    }

    /// <summary>
    /// Disables the fade button, plays the rewards-out and emote fade-out effects, and waits for
    /// the payout view to finish showing. It then waits until rewardsScreenOut stops, and only then
    /// unlocks the button.
    /// </summary>
    IEnumerator PlayResultsPayoutView(List<PayoutData> data)
    {
        fadeButtonCanvasGroup.interactable = false;

        payoutContainer.gameObject.SetActive(true);

        rewardsScreenOut.ResetToStart();
        rewardsScreenOut.Play(true);

        emoteButtonFadeOut.Play(true);

        yield return payoutView.Show(data);
        while (rewardsScreenOut.IsPlaying)
        {
            yield return null;
        }

        transitioning = false;
    }

    /// <summary>
    /// Mirror of the show path. The container is deactivated and the fade button re-enabled only
    /// after the hide and the rewards-in effect have both finished.
    /// </summary>
    IEnumerator OnPayoutViewDone()
    {
        rewardsScreenIn.ResetToStart();
        rewardsScreenIn.Play(true);

        emoteButtonFadeIn.Play(true);

        yield return payoutView.Hide();
        while (rewardsScreenIn.IsPlaying)
        {
            yield return null;
        }
        payoutContainer.gameObject.SetActive(false);
        fadeButtonCanvasGroup.interactable = true;

        transitioning = false;
    }

    /// <summary>
    /// Destroys reward cells from any earlier run first, so calling this again does not stack
    /// duplicates. Custom matches show no rewards at all.
    /// </summary>
    void SetRewards()
    {
        foreach (var rewardCell in rewardCellInstances)
        {
            GameObject.Destroy(rewardCell.gameObject);
        }

        rewardCellInstances.Clear();

        if (Singleton<GameController>.Instance.GameModeData.isCustomMatch)
        {
            GUIUtil.SetActive(rewardsParent.gameObject, false);
            return;
        }

        GUIUtil.SetActive(rewardsParent.gameObject, true);

        foreach (var data in resultViewData.miscRows)
        {
            if(data.category == ResultsCategoryType.Strongbox)
            {
                // The row description must parse as an integer, otherwise int.Parse throws. The
                // value is narrowed to short before it becomes the strongbox identifier.
                StrongboxIdentifier identifier = (StrongboxIdentifier)(short)int.Parse(data.description);

                var rewardCell = GameObject.Instantiate<ResultRewardCell_Strongbox>(prefabStrongbox, rewardsParent);
                rewardCell.SetData(new RewardCellData_StrongBox
                {
                    strongBoxIdentifier = identifier,
                    strongboxFull = false
                });
                rewardCell.PrepareAnimation();

                rewardCellInstances.Add(rewardCell);
            }
            else if(data.category == ResultsCategoryType.Misc)
            {
                var rewardCell = GameObject.Instantiate<ResultRewardCell_Card>(prefabCard, rewardsParent);
                rewardCell.SetData(data);
                rewardCell.PrepareAnimation();

                rewardCellInstances.Add(rewardCell);
            }
        }

        // Only applies when no strongbox row exists and the tutorial is not running. In that case
        // players in position 1 or 2 get an Iron strongbox cell marked full.
        if(!resultViewData.miscRows.AnySafe(i => i.category == ResultsCategoryType.Strongbox) && !TutorialStepMessenger.IsInTutorial)
        {
            // No Strongbox rewarded - Grant strongbox for 1st and 2nd only
            var playingPlayerUID = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.uid;
            IScoreManager scoreManager = SingleSceneSingleton<BoardManager>.Instance.ScoreManager;
            int position = scoreManager.GetPlayerPosition(playingPlayerUID);
            if (position == 1 || position == 2)
            {
                StrongboxIdentifier identifier = StrongboxIdentifier.Iron;

                var rewardCell = GameObject.Instantiate<ResultRewardCell_Strongbox>(prefabStrongbox, rewardsParent);
                rewardCell.SetData(new RewardCellData_StrongBox
                {
                    strongBoxIdentifier = identifier,
                    strongboxFull = true,
                });
                rewardCell.PrepareAnimation();

                rewardCellInstances.Add(rewardCell);
            }
        }

        float fameValue = 0;
        float fameMult = 1;
        // Earnings fame rows are summed and then rounded once, so fractional parts add up before
        // rounding.
        foreach (var data in resultViewData.fameRows)
        {
            if(data.category == ResultsCategoryType.Earnings)
            {
                fameValue += data.value;
            }
            else if(data.category == ResultsCategoryType.Multipliers)
            {
                // Each multiplier row overwrites the previous one, so the last one wins. The
                // default is 1 when there are none.
                fameMult = data.value;
            }
        }

        bool isGameEvent = Singleton<GameController>.Instance.GameModeData.gameEventId != GameEventIdentifier.None;

        // The gold and experience cell is always added last, after any strongbox and card cells.
        // It also gets this view as a second argument.
        var rewardCellGoldAndExperience = GameObject.Instantiate<ResultRewardCell_GoldAndExperience>(prefabGoldAndExperience, rewardsParent);
        rewardCellGoldAndExperience.SetData(new RewardCellData_GoldAndExperience
        {
            fame = Mathf.RoundToInt(fameValue),
            gold = resultViewData.totalGold,
            experience = resultViewData.totalXP,
            fameMultiplier = (int)fameMult,
            isGameEvent = isGameEvent
        }, this);
        rewardCellGoldAndExperience.PrepareAnimation();
        rewardCellInstances.Add(rewardCellGoldAndExperience);
    }

    /// <summary>
    /// Only acts when the tutorial is waiting for results. It then advances one step and holds the
    /// reveal while a text step is active.
    /// </summary>
    IEnumerator TutorialWanted()
    {
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_WaitForResults())
        {
            Singleton<TutorialStepMessenger>.Instance.NextStep();

            while (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_Text())
            {
                yield return null;
            }
        }
    }

    void PlayShowBannerAnimation()
    {
        rewardsBannerEffectsGroup.Play(true);
    }

    public void OnPressContinue()
    {
        SingleSceneSingleton<IngameGUIManager>.Instance.SwitchToMenu();
    }

    /// <summary>
    /// Every ScoreManager.GetPlayerPosition call in this class goes through this property, not a
    /// static type member. It is null when no BoardManager exists.
    /// </summary>
    private IScoreManager ScoreManager
    {
        get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ScoreManager : null; }
    }
}
