/*
 * Shows one player's row on the match results screen: name, placement, colour line, the classes
 * they played, a wanted poster, score skulls and a payout strip of strongboxes and misc rewards.
 * SetData stores the player and calls Refresh, which reads score and placement from the board's
 * ScoreManager, so a BoardManager must exist when it runs. The final-result flow is built as
 * Sequence chains. The setup step hides the cell and snaps skulls and placement to the current
 * score, and SkipFinalResult does the same snap and then jumps the effects groups to their ends.
 * Score view and payout view are swapped with SetScorePayoutState.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class ScoreViewCell : MonoBehaviour
{
    [Header("Cell")]
    [SerializeField] private Image colorLineImage = null;
    [SerializeField] private Text placementText = null;
    [SerializeField] private Text textCollectionNames = null;

    [Header("Class")]
    [SerializeField] private Transform classCellContainer = null;
    [SerializeField] private ClassGridViewCell classCellPrefab = null;

    [Header("Containers / External")]
    [SerializeField] private WantedPosterObject wantedPosterPrefab = null;
    [SerializeField] private RectTransform wantedContainer = null;
    [SerializeField] private RectTransform emoteMessageContainer = null;
    [SerializeField] private RectTransform emoteIconContainer = null;

    [Header("Score / Payout")]
    [SerializeField] private RawImage miscRewardChestPrefab = null;
    [SerializeField] private StrongboxCard miscRewardBonusPrefab = null;
    [SerializeField] private GameObject[] scoreObjects = null;
    [SerializeField] private GameObject payoutContainer = null;
    [SerializeField] private UIObjectToggle[] objectsForScore = null;
    [SerializeField] private GameObject whiteSkullPrefab = null;

    [Header("Animation")]
    [SerializeField] private TSEffectsGroup finalScoreEffectsGroup = null;

    [SerializeField] private CanvasGroup canvasGroup = null;
    [SerializeField] private CanvasGroup bannerCanvasGroup = null;

    [SerializeField] private GameObject firstPlaceBanner = null;
    [SerializeField] private TSEffectsGroup firstPlaceBannerEffectsGroup = null;
    [SerializeField] private TSEffectsGroup secondPlaceEffectsGroup = null;

    public ScoreViewCellData data { get; private set; } // Set when refreshing on new data.
    
    private List<ClassCellAndClassData> classCellInstances = new List<ClassCellAndClassData>();
    private WantedPosterObject wantedPosterInstance = null;

    private int position = 0;
    private int score = 0;

    private List<GameObject> activeSkulls = new List<GameObject>();

    /// <summary>
    /// The score objects and the payout container are toggled as opposites, so exactly one view is
    /// visible.
    /// </summary>
    public void SetScorePayoutState(bool toPayout)
    {
        GUIUtil.SetActive(scoreObjects, !toPayout);
        GUIUtil.SetActive(payoutContainer, toPayout);
    }

    public void SetData(ScoreViewCellData data)
    {
        this.data = data;
        Refresh();
    }

    /// <summary>
    /// Refresh calls this first, and it caches score and position for SnapToNewScore,
    /// UpdateStringToNewPosition and the first-place checks.
    /// </summary>
    private void CalculateScoreValues()
    {
        long playerId = this.data.player.uid;
        this.score = ScoreManager.GetScoreForPlayer(playerId);
        this.position = ScoreManager.GetPlayerPosition(playerId);
    }

    public void Refresh()
    {
        this.CalculateScoreValues();

        bool local = (data.player.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID);
        // The local player sees the translated "YOU" label in its default text colour. Other
        // players show their nickname, tinted with their player colour below.
        string collectionName = local ? TSLocalization.GetTranslation("YOU") : data.player.nickName;

        // The wanted flag comes from the match resolution or a pending WillBecomeWanted. It is
        // forced off during the FirstBattle and NameInput tutorial chapters and in custom matches,
        // but the bounty value itself is kept as is.
        bool willBecomeWanted = data.player.MatchResolveData.wanted || data.player.WillBecomeWanted();
        float bountyReward = data.player.MatchResolveData.wantedBounty;
        if(TutorialStepMessenger.IsInTutorial)
        {
            if(Singleton<TutorialStepMessenger>.Instance.CurrentChapter == TutorialChaptersIdentifier.FirstBattle ||
               Singleton<TutorialStepMessenger>.Instance.CurrentChapter == TutorialChaptersIdentifier.NameInput)
            {
                willBecomeWanted = false;
            }
        }
        if(Singleton<GameController>.Instance.GameModeData.isCustomMatch)
        {
            willBecomeWanted = false;
        }

        string posText = MatchEarningsFNModel.GetEndPositionString(this.position);

        GUIUtil.SetText(this.textCollectionNames, collectionName);
        if(!local)
        {
            GUIUtil.SetTextColor(this.textCollectionNames, data.player.playerColor);
        }
        GUIUtil.SetText(this.placementText, posText);
        if(this.colorLineImage != null)
        {
            // Only the RGB channels take the player colour; the line image keeps its own alpha.
            Color color = this.data.player.playerColor;
            color.a = this.colorLineImage.color.a;
            this.colorLineImage.color = color;
        }

        // Score slots up to the target score are shown and the rest hidden, e.g. with target 3 and
        // 5 slots, slots 0 to 2 are shown and slots 3 and 4 are hidden.
        for(int i = 0; i < this.ScoreManager.TargetScore && i < this.objectsForScore.Length; i++)
        {
            this.objectsForScore[i].gameObject.SetActive(true);
        }

        for(int i = this.ScoreManager.TargetScore; i < this.objectsForScore.Length; i++)
        {
            this.objectsForScore[i].gameObject.SetActive(false);
        }

        // Cells are rebuilt only when the class count changes; otherwise the existing cells are
        // reused and given the current class data.
        if(this.classCellInstances.Count != this.data.player.selectedClasses.Length)
        {
            // Rebuilding destroys every old cell and spawns one per selected class, in selection
            // order, before the sort below reorders them.
            foreach(ClassCellAndClassData kvp in this.classCellInstances)
            {
                GameObject.Destroy(kvp.cell.gameObject);
            }
            this.classCellInstances.Clear();

            foreach(ClassData classData in this.data.player.selectedClasses)
            {
                ClassGridViewCell viewCell = GameObject.Instantiate(this.classCellPrefab, this.classCellContainer);
                this.classCellInstances.Add(new ClassCellAndClassData(viewCell, classData));

            }
        }
        else
        {
            for(int i = 0; i < this.classCellInstances.Count; i++)
            {
                this.classCellInstances[i].data = this.data.player.selectedClasses[i];
            }
        }

        // False sorts before true for bool.CompareTo, so dead classes come first, then classes
        // with no board object. Ties are broken by ascending deadOrder and then by later position
        // in selectedClasses first. The resulting order sets both the draw order and the scale
        // ramp below.
        this.classCellInstances.Sort((a, b) =>
        {
            bool aSafe = !a.data.dead;
            bool bSafe = !b.data.dead;
            int safeTest = aSafe.CompareTo(bSafe);
            if(safeTest != 0)
            {
                return safeTest;
            }

            bool aHasModel = (SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_ClassData(a.data) != null);
            bool bHasModel = (SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_ClassData(b.data) != null);
            int hasModelTest = aHasModel.CompareTo(bHasModel);
            if(hasModelTest != 0)
            {
                return hasModelTest;
            }

            int deadOrderTest = a.data.deadOrder.CompareTo(b.data.deadOrder);
            if(deadOrderTest != 0)
            {
                return deadOrderTest;
            }

            int oldIndex = this.data.player.selectedClasses.IndexOf(a.data);
            int newIndex = this.data.player.selectedClasses.IndexOf(b.data);
            int dirTest = newIndex.CompareTo(oldIndex);
            return dirTest;
        });

        float startZoomFactor = 0.2f;
        // Scales step up by 0.2 so the final cell reaches 1.0. With 3 classes the scales are 0.6,
        // 0.8 and 1.0, and SetAsLastSibling draws each later cell over the earlier ones.
        float zoomFactor = 1.0f - (this.classCellInstances.Count-1) * startZoomFactor;

        for(int i = 0; i < this.classCellInstances.Count; i++)
        {
            ClassGridViewCell cell = this.classCellInstances[i].cell;
            cell.transform.SetAsLastSibling();
            cell.transform.localScale = new Vector3(zoomFactor, zoomFactor, 1);
            zoomFactor += startZoomFactor;

            PlayerClassIdentifier identifier = this.classCellInstances[i].data.playerClass;
            CardRarityIdentifier rarity = this.classCellInstances[i].data.rarity;
            bool dead = this.classCellInstances[i].data.dead;

            // Dead classes are drawn with the ghost material and the in-game dead marker. The
            // background colour comes from the class's card rarity.
            cell.data = new ClassGridViewData(true)
            {
                classIdentifier = identifier,
                isAvailable = true,
                isUnlocked = true,
                showLevelProgress = false,
                backgroundColor = DataManager.CardRarityModel.GetRarityColor(rarity),
                useGhostMaterial = dead,
                showIngameDead = dead,
            };

            cell.Refresh();

            // The wanted poster is rebuilt once per refresh and shows the class of the last,
            // front-most cell.
            if(i == this.classCellInstances.Count-1)
            {
                UpdateWantedPoster(willBecomeWanted, identifier, bountyReward);
            }

            // The layout is marked dirty because the scale and sibling order changed after the
            // cell was refreshed.
            LayoutRebuilder.MarkLayoutForRebuild(cell.transform as RectTransform);
        }
    }

    /// <summary>
    /// Re-reads the cached position only, so the placement text changes only after
    /// CalculateScoreValues has run.
    /// </summary>
    public void UpdateStringToNewPosition()
    {
        string posText = MatchEarningsFNModel.GetEndPositionString(this.position);
        GUIUtil.SetText(this.placementText, posText);
    }

    private Transform GetSkullParentForScore(int score)
    {
        // Returns null for scores outside the slot array, and the skull is then instantiated with
        // no parent.
        if(score < 0 || score >= this.objectsForScore.Length)
        {
            return null;
        }
        return this.objectsForScore[score].transform;
    }

    private void UpdateWantedPoster(bool enabled, PlayerClassIdentifier identifier, float bountyReward)
    {
        // Any previous poster is destroyed before deciding whether a new one is needed, so
        // disabling wanted also removes the old poster.
        if(this.wantedPosterInstance != null)
        {
            GameObject.Destroy(this.wantedPosterInstance.gameObject);
        }

        if(!enabled)
        {
            return;
        }

        this.wantedPosterInstance = Instantiate(this.wantedPosterPrefab, this.wantedContainer);
        this.wantedPosterInstance.SetPosterData(identifier, bountyReward);
    }

    public void UpdateMiscRewards(List<ResultViewDataRow> miscRows)
    {
        // Unity defers Destroy to the end of the frame, so childCount stays stable while this loop
        // clears the old payout items.
        for(int i = 0; i < this.payoutContainer.transform.childCount; i++)
        {
            Destroy(this.payoutContainer.transform.GetChild(i).gameObject);
        }

        for(int i = 0; i < miscRows.Count; i++)
        {
            ResultViewDataRow row = miscRows[i];

            if(row.category == ResultsCategoryType.Strongbox)
            {
                // For strongbox rows the description holds the numeric strongbox id, narrowed
                // through short into the enum. A non-numeric description makes int.Parse throw.
                StrongboxIdentifier identifier = (StrongboxIdentifier)(short)int.Parse(row.description);
                RawImage chest = GameObject.Instantiate(this.miscRewardChestPrefab, this.payoutContainer.transform);
                chest.texture = DataManager.StrongboxModel.GetStrongboxTexture(identifier);
            }
            else if(row.category == ResultsCategoryType.Misc)
            {
                // Misc rows build their reward cards from the description string through the
                // strongbox reward path, using a Wooden box and a count of 1. Each resulting card
                // is placed at 0.75 scale with no rotation.
                CompleteRewardData rewardData = CompleteRewardData.CreateRewardFromStrongbox(StrongboxIdentifier.Wooden, 1, row.description);
                foreach(var smallCard in rewardData.rewards)
                {
                    StrongboxCard miscReward = Instantiate(this.miscRewardBonusPrefab, this.payoutContainer.transform);
                    miscReward.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    miscReward.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    miscReward.SetData(0, smallCard, 1);
                }
            }
        }
    }

    public RectTransform GetEmoteIconReferenceRectTransform()
    {
        return this.emoteIconContainer;
    }

    public RectTransform GetEmoteMessageReferenceRectTransform()
    {
        return this.emoteMessageContainer;
    }

    private void SnapToNewScore()
    {
        // All previous skulls are removed first, so repeated snaps never stack skulls.
        foreach(GameObject skull in this.activeSkulls)
        {
            GameObject.Destroy(skull);
        }

        this.activeSkulls.Clear();

        // One skull is placed per point scored and capped by the slot count, e.g. a score of 2
        // places skulls under slots 0 and 1.
        for(int i = 0; i < this.objectsForScore.Length && i < this.score; i++)
        {
            Transform parent = this.GetSkullParentForScore(i);

            GameObject instance = GameObject.Instantiate(this.whiteSkullPrefab, parent);
            this.activeSkulls.Add(instance);
        }

        // The first-place banner object is active only for position 1, but it starts fully
        // transparent until its effects group plays.
        this.firstPlaceBanner.SetActive(this.position == 1);
        this.bannerCanvasGroup.alpha = 0;

        this.UpdateStringToNewPosition();
    }

    public void SkipFinalResult()
    {
        // Snaps to the final state, then stops and jumps the effects groups to their end so
        // nothing is left mid-animation.
        this.SnapToNewScore();
        this.finalScoreEffectsGroup.ForceStopManual();
        this.finalScoreEffectsGroup.SkipToEnd();

        if(this.position == 1)
        {
            this.firstPlaceBannerEffectsGroup.ForceStopManual();
            this.firstPlaceBannerEffectsGroup.SkipToEnd();
        }
    }

    public SequenceCollection CreateFinalResultShowingSequence(float delay)
    {
        // The chain runs setup, then waits for delay, then plays the final-score effects. The
        // collection is built from setup and showFinal, the chain's first and last steps.
        Sequence setup = new CallbackSequence(InitializeFinalScoreCell);
        Sequence wait = new WaitSequence(delay);

        Sequence showFinal = new EffectsGroupSequence(this.finalScoreEffectsGroup);

        setup.AddFollowupSequence(wait);
        wait.AddFollowupSequence(showFinal);     

        return new SequenceCollection(setup, showFinal);
    }

    public SequenceCollection CreateFinalPlaceSequence()
    {
        // Uses the cached position, so Refresh must have run for the current data before this is
        // called.
        if(this.position == 1)
        {
            return this.CreateFirstPlaceSequence();
        }
        else
        {
            return this.CreateNonFirstPlaceSequence();
        }
    }

    private void InitializeFinalScoreCell()
    {
        // The cell starts fully transparent, and the final-score effects group is played after the
        // wait.
        this.canvasGroup.alpha = 0; //Initialize hidden
        this.SnapToNewScore();
    }

    private SequenceCollection CreateFirstPlaceSequence()
    {
        Sequence bannerFly = new EffectsGroupSequence(this.firstPlaceBannerEffectsGroup);
        // The one sequence is passed as both ends of the collection, since the banner flight is a
        // single step.
        return new SequenceCollection(bannerFly, bannerFly);
    }

    private SequenceCollection CreateNonFirstPlaceSequence()
    {
        // An empty sequence gives non-winners a collection of the same shape as the first-place
        // one, with nothing to play.
        Sequence bannerFly = new EmptySequence();
        return new SequenceCollection(bannerFly, bannerFly);
    }

    private IScoreManager ScoreManager
    {
        get
        {
            // Null when no BoardManager exists in the scene.
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ScoreManager : null;
        }
    }

    /// <summary>
    /// Pairs a spawned class cell with the class data it currently shows. Refresh reassigns data in
    /// place when the class count is unchanged.
    /// </summary>
    private class ClassCellAndClassData
    {
        public ClassGridViewCell cell;
        public ClassData data;

        public ClassCellAndClassData(ClassGridViewCell cellInstance, ClassData classData)
        {
            this.cell = cellInstance;
            this.data = classData;
        }
    }
}

/// <summary>
/// Holds the player whose collection data one score cell displays.
/// </summary>
public class ScoreViewCellData
{
    public MultiplayerCollectionData player;

    public ScoreViewCellData(MultiplayerCollectionData player)
    {
        this.player = player;
    }
}
