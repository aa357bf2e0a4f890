/*
 * Displays the remaining seconds of whichever turn timer was last passed to SetNewTurnTimer, and
 * plays or stops a ticking-clock sound. It also advances that timer from this component's Update.
 * The view subscribes to the timer's time, start/stop and muted events, and drops those
 * subscriptions when the timer is replaced or the view is destroyed. It ignores any event whose
 * source is not the active timer. SetTime turns the time into a whole-second label, tints it
 * inside the warning window and starts the tick near the top of that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurnTimerView : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Text turnTimeText;

    [SerializeField]
    private Color almostOutOfTimeColorFace = Color.white;

    /// <summary>
    /// Advanced every frame by Update; nothing is advanced until a timer has been set.
    /// </summary>
    private BaseTurnTimer activeTimer;
    private Color? normalTimeColorFace;
    /// <summary>
    /// Read from settings once DataManager is ready. It stays 0 before that, so only 0 seconds
    /// counts as almost out of time.
    /// </summary>
    private int almostOutOfTimeSeconds;

    private const string TICKTOCK_AUDIOKEY = "SfxSharedTickingClock00";

    private IEnumerator Start()
    {
        yield return DataManager.WaitForReady();

        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.AlmostOutOfTime, out almostOutOfTimeSeconds);
    }

    private void OnDestroy()
    {
        UnsubscribeFromActiveTimerEvents();
    }

    private void OnTimeLeftChange(BaseTurnTimer source, float oldValue, float newValue)
    {
        if (activeTimer != source)
        {
            return;
        }

        SetTime(newValue);
    }

    private void OnTimerStartStop(BaseTurnTimer source, bool oldValue, bool newValue)
    {
        if (activeTimer != source)
        {
            return;
        }

        if(!newValue)
        {
            AudioController.Stop(TICKTOCK_AUDIOKEY);
        }
    }

    public void SetNewTurnTimer(BaseTurnTimer newTimer)
    {
        UnsubscribeFromActiveTimerEvents();

        activeTimer = newTimer;
        activeTimer.muted.onValueChange += OnMutedChanged;
        activeTimer.AddTimeEvent(OnTimeLeftChange);
        activeTimer.AddTimerStartStopEvent(OnTimerStartStop);
        SetTime(newTimer.turnTimeLeft.value);
    }

    private void OnMutedChanged(BaseTurnTimer source, bool oldValue, bool newValue)
    {
        if (newValue == true)
        {
            AudioController.Stop(TICKTOCK_AUDIOKEY);
        }
    }

    private void UnsubscribeFromActiveTimerEvents()
    {
        if (activeTimer != null)
        {
            activeTimer.muted.onValueChange -= OnMutedChanged;
            activeTimer.RemoveTimeEvent(OnTimeLeftChange);
            activeTimer.RemoveTimerStartStopEvent(OnTimerStartStop);
        }
    }

    public void Hide()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
    }

    public void Show()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
    }

    private void SetTime(float timeLeft)
    {
        // Rounds up and clamps at 0, e.g. 4.2 becomes 5 and -0.3 becomes 0.
        int timeLeftInSeconds = Mathf.CeilToInt(timeLeft);
        if (timeLeftInSeconds < 0)
        {
            timeLeftInSeconds = 0;
        }

        bool isAlmostOutOfTime = (timeLeftInSeconds <= almostOutOfTimeSeconds);
        // The label's first color is captured once, before any tinting, so it can be restored when
        // time is no longer low.
        if (!normalTimeColorFace.HasValue)
        {
            normalTimeColorFace = turnTimeText.color;
        }

        // True when the seconds equal the threshold or one less. With a threshold of 10, 10 and 9
        // qualify and 8 does not, so the tick only starts near the top of the warning window.
        bool timeIsAlmostUp = timeLeftInSeconds <= almostOutOfTimeSeconds && !(timeLeftInSeconds + 1 < almostOutOfTimeSeconds);
        if (activeTimer.IsPlaying() && !activeTimer.muted.value && timeIsAlmostUp && !AudioController.IsPlaying(TICKTOCK_AUDIOKEY))
        {
            AudioController.Play(TICKTOCK_AUDIOKEY);
        }

        turnTimeText.color = isAlmostOutOfTime ? almostOutOfTimeColorFace : normalTimeColorFace.Value;

        turnTimeText.text = timeLeftInSeconds.ToString();
    }

    private void Update()
    {
        if (activeTimer != null)
        {
            activeTimer.Update();
        }
    }
}
