/*
 * Converts percentages between a hundred-based value and a fraction. GetSharePointPercent divides
 * by 100, and GetDecimalPercent multiplies by 100. Overloads cover int, nullable, decimal, double
 * and locale-parsed strings.
 */
using System;
using System.Globalization;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    internal class PercentValue
    {
        #region Interface

        #region From Crm

        internal static double GetSharePointPercent(double value)
        {
            // Example: 25 gives 0.25.
            return value/100;
        }
        
        internal static string GetSharePointPercent(string value, CultureInfo locale)
        {
            double dValue = GetDoubleFromString(value, locale);
            // The string is parsed with the given locale but written with the current culture, so
            // "12,5" under de-DE becomes 0.125 and is written with the current culture's decimal
            // separator.
            return GetSharePointPercent(dValue).ToString();
        }
        
        internal static string GetSharePointPercentAsString(double value, NumberFormatInfo info)
        {
            double spPercent = GetSharePointPercent(value);
            return spPercent.ToString(info);
        }

        #endregion

        #region From SharePoint and possibly again to SharePoint?!

        internal static double GetSharePointPercent(int value)
        {
           
            double dValue = Convert.ToDouble(value);
            return GetSharePointPercent(dValue);
        }

        internal static double GetSharePointPercent(int? value)
        {
            // A null argument throws InvalidOperationException from Value, unlike the long?
            // overload below, which returns an empty string.
            double dValue = Convert.ToDouble(value.Value);
            return GetSharePointPercent(dValue);
        }

        internal static double GetSharePointPercent(double? value)
        {
            // A null argument throws InvalidOperationException here as well.
            double dValue = value.Value;
            return GetSharePointPercent(dValue);
        }

        internal static string GetSharePointPercent(long? value)
        {
            // Null gives an empty string instead of a number.
            if (!value.HasValue)
                return string.Empty;

            double dValue = Convert.ToDouble(value.Value);
            return GetSharePointPercent(dValue).ToString();
        }

        internal static double GetDecimalPercent(double value)
        {
            // Example: 0.25 gives 25.
            return value * 100;
        }

        internal static double GetDecimalPercent(string value, CultureInfo locale)
        {
            double dValue = GetDoubleFromString(value, locale);
            return GetDecimalPercent(dValue);
        }

        #endregion

        #region To SharePoint

        internal static int GetDecimalPercent(int value)
        {
            // Example: 5 gives 500, using integer arithmetic.
            return value *100;
        }

        internal static int GetDecimalPercent(int? value)
        {
            return value.Value * 100;
        }

        internal static decimal GetDecimalPercent(decimal value)
        {
            return value * 100;
        }

        #endregion

        #endregion

        #region Implementation

        private static double GetDoubleFromString(string value, CultureInfo locale)
        {
            double dValue;
            // NumberStyles.Number accepts a sign, a decimal point and thousands separators but no
            // exponent; any parse failure throws a plain Exception that carries no message.
            if (!double.TryParse(value, NumberStyles.Number, locale, out dValue))
                throw new Exception();

            return dValue;
        }

        #endregion
    }

}
