/*
 * Plays the card-promotion reveal. SetData reads the class and starting rarity from RewardData,
 * and UpdateVisuals shows the spurs cost and the class card at the old rarity. Control then passes
 * to the nested PromotionEffectsPlayer, which steps through an inspector-set list of effects.
 * Effects whose names begin with set prefixes call back into the controller to run the card-count
 * countdown, the card-back spray or the switch to the new rarity. Continue presses jump ahead or
 * advance, and passing the last effect pops the view.
 */
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class PromotionRevealViewController : BaseRewardViewController
{
    [SerializeField]
    private RectTransform classContainer;
    
    [SerializeField]
    private ClassGridViewCell classPrefab;

    [SerializeField]
    private Transform cardBackParent;

    [SerializeField]
    private RectTransform cardBackPrefab;
    
    [SerializeField]
    private Text spursCostText;

    [SerializeField]
    private ClassInfo classInfo;

    [SerializeField]
    private PossibleUnlocksObject possibleUnlocks;

    /// <summary>
    /// The effect index a Continue press jumps to while the sequence is still before it. Presses at
    /// or past this index advance one effect at a time.
    /// </summary>
    [SerializeField]
    private int skipToEndIndex;

    [SerializeField]
    private PromotionEffectsPlayer effectsPlayer;

    /// <summary>
    /// The card spawned by GenerateClassCard. UpdateCardToNewRarity recolors it, and ViewWillAppear
    /// and ViewDidDisappear destroy it.
    /// </summary>
    private ClassGridViewCell classInstance;
    private PlayerClassIdentifier playerClassIdentifier;
    private CardRarityIdentifier fromRarityIdentifier;
    private CardRarityIdentifier toRarityIdentifier;
    /// <summary>
    /// Handles to running coroutines, so a new run or a skip can stop the earlier one first.
    /// </summary>
    private Coroutine classInfoCountdownRoutine;
    private Coroutine classInfoBarColorRoutine;
    private Coroutine spreadCardRoutine;
    /// <summary>
    /// Card backs from the spread effect, kept so a skip can destroy them before their 2-second
    /// timed destroy.
    /// </summary>
    private List<GameObject> createdCardBacks = new List<GameObject>();

    public override void Initialize()
    {
        // Must run before UpdateVisuals. ClassInfo records the bar's starting colour and creates
        // the particle instance that SetData recolors.
        classInfo.Initialize();
    }

    public override void ViewWillAppear(bool animated)
    {
        if (classInstance != null)
        {
            // Removes a card left from an earlier showing so GenerateClassCard does not stack a
            // second one.
            Destroy(classInstance.gameObject);
            classInstance = null;
        }

        effectsPlayer.Reset();
    }

    public override void OnViewEnabled()
    {
        // Rebuilds everything each time the view is enabled. InitView sets the effect index to -1,
        // so the following Next starts effect 0.
        UpdateVisuals();
    }

    public override void ViewDidDisappear(bool animated)
    {
        possibleUnlocks.Cleanup();

        if (classInstance != null)
        {
            Destroy(classInstance.gameObject);
        }
    }

    protected override void UpdateVisuals()
    {
        SetData();

        int cardCost = DataManager.CardRarityModel.GetPromoteCost(fromRarityIdentifier);
        string cardCostFormat = GUIUtil.CalculateNumberString(cardCost);
        // The cost is shown as a deduction: a cost of 1000 becomes "-" followed by
        // CalculateNumberString's text for 1000.
        GUIUtil.SetText(spursCostText, string.Format("-{0}", cardCostFormat));

        int cardsRequired = DataManager.CardRarityModel.GetCardsRequiredForPromote(fromRarityIdentifier);
        // Before the flip the bar shows full: with 10 required it reads "10/10" with a fill of 1.
        classInfo.SetData(playerClassIdentifier, fromRarityIdentifier, cardsRequired, cardsRequired);
        possibleUnlocks.SetData(playerClassIdentifier, fromRarityIdentifier, toRarityIdentifier);

        GenerateClassCard();
        effectsPlayer.InitView(this);
        effectsPlayer.Next();
    }

    public void OnPressContinue()
    {
        // Once every effect has played, presses do nothing, because the last Next already popped
        // the view.
        if (effectsPlayer.IsFinished)
        {
            return;
        }

        // if not finished yet, go to end
        if (effectsPlayer.ActiveIndex < skipToEndIndex)
        {
            effectsPlayer.NextToIndex(skipToEndIndex);
        }
        else
        {
            effectsPlayer.Next();
        }
    }

    private void SetData()
    {
        // Each failed check logs and returns, leaving the identifier fields with the values they
        // already had.
        if (RewardData.rewards.Count == 0)
        {
            Debug.LogError("Invalid data, no rewards.");
            return;
        }
        var singleReward = RewardData.rewards[0];

        if (singleReward.rewardCategory != SingleRewardData.RewardCategory.ClassPromote)
        {
            Debug.LogError("expected class promote category");
            return;
        }

        if (!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(singleReward.rewardIdentifier, out playerClassIdentifier))
        {
            Debug.LogError("failed to parse reward identifier to player class identifier");
            return;
        }

        fromRarityIdentifier = (CardRarityIdentifier)RewardData.extraData;
        // The target is the next enum value. Legendary maps to itself, so a Legendary promotion
        // shows the same rarity before and after.
        if (fromRarityIdentifier != CardRarityIdentifier.Legendary)
        {
            toRarityIdentifier = fromRarityIdentifier + 1;
        }
        else
        {
            toRarityIdentifier = fromRarityIdentifier;
        }
    }

    private void GenerateClassCard()
    {
        if (classPrefab == null)
        {
            return;
        }

        Color rarityColor = DataManager.CardRarityModel.GetRarityColor(fromRarityIdentifier);

        classInstance = Instantiate(classPrefab, classContainer);
        // As first sibling the card draws behind the other children of classContainer.
        classInstance.transform.SetAsFirstSibling();
        // The data is replaced whole here. UpdateCardToNewRarity later changes only
        // backgroundColor and refreshes.
        classInstance.data = new ClassGridViewData(true)
        {
            backgroundColor = rarityColor,
            classIdentifier = playerClassIdentifier,
            isAvailable = true,
            isUnlocked = true,
            showLevelProgress = false
        };
        classInstance.Refresh();
    }

    private void UpdateCardToNewRarity()
    {
        Color rarityColor = DataManager.CardRarityModel.GetRarityColor(toRarityIdentifier);

        classInstance.data.backgroundColor = rarityColor;
        classInstance.Refresh();

        // After the flip the bar starts at 0 of the next rarity's requirement. It then counts up
        // to the cards the player already holds for that rarity, or stays at 0 when MetaGame or
        // the card data is absent.
        int cardsRequiredToNextRarity = DataManager.CardRarityModel.GetCardsRequiredForPromote(toRarityIdentifier);
        classInfo.SetData(playerClassIdentifier, toRarityIdentifier, 0, cardsRequiredToNextRarity);
        int playerCardsCount = 0;
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            PlayerCardsData playerCards = MetaGame.CharacterCards.GetCardData(playerClassIdentifier);
            if (playerCards != null)
            {
                playerCardsCount = playerCards.GetCardsAvailableForRarity(toRarityIdentifier);
            }
        }
        // direction true counts upward from 0 over half a second and starts no bar colour fade.
        PlayClassInfoCountdown(true, 0.5f, playerCardsCount);
    }

    private void OnSequenceFinished()
    {
        if (NavigationController != null && NavigationController.LocalTopViewController == this)
        {
            NavigationController.PopViewController();
        }
    }

    private void AutoPlayNextAfterSeconds(int currentSequence, float time)
    {
        StartCoroutine(AutoPlayNextAfterSecondsRoutine(currentSequence, time));
    }

    /// <summary>
    /// Waits in unscaled real time, so a zero Time.timeScale does not stall it. Passing
    /// currentSequence makes Next do nothing if the player has already moved on, so a late timer
    /// cannot skip an extra step.
    /// </summary>
    private IEnumerator AutoPlayNextAfterSecondsRoutine(int currentSequence, float time)
    {
        yield return CoroutineUtil.WaitForSecondsRealtime(time);

        if (effectsPlayer.IsFinished)
        {
            yield break;
        }
        effectsPlayer.Next(currentSequence);
    }

    /// <summary>
    /// Stops any earlier countdown before starting a new one, so two routines never write the same
    /// bar. A downward run (direction false) also fades the bar to the rarity colour over half the
    /// duration, such as 0.5 s of a 1 s countdown.
    /// </summary>
    private void PlayClassInfoCountdown(bool direction, float duration, int toCards = 0)
    {
        if (classInfoCountdownRoutine != null)
        {
            StopCoroutine(classInfoCountdownRoutine);
            classInfoCountdownRoutine = null;
        }
        classInfoCountdownRoutine = StartCoroutine(classInfo.PlayClassInfoCountdownRoutine(direction, duration, toCards));

        if (classInfoBarColorRoutine != null)
        {
            StopCoroutine(classInfoBarColorRoutine);
            classInfoBarColorRoutine = null;
        }

        if (!direction)
        {
            classInfoBarColorRoutine = StartCoroutine(classInfo.PlayClassInfoBarColorRoutine(duration * 0.5f));
        }
    }

    /// <summary>
    /// Finishes both routines at once by writing their stored targets before stopping them.
    /// </summary>
    private void SkipClassInfoCountdownToEnd(bool direction)
    {
        if (classInfoCountdownRoutine != null)
        {
            classInfo.SkipCountdownToEnd();
            StopCoroutine(classInfoCountdownRoutine);
            classInfoCountdownRoutine = null;
        }

        if (classInfoBarColorRoutine != null)
        {
            classInfo.SkipBarColorToEnd();
            StopCoroutine(classInfoBarColorRoutine);
            classInfoBarColorRoutine = null;
        }
    }

    private void PlaySpreadCardEffect()
    {
        // Clears any earlier run and its card backs so repeated plays do not pile up.
        SkipSpreadCardEffect();

        spreadCardRoutine = StartCoroutine(PlaySpreadCardEffectRoutine());
    }

    private void SkipSpreadCardEffect()
    {
        if (spreadCardRoutine != null)
        {
            StopCoroutine(spreadCardRoutine);
            spreadCardRoutine = null;
        }

        for (int i = 0; i < createdCardBacks.Count; i++)
        {
            // A card back may already be gone through its 2-second timed Destroy, and Unity's
            // destroyed objects compare equal to null.
            if (createdCardBacks[i] != null)
            {
                Destroy(createdCardBacks[i]);
            }
        }
        createdCardBacks.Clear();
    }

    private IEnumerator PlaySpreadCardEffectRoutine()
    {
        // Ten cards over one second gives a 0.1 s interval, and card n spawns on the first frame
        // past start + 0.1 × n. At most one card spawns per frame, so slow frames can end the loop
        // with fewer than ten.
        const int cardsToSpawnTotal = 10;
        const float duration = 1f;
        int currentCardNumber = 0;
        float cardSpawnInterval = duration / cardsToSpawnTotal;
        float startTime = Time.unscaledTime;
        float endTime = startTime + duration;

        while (Time.unscaledTime <= endTime)
        {
            if (startTime + cardSpawnInterval * currentCardNumber < Time.unscaledTime)
            {
                RectTransform newCardBack = Instantiate(cardBackPrefab, cardBackParent);
                // Each back starts at the class card's position.
                newCardBack.position = classContainer.position;
                createdCardBacks.Add(newCardBack.gameObject);
                Destroy(newCardBack.gameObject, 2f);

                currentCardNumber++;
            }


            yield return null;
        }
    }

    /// <summary>
    /// Steps through effectsSequence one entry at a time. sequenceIndex is -1 before the first Next
    /// and reaches the list count once finished. Each Next first jumps the current effect to its
    /// end, so an interrupted effect still lands in its final state.
    /// </summary>
    [System.Serializable]
    public class PromotionEffectsPlayer
    {
        [SerializeField]
        private List<Effect> effectsSequence = new List<Effect>();

        private PromotionRevealViewController owner;
        private int sequenceIndex;

        public bool IsFinished
        {
            get { return sequenceIndex >= effectsSequence.Count; }
        }

        private Effect ActiveEffect
        {
            get
            {
                // Returns null outside the list, both at -1 before the first step and after the
                // last.
                if (sequenceIndex < 0 || sequenceIndex >= effectsSequence.Count)
                {
                    return null;
                }
                return effectsSequence[sequenceIndex];
            }
        }

        public int ActiveIndex
        {
            get { return sequenceIndex; }
        }

        public void InitView(PromotionRevealViewController owner)
        {
            this.owner = owner;
            // -1 so the first Next advances to effect 0.
            sequenceIndex = -1;
        }

        public void Reset()
        {
            sequenceIndex = -1;

            for (int i = effectsSequence.Count-1; i > 0; i--)
            {
                Effect effect = effectsSequence[i];
                for (int j = effect.effectsToPlay.Count-1; j > 0; j--)
                {
                    effect.effectsToPlay[j].ForceStopManual();
                    effect.effectsToPlay[j].ResetToStart();
                }
            }
        }

        public void NextToIndex(int toIndex)
        {
            if (IsFinished)
            {
                return;
            }

            // Steps are counted from the current index: at index 1 with a target of 4, three Next
            // calls run, each finishing the previous effect. If the list ends first, the remaining
            // calls return early.
            int totalSteps = toIndex - sequenceIndex;
            for (int i = totalSteps; i > 0; i--)
            {
                Next();
            }
        }

        /// <summary>
        /// int.MinValue means no condition. Any other value makes the call act only while
        /// sequenceIndex equals it.
        /// </summary>
        public void Next(int onlyIfSequenceEquals = int.MinValue)
        {
            if (IsFinished)
            {
                return;
            }

            if (onlyIfSequenceEquals != int.MinValue &&
                sequenceIndex != onlyIfSequenceEquals)
            {
                return;
            }

            SkipToEnd();

            sequenceIndex++;
            // Past the last entry, the owner's OnSequenceFinished pops the view.
            if (IsFinished)
            {
                owner.OnSequenceFinished();
            }
            else
            {
                PlayEffects();
            }
        }

        private void PlayEffects()
        {
            if (ActiveEffect != null)
            {
                ActiveEffect.Play();

                // An autoPlayAfterSeconds of -1 waits for input. Any other value schedules a Next
                // tied to this index.
                if (ActiveEffect.autoPlayAfterSeconds != -1)
                {
                    owner.AutoPlayNextAfterSeconds(sequenceIndex, ActiveEffect.autoPlayAfterSeconds);
                }

                // Effects are tied to controller behaviour by name prefix, so renaming an entry in
                // the inspector changes what it triggers. "Flip Card To Back" counts the bar down
                // from full to 0 over 1 second.
                if (ActiveEffect.name.StartsWith("Flip Card To Back"))
                {
                    owner.PlayClassInfoCountdown(false, 1);
                }

                if (ActiveEffect.name.StartsWith("Spread Card"))
                {
                    owner.PlaySpreadCardEffect();
                }

                if (ActiveEffect.name.StartsWith("Flip Card To Front"))
                {
                    owner.UpdateCardToNewRarity();
                }
            }
        }

        private void SkipToEnd()
        {
            if (ActiveEffect != null)
            {
                // Skipping checks the same prefixes used when playing, to cut short the countdown
                // and the spray before the effect groups jump to their end.
                if (ActiveEffect.name.StartsWith("Flip Card To Back"))
                {
                    owner.SkipClassInfoCountdownToEnd(false);
                }
                
                if (ActiveEffect.name.StartsWith("Spread Card"))
                {
                    owner.SkipSpreadCardEffect();
                }

                ActiveEffect.SkipToEnd();
            } 
        }

        [System.Serializable]
        public class Effect
        {
            public string name;
            /// <summary>
            /// -1 turns off automatic advance. A positive value is the real-time delay in seconds
            /// before Next.
            /// </summary>
            public float autoPlayAfterSeconds = -1;
            public List<TSEffectsGroup> effectsToPlay = new List<TSEffectsGroup>();

            public void Play()
            {
                for (int i = 0; i < effectsToPlay.Count; i++)
                {
                    effectsToPlay[i].Play();
                }
            }

            public void SkipToEnd()
            {
                for (int i = 0; i < effectsToPlay.Count; i++)
                {
                    effectsToPlay[i].SkipToEnd();
                }
            }
        }
    }

    /// <summary>
    /// Drives the class name, rarity label, card-count bar and particle colour. Initialize must run
    /// before SetData, which uses the particle instance and the starting colour. The two routines
    /// keep their target values in fields so the Skip methods can jump straight to the end.
    /// </summary>
    [System.Serializable]
    public class ClassInfo
    {
        public Text nameText;
        public Text rarityText;
        public Image progressBar;
        public Text progressText;
        public ParticleSystem cardParticlesPrefab;
        public Transform cardParticlesParent;
        
        private ParticleSystem cardParticlesInstance;

        /// <summary>
        /// Captured in Initialize. SetData restores it so an earlier colour fade does not carry
        /// over.
        /// </summary>
        private Color startingProgressColor;
        private Color rarityColor;

        private int cardsTotal;

        private int routineCountdownToValue;
        private Color routineBarColorToColor;

        public void Initialize()
        {
            startingProgressColor = progressBar.color;
            if (cardParticlesInstance == null)
            {
                cardParticlesInstance = GameObject.Instantiate(cardParticlesPrefab, cardParticlesParent);
            }
        }

        public void SetData(PlayerClassIdentifier playerClassIdentifier, CardRarityIdentifier rarityIdentifier, int cardsCurrent, int cardsTotal)
        {
            // Kept for the routines, which use it as the bar's denominator and as the start value
            // of a downward count.
            this.cardsTotal = cardsTotal;

            GUIUtil.SetTextLocalization(nameText, DataManager.PlayerClassModel.GetClassName(playerClassIdentifier));
            GUIUtil.SetTextLocalization(rarityText, rarityIdentifier.ToString());

            Color rarityColor = DataManager.CardRarityModel.GetRarityColor(rarityIdentifier);
            this.rarityColor = rarityColor;

            var main = cardParticlesInstance.main;
            main.startColor = new ParticleSystem.MinMaxGradient(rarityColor);

            GUIUtil.SetTextColor(rarityText, rarityColor);
            GUIUtil.SetImageColor(progressBar, startingProgressColor);

            UpdateCards(cardsCurrent, cardsTotal);
        }

        public void UpdateCards(int current, int total)
        {
            GUIUtil.SetText(progressText, string.Format("{0}/{1}", current, total));

            // Float division: 3 of 10 gives a fill of 0.3.
            float progress = current / (float) total;
            GUIUtil.SetImageFillAmount(progressBar, progress);
        }

        public IEnumerator PlayClassInfoCountdownRoutine(bool direction, float duration, int toValue = -1)
        {
            // Particles play only on the downward run, and SkipCountdownToEnd stops them.
            if (!direction)
            {
                cardParticlesInstance.Play();
            }

            int from = direction ? 0 : cardsTotal;
            // A toValue of -1 falls back to the end of the range: cardsTotal when counting up, 0
            // when counting down. The result is stored so SkipCountdownToEnd writes the same final
            // value.
            routineCountdownToValue = (toValue == -1) ? (direction ? cardsTotal : 0) : toValue;

            float startTime = Time.unscaledTime;
            float endTime = startTime + duration;
            while (Time.unscaledTime < endTime)
            {
                float progress = (Time.unscaledTime - startTime) / duration;

                // The cast truncates: counting from 0 to 7, progress 0.5 gives Lerp 3.5, and the
                // label shows 3.
                int curCardCount = (int)Mathf.Lerp(from, routineCountdownToValue, progress);
                UpdateCards(curCardCount, cardsTotal);
                yield return null;
            }

            // This final write makes sure the exact target shows, even though the last loop
            // frame's progress stayed below 1.
            UpdateCards(routineCountdownToValue, cardsTotal);
        }

        public IEnumerator PlayClassInfoBarColorRoutine(float duration)
        {
            Color fromColor = progressBar.color;
            // Stored in a field so SkipBarColorToEnd can apply the same colour.
            routineBarColorToColor = rarityColor;
            float startTime = Time.unscaledTime;
            float endTime = startTime + duration;
            while (Time.unscaledTime < endTime)
            {
                float progress = (Time.unscaledTime - startTime) / duration;

                progressBar.color = Color.Lerp(fromColor, routineBarColorToColor, progress);
                yield return null;
            }

            progressBar.color = routineBarColorToColor;
        }

        public void SkipCountdownToEnd()
        {
            cardParticlesInstance.Stop(true);
            UpdateCards(routineCountdownToValue, cardsTotal);
        }

        public void SkipBarColorToEnd()
        {
            progressBar.color = routineBarColorToColor;
        }
    }
}
