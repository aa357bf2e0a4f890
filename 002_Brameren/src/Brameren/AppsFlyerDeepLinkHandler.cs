using System;
using UnityEngine;

namespace Brameren
{
    /// <summary>
    /// Parses AppsFlyer callback JSON, stores any promo code in PlayerPrefs and reports each
    /// non-empty action, lowercased, through OnEventReceived.
    /// </summary>
    public class AppsFlyerDeepLinkHandler
    {
        public delegate void OnEvent(string evtId);

        public OnEvent OnEventReceived;

        #region DATA MODEL

        // Generic data passed by AF on the deep link callbacks.
        [Serializable]
        private class DeepLinkData
        {
            public string af_torrorex_action = string.Empty;
            public string af_torrorex_param1 = string.Empty;
            public string af_torrorex_param2 = string.Empty;
        }

        // Generic data passed by AF on the conversion response callbacks.
        [Serializable]
        private class ConversionData
        {
            public string af_status = string.Empty;
        }

        [Serializable]
        public class PromoData
        {
            public string code;
            public string extraData;

            public PromoData(string code, string extraData)
            {
                this.code = code;
                this.extraData = extraData;
            }
        }

        #endregion

        private const string AF_EVENT_PROMO = "promo";

        private const string PPREF_AF_PROMO = "afdeeplink:promo";
        private const string PPREF_AF_FIRST_LAUNCH = "afdeeplink:firstlaunch";
        /// <summary>
        /// Organic conversion responses are handled at most this many times across launches. A
        /// non-organic one ends handling at once.
        /// </summary>
        private const int FIRST_LAUNCH_MAX_ATTEMPTS = 3;

        // Called when a conversion data response has been received.
        //
        // Note that AF might return multiple values on the same callback. In order to store the first values
        // that come from a successful request, we need to take into account how many times this method was invoked.
        public void OnConversionData(string data)
        {
            // The counter persists in PlayerPrefs, so once it reaches the limit every later
            // conversion callback is ignored.
            var attempt = PlayerPrefs.GetInt(PPREF_AF_FIRST_LAUNCH, 0);
            if (attempt >= FIRST_LAUNCH_MAX_ATTEMPTS)
            { 
                return;
            }

            var afData = JsonUtility.FromJson<ConversionData>(data);
            // Any status other than exactly "Organic", including an empty one, counts as
            // non-organic.
            if(afData.af_status != "Organic")
            {
                // If the user is not organic we don't need to try receiving the conversion response again.
                attempt = FIRST_LAUNCH_MAX_ATTEMPTS;
            }
            else
            {
                attempt++;
            }

            Debug.Infof("AppsFlyerDeepLinkHandler:OnConversionData (1st launch/ attempt {0}) got: {1}.", attempt, data);
            PlayerPrefs.SetInt(PPREF_AF_FIRST_LAUNCH, attempt);
            PlayerPrefs.Save();

            // The conversion payload goes through the deep link path too, so it can carry a promo
            // code.
            OnDeepLinkEvent(data);
        }

        // Called when a deep link event has been received.
        public void OnDeepLinkEvent(string data)
        {
            Debug.Infof("AppsFlyerDeepLinkHandler:OnDeepLinkEvent got: {0}.", data);

            var evtData = JsonUtility.FromJson<DeepLinkData>(data);
            if (evtData == null ||
                string.IsNullOrEmpty(evtData.af_torrorex_action))
            {
                return;
            }

            var evtId = evtData.af_torrorex_action.ToLower();
            if (evtId == AF_EVENT_PROMO)
            {
                OnPromoEvent(evtData);
            }

            // Raised for every non-empty action, and for a promo only after the code has been
            // stored.
            if (OnEventReceived != null)
            {
                OnEventReceived.Invoke(evtId);
            }
        }

        public PromoData GetPromoData()
        {
            // Returns null when no promo has been stored or it was reset.
            var json = PlayerPrefs.GetString(PPREF_AF_PROMO, null);
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            var promoData = JsonUtility.FromJson<PromoData>(json);
            return promoData;
        }

        public void ResetPromoData()
        {
            PlayerPrefs.DeleteKey(PPREF_AF_PROMO);
            PlayerPrefs.Save();
        }

        private void OnPromoEvent(DeepLinkData evtData)
        {
            var code = evtData.af_torrorex_param1;
            if (string.IsNullOrEmpty(code))
            {
                Debug.LogError("AppsFlyerDeepLinkHandler failed to register promo event: Code missing.");
                return;
            }

            // Stores an empty string rather than null.
            var extraData = (evtData.af_torrorex_param2 != null) ? evtData.af_torrorex_param2 : string.Empty;
            var promoData = new PromoData(code, extraData);

            // A new promo replaces any stored one. It stays until ResetPromoData is called.
            PlayerPrefs.SetString(PPREF_AF_PROMO, JsonUtility.ToJson(promoData));
            PlayerPrefs.Save();

            Debug.Infof("AppsFlyerDeepLinkHandler promo event stored: Code '{0}' - ExtraData '{1}'.", code, extraData);
        }
    }
}
