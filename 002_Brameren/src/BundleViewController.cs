/*
 * Drives a popup that shows the active starter bundle and buys it through in-app purchase. Reload
 * fills the title, subtitle, price, reward rows and timer. It runs when the view is about to
 * appear and whenever the bundle service raises its change event, while Update keeps the countdown
 * current every frame. TryPurchase finds the town linked to the bundle and starts the purchase. On
 * success it queues any class-unlock reward, plays particle effects, waits, closes the popup and
 * shows the queued rewards. Two flags, set across these steps, make BackSub return false while a
 * purchase or the reward sequence is running.
 */
using UnityEngine;
using System.Collections;
using FENRIREX;
using UnityEngine.UI;
using StringExt;
using IdentifierExtensions;

public class BundleViewController : PopupMenuViewController {

	#region View

	[System.Serializable]
	private class ParticlePlayData {
		[SerializeField]
		public ParticleToTargetEmitter prefab = null;
		[SerializeField]
		public Transform from = null;
		[SerializeField]
		public Transform to = null;
	}

	[System.Serializable]
	private class TextContainer {
		[SerializeField]
		public GameObject container = null;
		[SerializeField]
		public Text text = null;

		public void Set(bool active, string textString) {
			GUIUtil.SetActive(container, active);
			GUIUtil.SetText(text, textString);
		}

	}

	[Header("Texts")]
	[SerializeField]
	private GameObject timerContainer = null;
	[SerializeField]
	private Text timerText = null;

	[SerializeField]
	private Text bundleTitleText = null;
	[SerializeField]
	private Text bundleSubtitleText = null;
	[SerializeField]
	private Text bundlePricingText = null;

	// Rewards Texts
	[SerializeField]
	private TextContainer goldReward = null;
	[SerializeField]
	private TextContainer starsReward = null;
	[SerializeField]
	private TextContainer spursReward = null;
	[SerializeField]
	private TextContainer classUnlockReward = null;
	[SerializeField]
	private TextContainer classCardsReward = null;
	[SerializeField]
	private TextContainer pokerCardsReward = null;
	[SerializeField]
	private Text[] classDescriptionTexts = null;
	[SerializeField]
	private TextContainer valueBadge = null;

	[Header("Effects")]
	[SerializeField]
	private ParticlePlayData[] particlePlayers = null;
	[SerializeField]
	private float waitUntilShowBreakout = 0;

	#endregion



	/// <summary>
	/// True from starting an IAP request until its callback runs. It stops a second purchase and
	/// makes BackSub return false meanwhile.
	/// </summary>
	private bool isPurchasing = false;
	/// <summary>
	/// True while PlayBundlePurchaseRewards runs, so BackSub returns false until the popup closes
	/// itself.
	/// </summary>
	private bool isPlayingRewards = false;

	// Unity Events
	private void OnEnable() {
		MetaGame.Bundle.OnBundlesChanged += OnBundlesChanged;
	}

	private void OnDisable() {
		// The null check lets disabling run even when MetaGame.Bundle is already null.
		if( MetaGame.Bundle != null ) {
			MetaGame.Bundle.OnBundlesChanged -= OnBundlesChanged;
		}
	}

	// Update
	private void Update() {
		UpdateTimer();
	}

	// Presentation
	public override void ViewWillAppear(bool animated) {
		Reload();
	}

	private void OnBundlesChanged() {
		Reload();
	}

	private void Reload() {
		BundleIdentifier activeBundle = MetaGame.Bundle.GetActiveStarterBundleIdentifier();
		// With no active bundle the view keeps whatever it showed before; nothing is cleared or
		// hidden.
		if( activeBundle == BundleIdentifier.None ) {
			return;
		}

		// Load the articles
		string bundleTextPrefix = activeBundle.GetIdentifier().ToLower();
		this.bundleTitleText.SetTextLocalization("bundle_{0}_title".InvariantFormat(bundleTextPrefix));
		this.bundleSubtitleText.SetTextLocalization("bundle_{0}_subtitle".InvariantFormat(bundleTextPrefix));

		// Get the price of the bundle
		TownIdentifier townId;
		// The price comes from the SKU of the town mapped to the bundle, not from the bundle
		// record. If no town maps to it, the price text keeps its previous value.
		if( DataManager.TownModel.TryGetTownIdByBundleId(activeBundle,out townId) ) {
			TownRecord townRecord = DataManager.TownModel.GetRecord(townId);

			string priceString = SingleSceneSingleton<ObverenIAP>.Instance.GetPriceStringForIAP(townRecord.SKUId);
			this.bundlePricingText.SetText(priceString);
		}

		UpdatePrizeValues();

		UpdateTimer();
	}

