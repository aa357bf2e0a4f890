/*
 * Shows progress toward opening the current war box as strike marks, one slot per score point up
 * to a configured maximum. It also switches between the open button and a locked state. Score
 * changes from the war box model, or from a WarBoxKills menu event, reach Refresh, which marks
 * each slot as hidden, already active or newly active. UpdateStrikes then shows the settled
 * strikes at once while a coroutine animates the new ones in turn.
 */
using System;
using System.Collections;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class WarChestCell : MonoBehaviour, IMenuViewEventHandler
{
    public MenuViewEvents MenuViewEvents
    {
        get
        {
            return Singleton<MenuViewEvents>.Instance;
        }
    }

    private void Awake()
    {
        int maxScore;
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WarBox_MaxScore, out maxScore);
        // If the setting is missing, maxScore stays 0 and the array is empty, so IsUnlocked
        // reports the chest as unlocked.
        this.cachedStrikeData = new WarChestCell.StrikeState[maxScore];
        foreach (WarChestCell.Strike strike in this.allStrikes)
        {
            strike.Init();
        }
    }

    private void OnEnable()
    {
        MetaGame.WarBox.OnWarBoxesUpdated += this.OnWarBoxesUpdated;
        MetaGame.WarBox.WarBoxCurrentIndex.onValueChange += this.OnWarBoxIndexUpdated;
        // Refreshes at once so the display matches the current state before any change event
        // arrives.
        this.OnWarBoxesUpdated();
        this.MenuViewEvents.RegisterHandle(MenuViewEventType.WarBoxKills, this);
    }

    private void OnDisable()
    {
        // These guards keep teardown from touching a MetaGame that no longer exists or a null
        // MenuViewEvents.
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            MetaGame.WarBox.OnWarBoxesUpdated -= this.OnWarBoxesUpdated;
            MetaGame.WarBox.WarBoxCurrentIndex.onValueChange -= this.OnWarBoxIndexUpdated;
        }
        if (this.MenuViewEvents != null)
        {
            this.MenuViewEvents.UnregisterHandle(MenuViewEventType.WarBoxKills, this);
        }
    }

    public void OnMenuViewEvent(MenuViewEventHandle handle, params object[] args)
    {
        int index = MetaGame.WarBox.WarBoxCurrentIndex.value;
        // args must hold two boxed ints, the previous and the new score, or the casts throw. Only
        // strikes between them animate, and the handle is completed as soon as the animation
        // starts, not when it ends.
        int fromScore = (int)args[0];
        int toScore = (int)args[1];
        this.Refresh(fromScore, toScore);
        this.MenuViewEvents.CompleteHandle(handle, this);
    }

    private void OnWarBoxIndexUpdated(WarBoxFNModel source, int oldValue, int newValue)
    {
        this.OnWarBoxesUpdated();
    }

    private void OnWarBoxesUpdated()
    {
        int index = MetaGame.WarBox.WarBoxCurrentIndex.value;
        int score = MetaGame.WarBox.WarBoxData[index].score;
        // With from equal to to, no slot counts as new, so nothing animates.
        int to_screen = score;
        int from_screen = score;
        this.Refresh(from_screen, to_screen);
    }

    public void UpdateStrikes(WarChestCell.StrikeState[] strikeData)
    {
        // NewActive slots are left untouched here for PlayStrikesRoutine. The loop stops at the
        // shorter of the two arrays.
        for (int i = 0; i < this.allStrikes.Length && i < strikeData.Length; i++)
        {
            switch (strikeData[i])
            {
                case WarChestCell.StrikeState.Hidden:
                    this.allStrikes[i].Hide();
                    break;
                case WarChestCell.StrikeState.NewActive:
                    break;
                case WarChestCell.StrikeState.Active:
                    this.allStrikes[i].Show(false);
                    break;
                default:
                    Debug.LogError("WarChestCell::UpdateStrikes Unhalded StrikeState, defaulting to Hide()");
                    this.allStrikes[i].Hide();
                    break;
            }
        }
        base.StartCoroutine(this.PlayStrikesRoutine(strikeData));
    }

    private IEnumerator PlayStrikesRoutine(WarChestCell.StrikeState[] strikeData)
    {
        for (int i = 0; i < this.allStrikes.Length && i < strikeData.Length; i++)
        {
            if (strikeData[i] == WarChestCell.StrikeState.NewActive)
            {
                // The skull effect replays for each new strike, and strikes are 0.15 s of real
                // time apart.
                this.skullEffect.Play(true);
                this.allStrikes[i].Show(true);
                yield return CoroutineUtil.WaitForSecondsRealtime(0.15f);
            }
        }
        yield break;
    }

    public void Refresh(int fromScore, int toScore)
    {
        // Example with 5 slots, from 2 and to 4: slots 0 and 1 are Active, 2 and 3 NewActive, and
        // 4 Hidden. If to is below from, slots from to onward are hidden and none are new.
        for (int i = 0; i < this.cachedStrikeData.Length; i++)
        {
            if (i < fromScore && i < toScore)
            {
                this.cachedStrikeData[i] = WarChestCell.StrikeState.Active;
            }
            else if (i < toScore)
            {
                this.cachedStrikeData[i] = WarChestCell.StrikeState.NewActive;
            }
            else
            {
                this.cachedStrikeData[i] = WarChestCell.StrikeState.Hidden;
            }
        }
        // Unlocked only when no slot is Hidden, which means toScore is at least the slot count.
        bool open = this.IsUnlocked();
        GUIUtil.SetActive(this.buttonContainer, open);
        GUIUtil.SetActive(this.noButtonContainer, !open);
        if (open)
        {
            MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODWarChest);
        }
        float currentCooldownTimeLeft = MetaGame.WarBox.GetCurrentCooldownTimeLeft();
        // During a cooldown the strikes are swapped for the remaining time, but UpdateStrikes
        // still runs below.
        GUIUtil.SetActive(this.strikesContainer, currentCooldownTimeLeft <= 0f);
        GUIUtil.SetActive(this.cooldownContainer, currentCooldownTimeLeft > 0f);
        string text = TimeToStringUtil.SecondsToStringHHh_MMm(currentCooldownTimeLeft);
        GUIUtil.SetText(this.cooldownTimeText, text);
        this.UpdateStrikes(this.cachedStrikeData);
    }

    private bool IsUnlocked()
    {
        foreach (WarChestCell.StrikeState a in this.cachedStrikeData)
        {
            if (a == WarChestCell.StrikeState.Hidden)
            {
                return false;
            }
        }
        return true;
    }

    public void OnPressOpenWarBox()
    {
        if (!this.IsUnlocked())
        {
            // A locked chest only shows a popup.
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_warbox_notenoughkills_title", "popup_warbox_notenoughkills_message", delegate ()
            {
            }, new object[]
            {
            });
            return;
        }
        // Rewards appear only on success, and analytics are sent either way. The refresh uses the
        // same score twice, so no strike animates.
        MetaGame.WarBox.TryOpenWarBox(delegate (bool success, CompleteRewardData reward)
        {
            if (success)
            {
                if (reward != null)
                {
                    SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);
                }
                SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
            }
            AnalyticsProduct crate = MetaAnalytics.CreateProductFromRewards(reward);
            MetaAnalytics.SendPurchaseEvent(success, "warboxopen", null, crate);
            int index = MetaGame.WarBox.WarBoxCurrentIndex.value;
            int score2 = MetaGame.WarBox.WarBoxData[index].score;
            this.Refresh(score2, score2);
        });
    }

    [SerializeField]
    private TSEffectsGroup skullEffect;

    [SerializeField]
    private WarChestCell.Strike[] allStrikes;

    [SerializeField]
    private GameObject buttonContainer;

    [SerializeField]
    private GameObject noButtonContainer;

    [SerializeField]
    private GameObject strikesContainer;

    [SerializeField]
    private GameObject cooldownContainer;

    [SerializeField]
    private Text cooldownTimeText;

    private WarChestCell.StrikeState[] cachedStrikeData;

    private static Action bar;

    [Serializable]
    public class Strike
    {
        /// <summary>
        /// Must run before Show or Hide, which toggle the effect's GameObject.
        /// </summary>
        public void Init()
        {
            this.strike = this.strikeEffect.gameObject;
        }

        public void Show(bool playEffect)
        {
            GUIUtil.SetActive(this.strike, true);
            if (playEffect)
            {
                // Clearing listeners first stops repeated plays from stacking callbacks.
                this.strikeEffect.onFinished.RemoveAllListeners();
                this.strikeEffect.onFinished.AddListener(new UnityEngine.Events.UnityAction(this.OnEffectFinished));
                this.strikeEffect.Play(true);
            }
            else
            {
                // Settled strikes sample the tweens at 1 instead of playing them.
                this.strikeEffect.SampleTweens(1f, true);
            }
        }

        private void OnEffectFinished()
        {
            this.strikeEffect.onFinished.RemoveAllListeners();
        }

        public void Hide()
        {
            GUIUtil.SetActive(this.strike, false);
        }

        [SerializeField]
        private TSEffectsGroup strikeEffect;

        private GameObject strike;
    }

    public enum StrikeState
    {
        Hidden,
        /// <summary>
        /// Earned between fromScore and toScore in the current Refresh.
        /// </summary>
        NewActive,
        Active
    }
}
