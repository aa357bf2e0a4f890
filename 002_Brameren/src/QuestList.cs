/*
 * A test panel that shows BPQuestManager's quests in a fixed set of cells and drives the manager
 * through buttons. Each frame it pulls the quest list again and enables the replace button only
 * while the manager allows a replacement. A cell click records the selected index, and the
 * replace, add-progress and claim buttons act on the quest in that cell. Save logs the manager's
 * save data as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QuestList : MonoBehaviour
{
    const string pp_questdata = "test_questlist";

    [Serializable]
    public class QuestCell
    {
        [NonSerialized] // Don't serialize
        public BPQuest data;

        public GameObject container;
        public Text text;
        public Image progress;

        public GameObject selectedContainer;

        public void RefreshView()
        {
            // A cell without a quest is hidden.
            if (this.data == null)
            {
                this.container.SetActive(false);
                return;
            }

            this.container.SetActive(true);
            this.text.text = this.data.Title + ": " + this.data.Description;
            this.progress.fillAmount = this.data.Progress;
        }

        public void SetSelected(bool selected)
        {
            this.selectedContainer.SetActive(selected);
        }
    }

    public float progressToAdd;

    public List<QuestCell> cellViews = new List<QuestCell>();
    public List<BPQuest> cellsData = new List<BPQuest>();
    /// <summary>
    /// -1 means no cell is selected. Each action checks this and checks that the index is still
    /// inside the current quest list, which can shrink between frames.
    /// </summary>
    private int selectedCellIndex = -1;
    public Button replaceQuestButton;

    void Awake()
    {
        RefreshCells();
    }

    void Update()
    {
        RefreshCells();
        replaceQuestButton.interactable = BPQuestManager.Instance.CanReplaceQuest();
    }

    private void RefreshCells()
    {
        // Cells beyond the number of quests get null and are hidden, and quests beyond the number
        // of cells are not shown.
        cellsData = BPQuestManager.Instance.GetAllQuests();

        for (int i = 0; i < this.cellViews.Count; i++)
        {
            if(i < cellsData.Count)
            {
                this.cellViews[i].data = cellsData[i];
            }
            else
            {
                this.cellViews[i].data = null;
            }
            this.cellViews[i].RefreshView();
        }
    }

    public void OnPressRenewQuests()
    {
        BPQuestManager.Instance.RenewQuests();
    }

    public void OnPressReplaceQuest()
    {
        if(selectedCellIndex == -1 || selectedCellIndex >= cellsData.Count)
        {
            return;
        }

        var cellData = cellsData[selectedCellIndex].Identifier;

        var quest = BPQuestManager.Instance.GetQuestById(cellData);
        if(quest != null)
        {
            // Replacement goes through the server flow in MetaGame.DailyQuests rather than calling
            // the manager directly.
            MetaGame.DailyQuests.TryReplaceQuest(quest, serverSuccess =>
            {
                
            });
        }
    }

    public void OnPressAddProgressToQuest()
    {
        if(selectedCellIndex == -1 || selectedCellIndex >= cellsData.Count)
        {
            return;
        }

        var cellData = cellsData[selectedCellIndex].Identifier;

        // Adds the inspector-set progressToAdd to the selected quest.
        BPQuestManager.Instance.AddProgress(cellData, this.progressToAdd);
    }

    public void OnPressClaimQuestReward()
    {
        if (selectedCellIndex == -1 || selectedCellIndex >= cellsData.Count)
        {
            return;
        }
        var cellData = cellsData[selectedCellIndex].Identifier;

        bool claimSuccess = BPQuestManager.Instance.TryClaimQuestReward(cellData);

        Debug.Log("claimSuccess = " + claimSuccess);
    }

    public void OnPressReset()
    {
        this.RefreshCells();
    }

    public void OnPressSave()
    {
        BPQuestManagerSaveData data = BPQuestManager.Instance.Save();

        var jsonData = JsonUtility.ToJson(data);

        Debug.Log(jsonData);
    }

    public void OnPressCellView(int cellViewIndex)
    {
        this.selectedCellIndex = cellViewIndex;
        
        for(int i = 0; i < cellViews.Count; i++)
        {
            // Only the clicked cell shows its highlight; an index outside the cell list clears all
            // highlights.
            cellViews[i].SetSelected(i == cellViewIndex);
        }
    }
}
