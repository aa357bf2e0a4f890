using UnityEngine;
using FENRIREX;
using System;
using UnityEngine.UI;

/// <summary>
/// Handler of the custom style popups (like the not-enough-currency prompt,
/// or anything that makes use of the extra data view)
/// </summary>
public class BPPopup : MonoBehaviour
{
    /// <summary>
    /// Pushes the FB GDPR popup
    /// </summary>
    public static void PushFacebookLoginMessage(Action<bool> callback)
    {
        // The same priority value identifies this popup both when it is pushed and when the close
        // action removes it.
        BPPopupPriority priority = BPPopupPriority.FacebookGDPRPrompt;
        //Bundle callback function with view, which we unpack in the BPPopupView.OnPressFacebookPrompt() function
        object extraData = new ExtraDataGDPRFacebook(callback);

        // The label order matches the button indices in BPPopupView.OnPressGDPRFacebook: 0 is the
        // privacy policy and 1 is accept. The third label is left empty.
        TSPopup.PushMessage(priority,
                TSLocalization.GetTranslation("gdpr_facebook_popup_title"),
                TSLocalization.GetTranslation("gdpr_facebook_popup_message"),
                false,
                new string[]{
                    TSLocalization.GetTranslation("gdpr_popup_privacypolicy"),
                    TSLocalization.GetTranslation("gdpr_facebook_popup_ok"),
                    string.Empty
                }, new Action[]{
                    delegate
                    {
                        // This action only removes the popup and never invokes the consent
                        // callback. The view's GDPR handler delivers the result.
                        TSPopup.RemoveMessage(priority);
                    }
                }, extraData
            );
    }

    /// <summary>
    /// Push a custom style not-enough-currency prompt popup
    /// </summary>
    /// <param name="callback">Callback returns -1 on close or failure, 1 on purchase, 2 on extra</param>
    /// <param name="extraButton">Create a middle button that can perform an extra (user defined) action</param>
    public static void PushNotEnoughCurrencyMessage(BPCurrencyType type, long amount, Action<int> callback, string overrideMessageKey = null, ExtraDataNotEnoughCurrency.ExtraButtonData extraButton = null)
    {
		string amountText = GUIUtil.CalculateNumberString(amount);
		string currencyText = type.ToString ();

        // These are fallback texts. They stay in use if any lookup or the format in the try block
        // throws.
        string title = "NOT ENOUGH CURRENCY" + currencyText;
        string message = "You need " + currencyText + " more " + amountText + " to purchase that.";

        // Exceptions here are swallowed so the popup is still pushed. If string.Format throws, the
        // title is already translated but the message keeps its fallback.
        try
        {
            // Despite their names, these hold translated text, not keys.
            string titleKey = string.Empty;
            string messageKey = string.Empty;

            switch (type)
            {
                case BPCurrencyType.Gold:
                    {
                        titleKey = TSLocalization.GetTranslation("popup_notenoughgold_title");
                        messageKey = TSLocalization.GetTranslation("popup_notenoughgold_message");
                        break;
                    }
                case BPCurrencyType.Stars:
                    {
                        titleKey = TSLocalization.GetTranslation("popup_notenoughstars_title");
                        messageKey = TSLocalization.GetTranslation("popup_notenoughstars_message");
                        break;
                    }
                case BPCurrencyType.Spurs:
                    {
                        titleKey = TSLocalization.GetTranslation("popup_notenoughspurs_title");
                        messageKey = TSLocalization.GetTranslation("popup_notenoughspurs_message");
                        break;
                    }
            }

            // The override replaces only the message. The title still comes from the currency
            // type.
            if (!string.IsNullOrEmpty(overrideMessageKey))
            {
                messageKey = TSLocalization.GetTranslation(overrideMessageKey);
            }

            title = titleKey;
            // The translated message may use {0} for the amount text. A placeholder with a higher
            // index throws a FormatException, which is caught above, so the fallback message
            // remains.
            message = string.Format(messageKey, amountText);
        }
        catch
        {
        }

        // onResult clears itself after its first call. The close action relies on this to tell
        // whether a button already reported a result.
        Action<int> onResult = null;
        // The variable is declared before it is assigned so the delegate can capture and null its
        // own variable.
        onResult = delegate (int val)
        {
            if (callback != null)
            {
                callback(val);
            }

            onResult = null;
        };

        // The view gets the self-clearing wrapper, not the raw callback, so button results mark
        // the prompt as answered.
        object extraData = BPPopup.CreateNotEnoughCurrencyParam(type, amount, onResult, extraButton);

        BPPopupPriority priority;

        // Each currency has its own priority, so prompts for different currencies are separate
        // entries. Any other type throws here, after the text lookup, and nothing is pushed.
        switch (type)
        {
            case BPCurrencyType.Gold:
                {
                    priority = BPPopupPriority.NotEnoughCurrencyGold;
                    break;
                }
            case BPCurrencyType.Stars:
                {
                    priority = BPPopupPriority.NotEnoughCurrencyStars;
                    break;
                }
            case BPCurrencyType.Spurs:
                {
                    priority = BPPopupPriority.NotEnoughCurrencySpurs;
                    break;
                }
            default:
                {
                    throw new System.Exception("Invalid currency, cannot show popup");
                }
        }

        // No button texts are passed because the buttons come from the view's extra data.
        TSPopup.PushMessage(priority, title, message, false, null, new Action[]
        {
            delegate ()
            {
                //If closed by user or projector restart, then fail!
                //If onResult is null then an option has been clicked
                if (onResult != null && callback != null)
                {
                    // Sends -1 only when no button result was delivered first, so a purchase or
                    // extra result is not followed by -1.
                    callback(-1);
                }

                TSPopup.RemoveMessage(priority);
            }
        }, extraData);
    }

