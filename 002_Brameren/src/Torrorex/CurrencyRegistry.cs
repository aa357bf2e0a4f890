/*
 * Lazily builds one shared table of currencies keyed by code, parsed as CSV from the "currencies"
 * text resource. Lookups that miss still hand back a fixed placeholder currency.
 */
using UnityEngine;
using Brameren;
using System.Collections.Generic;
using Debug = Brameren.Debug;

namespace Torrorex
{
    public class CurrencyRegistry
    {
        private static CurrencyRegistry _instance;
        
        public static CurrencyRegistry Instance
        {
            get
            {
                if (_instance == null)
                {
                    Initialise();
                }
                return _instance;
            }
        }
        
        public static void Initialise()
        {
            if (_instance != null) {
                return;
            }
            _instance = new CurrencyRegistry();
            // Resources.Load returns null when the asset is missing, which would make the next
            // line throw.
            var textAsset = Resources.Load<TextAsset>("currencies");
            Parse.CsvText(textAsset.text, null, _instance.HandleCSV);
            Resources.UnloadAsset(textAsset);
        }

        private void HandleCSV(ParseCsv csv)
        {
            // The do-while runs Load at least once, even if the parser is already done. Rows that
            // fail IsValid are dropped.
            do
            {
                var currency = new Currency();
                currency.Load(csv);
                if (currency.IsValid)
                {
                    // Dictionary.Add throws ArgumentException if two rows share a code.
                    _currencies.Add(currency.Code, currency);
                }
            }
            while (!csv.done);
        }
    
        private readonly Dictionary<string, Currency> _currencies = new Dictionary<string, Currency>();
        private readonly Currency _defaultCurrency = new Currency("???", "Default", "?", 2, 100);

        public bool TryGetCurrency(string code, out Currency result)
        {
            var found = _currencies.TryGetValue(code, out result);
            if (!found)
            {
                // result is never null: a miss yields the placeholder, and the return value
                // reports false.
                result = _defaultCurrency;
            }
            return found;
        }
    }
}
