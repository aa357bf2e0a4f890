/*
 * Shows the cards a casino offer requires and lets the player trade them in. When the data
 * changes, pooled card images from the previous offer are returned first. Then either the claimed
 * state is shown, or one image per required card is taken from the pool. Those images are filled
 * from the lowest matching hand in the player's deck, and finding that hand decides which claim
 * button is shown. OnPress_Claim looks the hand up again and sends the trade with an analytics
 * callback. It then either flies gold particles to the gold counter or shows the reward through
 * the reward manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class CasinoPokerCardClaimRequirement : MonoBehaviour {
    [SerializeField]
    private PokerHandCardImage pokerHandCardImagePrefab;
    [SerializeField]
    private Transform pokerHandCardParent;
    [SerializeField]
    private Text handTypeText;
    [SerializeField]
    private GameObject claimedTextContainer;
    [SerializeField]
    private GameObject enabledClaimButton;
    [SerializeField]
    private GameObject disabledClaimButton;
    [SerializeField]
    private ParticleToTargetEmitter goldParticlePrefab = null;

    /// <summary>
    /// The images taken from the pool for the current offer; they are given back when the data
    /// changes.
    /// </summary>
    private List<PokerHandCardImage> pokerHandImageInstances;

    // Data
    public readonly EventVariable<CasinoPokerCardClaimRequirement, CasinoOfferCellData> data;

    // Constructors
    private CasinoPokerCardClaimRequirement() {
        this.pokerHandImageInstances = new List<PokerHandCardImage>();

        this.data = new EventVariable<CasinoPokerCardClaimRequirement, CasinoOfferCellData>(this, null);
    }

    // Unity Events
    private void OnEnable() {
        this.data.onValueChangeImmediate+=this.OnValueChanged_Data;
    }
    
    private void OnDisable() {
        this.data.onValueChangeImmediate-=this.OnValueChanged_Data;
    }

    // Event Handlers
    private void OnValueChanged_Data(CasinoPokerCardClaimRequirement source, CasinoOfferCellData oldValue, CasinoOfferCellData newValue) {
        // Card images come from a shared pool, so they are returned to it rather than destroyed.
        // The pool is made where it is used: the pool manager lives in the scene that was active
        // when it was made (during the menu's load, the loading screen) and goes with it.
        PoolManager.AttemptCreatePool<PokerHandCardImage>("CASINO_POKERCARD", pokerHandCardImagePrefab);

        // Clear Cached Image Instances
        if(oldValue != null) {
            // Old images are released only when there was a previous value. The list is then
            // cleared, so the next offer starts empty.
            for( int i=0; i<this.pokerHandImageInstances.Count; i++ ) {
                PokerHandCardImage imageInstance = this.pokerHandImageInstances[i];
                PoolManager.UnInstantiate<PokerHandCardImage>("CASINO_POKERCARD",imageInstance);
            }
            this.pokerHandImageInstances.Clear();
        }

        if(newValue != null) {
            // In the claimed state no card images are fetched and both buttons are hidden. The
            // hand text is not refreshed.
            if( newValue.claimed ) {
                // Show claimed state, hide claim buttons
                this.claimedTextContainer.SetActive(true);
                this.enabledClaimButton.SetActive(false);
                this.disabledClaimButton.SetActive(false);
            } else {
                // Set Card Images
                this.claimedTextContainer.SetActive(false);
                this.SetCards(newValue.handIdentifier);

                // Set Claim Text
                this.SetHandRankText(newValue.handIdentifier);
            }
        }
    }

    private void SetCards(PokerHandsIdentifier pokerHandIdentifier) {
        // Create Card Instances
        int cardsAmount = DataManager.PokerHandsModel.GetCardsNeeded(pokerHandIdentifier);
        for( int i=0; i<cardsAmount; i++ ) {
            PokerHandCardImage cardImageInstance = PoolManager.GetInstance<PokerHandCardImage>("CASINO_POKERCARD",this.pokerHandCardParent);
            this.pokerHandImageInstances.Add(cardImageInstance);
        }

        // Set Card Data
        List<Card> requirementHand = new List<Card>();
        bool canClaim = CardDeck.TryGetLowestHand(pokerHandIdentifier, out requirementHand);
        if( canClaim ) {
            for(int i=0; i<this.pokerHandImageInstances.Count; i++) {
                this.pokerHandImageInstances[i].card.value = requirementHand[i];
            }

            this.enabledClaimButton.SetActive(true);
            this.disabledClaimButton.SetActive(false);
        } else {
            // With no matching hand, the images stay but their card is set to null, and only the
            // disabled button is shown.
            for(int i=0; i<this.pokerHandImageInstances.Count; i++) {
                this.pokerHandImageInstances[i].card.value = null;
            }
            this.enabledClaimButton.SetActive(false);
            this.disabledClaimButton.SetActive(true);
        }
    }

    private void SetHandRankText(PokerHandsIdentifier pokerHandIdentifier) {
        // The key is "casino_hand_" followed by the lower-cased enum name of the hand.
        string keyValue = "casino_hand_" + pokerHandIdentifier.ToString().ToLowerInvariant();
        this.handTypeText.SetTextLocalization(keyValue);
    }

    // GUI
    public void OnPress_Claim() {
        List<Card> requirementCards = new List<Card>();
        // The hand is looked up again at press time rather than reusing what SetCards found. If
        // none is found now, nothing is sent.
        if( !CardDeck.TryGetLowestHand(this.data.value.handIdentifier,out requirementCards) ) {
            return;
        }

        // The cards are sent as integer values, in the order TryGetLowestHand returned them.
        int[] cardComboAsInts = new int[requirementCards.Count];
        for(int i=0; i<requirementCards.Count; i++) {
            cardComboAsInts[i] = (int)requirementCards[i];
        }

        CasinoOfferData offer = MetaGame.CasinoOffers.FindOfferByIndex(this.data.value.offerIndex);
        // Declared before the call so the callback can read the reward that TryTradeInPokerHand
        // returns. The callback sees that value only if it runs after the call has returned.
        CompleteRewardData completeReward = null;
        completeReward = MetaGame.CasinoOffers.TryTradeInPokerHand(offer,cardComboAsInts,delegate(bool serverSuccess) {
            MetaAnalytics.SendCasinoPokerCardsClaimEvent(completeReward,offer,cardComboAsInts,serverSuccess);

            AnalyticsProduct creditProduct = MetaAnalytics.CreateProductFromCardsUsed(cardComboAsInts);
            AnalyticsProduct debitProduct = MetaAnalytics.CreateProductFromRewards(completeReward);

            MetaAnalytics.SendPurchaseEvent(serverSuccess, "casinotradeinhand", creditProduct, debitProduct);
        });

        // The reward type is read from static data for the offer's reward index, using the same
        // short cast as CasinoOfferCellData.
        PokerHandRewardsIdentifier pokerHandRewardIdentifier = (PokerHandRewardsIdentifier)((short)offer.handRewardIndex);
        PokerHandRewardData pokerHandRewardData = DataManager.PokerHandRewardsModel.GetReward(pokerHandRewardIdentifier);

        // Gold is shown only by the particle flight. Every other reward type is prepared and shown
        // at once through the reward manager.
        if( pokerHandRewardData.rewardType == PokerHandRewardType.Gold ) {
            Transform fromTransform =  this.transform;

            ParticleToTarget toTransform = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetGoldParticleTarget();

            UIParticleMoveToPlayer moveToPlayer = UIParticleMoveToPlayer.Get(gameObject.scene);
            // OnSingleParticleReachedTarget runs each time a particle arrives.
            moveToPlayer.PlayParticleFromTo(this.goldParticlePrefab,fromTransform,toTransform.transform,this.OnSingleParticleReachedTarget);
        } else {
            SingleSceneSingleton<RewardManager>.Instance.PrepareReward(completeReward);
            SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
        }
    }

    private void OnSingleParticleReachedTarget() {
        // The gold target is looked up again on each arrival rather than kept from the press.
        ParticleToTarget goldParticleTarget = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetGoldParticleTarget();
		goldParticleTarget.OnParticleReachedTarget();
    }
}
