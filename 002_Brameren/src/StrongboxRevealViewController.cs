/*
 * Runs the strongbox or poker-box reward reveal. `UpdateVisuals` reads the extra data, spawns the
 * box model and one card per container, hides the containers by scaling them to zero, wires the
 * card reveal effects into `StrongboxEffectsPlayer`, and advances to the first step. Each later
 * `Next` (from the continue button, a delayed auto-advance or an empty-slot skip) jumps the
 * current step to its end and plays the following one. Step names trigger side effects: the chest
 * animation, the card info panel and auto-advancing. Once the index runs past the list, the
 * controller pops itself. `cardInstances` and `chestModelInstance` are shared between the
 * controller and the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrongboxRevealViewController : BaseRewardViewController
{
    [Serializable]
    public class StrongboxObject
    {
        public StrongboxIdentifier strongboxIdentifier;
        public string resourcesFileName;
    }
    [Serializable]
    public class PokerboxObject
    {
        public PokerboxIdentifier pokerboxIdentifier;
        public string resourcesFileName;
    }

    [Serializable]
    public class StrongboxEffectsPlayer
    {
        [Serializable]
        public class Effect
        {
            public string name;
            public List<FENRIREX.TSEffectsGroup> effectsToPlay = new List<FENRIREX.TSEffectsGroup>();

            /// <summary>
            /// Starts every group in the step together.
            /// </summary>
            public void Play()
            {
                for (int i = 0; i < effectsToPlay.Count; i++)
                {
                    effectsToPlay[i].Play(true);
                }
            }

            /// <summary>
            /// Jumps every group in the step to its final state.
            /// </summary>
            public void SkipToEnd()
            {
                for (int i = 0; i < effectsToPlay.Count; i++)
                {
                    effectsToPlay[i].SkipToEnd();
                }
            }
        }

        private StrongboxRevealViewController owner;

        [SerializeField]
        private List<Effect> effectsSequence = new List<Effect>();

        /// <summary>
        /// -1 means nothing has played yet. A value at or past the list count means finished.
        /// </summary>
        private int sequenceIndex;
        public bool IsFinished
        {
            get
            {
                return sequenceIndex >= effectsSequence.Count;
            }
        }

        private Effect ActiveEffect
        {
            get
            {
                if (sequenceIndex < 0 || sequenceIndex >= effectsSequence.Count)
                {
                    return null;
                }
                return effectsSequence[sequenceIndex];
            }
        }

        /// <summary>
        /// Replaces the first effect of each "Reveal Card N" step with card N's reveal effect, so
        /// `GenerateCards` must run before this call. For example, "Reveal Card 3" takes
        /// `cardInstances[2].revealEffect`, provided at least 3 cards exist. Steps with no effects
        /// are left alone.
        /// </summary>
        public void InitView(StrongboxRevealViewController owner)
        {
            this.owner = owner;
            sequenceIndex = -1;

            foreach (var effect in effectsSequence)
            {
                int revealIndex = GetRevealIndexForSequence(effect);

                if (effect.effectsToPlay == null || effect.effectsToPlay.Count < 1)
                    continue;
                if (revealIndex >= 0 && owner.cardInstances.Count >= revealIndex)
                {
                    effect.effectsToPlay[0] = owner.cardInstances[revealIndex - 1].revealEffect;
                }
            }
        }

        private int GetRevealIndexForSequence(Effect sequence)
        {
            switch (sequence.name)
            {
                case "Reveal Card 1":
                    return 1;
                case "Reveal Card 2":
                    return 2;
                case "Reveal Card 3":
                    return 3;
                case "Reveal Card 4":
                    return 4;
                case "Reveal Card 5":
                    return 5;
            }
            return -1;
        }

        public void Reset()
        {
            sequenceIndex = -1;
            for (int e = effectsSequence.Count - 1; e > 0; e--)
            {
                var strongboxEffect = effectsSequence[e];
                for (int i = strongboxEffect.effectsToPlay.Count - 1; i > 0; i--)
                {
                    strongboxEffect.effectsToPlay[i].ForceStopManual();
                    strongboxEffect.effectsToPlay[i].ResetToStart();
                }
            }
        }

        /// <summary>
        /// When `onlyIfSequenceEquals` is given, the call only advances if the player is still on
        /// that step. A delayed auto-advance queued on step 4 is ignored if the user has already
        /// moved on to step 5.
        /// </summary>
        public void Next(int onlyIfSequenceEquals = -1)
        {
            if (IsFinished)
            {
                return;
            }
            if (onlyIfSequenceEquals != -1 && sequenceIndex != onlyIfSequenceEquals)
            {
                return;
            }

            SkipToEnd();
            sequenceIndex++;

            // Entering the second step plays the sound for whichever box kind is shown; with no
            // box, no sound plays.
            if(sequenceIndex == 1)
            {
                StrongboxRevealExtraData strongboxRevealData = owner.RewardData.extraData as StrongboxRevealExtraData ?? new StrongboxRevealExtraData(StrongboxIdentifier.None, 1f);
                if(strongboxRevealData.StrongboxIdentifier != StrongboxIdentifier.None)
                {
                    AudioController.Play("SfxRewardScreenStrongboxShootLock");
                }
                else if(strongboxRevealData.PokerboxIdentifier != PokerboxIdentifier.None)
                {
                    AudioController.Play("SfxOpenPokercardBox");
                }
            }

            // Stepping past the last effect ends the screen instead of playing anything.
            if (IsFinished)
            {
                owner.OnSequenceFinished();
                return;
            }

            PlayEffects();
        }

        private void PlayEffects()
        {
            if (ActiveEffect != null)
            {
                ActiveEffect.Play();

                if (ActiveEffect.name == "Open Strongbox" && owner.chestModelInstance != null)
                {
                    owner.chestModelInstance.Play(ObverenHash.ANIMATION_CHEST_OPEN, 0, 0);
                }
                // Shows the info for the revealed card. A step whose card number exceeds the
                // reward count is skipped at once, unless there are exactly 5 rewards.
                if (ActiveEffect.name.StartsWith("Reveal Card"))
                {
                    owner.PlayCardInfo(GetRevealIndexForSequence(ActiveEffect));
                    // For example, with 3 rewards "Reveal Card 4" parses to 4, and since 4 > 3 the
                    // step is skipped by calling `Next` again.
                    int sequenceIndex = int.Parse(ActiveEffect.name.Substring("Reveal Card ".Length)); // "Reveal Card 1", 2, 3, etc.
                    if (owner.RewardData.rewards.Count != 5 && sequenceIndex > owner.RewardData.rewards.Count)
                    {
                        Next();
                        return;
                    }
                }
                // With no box at all, this step ends the sequence immediately. Otherwise it queues
                // an advance, guarded by the current index so a manual press in the meantime
                // cancels it.
                if (ActiveEffect.name == "To Bottom Card 5")
                {
                    StrongboxRevealExtraData strongboxRevealData = owner.RewardData.extraData as StrongboxRevealExtraData ?? new StrongboxRevealExtraData(StrongboxIdentifier.None, 1f);
                    if(strongboxRevealData.StrongboxIdentifier == StrongboxIdentifier.None && strongboxRevealData.PokerboxIdentifier == PokerboxIdentifier.None)
                    {
                        sequenceIndex = int.MaxValue;
                        owner.OnSequenceFinished();
                        return;
                    }
                    owner.AutoPlayNextAfterSeconds(this.sequenceIndex, 0.5f);
                }
            }
        }

        /// <summary>
        /// Brings the outgoing step to its end before the index moves. An "Open Strongbox" step has
        /// its chest animation jumped to normalized time 1, and a reveal step has its card info
        /// hidden.
        /// </summary>
        private void SkipToEnd()
        {
            if (ActiveEffect != null)
            {
                if (ActiveEffect.name == "Open Strongbox" && owner.chestModelInstance != null)
                {
                    owner.chestModelInstance.Play(ObverenHash.ANIMATION_CHEST_OPEN, 0, 1);
                }
                if (ActiveEffect.name.StartsWith("Reveal Card"))
                {
                    owner.HideCardInfo();
                }
                ActiveEffect.SkipToEnd();
            }
        }
    }

    [SerializeField]
    private List<StrongboxObject> strongboxReferences = new List<StrongboxObject>();

    [SerializeField]
    private List<PokerboxObject> pokerboxReferences = new List<PokerboxObject>();

    [SerializeField]
    private Transform chestContainer;

    [SerializeField]
    private GameObject strongboxTextContainer;

    [SerializeField]
    private GameObject pokerBoxTextContainer;

    [SerializeField]
    private StrongboxCard cardPrefab;

    [SerializeField]
    private List<Transform> cardContainers = new List<Transform>();

    private List<StrongboxCard> cardInstances = new List<StrongboxCard>();

    [SerializeField]
    private RevealCardInfo cardInfo;

    [SerializeField]
    private RevealCurrentCardPlayer currentCardPlayer;

    [SerializeField]
    private StrongboxEffectsPlayer effectsPlayer;

    private Animator chestModelInstance;

    public enum CellViewType
    {
        Classes,
        Maps,
        Gears,
        Features,
        PokerHands,
        TownSigns,
        TownRules,
    }

    [Serializable]
    public class CellView
    {
        public CellViewType type;
        public GameObject gameObject;

        public CellView()
        {
        }

        public CellView(CellViewType type, GameObject gameObject)
        {
            this.type = type;
            this.gameObject = gameObject;
        }
    }

    /// <summary>
    /// Destroys any model left from a previous showing and rewinds the effects before the base
    /// appearance logic runs.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        if (chestModelInstance != null)
        {
            Destroy(chestModelInstance.gameObject);
            chestModelInstance = null;
        }
        this.effectsPlayer.Reset();
        base.ViewWillAppear(animated);
    }

    public override void ViewDidDisappear(bool animated)
    {
        if (chestModelInstance != null)
        {
            Destroy(chestModelInstance.gameObject);
            chestModelInstance = null;
        }
        base.ViewDidDisappear(animated);
    }

    protected override void UpdateVisuals()
    {
        currentCardPlayer.SetData(RewardData);
        // Missing or wrong-typed extra data falls back to no box and a multiplier of 1, and logs
        // an error.
        StrongboxRevealExtraData extraData = RewardData.extraData as StrongboxRevealExtraData;
        if(extraData == null)
        {
            Debug.LogError("INVALID STRONGBOX EXTRA DATA, reverting to default");
            extraData = new StrongboxRevealExtraData(StrongboxIdentifier.None, 1f);
        }

        if (extraData.StrongboxIdentifier != StrongboxIdentifier.None)
        {
            GenerateChestObject(extraData.StrongboxIdentifier);
        }
        else if (extraData.PokerboxIdentifier != PokerboxIdentifier.None)
        {
            GeneratePokerboxObject(extraData.PokerboxIdentifier);
        }

        // Containers start at zero scale; the reveal effects are expected to bring them in.
        GenerateCards(extraData.WantedMultiplier);
        foreach (Transform container in cardContainers)
        {
            container.localScale = Vector3.zero;
        }

        // `InitView` must follow `GenerateCards` because it reads `cardInstances`. `Next(-1)`
        // moves from -1 to the first step.
        effectsPlayer.InitView(this);
        effectsPlayer.Next(-1);

        // With no box there is no opening to wait for, so the sequence is advanced once more on
        // the next frame.
        if(extraData.StrongboxIdentifier == StrongboxIdentifier.None
            && extraData.PokerboxIdentifier == PokerboxIdentifier.None)
        {
            Singleton<GameController>.Instance.StartCoroutine(TempAutoNext());
        }
    }

    private IEnumerator TempAutoNext()
    {
        yield return null;
        effectsPlayer.Next();
    }

    /// <summary>
    /// Presses after the sequence has finished are ignored.
    /// </summary>
    public void OnPressContinue()
    {
        if (effectsPlayer.IsFinished)
        {
            return;
        }
        effectsPlayer.Next();
    }

    private void GenerateChestObject(StrongboxIdentifier strongboxId)
    {
        Animator prefab = null;
        // The identifier is first mapped to the one used for visuals. The first matching reference
        // is loaded from Resources under "Strongboxes/". If none matches, no model is spawned, but
        // the strongbox text is still shown.
        strongboxId = DataManager.StrongboxModel.GetVisualStrongboxIdentifier(strongboxId);

        strongboxTextContainer.SetActive(true);
        pokerBoxTextContainer.SetActive(false);

        for (int e = 0; e < strongboxReferences.Count; e++)
        {
            if (strongboxReferences[e].strongboxIdentifier == strongboxId)
            {
                string resourcesPath = string.Format("Strongboxes/{0}", strongboxReferences[e].resourcesFileName);
                prefab = Resources.Load<Animator>(resourcesPath);
                break;
            }
        }

        if (prefab == null)
        {
            return;
        }

        chestModelInstance = Instantiate<Animator>(prefab, chestContainer);
    }
    private void GeneratePokerboxObject(PokerboxIdentifier pokerboxId)
    {
        strongboxTextContainer.SetActive(false);
        pokerBoxTextContainer.SetActive(true);
        Animator prefab = null;
        for (int e = 0; e < pokerboxReferences.Count; e++)
        {
            if (pokerboxReferences[e].pokerboxIdentifier == pokerboxId)
            {
                string resourcesPath = string.Format("Playingcardboxes/{0}", pokerboxReferences[e].resourcesFileName);
                prefab = Resources.Load<Animator>(resourcesPath);
                break;
            }
        }

        if (prefab == null)
        {
            return;
        }

        chestModelInstance = Instantiate<Animator>(prefab, chestContainer);
    }

    /// <summary>
    /// Rebuilds the cards: previous instances are destroyed, then one card is created per
    /// container. Containers beyond the reward count get null data. For example, 5 containers and 3
    /// rewards leave cards 3 and 4 empty.
    /// </summary>
    private void GenerateCards(float wantedMultiplier)
    {
        for (int d = 0; d < cardInstances.Count; d++)
        {
            Destroy(cardInstances[d].gameObject);
        }
        cardInstances.Clear();

        for (int d = 0; d < cardContainers.Count; d++)
        {
            StrongboxCard card = Instantiate(cardPrefab, cardContainers[d]);
            if (d < RewardData.rewards.Count)
            {
                card.SetData(d, RewardData.rewards[d], wantedMultiplier);
            }
            else
            {
                card.SetData(d, null, wantedMultiplier);
            }
            cardInstances.Add(card);
        }
    }

    /// <summary>
    /// Pops only while this controller is on top, so a second finish, or a finish after another
    /// screen was pushed, does nothing.
    /// </summary>
    private void OnSequenceFinished()
    {
        if (NavigationController != null && NavigationController.LocalTopViewController == this)
        {
            NavigationController.PopViewController(true);
        }
    }

    private void AutoPlayNextAfterSeconds(int currentSequence, float time)
    {
        StartCoroutine(AutoPlayNextAfterSecondsRoutine(currentSequence, time));
    }

    /// <summary>
    /// Waits 0.5 seconds, then advances only if the sequence is unfinished and still on
    /// `currentSequence`.
    /// </summary>
    private IEnumerator AutoPlayNextAfterSecondsRoutine(int currentSequence, float time)
    {
        yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
        if (effectsPlayer.IsFinished)
        {
            yield break;
        }
        effectsPlayer.Next(currentSequence);
    }

    /// <summary>
    /// `rewardIndex` is 1-based, as parsed from the step name. Indexes past the reward count do
    /// nothing. The card fly-off is matched by the card's 0-based `RewardIndex`.
    /// </summary>
    private void PlayCardInfo(int rewardIndex)
    {
        if (rewardIndex > RewardData.rewards.Count)
        {
            return;
        }

        SingleRewardData data = RewardData.rewards[rewardIndex - 1];

        cardInfo.SetData(data);
        cardInfo.inOutEffect.Play(true);
        currentCardPlayer.Play(rewardIndex - 1);

        for (int d = 0; d < cardInstances.Count; d++)
        {
            if (cardInstances[d].RewardIndex == rewardIndex - 1)
            {
                cardInstances[d].PlayWantedFlyoff();
            }
        }
    }
    private void HideCardInfo()
    {
        cardInfo.inOutEffect.Play(false);
        currentCardPlayer.Hide();
    }
}
