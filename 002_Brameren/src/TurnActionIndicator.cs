/*
 * Shows per-player turn indicators, where each UI index has an unconfirmed, a confirmed and a
 * no-action object. ResetTurnActions starts a turn by marking which indexes can act, and
 * TriggerTurnAction marks one index as confirmed. Both can start an animated waiting-for-players
 * text, which runs while some index is neither confirmed nor without action. UI index 0 is handled
 * apart: while it still has to act, no waiting text starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using LinqExtensions;

public class TurnActionIndicator : MonoBehaviour
{
    [Serializable]
    public class TurnIndicator
    {
        public GameObject mainContainer;
        public GameObject unconfirmedObject;
        public GameObject confirmedObject;
        public GameObject noPossibleActionObject;
    }

    [SerializeField] private TurnIndicator[] indicators = null;

    [SerializeField] private GameObject waitingForPlayersContainer = null;

    [SerializeField] private Text animatingDotsText = null;

    private Coroutine waitingForPlayersTextRoutine;

    public void ResetTurnActions(int totalPlayerCount, int[] participatingUIIndexes)
    {
        for (int i = 0; i < indicators.Length; ++i)
        {
            // Indicators past totalPlayerCount are hidden but are still reset below.
            GUIUtil.SetActive(indicators[i].mainContainer, i < totalPlayerCount);
        }

        bool playerInControl = false;

        for (int i = 0; i < indicators.Length; ++i)
        {
            GUIUtil.SetActive(indicators[i].unconfirmedObject, false);
            GUIUtil.SetActive(indicators[i].confirmedObject, false);
            GUIUtil.SetActive(indicators[i].noPossibleActionObject, true);
        }

        // Example: 3 players with participating indexes {1, 2}. Index 0 shows no action, and 1 and
        // 2 show unconfirmed. Since 0 is absent, the waiting text starts at once.
        for (int i = 0; i < participatingUIIndexes.Length; ++i)
        {
            int currentOccupantUIIndex = participatingUIIndexes[i];
            if (currentOccupantUIIndex == 0)
            {
                playerInControl = true;
            }

            GUIUtil.SetActive(indicators[currentOccupantUIIndex].unconfirmedObject, true);
            GUIUtil.SetActive(indicators[currentOccupantUIIndex].noPossibleActionObject, false);
        }

        // When index 0 can act, the waiting text is hidden and appears only after index 0's
        // TriggerTurnAction.
        if (playerInControl)
        {
            GUIUtil.SetActive(waitingForPlayersContainer, false);
            return;
        }

        // Cancel the old coroutine, if needed.
        if (waitingForPlayersTextRoutine != null)
        {
            StopCoroutine(waitingForPlayersTextRoutine);
        }

        waitingForPlayersTextRoutine = StartCoroutine(PlayWaitingForPlayersTextRoutine());
    }

    public void TriggerTurnAction(int uiIndex)
    {
        // Confirmed is turned on without turning unconfirmed off, because the pending check only
        // looks at the confirmed and no-action objects.
        GUIUtil.SetActive(indicators[uiIndex].confirmedObject, true);

        if (uiIndex == 0)
        {
            // Cancel the old coroutine, if needed.
            if (waitingForPlayersTextRoutine != null)
            {
                StopCoroutine(waitingForPlayersTextRoutine);
            }

            waitingForPlayersTextRoutine = StartCoroutine(PlayWaitingForPlayersTextRoutine());
        }
    }

    private IEnumerator PlayWaitingForPlayersTextRoutine()
    {
        // An index counts as pending when neither its confirmed nor its no-action object is
        // active. With no index pending, the text never appears.
        if (!indicators.AnySafe(indicator => !indicator.confirmedObject.activeSelf && !indicator.noPossibleActionObject.activeSelf))
        {
            yield break;
        }

        GUIUtil.SetText(this.animatingDotsText, string.Empty);
        GUIUtil.SetActive(this.waitingForPlayersContainer, true);
        // The dots cycle through empty, one, two and three at 0.2 s each, 0.8 s a round, for as
        // long as the dots text object is active.
        while (this.animatingDotsText != null && this.animatingDotsText.gameObject.activeSelf)
        {
            GUIUtil.SetText(this.animatingDotsText, string.Empty);
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

            GUIUtil.SetText(this.animatingDotsText, ".");
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

            GUIUtil.SetText(this.animatingDotsText, "..");
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

            GUIUtil.SetText(this.animatingDotsText, "...");
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
        }

        this.waitingForPlayersTextRoutine = null;
    }
}
