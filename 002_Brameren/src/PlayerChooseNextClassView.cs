/*
 * Offers the player up to two living classes from a collection as cells to choose the next one to
 * spawn. SetData must come before Show, because Show calls Refresh, which rebuilds the cells from
 * playerData. Once the show animation has finished, the cells take presses, and Update keeps their
 * bounce looping. A press turns the chosen cell's original class index into a spawn act for the
 * callback. Hide animates the view out over about 1.7 seconds, while Reset snaps straight to
 * hidden.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public class PlayerChooseNextClassView : MonoBehaviour
{
    /// <summary>
    /// One slot: the transform cells are parented under, plus that slot's effects. A slot's
    /// position in classCellParents is the index OnPressClassCell receives.
    /// </summary>
    [Serializable]
    private class CellParent
    {
        public Transform transform;
        public TSEffectsGroup inEffect;
        public TSEffectsGroup outEffect;
        public TSEffectsGroup toCenterEffect;
        public TSEffectsGroup bounceEffect;
    }

    [SerializeField] private TSEffectsGroup inEffectBackground;
    [SerializeField] private TSEffectsGroup inEffectText;

    [SerializeField] private TSEffectsGroup outEffectBackground;
    [SerializeField] private TSEffectsGroup outEffectText;

    [SerializeField] private ClassGridViewCell cellPrefab;
    [SerializeField] private CellParent[] classCellParents;
    [SerializeField] private CanvasGroup canvasGroup;

    private MultiplayerCollectionData playerData;
    private readonly List<ClassGridViewCell> cellInstances = new List<ClassGridViewCell>();
    /// <summary>
    /// Maps each created cell, in slot order, back to its index in selectedClasses, because dead
    /// classes are skipped. For [dead, alive, alive] it holds [1, 2].
    /// </summary>
    private readonly List<int> classDataIndexes = new List<int>();
    private bool buttonEnabled = false;

    private Action<NewSaveableBoardAct> onChooseClassAct;

    public void SetData(MultiplayerCollectionData playerData, Action<NewSaveableBoardAct> onChooseClassAct)
    {
        this.playerData = playerData;
        this.onChooseClassAct = onChooseClassAct;
    }

    public void Refresh()
    {
        // Stops a pending hide, which would otherwise fade out the cells built below.
        if (activeHideRoutine != null)
        {
            StopCoroutine(activeHideRoutine);
        }
        
        // Stops every slot effect and rewinds the in and to-center effects to their first frame,
        // so cells start from their initial pose rather than where a previous pick left them.
        foreach (CellParent parent in classCellParents)
        {
            parent.inEffect.ForceStopManual();
            parent.outEffect.ForceStopManual();
            parent.toCenterEffect.ForceStopManual();
            parent.bounceEffect.ForceStopManual();
            parent.inEffect.ResetToStart();
            parent.inEffect.SampleTweens(0f, true);
            parent.toCenterEffect.ResetToStart();
            parent.toCenterEffect.SampleTweens(0f, true);
            inEffectText.ResetToStart();
            inEffectText.SampleTweens(0f, true);
            inEffectBackground.ResetToStart();
            inEffectBackground.SampleTweens(0f, true);
        }
        
        // Cells from an earlier Refresh are destroyed and both lists cleared, so cellInstances and
        // classDataIndexes stay the same length and in step.
        foreach (ClassGridViewCell cell in cellInstances)
        {
            Destroy(cell.gameObject);
        }
        
        cellInstances.Clear();
        classDataIndexes.Clear();
        int parentIndex = 0;
        for (int i = 0; i < playerData.selectedClasses.Length; i++)
        {
            var selectedClass = playerData.selectedClasses[i];
            var selectedClassDead = selectedClass.dead;
            // Dead classes do not advance parentIndex, so living classes fill the slots from 0
            // with no gaps.
            if (selectedClassDead)
            {
                continue;
            }
            var dataForCell = new ClassGridViewData(true)
            {
                classIdentifier = selectedClass.playerClass,
                isAvailable = true,
                isUnlocked = true,
                showLevelProgress = false,
                backgroundColor = DataManager.CardRarityModel.GetRarityColor(selectedClass.rarity)
            };

            // parentIndex is the slot for this cell. The break after two cells means at most slots
            // 0 and 1 are filled.
            var newCell = Instantiate(cellPrefab, classCellParents[parentIndex++].transform);
            // Being the first sibling, the cell is drawn behind the slot's other children.
            newCell.transform.SetAsFirstSibling();
            newCell.transform.localPosition = Vector3.zero;
            newCell.data = dataForCell;
            newCell.Refresh();

            cellInstances.Add(newCell);
            classDataIndexes.Add(i);

            if (cellInstances.Count >= 2)
            {
                break;
            }
        }
    }
    
    /// <summary>
    /// pressedIndex is a slot index. Presses are ignored until ShowRoutine enables the buttons, and
    /// the flag stays set here until Hide or Reset clears it.
    /// </summary>
    public void OnPressClassCell(int pressedIndex)
    {
        if (!buttonEnabled)
        {
            return;
        }
        var playerIndex = classDataIndexes[pressedIndex];

        var action = new SaveableSpawnPlayerAct(playerIndex, playerData.uid);
        onChooseClassAct?.Invoke(action);

        // The picked slot moves to the center and every other slot plays its out effect.
        for (int i = 0; i < classCellParents.Length; i++)
        {
            if (i == pressedIndex)
            {
                classCellParents[i].toCenterEffect.Play(true);
            }
            else
            {
                classCellParents[i].outEffect.Play(true);
            }
        }
    }

    /// <summary>
    /// Handles to the running coroutines, so Refresh, Hide and Reset can stop them.
    /// </summary>
    private Coroutine activeHideRoutine = null;
    private Coroutine activeShowRoutine = null;

    public void Show()
    {
        Refresh();
        activeShowRoutine = StartCoroutine(ShowRoutine());
    }
    
    private System.Collections.IEnumerator ShowRoutine()
    {
        // The group becomes visible and blocks input at once, but presses stay ignored until the
        // delay below has passed.
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        
        inEffectBackground.Play();
        foreach (CellParent parent in classCellParents)
        {
            parent.inEffect.Play();
        }

        yield return CoroutineUtil.WaitForSeconds(0.5f);
        
        inEffectText.Play();
        buttonEnabled = true;
    }

    /// <summary>
    /// Restarts the hide from the beginning if one is already running.
    /// </summary>
    public void Hide()
    {
        if (activeHideRoutine != null)
        {
            StopCoroutine(activeHideRoutine);
            activeHideRoutine = null;
        }

        activeHideRoutine = StartCoroutine(HideRoutine());
    }

    /// <summary>
    /// Ends the out effects immediately and makes the group invisible and non-interactive, with no
    /// timed animation.
    /// </summary>
    public void Reset()
    {
        if (activeHideRoutine != null)
        {
            StopCoroutine(activeHideRoutine);
            activeHideRoutine = null;
        }

        if (activeShowRoutine != null)
        {
            StopCoroutine(activeShowRoutine);
            activeShowRoutine = null;
        }

        outEffectBackground.SkipToEnd();
        outEffectText.SkipToEnd();
        buttonEnabled = false;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// While presses are allowed, any bounce that has finished is started again on the next frame,
    /// so the bounce loops until the buttons are disabled.
    /// </summary>
    private void Update()
    {
        if (buttonEnabled)
        {
            foreach (CellParent parent in classCellParents)
            {
                if (!parent.bounceEffect.IsPlaying)
                {
                    parent.bounceEffect.Play();
                }
            }
        }
    }

    /// <summary>
    /// Input is cut off immediately. After 1s the cells play out, after 0.2s more the background
    /// and text follow, and after a final 0.5s the group goes transparent.
    /// </summary>
    private System.Collections.IEnumerator HideRoutine()
    {
        buttonEnabled = false;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        yield return CoroutineUtil.WaitForSeconds(1f);
        
        foreach (CellParent parent in classCellParents)
        {
            parent.outEffect.Play();
        }

        yield return CoroutineUtil.WaitForSeconds(0.2f);
        
        outEffectBackground.Play();
        outEffectText.Play();

        yield return CoroutineUtil.WaitForSeconds(0.5f);

        canvasGroup.alpha = 0f;
    }
}
