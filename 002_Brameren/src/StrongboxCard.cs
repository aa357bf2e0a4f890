/*
 * Displays one strongbox reward card. SetData picks an icon texture and outline colour from the
 * reward's category, shows the reward amount and stores the wanted multiplier. PlayWantedFlyoff
 * later plays a fly-off effect and, after half a second, counts the shown amount up to amount
 * times multiplier. If the card is disabled while that count runs, OnDisable writes the final
 * value directly. A null reward deactivates the card and leaves no image, a white outline and an
 * amount of 0.
 */
using System.Collections;
using IdentifierExtensions;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class StrongboxCard : MonoBehaviour
{
    public TSEffectsGroup revealEffect;

    [SerializeField] private Image cardColorOutline;
    [SerializeField] private RawImage cardImage;
    [SerializeField] private GameObject amountIndicator;
    [SerializeField] private Text amountIndicatorValue;
    [SerializeField] private Text wantedIndicatorValue;
    [SerializeField] private TSEffectsGroup wantedFlyoffEffect;

    private SingleRewardData rewardData;
    private float cachedWantedMultiplier;
    private Coroutine countUpMultiplierRoutine;

    public int RewardIndex { get; private set; }

    public void SetData(int rewardIndex, SingleRewardData reward, float wantedMultiplier)
    {
        this.RewardIndex = rewardIndex;
        this.rewardData = reward;

        bool rewardIsNull = (reward == null);
        if(rewardIsNull)
        {
            // A null reward only hides the card; the rest of SetData still runs, clearing the icon
            // and resetting the outline and amount.
            gameObject.SetActive(false);
        }
        
        string iconKey = string.Empty;
        Texture2D iconTexture = null;
        if(!rewardIsNull)
        {
            // Categories not listed here keep an empty key and a null texture, so the image is
            // cleared.
            switch (reward.rewardCategory)
            {
                case SingleRewardData.RewardCategory.Gold:
                    iconKey = "Gold_picture";
                    iconTexture = IconBundle.LoadIconTexture(IconFolderTypes.Classes, IconSizeTypes.X512, iconKey);
                    break;
                case SingleRewardData.RewardCategory.Stars:
                    iconKey = "Stars_picture";
                    iconTexture = IconBundle.LoadIconTexture(IconFolderTypes.Classes, IconSizeTypes.X512, iconKey);
                    break;
                case SingleRewardData.RewardCategory.Spurs:
                    iconKey = "Spurs_picture";
                    iconTexture = IconBundle.LoadIconTexture(IconFolderTypes.Classes, IconSizeTypes.X512, iconKey);
                    break;
                case SingleRewardData.RewardCategory.PokerCards:
                    // rewardIdentifier must be an integer string that is cast to Card; int.Parse
                    // throws FormatException on non-numeric text.
                    Card rewardPokerCard = (Card)int.Parse(reward.rewardIdentifier);
                    iconKey = string.Format("poker_cards_{0}_{1}", rewardPokerCard.suit.GetIdentifier(), rewardPokerCard.value.GetIdentifier());
                    iconTexture = IconBundle.LoadIconTexture(IconFolderTypes.PokerCards, IconSizeTypes.X512, iconKey);
                    break;
                case SingleRewardData.RewardCategory.CommonCards:
                case SingleRewardData.RewardCategory.UncommonCards:
                case SingleRewardData.RewardCategory.RareCards:
                case SingleRewardData.RewardCategory.EpicCards:
                case SingleRewardData.RewardCategory.LegendaryCards:
                    string wildWestPrefix = "Character";
                    // The identifier is parsed as an integer class id, and the key uses its enum
                    // name. For example, a class named Foo gives "CharacterFoo00_picture".
                    PlayerClassIdentifier characterIdentifier = (PlayerClassIdentifier)int.Parse(reward.rewardIdentifier);
                    string character = characterIdentifier.ToString();
                    string index = "00";
                    string postFix = "picture";
                    iconKey = wildWestPrefix + character + index + "_" + postFix;
                    iconTexture = IconBundle.LoadIconTexture(IconFolderTypes.Classes, IconSizeTypes.X512, iconKey);
                    break;
            }
        }
        cardImage.texture = iconTexture;

        Color cardColorOutlineColor = Color.white;
        if(!rewardIsNull)
        {
            cardColorOutlineColor = SingleRewardData.GetColorByCategory(reward.rewardCategory);
        }
        GUIUtil.SetImageColor(cardColorOutline, cardColorOutlineColor);
        
        GUIUtil.SetActive(amountIndicator, true);
        // The amount is the absolute reward value, floored for display.
        float amount = GetRewardValueAmount();
        GUIUtil.SetTextNumber(amountIndicatorValue, Mathf.FloorToInt(amount));
        DisableIndicatorIfOnlyOne(amount);

        cachedWantedMultiplier = wantedMultiplier;
        GUIUtil.SetText(wantedIndicatorValue, wantedMultiplier.ToString());
        if(wantedFlyoffEffect != null)
        {
            wantedFlyoffEffect.ForceStopManual();
            wantedFlyoffEffect.ResetToStart();
        }
    }

    private float GetRewardValueAmount()
    {
        bool rewardIsNull = rewardData == null;
        int rewardValueInt;
        // A missing reward reads as "0", and negative values become their magnitude, so "-5" gives
        // 5. Text that fails to parse gives 0, because TryParse sets its out value to 0 on
        // failure.
        string value = !rewardIsNull ? rewardData.rewardValue : "0";
        if(int.TryParse(value, out rewardValueInt))
        {
            rewardValueInt = Mathf.Abs(rewardValueInt);
        }

        return rewardValueInt;
    }

    public void PlayWantedFlyoff()
    {
        // A multiplier of exactly 1 changes nothing, so neither the fly-off nor the count-up
        // plays.
        if(cachedWantedMultiplier == 1)
        {
            return;
        }
        wantedFlyoffEffect.Play(true);
        countUpMultiplierRoutine = StartCoroutine(DelayedCountUpMultiplierRoutine());
    }

    private IEnumerator DelayedCountUpMultiplierRoutine()
    {
        yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

        float duration = 0.5f;
        float startValue = GetRewardValueAmount();
        // For example, an amount of 20 with multiplier 1.5 counts from 20 to 30 over 0.5 seconds.
        float endValue = startValue * cachedWantedMultiplier;
        yield return GUIUtil.PlayTextCountAnimation(amountIndicatorValue, startValue, endValue, duration, GUIUtil.ToNumberString);
        // Clearing the handle tells OnDisable that the count finished and the text already shows
        // the end value.
        countUpMultiplierRoutine = null;
    }

    private void OnDisable()
    {
        // Unity stops coroutines when the object is deactivated, which could leave a mid-count
        // number. The final amount times multiplier is written instead.
        if(countUpMultiplierRoutine != null)
        {
            float startValue = GetRewardValueAmount();
            float endValue = startValue * cachedWantedMultiplier;
            GUIUtil.SetText(amountIndicatorValue, GUIUtil.ToNumberString(endValue));
        }
    }

    public void DisableIndicatorIfOnlyOne(float amount)
    {
        // A single item hides the amount indicator, but gold, stars and spurs keep showing 1. A
        // null reward has amount 0, so it returns here before rewardData is read.
        if ((int)amount != 1) return;
        if (rewardData.rewardCategory == SingleRewardData.RewardCategory.Gold) return;
        if (rewardData.rewardCategory == SingleRewardData.RewardCategory.Stars) return;
        if (rewardData.rewardCategory == SingleRewardData.RewardCategory.Spurs) return;
        GUIUtil.SetActive(amountIndicator, false);
    }
}