	private void UpdatePrizeValues() {

		BundleIdentifier activeBundle = MetaGame.Bundle.GetActiveStarterBundleIdentifier();

		string bundleTextPrefix = activeBundle.GetIdentifier().ToLower();

		// Each row below is shown only when its reward is present: an amount above zero, a
		// non-empty list, or a class other than None.
		BundleRecord rewardRecord = DataManager.BundleModel.GetRecord(activeBundle);

		// #Gold
		string goldNumberString = GUIUtil.CalculateNumberString(rewardRecord.rewardGold);
		string goldRewardText = string.Format("{0} {1}",goldNumberString,TSLocalization.GetTranslation("common_gold"));
		this.goldReward.Set(rewardRecord.rewardGold>0,goldRewardText);

		// #Stars
		string starsNumberString = GUIUtil.CalculateNumberString(rewardRecord.rewardStars);
		string starsRewardText =  string.Format("{0} {1}",starsNumberString,TSLocalization.GetTranslation("common_stars"));
		this.starsReward.Set(rewardRecord.rewardStars>0,starsRewardText);

		// #Spurs
		string spursNumberString = GUIUtil.CalculateNumberString(rewardRecord.rewardSpurs);
		string spursRewardText = string.Format("{0} {1}",spursNumberString,TSLocalization.GetTranslation("common_spurs"));
		this.spursReward.Set(rewardRecord.rewardSpurs>0,spursRewardText);

		// #Poker Cards
		string pokerKeyString = "bundle_{0}_reward_pokercards_text".InvariantFormat(bundleTextPrefix);
		this.pokerCardsReward.Set(rewardRecord.rewardPokerCards.Count>0,TSLocalization.GetTranslation(pokerKeyString));

		// #Class Unlock
		PlayerClassIdentifier classUnlockIdentifier = rewardRecord.rewardClassUnlock;
		// The text is built even when no class is unlocked; the row is hidden in that case, so the
		// text is not seen.
		string classNameKeyString = classUnlockIdentifier != PlayerClassIdentifier.None ? "class_{0}_name".InvariantFormat(classUnlockIdentifier.GetIdentifier().ToLower()) : string.Empty;
		string classUnlockText = string.Format("{0} {1}",TSLocalization.GetTranslation(classNameKeyString),TSLocalization.GetTranslation("common_class").ToUpper());
		this.classUnlockReward.Set(rewardRecord.rewardClassUnlock!=PlayerClassIdentifier.None,classUnlockText);

		// #Class Cards
		int classCardAmount = rewardRecord.rewardClassCards.Count>0 ? rewardRecord.rewardClassCards[0].amount : 0;
		string classCardAmountString = GUIUtil.CalculateNumberString(classCardAmount);
		string classCardText = "{0}".InvariantFormat(classCardAmountString);
		this.classCardsReward.Set(rewardRecord.rewardClassCards.Count>0,classCardText);

		// #Class Descriptions
		string classDescriptionKeyString = "bundle_{0}_reward_classdescription_text_{1}";
		// Keys are numbered from 1: label i gets suffix i+1, so label 0 uses
		// "bundle_<prefix>_reward_classdescription_text_1".
		for( int i=0; i<this.classDescriptionTexts.Length; i++ ) {
			string classDescriptionKey = classDescriptionKeyString.InvariantFormat(bundleTextPrefix,(i+1).ToString());
			this.classDescriptionTexts[i].SetTextLocalization(classDescriptionKey);
		}

		// #Value Badge
		string priceValue = activeBundle == BundleIdentifier.HowdyPromo ? "20" : "10";
		this.valueBadge.Set(true,priceValue);
	}

