/*
 * Mirrors the player's war boxes from the Foxglove dataset and opens them through a server
 * command. The profile section gives the current box index; sections keyed by box number fill
 * WarBoxData, and a score change on the current box queues a menu event. Listeners learn of
 * updates only when OnSpecificSectionChangeCompleted raises OnWarBoxesUpdated. TryOpenWarBox
 * blocks input with the master overlay until the reply arrives, then turns the reply into reward
 * data for its callback.
 */
using Brameren;
using System.Collections.Generic;
using System;
using TSFoxgloveExtensions;

/**
 * Handles the WarBox info
 */
public class WarBoxFNModel : BaseFoxgloveNetworkModel
{
    /// <summary>
    /// Position in WarBoxData of the box being filled and timed for cooldown.
    /// </summary>
    public EventVariable<WarBoxFNModel, int> WarBoxCurrentIndex;
    public List<WarBoxData> WarBoxData;
    /// <summary>
    /// Raised by OnSpecificSectionChangeCompleted, not once per section change.
    /// </summary>
    public event Action OnWarBoxesUpdated;
    public int CachedBountyReward { get; private set; }

    public WarBoxFNModel(Dataset userData) : base(userData)
    {
        WarBoxCurrentIndex = new EventVariable<WarBoxFNModel, int>(this, 0);
        // Starts with two boxes at index 0 and 1, so WarBoxData[i] matches box i; a Deleted
        // change resets the entry in place.
        WarBoxData = new List<WarBoxData>(2)
        {
            new WarBoxData() {index = 0},
            new WarBoxData() {index = 1}
        };
    }

    #region Foxglove

    public override void OnProfileChanged(DataSection ds)
    {
        int currentIndex;
        ds.Get("warbox_current_index", out currentIndex, 0);
        WarBoxCurrentIndex.value = currentIndex;
    }

    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Added || change == SectionChange.Modified)
        {
            // Warbox index
            int boxIndex;
            // Section ids are box numbers as text; other ids are ignored.
            if (!int.TryParse(ds.id, out boxIndex))
            {
                return;
            }
            
            // Box score
            int boxScore;
            ds.Get("score", out boxScore, 0);

            // Check if this is the current WarBox and has had its score changed
            if (boxIndex == WarBoxCurrentIndex.value)
            {
                // Reads the stored score before the entry is overwritten below.
                var currentScore = WarBoxData[boxIndex].score;
                // int.MinValue counts as no earlier score, and an equal score is no change, so
                // neither queues an event; a score going from 4 to 7 queues a WarBoxKills event
                // with 4 and 7.
                if (currentScore != int.MinValue && currentScore != boxScore)
                {
                    // Queue our MenuViewEvents as a catch-all
                    // As we may just have reloaded and previously queued events will be lost
                    MenuViewEvents.Instance.QueueEvent(MenuViewEventType.WarBoxKills, currentScore, boxScore);
                }
            }

            // Box availability date
            long availableAt;
            ds.Get("available_at_timestamp", out availableAt, 0);
            // Converted to client time, which GetCurrentCooldownTimeLeft reads as DateTime ticks.
            long availableAtTimestamp = PlayerProfile.ServerToClientDate(availableAt);

            // Set the data
            WarBoxData[boxIndex] = new WarBoxData()
            {
                index = boxIndex,
                score = boxScore,
                availableAtTimestamp = availableAtTimestamp
            };
        }
        else if (change == SectionChange.Deleted)
        {
            // Warbox index
            int boxIndex;
            if (!int.TryParse(ds.id, out boxIndex))
            {
                return;
            }

            // Reset the entry in place so list positions keep matching box indexes, which the
            // indexing above and in GetCurrentCooldownTimeLeft relies on.
            for (int i = 0; i < WarBoxData.Count; i++)
            {
                // Every entry with the matching index is reset, not only the first.
                if (WarBoxData[i].index == boxIndex)
                    WarBoxData[i] = new WarBoxData() { index = boxIndex };
            }
        }
        else if (change == SectionChange.Finish)
        {
        }
    }

    public void OnSpecificSectionChangeCompleted()
    {
        // Lets listeners refresh after the section changes have been applied.
        if (OnWarBoxesUpdated != null)
            OnWarBoxesUpdated();
    }

    #endregion Foxglove

    #region Helper functions

    public float GetCurrentCooldownTimeLeft()
    {
        var currentIndex = WarBoxCurrentIndex.value;
        // Cooldown follows the current box only.
        var data = WarBoxData[currentIndex];

        var dtWarBoxAvailable = new DateTime(data.availableAtTimestamp);
        var dtNow = TimeHelper.nowDT;
        var timespan = dtWarBoxAvailable - dtNow;

        // Seconds until the box opens: available in 90 s returns 90, and a past time returns a
        // negative number.
        var warBoxCooldownSeconds = (float)timespan.TotalSeconds;
        return warBoxCooldownSeconds;
    }

#endregion Helper functions

#region Open WarBox

    public void TryOpenWarBox(Action<bool, CompleteRewardData> callback)
    {
        // The reply decrements this count first, so the overlay stays up only while the request is
        // in flight.
        MasterOverlay.Inc();
        UserData.Execute("warbox open",
        delegate (Json json)
        {

        },
        delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            MasterOverlay.Desc();

            bool noClientSideErrors = true;

            string chestRewardsDescription = string.Empty;
            // A reply without CHEST_REWARDS, or with it empty, shows a generic error popup and
            // yields no reward data.
            if (!recv.TryGetValue("CHEST_REWARDS", out chestRewardsDescription) || string.IsNullOrEmpty(chestRewardsDescription))
            {
                UnityEngine.Debug.LogError("TryOpenWarBox: no error but CHEST_REWARDS doesn't exist");
                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal,
                    "popup_genericerror_title", "popup_genericerror_message");
                noClientSideErrors = false;
            }

            CompleteRewardData completeRewardData = null;

            if (noClientSideErrors)
            {
                int strongboxId = 0;
                float wantedMultiplier = 1f;
                recv.TryGetValue("strongboxIdentifier", out strongboxId);
                recv.TryGetValue("wantedMultiplier", out wantedMultiplier);
                // A zero multiplier is treated as 1 so the reward is not scaled to nothing.
                if (wantedMultiplier == 0f)
                {
                    wantedMultiplier = 1f;
                }

                // Strongbox id and multiplier from the reply shape the reward built from the chest
                // description.
                completeRewardData = CompleteRewardData.CreateRewardFromStrongbox((StrongboxIdentifier)strongboxId, wantedMultiplier, chestRewardsDescription);
            }

            if (callback != null)
            {
                // Success needs both a null server error and usable reward data; a missing
                // CHEST_REWARDS leaves the data null.
                callback(error == null && noClientSideErrors, completeRewardData);
            }
        });
    }

#endregion Open WarBox

#region Tutorial Support

    public void TestWarBoxPointGive()
    {
        // Sends a test points request for tutorial use; the reply is ignored.
        UserData.Execute(
            "warbox point test",
            delegate (Json json)
            {
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
            {
            }
        );
    }

#endregion
}
