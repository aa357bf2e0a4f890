/*
 * Bridges the popup manager and a single popup view by tracking two records: the requested message
 * and the one on screen. Every change calls HandleViewShowingStatus. That method does nothing
 * mid-transition; otherwise it hides a stale popup or shows the requested one. Each transition's
 * completion callback re-runs it, so requests that arrive during an animation are applied
 * afterward. SetManager must run first to link the view back to this handler.
 */
using UnityEngine;

namespace FENRIREX
{
    public class TSStandardPopupViewHandler : MonoBehaviour, TSPopupViewHandler
    {
        [SerializeField] protected TSPopupStandardView view;
        [SerializeField] private float buttonPressCooldownTime = 1.0f;

        private TSPopupManager manager;
        private TSPopupMessageData showingMessageData;
        private TSPopupMessageData currentMessageData;

        private float buttonPressedTimeStamp;
        
        public void SetManager(TSPopupManager manager)
        {
            this.manager = manager;

            if (view == null)
            {
                Debug.LogError("TSStandardPopupViewHandler::SetManager: VIEW IS NULL! POPUPS WILL BE BROKEN");
                return;
            }
            
            view.SetHandler(this);
        }

        public void ButtonPressed(int buttonNumber)
        {
            // The cooldown uses unscaled time, so it still works when time is scaled to zero.
            // Example: with 1.0 s, a press at 5.0 blocks presses until after 6.0. The timestamp
            // advances even if the press is then ignored.
            if (buttonPressedTimeStamp < Time.unscaledTime)
            {
                buttonPressedTimeStamp = Time.unscaledTime + buttonPressCooldownTime;

                if (showingMessageData.buttonActions == null)
                {
                    return;
                }
                
                if (buttonNumber >= 0 && buttonNumber < showingMessageData.buttonActions.Length)
                {
                    showingMessageData.buttonActions[buttonNumber]?.Invoke();
                    // After the action runs, the popup is removed from the manager by its id.
                    manager.RemoveMessage(showingMessageData.popupId);
                }
            }
        }

        public virtual void BackButtonPressed()
        {
            if (showingMessageData.buttonActions == null)
            {
                return;
            }
            
            // Back maps to the last button; with three actions it presses index 2. An empty array
            // gives -1, which the range check rejects.
            ButtonPressed(showingMessageData.buttonActions.Length - 1);
        }

        public void UpdatePopupMessageData(TSPopupMessageData data)
        {
            currentMessageData = data;
            HandleViewShowingStatus();
        }

        public void UpdateTextMessage(int popupId)
        {
            // Text refreshes only for the popup currently on screen; requests for other ids are
            // ignored.
            if (showingMessageData.popupId == popupId)
            {
                view.UpdateTextMessage(showingMessageData.message);
            }
        }

        public void ResetPopupMessageData()
        {
            currentMessageData = null;
            HandleViewShowingStatus();
        }

        private void HandleViewShowingStatus()
        {
            if (view.IsInTransition)
            {
                return;
            }

            if (showingMessageData == null && currentMessageData == null)
            {
                return;
            }

            // The requested popup is already on screen, so there is nothing to do.
            if (showingMessageData != null && currentMessageData != null &&
                showingMessageData.popupId == currentMessageData.popupId)
            {
                return;
            }

            if (showingMessageData != null && currentMessageData == null)
            {
                TransitionOut();
            }
            else if (showingMessageData != null && currentMessageData != null &&
                showingMessageData.popupId != currentMessageData.popupId)
            {
                TransitionOut();
            }
            else
            {
                // Reached only when nothing is showing and a request exists; stale or replaced
                // popups are hidden first, and the callback then shows the new one.
                TransitionIn();
            }
        }

        private void TransitionIn()
        {
            // The shown record is set before the animation, so button presses and text updates
            // target the new popup during the transition.
            showingMessageData = currentMessageData;
            UpdateViewComponents(showingMessageData);
            view.TransitionIn(() => { HandleViewShowingStatus(); });
        }

        private void TransitionOut()
        {
            view.TransitionOut(() =>
            {
                // Cleared only once hidden; the re-check then shows any newer request.
                showingMessageData = null;
                HandleViewShowingStatus();
            });
        }

        private void UpdateViewComponents(TSPopupMessageData data)
        {
            view.UpdateViewComponents(data);
        }
    }
}
