/*
 * Formats decimal amounts with the current culture's currency rules, with or without the symbol,
 * and converts between decimal amounts and whole hundredths. The symbol-free format is cloned
 * once, when the class is first used, so later changes to the current culture reach Symbol,
 * DecimalDigits, Separator and ToCurrencyAndSymbolString but not ToCurrencyNoSymbolString.
 */
using System;
using System.Globalization;

namespace CALVILIO.POS.Common
{
    public static class Currency
    {
        private static readonly NumberFormatInfo CURRENCY_FORMAT_WITHOUT_SYMBOL;

        public const int CASH_ID = 1;

        static Currency()
        {
            CURRENCY_FORMAT_WITHOUT_SYMBOL = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            CURRENCY_FORMAT_WITHOUT_SYMBOL.CurrencySymbol = "";
        }

        public static string Symbol
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol; }
        }

        public static int DecimalDigits
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits; }
        }

        public static string Separator
        {
            get { return NumberFormatInfo.CurrentInfo.NumberDecimalSeparator; }
        }

        public static string ToCurrencyAndSymbolString(this decimal value)
        {
            return value.ToString("c");
        }

        public static string ToCurrencyNoSymbolString(this decimal value)
        {
            // Trim drops any space the currency pattern leaves beside the empty symbol.
            return value.ToString("c", CURRENCY_FORMAT_WITHOUT_SYMBOL).Trim();
        }

        public static int ToCents(this decimal value)
        {
            // Convert.ToInt32 rounds half to even, so 1.005 becomes 100.5 and then 100; results
            // past the int range throw OverflowException.
            return Convert.ToInt32(value * 100m);
        }

        public static decimal ToEuros(this int value)
        {
            return value / 100m;
        }
    }
}
