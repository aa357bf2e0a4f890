/*
 * Lays out a strongbox's guaranteed rewards as icon-and-number pairs. Set destroys whatever it
 * built before, asks the strongbox rewards model for the reward list, and picks an icon prefab and
 * parent row for each reward type. Currencies go in the currency row and cards in the cards row,
 * with the card numbers tinted by rarity color. useDetailedView decides both which list the model
 * returns and how amounts are written.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuarenteedStrongboxRewardsView : MonoBehaviour
{
    [SerializeField]
    private bool useDetailedView;
    [SerializeField]
    private Text textPrefab;
    [SerializeField]
    private Image goldPrefab;
    [SerializeField]
    private Image starsPrefab;
    [SerializeField]
    private Image spursPrefab;
    [SerializeField]
    private Image pokerPrefab;
    [SerializeField]
    private Image cardsPrefab;
    [SerializeField]
    private Transform rowCurrencies;
    [SerializeField]
    private Transform rowCards;

    /// <summary>
    /// Every icon and text this view created, so that the next Set can destroy them all.
    /// </summary>
    private List<GameObject> instances = new List<GameObject>();


    public void Set(StrongboxRewardsIdentifier identifier)
    {
        // Clearing first makes repeated calls replace the entries rather than add to them.
        for (int i = 0; i < instances.Count; i++)
        {
            GameObject.Destroy(instances[i]);
        }
        instances.Clear();


        // None leaves the view empty.
        if (identifier == StrongboxRewardsIdentifier.None)
        {
            return;
        }

        // The model receives true when the view is not detailed.
        List<StrongboxRewardsModel.GuarenteedRewardObject> rewards = DataManager.StrongboxRewardsModel.GetGuarenteedRewards(identifier, !useDetailedView);

        foreach (StrongboxRewardsModel.GuarenteedRewardObject reward in rewards)
        {
            Transform bestParent = null;
            Image bestPrefab = null;
            // Stays white unless a card rarity sets it; only the number text is tinted, not the
            // icon.
            Color iconColor = Color.white;

            switch (reward.type)
            {
                case StrongboxRewardsModel.GuarenteedRewardType.Gold:
                    bestParent = rowCurrencies;
                    bestPrefab = goldPrefab;
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Stars:
                    bestParent = rowCurrencies;
                    bestPrefab = starsPrefab;
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Spurs:
                    bestParent = rowCurrencies;
                    bestPrefab = spursPrefab;
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Poker:
                    bestParent = rowCards;
                    bestPrefab = pokerPrefab;
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Common:
                    bestParent = rowCards;
                    bestPrefab = cardsPrefab;
                    iconColor = DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Common);
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Uncommon:
                    bestParent = rowCards;
                    bestPrefab = cardsPrefab;
                    iconColor = DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Uncommon);
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Rare:
                    bestParent = rowCards;
                    bestPrefab = cardsPrefab;
                    iconColor = DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Rare);
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Epic:
                    bestParent = rowCards;
                    bestPrefab = cardsPrefab;
                    iconColor = DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Epic);
                    break;
                case StrongboxRewardsModel.GuarenteedRewardType.Legendary:
                    bestParent = rowCards;
                    bestPrefab = cardsPrefab;
                    iconColor = DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Legendary);
                    break;
            }

            // Reward types without a case keep a null prefab and are skipped.
            if (bestPrefab != null)
            {
                this.CreateEntry(bestParent, bestPrefab, iconColor, reward.min, reward.max);
            }
        }
    }

    private void CreateEntry(Transform parent, Image iconPrefab, Color iconColor, int minValue, int maxValue)
    {
        // The icon is created before its text, so within a row each icon sits just before its
        // number.
        Image iconInstance = Instantiate(iconPrefab, parent);
        instances.Add(iconInstance.gameObject);

        Text textInstance = Instantiate(textPrefab, parent);
        instances.Add(textInstance.gameObject);

        string numberString;
        // Writes "min-max" in detailed view or when both values are equal, otherwise only min. In
        // compact view, min 5 and max 10 show "5", while min 5 and max 5 show "5-5".
        if (useDetailedView || minValue == maxValue)
        {
            numberString = string.Format("{0}-{1}", minValue, maxValue);
        }
        else
        {
            numberString = minValue.ToString();
        }

        GUIUtil.SetText(textInstance, numberString);
        GUIUtil.SetTextColor(textInstance, iconColor);
    }
}
