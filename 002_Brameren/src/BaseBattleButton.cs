/*
 * Shows a battle button's ante cost, tinting it by whether the player's gold covers it, and swaps
 * the cost display for a free display when the cost is zero.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;


public abstract class BaseBattleButton : MonoBehaviour
{
    [SerializeField]
    private GameObject costContainer;
    [SerializeField]
    private GameObject freeContainer;
    [SerializeField]
    private Text anteCostText;
    [SerializeField]
    private Color anteEnoughColor = Color.white;
    [SerializeField]
    private Color anteNotEnoughColor = Color.white;

    public void UpdateAnte(int anteCost)
    {
        GUIUtil.SetTextNumber(this.anteCostText, anteCost);

        //Test if the player has enough gold.
        long goldAmount = SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
        // Equal gold counts as enough: with 100 gold, an ante of 100 gets the enough color and 101
        // gets the other.
        if (goldAmount < anteCost)
        {
            GUIUtil.SetTextColor(this.anteCostText, this.anteNotEnoughColor);
        }
        else
        {
            GUIUtil.SetTextColor(this.anteCostText, this.anteEnoughColor);
        }

        bool isFree = anteCost == 0;
        GUIUtil.SetActive(this.costContainer, !isFree);
        GUIUtil.SetActive(this.freeContainer, isFree);
    }
}
