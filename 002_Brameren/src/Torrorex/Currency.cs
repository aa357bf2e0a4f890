/*
 * Holds one currency's code, English name, symbol, decimal digit count and minor-unit scale. These
 * are set either directly through the internal constructor or row by row from a CSV parser. Load
 * hands ReadAll a callback that dispatches on each column name and reads that column's value into
 * the matching property.
 */
using System;

namespace Torrorex
{
    public class Currency
    {
        /// <summary>
        /// Leaves every property null or zero, so IsValid stays false until Load fills the strings.
        /// </summary>
        public Currency()
        {
        }

        internal Currency(string code, string englishName, string symbol, int digits, int minorScale)
        {
            Code = code;
            EnglishName = englishName;
            Symbol = symbol;
            DecimalDigits = digits;
            MinorCurrencyScale = minorScale;
        }

        public string Code { get; private set; }
        public string EnglishName { get; private set; }
        public string Symbol { get; private set; }
        public int DecimalDigits { get; private set; }
        public int MinorCurrencyScale { get; private set; }

        public bool IsValid
        {
            get {
                // Only the three strings are checked, so DecimalDigits and MinorCurrencyScale may
                // stay zero on a valid currency.
                return !String.IsNullOrEmpty(Code) &&
                       !String.IsNullOrEmpty(EnglishName) &&
                       !String.IsNullOrEmpty(Symbol);
            }
        }

        public void Load(Brameren.ParseCsv csv)
        {
            csv.ReadAll(x=> {
                // The scratch values are recreated for each column, so every column starts from 0
                // or the empty string, never from a previous column's value.
                int tmpInt = 0;
                var tmpStr = string.Empty;
                switch (x) {
                    case "code":
                        csv.Read(ref tmpStr);
                        Code = tmpStr;
                        break;
                    case "decimals":
                        csv.Read(ref tmpInt);
                        DecimalDigits = tmpInt;
                        break;
                    case "minor_currency_scale":
                        csv.Read(ref tmpInt);
                        MinorCurrencyScale = tmpInt;
                        break;
                    case "english_name":
                        csv.Read(ref tmpStr);
                        EnglishName = tmpStr;
                        break;
                    
                    case "symbol":
                        csv.Read(ref tmpStr);
                        Symbol = tmpStr;
                        break;
                    
                    default:
                        // Unrecognised columns are logged and passed to Skip instead of being read
                        // into a property.
                        Brameren.Debug.LogErrorf("Unknown csv: '{0}'", x);
                        csv.Skip();
                        break;
                }
            });
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} '{2}' (decimals = {3}, minor scale = {4})", Code, Symbol, EnglishName, DecimalDigits, MinorCurrencyScale);
        }
    }
}
