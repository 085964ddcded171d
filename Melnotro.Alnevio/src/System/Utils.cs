/*
 * Maps ISO currency codes to display symbols, falling back to the code itself when no symbol is
 * known.
 */
using System.Collections.Generic;

namespace Melnotro.Alnevio.System
{
    public static class Utils
    {
        /// <summary>
        /// Lookup uses the default, case-sensitive comparer, so "usd" finds nothing; CNY and JPY
        /// share a symbol, and some symbols end with a space that callers get as part of the text.
        /// </summary>
        private static readonly Dictionary<string, string> CurrencySymbols = new Dictionary
            <string, string>
        {
            {"USD", "$"},
            {"EUR", "€"},
            {"GBP", "£"},
            {"CHF", "SFr "},
            {"CNY", "¥"},
            {"SGD", "S$"},
            {"JPY", "¥"},
            {"INR", "₹ "},
            {"HKD", "HK$"},
            {"KRW", "₩"}
        };

        /// <summary>
        /// A null code makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public static bool TryGetCurrencySymbol(string isoCurrencySymbol, out string symbol)
        {
            return CurrencySymbols.TryGetValue(isoCurrencySymbol, out symbol);
        }

        /// <summary>
        /// For example, "EUR" returns "€", while "AUD" is not listed and comes back as "AUD".
        /// </summary>
        public static string GetCurrencySymbolOrIsoCode(string isoCurrencySymbol)
        {
            string symbol;
            if (TryGetCurrencySymbol(isoCurrencySymbol, out symbol))
            {
                return symbol;
            }
            return isoCurrencySymbol;
        }
    }

}
