/*
 * Scales a major-unit amount to whole minor units. Example: 0.125 at scale 100 gives 12.5, which
 * rounds to the even value 12.
 */
using UnityEngine;

namespace Torrorex
{
    public static class CurrencyHelper
    {
        public static int ConvertToMinorUnits(Currency currency, float amount)
        {
            return Mathf.RoundToInt(currency.MinorCurrencyScale * amount);
        }
    }
}