	private void UpdateTimer() {
		BundleIdentifier activeBundle = MetaGame.Bundle.GetActiveStarterBundleIdentifier();
		// Only the HowdyPromo bundle has a countdown. For every other bundle, including None, the
		// timer container is hidden.
		if( activeBundle == BundleIdentifier.HowdyPromo ) {
			// Update Timer
			float timeUntilTimerEnd = MetaGame.Bundle.GetSecondsUntilStarterBundlePromoEnd();
			string timeString = TimeToStringUtil.SecondsToStringDynamic(timeUntilTimerEnd,true);

			this.timerText.SetText(timeString);
			GUIUtil.SetActive(this.timerContainer,true);
		} else {
			GUIUtil.SetActive(this.timerContainer,false);
		}
	}

	public void TryPurchase() {
		if( this.isPurchasing ) {
			return;
		}

		BundleIdentifier activeBundle = MetaGame.Bundle.GetActiveStarterBundleIdentifier();
		TownIdentifier townToPurchase;
		// A purchase needs both an active bundle and a town mapped to it, since the IAP is
		// requested by town id.
		if( activeBundle == BundleIdentifier.None || !DataManager.TownModel.TryGetTownIdByBundleId(activeBundle,out townToPurchase) ) {
			// Show error
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal,"popup_bundle_promoexpired_title","popup_bundle_promoexpired_message",delegate{
				
			});
			return;
		}

		// Set before the request, so a repeated press or a back press is refused until the
		// callback clears it.
		this.isPurchasing = true;
		// activeBundle is captured by this callback, so the success path rewards the bundle that
		// was active when the purchase began.
		SingleSceneSingleton<ObverenIAP>.Instance.TryPurchase(townToPurchase,delegate(TownIdentifier id, BPIAPResult result) {
			// Cleared first, so every result, including cancel and failure, frees the button and
			// back navigation.
			this.isPurchasing = false;

			switch( result ) {
			// A cancel shows nothing; any result other than Cancelled or Success shows the generic
			// failure popup.
			case BPIAPResult.Cancelled:
				break;
			case BPIAPResult.Success:
				// Handle class unlock
				HandleBundlePurchaseSuccess(activeBundle);
				break;
			default:
				TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal,"popup_sku_failed_title","popup_sku_failed_message");
				break;
			}
		});
	}

	private void HandleBundlePurchaseSuccess(BundleIdentifier bundleIdentifier) {
		BundleRecord record = DataManager.BundleModel.GetRecord( bundleIdentifier );
		// Only the class unlock is queued here. It must be prepared before
		// PlayBundlePurchaseRewards calls ShowPreparedRewards at its end.
		if (record.rewardClassUnlock != PlayerClassIdentifier.None) {
			SingleSceneSingleton<RewardManager>.Instance.PrepareReward(CompleteRewardData.CreateCharacterReward(record.rewardClassUnlock));
		}

		StartCoroutine(PlayBundlePurchaseRewards());
	}

	private IEnumerator PlayBundlePurchaseRewards() {
		this.isPlayingRewards = true;
		UIParticleMoveToPlayer moveToPlayer = UIParticleMoveToPlayer.Get(gameObject.scene);

		foreach( ParticlePlayData playData in particlePlayers ) {
			moveToPlayer.PlayParticleFromTo(playData.prefab,playData.from,playData.to,null);
		}

		// The particles keep flying during this wait, and the popup stays open until it ends.
		yield return CoroutineUtil.WaitForSecondsRealtime(this.waitUntilShowBreakout);

		// Cleared before Back() is called, so BackSub no longer returns false when the close is
		// requested.
		this.isPlayingRewards = false;
		Back();
		// Shows what HandleBundlePurchaseSuccess prepared, after the popup has been closed.
		SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
	}

	// Button
	public void OnPressPurchase() {
		TryPurchase();
	}

	// Back
	public override bool BackSub() {
		if( this.isPurchasing ) {
			return false;
		}

		if( this.isPlayingRewards ) {
			return false;
		}

		return true;
	}
}