    /// <summary>
    /// Create the sub message parameter; only for custom style popups
    /// </summary>
    public static object CreateSubMessageParam(string subMessage, bool toLocalise)
    {
        ExtraDataSubMessage param = new ExtraDataSubMessage(subMessage, toLocalise);
        return param;
    }

    /// <summary>
    /// Create the not-enough-currency extra data messagee argument
    /// </summary>
    public static object CreateNotEnoughCurrencyParam(BPCurrencyType currencyType, long amount, Action<int> callback, ExtraDataNotEnoughCurrency.ExtraButtonData extraButton)
    {
        ExtraDataNotEnoughCurrency param = new ExtraDataNotEnoughCurrency(currencyType, amount, callback, extraButton);
        return param;
    }

    /// <summary>
    /// This is extra data for the view's sub message line. When toLocalise is true, subMessage is
    /// treated as a localisation key.
    /// </summary>
    public class ExtraDataSubMessage
    {
        public string subMessage;
        public bool toLocalise;

        public ExtraDataSubMessage(string subMessage, bool toLocalise)
        {
            this.subMessage = subMessage;
            this.toLocalise = toLocalise;
        }
    }

    public class ExtraDataNotEnoughCurrency
    {
        /// <summary>
        /// The type of currency being displayed
        /// </summary>
        public readonly BPCurrencyType currencyType;
        /// <summary>
        /// The amount of currency being displayed
        /// </summary>
        public readonly long amount;
        /// <summary>
        /// The callback when results are displayed
        /// </summary>
        public readonly System.Action<int> callback;
        /// <summary>
        /// Extra button data to be displayed (only 1 allowed atm)
        /// </summary>
        public readonly ExtraButtonData extraButton;

        public ExtraDataNotEnoughCurrency(BPCurrencyType currencyType,
            long amount,
            System.Action<int> callback,
            ExtraButtonData extraButton)
        {
            this.currencyType = currencyType;
            this.amount = amount;
            this.callback = callback;
            this.extraButton = extraButton;
        }

        public class ExtraButtonData
        {
            /// <summary>
            /// The the button text to be displayed (expects localized)
            /// </summary>
            public readonly string buttonText;
            /// <summary>
            /// The which order to add the extra button (-1 to add first sibling, othersise add last)
            /// </summary>
            public readonly int buttonOrder;

            public ExtraButtonData(string buttonText,
                int buttonOrder)
            {
                this.buttonText = buttonText;
                this.buttonOrder = buttonOrder;
            }
        }
    }

    /// <summary>
    /// Carries the consent callback, which receives true on accept and false on close.
    /// </summary>
    public class ExtraDataGDPRFacebook
    {
        public readonly System.Action<bool> callback;
        
        public ExtraDataGDPRFacebook(System.Action<bool> callback)
        {
            this.callback = callback;
        }
    }
}
