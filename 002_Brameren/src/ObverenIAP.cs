/*
 * Connects town records to the Brameren.IAP component. Once data is ready it registers store SKUs
 * for purchasable towns. TryPurchase then checks a town, queues an ActivePurchase and starts the
 * store purchase, and OnPurchaseResult matches the receipt back to that entry and reports a
 * BPIAPResult to its callback. Pending purchases live in activePurchases, and the town handed to
 * the callback is the one from the latest TryPurchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

[RequireComponent (typeof(Brameren.IAP))]
public class ObverenIAP : SingleSceneSingleton<ObverenIAP>
{
	/// <summary>
	/// Pairs the SKU being bought with the caller's callback until its receipt arrives.
	/// </summary>
	public class ActivePurchase
	{
		public Brameren.IAP.SKU sku;
		public Action<TownIdentifier, BPIAPResult> callback;

		public ActivePurchase (Brameren.IAP.SKU sku, Action<TownIdentifier, BPIAPResult> callback)
		{
			this.sku = sku;
			this.callback = callback;
		}
	}

	private Brameren.IAP iap;
	private List<ActivePurchase> activePurchases = new List<ActivePurchase> ();
	private TownIdentifier latestTownId;

	protected override void Awake ()
	{
		// Cache Brameren.IAP
		iap = this.GetComponent<Brameren.IAP> ();

		SetInstance (this);
	}

	/// <summary>
	/// Runs as a coroutine, so SKUs are built only after DataManager is ready, and iap.Init is
	/// called once with the whole list.
	/// </summary>
	private IEnumerator Start ()
	{
		yield return DataManager.WaitForReady ();

		// Build SKUs based on which towns we can purchase
		List<TownRecord> townRecords = DataManager.TownModel.GetAllRecords ();
		List<Brameren.IAP.SKU> skus = new List<Brameren.IAP.SKU> (townRecords.Count);

		for (int i = 0; i < townRecords.Count; i++) {
			if (!townRecords [i].IsIAP) {
				continue;
			}
			// Only IAP towns that reward Gold, Stars or Bundle get SKUs; each may add two, one for
			// its current id and one for its old id.
			if (townRecords [i].rewardCategory != RewardCategory.Gold
				&& townRecords [i].rewardCategory != RewardCategory.Stars
				&& townRecords [i].rewardCategory != RewardCategory.Bundle) {
				continue;
			}

			if (!string.IsNullOrEmpty (townRecords [i].SKUId)) {
				Brameren.IAP.SKU sku01 = CreateSKUFromRecord (townRecords [i], true);
				skus.Add (sku01);
			}

			if (!string.IsNullOrEmpty (townRecords [i].OldSKUId)) {
				Brameren.IAP.SKU sku02 = CreateSKUFromRecord (townRecords [i], false);
				skus.Add (sku02);
			}
		}

		// Init 
		iap.Init (skus);
	}


	private Brameren.IAP.SKU CreateSKUFromRecord (TownRecord record, bool useNewId)
	{
		System.Int32 rewardValue;

		string SKUId = useNewId ? record.SKUId : record.OldSKUId;
		float fallbackPrice = useNewId ? record.fallbackPrice : record.oldFallbackPrice;

		// A reward value that is not an integer, such as an empty string, becomes 1, while "50"
		// gives 50.
		if (!System.Int32.TryParse (record.rewardValue, out rewardValue)) {
			rewardValue = 1;
		}


		// The same id fills both of the first two arguments, and the fallback price is given both
		// as text and as a number, with "$" as currency.
		Brameren.IAP.SKU result = new Brameren.IAP.SKU (SKUId,
			              SKUId,
			              rewardValue,
			              fallbackPrice.ToString (),
			              record.title,
			              string.Empty,
			              fallbackPrice,
			              "$");

		return result;
	}

	public bool IsPurchasingAny ()
	{
		return activePurchases.Count > 0;
	}

	public void TryPurchase (TownIdentifier id, Action<TownIdentifier, BPIAPResult> callback)
	{
		//check to see if this town can be purchased
		if (!DataManager.TownModel.IsIAP (id)) {
			if (callback != null) {
				callback (id, BPIAPResult.Unknown);
			}
			return;
		}

		//verify...can we
		if (!iap.CanPurchase ()) {
			if (callback != null) {
				//cannot purchase
				callback (id, BPIAPResult.ErrorUnavailable);
			}
			return;
		}

		//verify..do we have an sku that corresponds with this surprise
		string iapId = DataManager.TownModel.GetIAPForId (id);
		Brameren.IAP.SKU sku = iap.FindSKU (iapId, false);
		if (sku == null) {
			if (callback != null) {
				callback (id, BPIAPResult.ErrorUnavailable);
			}
			return;
		}

		// Only one town id is kept, so a second TryPurchase before the first result replaces the
		// id that the first callback will receive.
		latestTownId = id;
		// Paired with MasterOverlay.Desc at the start of OnPurchaseResult, which runs for every
		// result, matched or not.
		MasterOverlay.Inc ();
		activePurchases.Add (new ActivePurchase (sku, callback));
		iap.Purchase (sku.storeSku, OnPurchaseResult);
	}

	/// <summary>
	/// Joins currency code and price with a space, or returns an empty string when no SKU matches
	/// the id.
	/// </summary>
	public string GetPriceStringForIAP (string iapId)
	{
		Brameren.IAP.SKU sku = iap.FindSKU (iapId, false);
		if (sku != null) {
			return sku.currencyCode + " " + sku.price;
		}
		return string.Empty;
	}

	private void OnPurchaseResult (Brameren.IAP.IReceipt receipt, Dictionary<string, Brameren.ParseNode> recv)
	{
		MasterOverlay.Desc ();
		MetaAnalytics.SendIAPPurchaseEvent (receipt);

		ActivePurchase activePurchase = activePurchases.FindSafe ((ActivePurchase p) => p.sku.sku == receipt.ProductID);

		if (activePurchase == null) //default to first item because sometimes sku purchase information isn't included
		{
			// The fallback to the oldest pending purchase applies only when the product id is
			// empty; a non-empty id that matches nothing is logged and dropped below.
			if (activePurchases.Count > 0 && string.IsNullOrEmpty (receipt.ProductID)) {
				activePurchase = activePurchases [0];
			}
		}

		//verify this was a known purchase
		if (activePurchase == null) {
			Debug.LogWarning ("ObverenIAP::OnPurchaseResult raised but didn't find active purchase of type: " + receipt.ProductID);
			return;
		}

		// Removed before the callback runs, so IsPurchasingAny is false inside the callback of the
		// last pending purchase.
		activePurchases.Remove (activePurchase);

		if (activePurchase.callback != null) {
			TownIdentifier townId = DataManager.TownModel.GetTownIdForIAP (receipt.ProductID);
			townId = latestTownId;
			latestTownId = TownIdentifier.None;

			BPIAPResult result = BPIAPResult.Unknown;
			// Cancelled is checked before Error, so a receipt flagged as both reports Cancelled.
			if (receipt.Cancelled) {
				result = BPIAPResult.Cancelled;
			} else if (receipt.Error) {
				result = BPIAPResult.ErrorOnPurchase;
			} else {
				result = BPIAPResult.Success;
			}

			activePurchase.callback (townId, result);
		}
	}
}
