/*
 * Slides a quest-complete banner up into view when BPQuestManager reports a completed quest, holds
 * it for three seconds, then slides it back down. Awake hides it one height below its resting
 * position. OnUserCompletedQuest fills the texts and restarts the timer, and Update moves the
 * banner at 500 units per second toward whichever bound applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCompleteToast : MonoBehaviour
{
    public Text toastNotificationTitle;
    public Text toastNotificationMessage;
    private RectTransform rectTransform;
    private Vector2 startPosition;
    private float toastWaitMoveTimeLeft;

    void Awake()
    {
        this.rectTransform = (RectTransform)this.transform;
        this.startPosition = this.rectTransform.anchoredPosition;
        this.rectTransform.anchoredPosition -= new Vector2(0f, this.rectTransform.sizeDelta.y);
    }

    void Start()
    {
        // Subscribing in Start and unsubscribing in OnDestroy needs BPQuestManager.Instance to
        // exist for the whole life of the component.
        BPQuestManager.Instance.OnUserCompletedQuest += OnUserCompletedQuest;
    }

    void OnDestroy()
    {
        BPQuestManager.Instance.OnUserCompletedQuest -= OnUserCompletedQuest;
    }

    private void OnUserCompletedQuest(BPQuest quest)
    {
        this.toastNotificationTitle.text = quest.Identifier + " completed!";
        this.toastNotificationMessage.text = "Earned " + quest.RewardValue + " " + quest.RewardCategory;
        this.toastWaitMoveTimeLeft = 3f;
    }

    void Update()
    {
        if(this.toastWaitMoveTimeLeft > 0f)
        {
            this.toastWaitMoveTimeLeft -= Time.deltaTime;

            // Once above the resting position, the banner stops moving while the timer runs out.
            if (this.rectTransform.anchoredPosition.y > this.startPosition.y)
            {
                return;
            }

            this.rectTransform.anchoredPosition += new Vector2(0f, 500f * Time.deltaTime);
        }
        else
        {
            if (this.rectTransform.anchoredPosition.y < this.startPosition.y - this.rectTransform.sizeDelta.y)
            {
                return;
            }

            this.rectTransform.anchoredPosition -= new Vector2(0f, 500f * Time.deltaTime);
        }

    }
}
