/*
 * Renders the custom popup style. When the popup manager updates a message's text, the view scans
 * the message's extra data objects, shows an optional sub message, and hands not-enough-currency
 * or Facebook prompt data to one of two nested sub views. Each sub view caches its data and the
 * popup's Back action, and shows its own buttons only while it holds data. It resolves once: the
 * first handled press clears the cache, reports a result to the pusher's callback and closes the
 * popup. Presses arrive through OnPressNotEnoughCurrency and OnPressGDPRFacebook, which map a
 * button index to a sub view.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using System;

/// <summary>
/// Base view component for the custom style popup view
/// </summary>
public class BPPopupView : TSPopupStandardView
{
    /// <summary>
    /// Text for the optional sub message; it is hidden and emptied when the message has no
    /// ExtraDataSubMessage attached.
    /// </summary>
    [SerializeField]
	private Text subMessageText;
    /// <summary>
    /// Close button container, shown only while not-enough-currency data is present.
    /// </summary>
    [SerializeField]
    private GameObject closeButtonContainer;

    /// <summary>
    /// The sub views are plain serializable classes edited inline in the inspector, not separate
    /// components.
    /// </summary>
    [SerializeField]
    private NotEnoughCurrencyView notEnoughCurrencyView;
    [SerializeField]
    private GDPRFacebookView gdprFacebookView;

    /// <summary>
    /// Each ExtraDataSubMessage in the array overwrites the sub message, so the last one wins. A
    /// not-enough-currency or Facebook prompt's data goes to its view, whose buttons answer it and
    /// then close the popup.
    /// </summary>
    protected override void UpdateTextViewComponents(TSPopupMessageData data)
    {
        // Set only by sub message data; currency and Facebook data are tracked by the two
        // variables below instead.
        bool foundExtraData = false;
        BPPopup.ExtraDataNotEnoughCurrency notEnoughCurrencyData = null;
        BPPopup.ExtraDataGDPRFacebook gdprFacebookData = null;

		// The cast requires extraData to be an object array, as delivered by the params arrays of
		// the TSPopup push methods.
		foreach (object extraData in (object[])data.extraData)
		{
            BPPopup.ExtraDataSubMessage subMessageDataObject = extraData as BPPopup.ExtraDataSubMessage;

            if (subMessageDataObject != null)
            {
                UpdateSubMessageText(subMessageDataObject);
                foundExtraData = true;
            }
            // The as cast yields null for other types, so ?? keeps the earlier match; if several
            // objects of one type are attached, the last one is used.
            notEnoughCurrencyData = extraData as BPPopup.ExtraDataNotEnoughCurrency ?? notEnoughCurrencyData;
            gdprFacebookData = extraData as BPPopup.ExtraDataGDPRFacebook ?? gdprFacebookData;
		}

        // Both sub views are updated every time, even with null, so a reused view drops the data
        // and buttons left from the previous message. Passing Back gives each sub view the means
        // to close the popup once it resolves.
        notEnoughCurrencyView.UpdateView(notEnoughCurrencyData, Back);
        gdprFacebookView.UpdateView(gdprFacebookData, Back);
        GUIUtil.SetActive(closeButtonContainer, notEnoughCurrencyData != null);

        // Clears a sub message left by an earlier message when this one has none.
        if (!foundExtraData)
        {
            UpdateSubMessageText(null);
        }

        base.UpdateTextViewComponents(data);
	}

    /// <summary>
    /// Null hides the text. Otherwise subMessage is treated as a localisation key when toLocalise
    /// is true, and as literal text when it is false.
    /// </summary>
    private void UpdateSubMessageText(BPPopup.ExtraDataSubMessage subMessageObject)
    {
        if (subMessageObject == null)
        {
            GUIUtil.SetActive(subMessageText, false);
            GUIUtil.SetText(subMessageText, string.Empty);
            return;
        }

        GUIUtil.SetActive(subMessageText, true);

        if (subMessageObject.toLocalise)
        {
            GUIUtil.SetTextLocalization(subMessageText, subMessageObject.subMessage);
        }
        else
        {
            GUIUtil.SetText(subMessageText, subMessageObject.subMessage);
        }
    }

    /// <summary>
    /// Wired to the currency prompt's buttons: 0 is purchase, 1 is the extra button and 2 is close;
    /// any other index does nothing. Presses made while the popup is in transition are dropped, so
    /// no result is reported then.
    /// </summary>
    public void OnPressNotEnoughCurrency(int buttonIndex)
    {
        if (IsInTransition)
        {
            return;
        }

        if(buttonIndex == 0)
        {
            notEnoughCurrencyView.OnPressPurchase();
        }
        else if(buttonIndex == 1)
        {
            notEnoughCurrencyView.OnPressExtraButton();
        }
        else if (buttonIndex == 2)
        {
            notEnoughCurrencyView.OnPressClose();
        }
    }

    /// <summary>
    /// Same pattern for the Facebook prompt: 0 opens the privacy policy without closing, 1 accepts
    /// and 2 closes with a refusal.
    /// </summary>
    public void OnPressGDPRFacebook(int buttonIndex)
    {
        if(IsInTransition)
        {
            return;
        }

        if(buttonIndex == 0)
        {
            gdprFacebookView.OnPressPrivacyPolicy();
        }
        else if(buttonIndex == 1)
        {
            gdprFacebookView.OnPressAccept();
        }
        else if(buttonIndex == 2)
        {
            gdprFacebookView.OnPressClose();
        }
    }

    /// <summary>
    /// The view for the Not-Enough-Currency prompt that can be developed
    /// for multiple currency types, with extra custom options
    /// </summary>
    [Serializable]
    public class NotEnoughCurrencyView
    {
        /// <summary>
        /// Holds the purchase shortcut button. It is hidden when there is no data, or when a Stars
        /// or Spurs shortcut would need a menu scene that is not loaded.
        /// </summary>
        [SerializeField]
        private GameObject purchaseButtonContainer;
        [SerializeField]
        private Text buttonText;
        [SerializeField]
        private Image currencyIcon;

        /// <summary>
        /// Purchase text colour: enoughColor when the player's stars cover the gold purchase,
        /// notEnoughColor when they do not. Both default to white until set in the inspector.
        /// </summary>
        [SerializeField]
        private Color enoughColor = Color.white;
        [SerializeField]
        private Color notEnoughColor = Color.white;

        [Header("Extra Button")]
        [SerializeField]
        private GameObject extraButtonContainer;
        [SerializeField]
        private Text extraButtonText;

        /// <summary>
        /// Non-null only between an UpdateView call with data and the first handled press; every
        /// handler checks it, so each prompt answers at most once.
        /// </summary>
        private BPPopup.ExtraDataNotEnoughCurrency cachedData;
        private System.Action onFinished;
        
        /// <summary>
        /// onFinished is the popup's Back action, supplied by UpdateTextViewComponents.
        /// </summary>
        public void UpdateView(BPPopup.ExtraDataNotEnoughCurrency data, System.Action onFinished)
        {
            cachedData = data;
            this.onFinished = onFinished;

            if (data == null)
            {
                GUIUtil.SetActive(purchaseButtonContainer, false);
                GUIUtil.SetActive(extraButtonContainer, false);
                return;
            }

            // Starts true and only Stars or Spurs can turn it off; their purchase methods also
            // report -1 when the menu manager is absent.
            bool composeButton = true;

            //If this view is a shortcut for purchasing currency, then only show this if we're not showing it on the menu screen
            //Otherwise the shortcut might not be present or just settings the VM for an out of view UI
            if(data.currencyType == BPCurrencyType.Stars && !SingleSceneSingleton<MenuGUIManager>.Exists)
            {
                composeButton = false;
            }

            if (data.currencyType == BPCurrencyType.Spurs && !SingleSceneSingleton<MenuGUIManager>.Exists)
            {
                composeButton = false;
            }

            GUIUtil.SetActive(purchaseButtonContainer, composeButton);

            bool isEnough = true;

            // Gold is bought with stars, so the button shows the star cost of the missing gold
            // with a stars icon. For example, if the settings price the missing gold at 40 stars
            // and the player holds 25, isEnough is false and the text uses notEnoughColor.
            if (data.currencyType == BPCurrencyType.Gold)
            {
                long starsRequired = DataManager.SettingsModel.GetStarsToBuyGoldAmount(data.amount);

                long currentStars = SingleSceneSingleton<PlayerProfile>.Instance.Stars.value;
                isEnough = starsRequired <= currentStars;

                GUIUtil.SetTextNumber(buttonText, starsRequired);
                Sprite iconSprite = CurrencyIcons.GetOutlineSprite(BPCurrencyType.Stars, CurrencyIcon.Size.x80);
                GUIUtil.SetImageSprite(currencyIcon, iconSprite);
                GUIUtil.SetActive(currencyIcon, true);
            }
            else if (data.currencyType == BPCurrencyType.Stars)
            {
                // Stars and Spurs buttons are navigation labels with no icon; isEnough stays true,
                // so they always use enoughColor.
                GUIUtil.SetTextLocalization(buttonText, "town_tab_bank");
                GUIUtil.SetActive(currencyIcon, false);
            }
            else if (data.currencyType == BPCurrencyType.Spurs)
            {
                GUIUtil.SetTextLocalization(buttonText, "town_tab_weeklyevent");
                GUIUtil.SetActive(currencyIcon, false);
            }
            else
            {
                // Other currency types show the button without an icon and only log a warning.
                GUIUtil.SetActive(currencyIcon, false);
                Debug.LogWarning("Possible unhandled type to purchase");
            }

            Color setColor = isEnough ? enoughColor : notEnoughColor;
            GUIUtil.SetTextColor(buttonText, setColor);

            if (data.extraButton != null)
            {
                GUIUtil.SetText(extraButtonText, data.extraButton.buttonText);

                // A negative buttonOrder moves the extra button before its siblings, while zero or
                // any positive value moves it after them.
                if (data.extraButton.buttonOrder < 0)
                {
                    extraButtonContainer.transform.SetAsFirstSibling();
                }
                else
                {
                    extraButtonContainer.transform.SetAsLastSibling();
                }
            }

            GUIUtil.SetActive(extraButtonContainer, data.extraButton != null);
        }

        /// <summary>
        /// MasterOverlay.Inc is balanced by Desc inside the callback, which keeps the overlay up
        /// while the asynchronous gold purchase runs. The result is 1 on success and -1 on failure.
        /// </summary>
        private void TryPurchaseGold()
        {
            MasterOverlay.Inc();

			SingleSceneSingleton<MetaGame>.Instance.BuyGoldDynamicAmount (cachedData.amount, delegate(bool success) 
			{
				MasterOverlay.Desc();
                HandleResult(success ? 1 : -1);
			});

        }

		/// <summary>
		/// Spurs are not bought here. The handler switches the battle view to the weekly event,
		/// jumps the swipe menu to the battle page, and reports 1 right away.
		/// </summary>
		private void TryPurchaseSpurs()
		{
            if (!SingleSceneSingleton<MenuGUIManager>.Exists)
            {
                HandleResult(-1);
                return;
            }
            
			SingleSceneSingleton<MenuGUIManager>.Instance.BattlePlayGameView.ForceToWeeklyEvent();
			SwipeController.activeController.JumpToIndex( TownViewController.SWIPEMENU_BATTLE_INDEX );

			HandleResult(1);
		}

        /// <summary>
        /// The stars shortcut jumps the swipe menu to the town page and asks the town view to open
        /// the bank on enable. It then reports 1 without any purchase being made here.
        /// </summary>
        private void TryPurchaseStars()
        {
            if (!SingleSceneSingleton<MenuGUIManager>.Exists)
            {
                HandleResult(-1);
                return;
            }

            SwipeController.activeController.JumpToIndex(TownViewController.SWIPEMENU_TOWN_INDEX);
            SingleSceneSingleton<MenuGUIManager>.Instance.TownViewController.JumpToBankOnEnable(BPCurrencyType.Stars);

            HandleResult(1);
        }

        /// <summary>
        /// Dispatches by the cached currency type; a press made after the prompt has resolved finds
        /// cachedData null and is ignored.
        /// </summary>
        public void OnPressPurchase()
        {
            if (cachedData == null)
            {
                return;
            }

            switch (cachedData.currencyType)
            {
                case BPCurrencyType.Gold:
                    {
                        TryPurchaseGold();
                        break;
                    }
                case BPCurrencyType.Stars:
                    {
                        TryPurchaseStars();
                        break;
                    }
                case BPCurrencyType.Spurs:
                    {
                        TryPurchaseSpurs();
                        break;
                    }
                default:
                    {
                        // Unknown types resolve as -1, so the callback still hears back and the
                        // popup closes.
                        Debug.LogWarning("NotEnoughCurrencyView::OnPressPurchase() Unhandled currency type");
                        HandleResult(-1);
                        break;
                    }
            }
        }

        /// <summary>
        /// Result 2 tells the caller that its own extra action was chosen; this view does nothing
        /// else for it.
        /// </summary>
        public void OnPressExtraButton()
        {
            if (cachedData == null)
            {
                return;
            }

            HandleResult(2);
        }

        public void OnPressClose()
        {
            if (cachedData == null)
            {
                return;
            }

            HandleResult(-1);
        }

        /// <summary>
        /// Resolves the prompt once. Both cached fields are cleared before anything is invoked, so
        /// a press made from inside the callback cannot produce a second result. The callback runs
        /// before Back. From PushNotEnoughCurrencyMessage it is a wrapper that nulls itself, which
        /// stops the popup's close action from reporting -1 afterwards.
        /// </summary>
        private void HandleResult(int result)
        {
            if (cachedData == null)
            {
                return;
            }

            Action onCachedFinished = onFinished;
            onFinished = null;
            Action<int> callbackCache = cachedData.callback;
            cachedData = null;

            if (callbackCache != null)
            {
                callbackCache(result);
            }

            if (onCachedFinished != null)
            {
                onCachedFinished();
            }
        }
    }

    /// <summary>
    /// Sub view for the Facebook consent prompt; like the currency view it resolves once, but with
    /// a bool result.
    /// </summary>
    [Serializable]
    public class GDPRFacebookView
    {
        /// <summary>
        /// The prompt's buttons share one container, shown only while data is cached.
        /// </summary>
        [SerializeField]
        private GameObject buttonsContainer;

        private BPPopup.ExtraDataGDPRFacebook cachedData;
        private System.Action onFinished;

        public void UpdateView(BPPopup.ExtraDataGDPRFacebook data, System.Action onFinished)
        {
            cachedData = data;
            this.onFinished = onFinished;

            GUIUtil.SetActive(buttonsContainer, cachedData != null);
        }

        /// <summary>
        /// Opens the privacy policy but keeps the data, so the prompt stays open and can still be
        /// answered.
        /// </summary>
        public void OnPressPrivacyPolicy()
        {
            if(cachedData == null)
            {
                return;
            }

            GDPRUtil.OpenPrivacyPolicy();
		}

        public void OnPressClose()
        {
            if (cachedData == null)
            {
                return;
            }

            HandleResult(false);
        }

        public void OnPressAccept()
        {
            if (cachedData == null)
            {
                return;
            }

            HandleResult(true);
        }

        /// <summary>
        /// Unlike the currency view, this one closes the popup through Back before calling the
        /// callback with the choice.
        /// </summary>
        private void HandleResult(bool success)
        {
            if(cachedData == null)
            {
                return;
            }

            Action onCachedFinished = onFinished;
            onFinished = null;

            Action<bool> callbackCache = cachedData.callback;
            cachedData = null;

            if (onCachedFinished != null)
            {
                onCachedFinished();
            }

            if(callbackCache != null)
            {
                callbackCache(success);
            }
        }
    }
}
