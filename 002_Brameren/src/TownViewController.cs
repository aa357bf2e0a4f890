/*
 * Runs the town screen: a tab bar whose selection activates one sub-view container, a list of
 * table view handlers, jump requests into the bank, and the purchase flow. Init is called from
 * Awake and again from ViewWillAppear, and it builds the tabs and initializes every handler once;
 * after that, bundle changes reload all handlers. A bank jump stored by JumpToBankOnEnable is
 * carried out over later frames by HandleJumpToDelayed. TryPurchase sends a town item either to
 * the IAP service or to MetaGame, allows one purchase at a time, and on success hands the result
 * back to the source through ShowRewardForId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public partial class TownViewController : TSViewController
{
	// The order of this enum MUST match the one of the tab bar
	public enum TownViewType
	{
		/// <summary>
		/// Values start at 1, so default(TownViewType), which is 0, means no jump was requested.
		/// The int values double as tab ids, which OnTabSelect casts back.
		/// </summary>
		Store = 1,
		Bank,
		Peddler,
		Saloon
	}

	[Serializable]
	public class TownViewTypeContainer
	{
		public TownViewType townViewType;
		public GameObject container;
	}

	//--------------------------------------------------------------------------------------------------------------
	#region Layout components

	[SerializeField] TabBarMenuHandler tabBarMenu = null;
	[SerializeField] List<BaseTownTableViewHandler> tableViews = null;
	[SerializeField] TownViewTypeContainer[] subViews = null;

	/// <summary>
	/// Only Store and Bank get tab buttons, and each button id is the enum value.
	/// </summary>
	[NonSerialized]
	TownTabBarButtonData[] tabBarButtons = new TownTabBarButtonData[]
	{
		new TownTabBarButtonData((int)TownViewType.Store, "town_tab_store"),
		new TownTabBarButtonData((int)TownViewType.Bank, "town_tab_bank"),
	};

	public const int SWIPEMENU_BATTLE_INDEX = 2;
	public const int SWIPEMENU_TOWN_INDEX = 4;
	const int TABLEVIEW_BANK_INDEX = 1;

	#endregion

	TownViewType jumpToViewType = default(TownViewType);
	BPCurrencyType jumpToBankCategory = BPCurrencyType.None;

	/// <summary>
	/// Guards Init so the tabs, the tab handler subscription and the handler initialization happen
	/// once, even though Init runs from Awake and from every ViewWillAppear.
	/// </summary>
	bool isInitialised = false;
	/// <summary>
	/// Set while a purchase is pending and cleared in its callback; a second TryPurchase during
	/// that time returns without buying.
	/// </summary>
	bool isPurchasing = false;

	//--------------------------------------------------------------------------------------------------------------

	void Awake()
	{
		Init();
	}
	void OnEnable()
	{
		MetaGame.Bundle.OnBundlesChanged += OnBundlesChanged;
	}
	void OnDisable()
	{
		if(MetaGame.Bundle != null) MetaGame.Bundle.OnBundlesChanged -= OnBundlesChanged;
	}
	void OnDestroy()
	{
		// The tab handler is subscribed once, in Init, so it is removed on destroy, not on disable.
		if(isInitialised)
		{
			tabBarMenu.onTabBarSelectionChanged -= OnTabSelect;
		}
	}
	public override void ViewWillAppear(bool animated)
	{
		Init();

		// Jump to: default view
		if(jumpToViewType == default(TownViewType))
		{
			// Select the first item (which gives correct behaviour if the view was already on the same tab)
			tabBarMenu.Select(TABLEVIEW_BANK_INDEX);
		}
		// Jump to: requested view
		else
		{
			HandleJumpTo();
		}
	}

	void HandleJumpTo()
	{
		StartCoroutine(HandleJumpToDelayed());
	}
	/// <summary>
	/// The first yield defers the jump by a frame, and the second places the row jump one frame
	/// after the tab switch.
	/// </summary>
	IEnumerator HandleJumpToDelayed()
	{
		yield return null;

		// Select correct tab first
		if(jumpToViewType != default(TownViewType))
		{
			tabBarMenu.Select((int)jumpToViewType);
			yield return null;
		}

		// Make the specified option visible
		if(jumpToBankCategory != BPCurrencyType.None)
		{
			if(jumpToBankCategory == BPCurrencyType.Gold)
			{
				// Gold opens at the Gold1 row and Stars at Stars1. Any other currency scrolls
				// nowhere but is still cleared below, so the jump is not repeated.
				tableViews[TABLEVIEW_BANK_INDEX].JumpToRow(TownIdentifier.Gold1, false);
			}
			else if(jumpToBankCategory == BPCurrencyType.Stars)
			{
				tableViews[TABLEVIEW_BANK_INDEX].JumpToRow(TownIdentifier.Stars1, false);
			}
			jumpToBankCategory = BPCurrencyType.None;
		}
	}

	public void JumpToBankOnEnable(BPCurrencyType currencyType)
	{
		jumpToViewType = TownViewType.Bank;
		jumpToBankCategory = currencyType;

		// When the view is not active, the request waits; the next ViewWillAppear sees a
		// non-default jumpToViewType and runs it.
		if(isActiveAndEnabled)
		{
			HandleJumpTo();
		}
	}

	//--------------------------------------------------------------------------------------------------------------
	#region Init / Bind

	void Init()
	{
		if(!isInitialised)
		{
			// Create bar menu buttons
			tabBarMenu.SetAndReloadTabs(tabBarButtons, tabBarButtons[0]);
			tabBarMenu.onTabBarSelectionChanged += OnTabSelect;

			// Initialize models
			foreach(var handler in tableViews)
			{
				handler.Initialize(this);
			}

			isInitialised = true;
		}
	}

	void OnBundlesChanged()
	{
		// Bundle changes that arrive before Init has run are ignored.
		if(isInitialised)
		{
			foreach(var handler in tableViews)
			{
				handler.ReloadData();
			}
		}
	}

	void OnTabSelect(int id)
	{
		TownViewType viewType = (TownViewType)id;
		foreach(var viewContainer in subViews)
		{
			// Each sub-view container is active only when its type matches the selected id, so an
			// id outside the enum hides them all.
			GUIUtil.SetActive(viewContainer.container, viewContainer.townViewType == viewType);
		}

		// Reset the top scroll position for each table view
		foreach(var handler in tableViews)
		{
			handler.ResetScrollerPosition();
		}
	}

	#endregion
	//--------------------------------------------------------------------------------------------------------------
	#region Buy logic

	public void TryPurchase(ITownPurchaseSource source, TownIdentifier townIdentifier)
	{
		if(isPurchasing)
		{
			return;
		}
		isPurchasing = true;

		// IAP or MetaGame Gems
		if(DataManager.TownModel.IsIAP(townIdentifier))
		{
			// The callback clears the purchase flag first. Success then shows the reward for the
			// id it reports, Cancelled does nothing, and any other result shows the failure popup.
			ObverenIAP.Instance.TryPurchase(townIdentifier, (id, result) =>
			{
				isPurchasing = false;
				switch(result)
				{
					case BPIAPResult.Cancelled: break;
					case BPIAPResult.Success:
						source.ShowRewardForId(id, null);
						break;
					default: // Any failure shows the same message
						TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_sku_failed_title", "popup_sku_failed_message");
						break;
				}
			});
		}
		else
		{
			// On success the source receives MetaGame's extra data, which StoreCell reads as a
			// level string; a failed purchase only clears the flag.
			MetaGame.Instance.BuySKU(townIdentifier, (success, extraData) =>
			{
				isPurchasing = false;
				if(success)
				{
					source.ShowRewardForId(townIdentifier, extraData);
				}
			});
		}
	}

	#endregion
	//--------------------------------------------------------------------------------------------------------------
	#region Back

	public override void Back()
	{
		MenuGUIManager.Instance.RequestQuitGame();
	}

	#endregion

	//--------------------------------------------------------------------------------------------------------------

	public string SelectedTabName
	{
		get
		{
			if(tabBarMenu != null)
			{
				switch(tabBarMenu.SelectedID)
				{
					case (int)TownViewType.Bank:
						return "bank";
					case (int)TownViewType.Store:
						return "store";
					case (int)TownViewType.Peddler:
						return "peddler";
					case (int)TownViewType.Saloon:
						return "saloon";
				}
			}
			// A missing tab bar, or an id with no case, reports "bank".
			return "bank";
		}
	}
}
