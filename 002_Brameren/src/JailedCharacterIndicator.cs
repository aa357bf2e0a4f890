/*
 * Shows a badge counting the characters the player can unlock or, when there are none, those that
 * can be promoted, and recounts whenever class cards update. Binding waits in a coroutine until
 * MetaGame exists, then subscribes and counts once; disabling unsubscribes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class JailedCharacterIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject indicatorContainer;
    [SerializeField]
    private Text indicatorAmount;
    [SerializeField]
    private Image indicatorBackgroundColor;

    private IEnumerator BindToMeta()
    {
        while (!SingleSceneSingleton<MetaGame>.Exists)
        {
            yield return null;
        }

        MetaGame.CharacterCards.OnClassCardsUpdated += OnClassCardsUpdated;
        // Counts straight away, so the badge is right before the first update event.
        OnClassCardsUpdated();
    }

    private void OnEnable()
    {
        StartCoroutine(BindToMeta());
    }

    private void OnDisable()
    {    
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;
        }
    }

    private void OnClassCardsUpdated()
    {
        var totalUnlockable = 0;
        var totalEvolveable = 0;

        foreach (var card in MetaGame.CharacterCards.ClassCardsData)
        {
            // Only classes the player model reports as available are counted at all.
            if (DataManager.PlayerClassModel.IsClassAvailable(card.identifier))
            {
                // A card counts as evolvable only when it is unlocked with enough cards to
                // promote, and as unlockable only when it is available but still locked, so no
                // card is counted twice.
                var canUpgrade = MetaGame.CharacterCards.HasEnoughCardsToPromote(card);
                if (canUpgrade && card.isUnlocked)
                {
                    totalEvolveable++;
                }

                if (card.isAvailable && !card.isUnlocked)
                {
                    totalUnlockable++;
                }
            }
        }

        // Unlocks take priority: 2 unlockable and 3 evolvable shows "2" on the unlock colour, and
        // 0 unlockable with 3 evolvable shows "3" on the upgrade colour.
        if (totalUnlockable > 0)
        {
            GUIUtil.SetActive(indicatorContainer, true);

            GUIUtil.SetText(indicatorAmount, totalUnlockable.ToString());

            Color color;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.CHARACTER_SELECT_UNLOCK_PROMOTE_BG_COLOR, out color);
            GUIUtil.SetImageColor(indicatorBackgroundColor, color);
        }
        else if (totalEvolveable > 0)
        {
            GUIUtil.SetActive(indicatorContainer, true);

            GUIUtil.SetText(indicatorAmount, totalEvolveable.ToString());

            Color color;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.CHARACTER_SELECT_CAN_UPGRADE_BG_COLOR, out color);
            GUIUtil.SetImageColor(indicatorBackgroundColor, color);
        }
        else
        {
            GUIUtil.SetActive(indicatorContainer, false);
        }
    }
}
