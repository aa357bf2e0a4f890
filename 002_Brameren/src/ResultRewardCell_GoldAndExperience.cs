/*
 * Animates the gold line plus either experience or, for game events, fame on the match result
 * screen. PrepareAnimationSub blanks the texts, picks the experience or fame container and the
 * multiplier sprite, and caches the player stats header that every later step uses.
 * CreateShowRewardSequenceSub hangs count-ups, an optional fame multiplier effect, particle
 * flights to the header and the header's hide onto the shared chain. SkipAnimationSub writes the
 * final numbers directly and starts the particle flights only if none has started. The
 * particlesShown flag, cleared on prepare, ties the sequence path to the skip path.
 */
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class ResultRewardCell_GoldAndExperience : ResultRewardCell {
    [SerializeField]
    private Text goldRewardText;
    [SerializeField]
    private Text experienceRewardText;
    [SerializeField]
    private Text fameRewardText;

    [SerializeField]
    private GameObject experienceContainer;
    [SerializeField]
    private GameObject fameContainer;

    [SerializeField]
    private TSEffectsGroup multiplierEffectsGroup;
    [SerializeField]
    private GameObject multiplierContainer;
    [SerializeField]
    private Image multiplierImage;
    [SerializeField]
    private Sprite multiplierThree;
    [SerializeField]
    private Sprite multiplierTen;

    /// <summary>
    /// Set by SetData and used only by OnPressInfoButton.
    /// </summary>
    private ScoreScreenTableView tableView;
    private RewardCellData_GoldAndExperience data;

    /// <summary>
    /// Seconds that each count-up takes in UpdateTextReward.
    /// </summary>
    private const float textAnimationDuration = 0.7f;

    /// <summary>
    /// Fetched in PrepareAnimationSub, so PrepareAnimation must run before any sequence step, skip
    /// or particle method touches it.
    /// </summary>
    private PlayerStatsViewController playerStatsViewController;
    [SerializeField]
    private ParticleToTargetEmitter goldParticlePrefab;
    [SerializeField]
    private ParticleToTargetEmitter experienceParticlePrefab;
    [SerializeField]
    private ParticleToTargetEmitter fameParticlePrefab;

    [SerializeField]
    private Transform goldParticleOrigin;
    [SerializeField]
    private Transform experienceParticleOrigin;
    [SerializeField]
    private Transform fameParticleOrigin;
	public void SetData(RewardCellData_GoldAndExperience data, ScoreScreenTableView tableView) {
		this.data = data;
		this.tableView = tableView;
	}

    /// <summary>
    /// Each Play*Particles coroutine sets this when it starts, and prepare clears it;
    /// SkipAnimationSub reads it so that it does not start the flights a second time.
    /// </summary>
    private bool particlesShown;
    protected override void PrepareAnimationSub() {
        particlesShown = false;

        playerStatsViewController = SingleSceneSingleton<IngameGUIManager>.Instance.ResultsVC.resultsMatchEndView.playerStatsInstance;

        goldRewardText.text = string.Empty;
        experienceRewardText.text = string.Empty;
        fameRewardText.text = string.Empty;

        // Regular matches show experience and never the multiplier; game events show fame instead.
        if (!data.isGameEvent) {
            experienceContainer.SetActive(true);
            fameContainer.SetActive(false);
            multiplierContainer.gameObject.SetActive(false); 
        } else {
            experienceContainer.SetActive(false);
            fameContainer.SetActive(true);
            // A multiplier of 1 hides the multiplier image; 3 selects multiplierThree, and any
            // other value selects multiplierTen.
            if (data.fameMultiplier == 1) {
                multiplierImage.gameObject.SetActive(false);
            } else {
                multiplierEffectsGroup.ResetToStart();
                if (data.fameMultiplier == 3)
                    multiplierImage.sprite = multiplierThree;
                else
                    multiplierImage.sprite = multiplierTen;
                multiplierContainer.gameObject.SetActive(true);
            }
        }
    }

    protected override void CreateShowRewardSequenceSub(ref SequenceCollection sequenceCollection) {
        // Setup playerstats header
        Sequence enablePlayerStats = new CallbackSequence(EnablePlayerStats);
        Sequence disablePlayerStats = new CustomSequence(DisablePlayerStats);
        sequenceCollection.lastSequence.AddFollowupSequence(enablePlayerStats);
        sequenceCollection.lastSequence = enablePlayerStats;

        // Does nothing itself; it is the common step after the count-ups from which every particle
        // flight branches.
        Sequence goldEmptySequence = new EmptySequence();

        Sequence updateGold = new CustomSequence<Text, int,int>(UpdateTextReward, goldRewardText, 0, data.gold);
        sequenceCollection.lastSequence.AddFollowupSequence(updateGold);
        updateGold.AddFollowupSequence(goldEmptySequence);

        Sequence playGoldParticles = new CustomSequence(PlayGoldParticles);
        playGoldParticles.AddFollowupSequence(disablePlayerStats);
        goldEmptySequence.AddFollowupSequence(playGoldParticles);

        // Only regular matches chain ShowPreparedRewards, after the experience particles.
        if (!data.isGameEvent) {
            Sequence updateExperience = new CustomSequence<Text, int, int>(UpdateTextReward, experienceRewardText, 0, data.experience);
            sequenceCollection.lastSequence.AddFollowupSequence(updateExperience);
            updateExperience.AddFollowupSequence(goldEmptySequence);

            Sequence playExperienceParticles = new CustomSequence(PlayExperienceParticles);
            playExperienceParticles.AddFollowupSequence(disablePlayerStats);
            playExperienceParticles.AddFollowupSequence(new CustomSequence(ShowPreparedRewards));
            goldEmptySequence.AddFollowupSequence(playExperienceParticles);
        } else {
            if (data.fameMultiplier == 1) {
                Sequence updateFame = new CustomSequence<Text, int, int>(UpdateTextReward, fameRewardText, 0, data.fame);
                sequenceCollection.lastSequence.AddFollowupSequence(updateFame);
                updateFame.AddFollowupSequence(goldEmptySequence);
            } else {
                // With a multiplier, fame counts twice, e.g. fame 50 at multiplier 3 counts 0 to
                // 50, plays the multiplier effect, then counts 50 to 150.
                Sequence preUpdateFame = new CustomSequence<Text, int, int>(UpdateTextReward, fameRewardText, 0, data.fame);
                Sequence playMultiplierParticle = new EffectsGroupSequence(multiplierEffectsGroup);
                Sequence updateFameMultiplier = new CustomSequence<Text, int, int>(UpdateTextReward, fameRewardText, data.fame, data.fame * data.fameMultiplier);

                sequenceCollection.lastSequence.AddFollowupSequence(preUpdateFame);
                preUpdateFame.AddFollowupSequence(playMultiplierParticle);
                playMultiplierParticle.AddFollowupSequence(updateFameMultiplier);
                updateFameMultiplier.AddFollowupSequence(goldEmptySequence);
            }

            Sequence playFameParticles = new CustomSequence(PlayFameParticles);
            playFameParticles.AddFollowupSequence(disablePlayerStats);
            goldEmptySequence.AddFollowupSequence(playFameParticles);
        }

        // The next cell chains after goldEmptySequence, not after the particle or header-hiding
        // steps.
        sequenceCollection.lastSequence = goldEmptySequence;
    }


    /// <summary>
    /// Counts the text from startingValue to target over textAnimationDuration, formatting each
    /// value with ToNumberString.
    /// </summary>
    private IEnumerator UpdateTextReward(Text textField, int startingValue, int target) {
        yield return GUIUtil.PlayTextCountAnimation(textField, startingValue, target, textAnimationDuration, GUIUtil.ToNumberString);
    }

    /// <summary>
    /// Writes the same end values the sequence would reach, e.g. fame 50 at multiplier 3 shows 150,
    /// and stops the multiplier effect at its end.
    /// </summary>
    protected override void SkipAnimationSub() {
        GUIUtil.SetText(goldRewardText, GUIUtil.ToNumberString(data.gold));
        if (data.isGameEvent) {
            if (data.fameMultiplier == 1) {
                GUIUtil.SetText(fameRewardText, GUIUtil.ToNumberString(data.fame));
            } else {
                GUIUtil.SetText(fameRewardText, GUIUtil.ToNumberString(data.fame*data.fameMultiplier));
                multiplierEffectsGroup.ForceStopManual();
                multiplierEffectsGroup.SkipToEnd();
            }     
        } else {
            GUIUtil.SetText(experienceRewardText, GUIUtil.ToNumberString(data.experience));
        }

        // Flights start here only if no Play*Particles coroutine started before the skip, so each
        // flight runs at most once per prepare.
        if (!particlesShown) {
            StartCoroutine(PlayGoldParticles());
            if (!data.isGameEvent) {
                StartCoroutine(PlayExperienceParticles());
            } else {
                StartCoroutine(PlayFameParticles());
            }
        }
        // Called directly here, so the skip path shows prepared rewards for event and regular
        // matches alike.
        SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
    }

    /// <summary>
    /// Forwards to the table view given in SetData, so SetData must have run first.
    /// </summary>
    public void OnPressInfoButton() {
        tableView.OnPressGoldInfoButton();
    }

    private IEnumerator ShowPreparedRewards() {
        yield return SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
    }


    /// <summary>
    /// The temporary fame view is shown only for game events; after that the header is activated
    /// and its show effect played.
    /// </summary>
    private void EnablePlayerStats() {
        if (data.isGameEvent) {
            playerStatsViewController.tempFameView.Show();
        }
        playerStatsViewController.gameObject.SetActive(true);
        playerStatsViewController.showEffectsGroup.Play();
    }

    /// <summary>
    /// Waits 0.5 seconds, plays the hide effect, polls each frame until it stops, then deactivates
    /// the header.
    /// </summary>
    private IEnumerator DisablePlayerStats() {
        yield return new WaitForSeconds(0.5f);
        playerStatsViewController.hideEffectsGroup.Play();
        while (playerStatsViewController.hideEffectsGroup.IsPlaying) {
            yield return null;
        }
        playerStatsViewController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks particles as shown and activates the header before it looks up the target. It then
    /// yields until the per-scene particle player finishes the flight from the origin to the
    /// target, with UpdateGold as the callback. The experience and fame versions work the same way.
    /// </summary>
    private IEnumerator PlayGoldParticles() {
        particlesShown = true;
        playerStatsViewController.gameObject.SetActive(true);
        ParticleToTarget target = playerStatsViewController.GetGoldParticleTarget();

        UIParticleMoveToPlayer particlePlayer = UIParticleMoveToPlayer.Get(this.gameObject.scene);
        yield return particlePlayer.PlayParticleFromTo(goldParticlePrefab, goldParticleOrigin, target.GetTargetTransform(), UpdateGold);
    }

    /// <summary>
    /// Notifies the gold target and refreshes the header's values; the experience and fame
    /// callbacks do the same with their own targets.
    /// </summary>
    private void UpdateGold() {
        ParticleToTarget target = playerStatsViewController.GetGoldParticleTarget();
        target.OnParticleReachedTarget();
        playerStatsViewController.UpdateValues();
    }

    private IEnumerator PlayExperienceParticles() {
        particlesShown = true;
        playerStatsViewController.gameObject.SetActive(true);
        ParticleToTarget target = playerStatsViewController.GetXPParticleTarget();

        UIParticleMoveToPlayer particlePlayer = UIParticleMoveToPlayer.Get(this.gameObject.scene);
        yield return particlePlayer.PlayParticleFromTo(experienceParticlePrefab, experienceParticleOrigin, target.GetTargetTransform(), UpdateExperience);
    }
    private void UpdateExperience() {
        ParticleToTarget target = playerStatsViewController.GetXPParticleTarget();
        target.OnParticleReachedTarget();
        playerStatsViewController.UpdateValues();
    }

    private IEnumerator PlayFameParticles() {
        particlesShown = true;
        playerStatsViewController.gameObject.SetActive(true);
        ParticleToTarget target = playerStatsViewController.GetFameParticleTarget();

        UIParticleMoveToPlayer particlePlayer = UIParticleMoveToPlayer.Get(this.gameObject.scene);
        yield return particlePlayer.PlayParticleFromTo(fameParticlePrefab, fameParticleOrigin, target.GetTargetTransform(), UpdateFame);
    }

    private void UpdateFame() {
        ParticleToTarget target = playerStatsViewController.GetFameParticleTarget();
        target.OnParticleReachedTarget();
        playerStatsViewController.UpdateValues();
    }
}
