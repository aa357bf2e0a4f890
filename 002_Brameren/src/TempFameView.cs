/*
 * Shows an event's fame total. PreLoad reads and displays the current fame for the game mode's
 * event, Add stores a pending amount, and PlayManualUpdate animates from the stored total to total
 * plus pending over 0.4 seconds, then keeps the new total.
 */
using GalraTix;
using UnityEngine;
using UnityEngine.UI;

public class TempFameView : MonoBehaviour
{
    public GameObject[] showObjects;
    public GameObject[] hideObjects;
    public Text fameTextAmount;
    public ParticleToTarget fameParticleToTarget;

    private int currentTotalFame;
    private int fameToAdd;

    public void PreLoad()
    {
        GameModeData gd = Singleton<GameController>.Instance.GameModeData;
        int totalFame = MetaGame.GameEvents.GetCurrentFameFromEvent(gd.gameEventId);

        GUIUtil.SetTextNumber(fameTextAmount, totalFame);
        currentTotalFame = totalFame;
    }

    public void Show()
    {
        GUIUtil.SetActive(showObjects, true);
        GUIUtil.SetActive(hideObjects, false);
    }

    public void Add(int amount)
    {
        // Replaces rather than adds: Add(5) then Add(3) animates +3. Because the amount is not
        // reset, a second PlayManualUpdate adds it again.
        fameToAdd = amount;
    }

    public void PlayManualUpdate()
    {
        GUIUtil.PlayTextCountAnimation(fameTextAmount, currentTotalFame, currentTotalFame + fameToAdd, 0.4f, (f) => GUIUtil.ToNumberString(f));
        currentTotalFame += fameToAdd;
    }
}
