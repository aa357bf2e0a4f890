/*
 * Shows the results screen for a finished game event. RewardData.extraData is read as
 * PlayerFameBoardTierData, and its spurs, fame tier and fame totals fill the text fields.
 * UpdateVisuals decides whether the next weekly event countdown is shown and sets the flag that
 * Update polls each frame. OnPressContinue pops the view only while it is the top of its
 * navigation stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEventEndedRevealViewController : BaseRewardViewController
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text eventNameText;
    
    [SerializeField]
    private Text spursAmountText;

    [SerializeField]
    private Text fameTierText;
    
    [SerializeField]
    private Text fameAmountText;

    [SerializeField]
    private GameObject nextEventContainer;

    [SerializeField]
    private Text nextEventTimeLeftText;

    /// <summary>
    /// Set only by UpdateVisuals. While it is true, Update refreshes the countdown every frame.
    /// </summary>
    private bool shouldUpdateNextWeeklyEventTimer;

    protected override void UpdateVisuals()
    {
        PlayerFameBoardTierData tierData = (PlayerFameBoardTierData) RewardData.extraData;

        GameEventType gameEventType = DataManager.GameEventModel.GetEventType(tierData.identifier);
        string eventNameKey = DataManager.GameEventModel.GetEventNameKey(tierData.identifier);

        GUIUtil.SetTextLocalization(titleText, "WEEKLY OUTPOST");
        GUIUtil.SetTextLocalization(eventNameText, eventNameKey);

        GUIUtil.SetTextNumber(spursAmountText, tierData.totalSpurs, null);

        GUIUtil.SetText(fameTierText, tierData.currentTierLevel.ToString());
        GUIUtil.SetTextNumber(fameAmountText, tierData.totalFame, null);

        if (gameEventType == GameEventType.Weekly)
        {
            // Refreshed at once so the container and text are right before the first Update runs.
            shouldUpdateNextWeeklyEventTimer = true;           
            UpdateNextWeeklyEventTimer();
        }
        else
        {
            shouldUpdateNextWeeklyEventTimer = false;
            GUIUtil.SetActive(nextEventContainer, false);
        }
    }

    private void Update()
    {
        if (shouldUpdateNextWeeklyEventTimer)
        {
            UpdateNextWeeklyEventTimer();
        }
    }

    private void UpdateNextWeeklyEventTimer()
    {
        ServerGameEventData eventData = MetaGame.GameEvents.ActiveWeeklyEventData;
        
        // -1 means there is no active weekly event, and it hides the container. A result of
        // exactly 0 leaves the container shown but keeps the old text, because the text is written
        // only for positive values.
        float secondsUntilEventStart = -1;
        if (eventData != null)
        {
            secondsUntilEventStart = MetaGame.GameEvents.GetTimeUntilEventStart(eventData);
        }

        GUIUtil.SetActive(nextEventContainer, secondsUntilEventStart != -1);

        if (secondsUntilEventStart > 0)
        {
            GUIUtil.SetText(nextEventTimeLeftText, TimeToStringUtil.SecondsToStringDynamic(secondsUntilEventStart));
        }
    }

    public void OnPressContinue()
    {
        // The top-view check stops a repeated press, or a press after another view was pushed on
        // top, from popping a view other than this one.
        if (NavigationController != null && NavigationController.LocalTopViewController == this)
        {
            NavigationController.PopViewController();
        }
    }
}
