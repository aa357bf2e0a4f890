/*
 * Shows a badge counting the casino's current reasons to visit: one for free poker cards that are
 * off cooldown, plus one for each unclaimed offer that can be claimed now. While enabled, it
 * listens for offer updates, poker card updates and changes to the free-card cooldown timestamp,
 * and it recomputes both parts on enable. Free-card availability is flipped to true by a coroutine
 * that waits out the remaining cooldown. Both parts are held in event variables whose change
 * handlers call SetIndicator, which sums them into the badge.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CasinoIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject indicatorContainer = null;
    [SerializeField]
    private Text indicatorAmount = null;

    private Coroutine updateIndicatorRoutine;

    private readonly EventVariable<CasinoIndicator, bool> freeCardsAvailable;
    private readonly EventVariable<CasinoIndicator, int> offersClaimable;

    /// <summary>
    /// Both readonly event variables are created here with this component as their source, starting
    /// at false and 0, before any Unity callback runs.
    /// </summary>
    private CasinoIndicator()
    {
        freeCardsAvailable = new EventVariable<CasinoIndicator, bool>(this, false, false);
        offersClaimable = new EventVariable<CasinoIndicator, int>(this, 0, false);
    }

    private void OnEnable()
    {
        MetaGame.CasinoOffers.OnCasinoOffersUpdated += OnEvent_CasinoOffersUpdated;
        MetaGame.PokerCards.OnPokerCardsUpdated += OnEvent_PokerCardsUpdated;
        MetaGame.PokerCards.FreeCardsCooldownTimestamp.onValueChangeImmediate += OnValueChanged_FreePokerCardsCooldown;

        freeCardsAvailable.onValueChange += OnValueChanged_FreeCardsAvailable;
        offersClaimable.onValueChange += OnValueChanged_OffersClaimable;

        // Handlers are removed in OnDisable, so changes made while disabled go unheard; both
        // values are recomputed here to catch up.
        HandleFreePokerCardsAvailable();
        RecalculateClaimableOffers();
    }

    private void OnDisable()
    {
        // MetaGame may no longer exist during teardown, so its events are only unsubscribed when
        // it does; the local event variables are always unsubscribed.
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            MetaGame.CasinoOffers.OnCasinoOffersUpdated -= OnEvent_CasinoOffersUpdated;
            MetaGame.PokerCards.OnPokerCardsUpdated -= OnEvent_PokerCardsUpdated;
            MetaGame.PokerCards.FreeCardsCooldownTimestamp.onValueChangeImmediate -= OnValueChanged_FreePokerCardsCooldown;
        }

        freeCardsAvailable.onValueChange -= OnValueChanged_FreeCardsAvailable;
        offersClaimable.onValueChange -= OnValueChanged_OffersClaimable;
    }

    private void OnEvent_CasinoOffersUpdated()
    {
        RecalculateClaimableOffers();
    }

    private void OnEvent_PokerCardsUpdated()
    {
        RecalculateClaimableOffers();
    }

    /// <summary>
    /// Counts offers that are not claimed and either are ad offers (counted unconditionally) or ask
    /// for a poker hand the card deck can currently form. Example: one claimed offer, one ad offer
    /// and one offer whose hand the deck can build gives 2.
    /// </summary>
    private void RecalculateClaimableOffers()
    {
        int newClaimableOffers = 0;
        foreach (CasinoOfferData offer in MetaGame.CasinoOffers.CasinoOffersData)
        {
            if (offer.isClaimed == 1)
            {
                continue;
            }

            if (offer.rewardAd)
            {
                newClaimableOffers++;
                continue;
            }

            // Check if hands are available.
            PokerHandRewardsIdentifier rewardIdentifier = (PokerHandRewardsIdentifier)offer.handRewardIndex;
            PokerHandsIdentifier handIdentifier = DataManager.PokerHandRewardsModel.GetHandIdentifier(rewardIdentifier);
            // A reward index can map to a value outside PokerHandsIdentifier; such offers are
            // skipped instead of being looked up in the deck.
            if (!Enum.IsDefined(typeof(PokerHandsIdentifier), handIdentifier))
            {
                continue;
            }
            List<Card> lowestHand;
            if (!CardDeck.TryGetLowestHand(handIdentifier, out lowestHand))
            {
                continue;
            }

            newClaimableOffers++;
        }

        offersClaimable.value = newClaimableOffers;
    }

    private void OnValueChanged_FreeCardsAvailable(CasinoIndicator source, bool oldValue, bool newValue)
    {
        SetIndicator();
    }

    private void OnValueChanged_OffersClaimable(CasinoIndicator source, int oldValue, int newValue)
    {
        SetIndicator();
    }

    private void SetIndicator()
    {
        // Example: free cards available and 2 claimable offers gives 3; with 0 the container is
        // hidden, though the text is still set to "0".
        int totalIndicator = 0;
        if (freeCardsAvailable.value)
        {
            totalIndicator++;
        }
        totalIndicator += offersClaimable.value;

        indicatorContainer.gameObject.SetActive(totalIndicator > 0);
        indicatorAmount.text = totalIndicator.ToString();
    }

    private void OnValueChanged_FreePokerCardsCooldown(PokerCardsFNModel source, long oldValue, long newValue)
    {
        HandleFreePokerCardsAvailable();
    }

    /// <summary>
    /// Any running timer is stopped first, so a cooldown change leaves at most one timer live. Only
    /// a negative time left counts as available; exactly zero takes the timer branch, so the flag
    /// turns true only when the coroutine resumes.
    /// </summary>
    private void HandleFreePokerCardsAvailable()
    {
        if (updateIndicatorRoutine != null)
        {
            StopCoroutine(updateIndicatorRoutine);
            updateIndicatorRoutine = null;
        }

        float secondsUntilPokerCardAvailable = MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds();
        if (secondsUntilPokerCardAvailable < 0f) // negative time means done
        {
            freeCardsAvailable.value = true;
        }
        else
        {
            freeCardsAvailable.value = false;
            updateIndicatorRoutine = StartCoroutine(PokerCardsAvailableTimer(secondsUntilPokerCardAvailable));
        }
    }

    /// <summary>
    /// Sets the flag after the wait without re-reading the cooldown; a later cooldown change
    /// restarts the timer through HandleFreePokerCardsAvailable.
    /// </summary>
    private IEnumerator PokerCardsAvailableTimer(float duration)
    {
        yield return new WaitForSeconds(duration);
        freeCardsAvailable.value = true;
    }
}
