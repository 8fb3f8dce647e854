/*
 * Wraps one cell value as a nullable decimal. It can emit a batch SetVar node with an
 * invariant-style decimal separator, or test equality against a list item's stored value. The
 * constructor converts with the given culture and marks DBNull as null. IsEqualTo settles null
 * cases first. It then compares by field type, and for Number and Currency fields it rounds to the
 * field's display precision.
 */
using System;
using System.Globalization;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    internal class BDLCDecimal : BDLCField
    {
        private decimal _value;
        private CultureInfo _cultureInfo;
        private bool _isNull;

        public BDLCDecimal(object value, CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;

            if (value != DBNull.Value)
            {
                // There is no fallback here: text that the culture cannot parse throws out of the
                // constructor.
                _value = Convert.ToDecimal(value, _cultureInfo);
            }
            else
            {
                _isNull = true;
            }
        }

        public override string GetBatchSetVarNode(string internalFieldName)
        {
            if (Value == null)
                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);

            // Writes into a copy of the culture's NumberFormat, so the culture itself is left
            // unchanged.
            var nfi = (NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = string.Empty;

            // For example, 1234.5 formats as "1234.5" whatever the culture's own separators are.
            String sharePointValue = Value.Value.ToString(nfi);

            // As with the integer wrapper, long text that has a separator and no exponent is cut
            // to MAXIMUM_DIGITS_FLOAT characters.
            if (!sharePointValue.ToLower().Contains("e+"))
                if (sharePointValue.Length >= Constants.MAXIMUM_DIGITS_FLOAT && (sharePointValue.Contains(".") || sharePointValue.Contains(",")))
                    sharePointValue = sharePointValue.Substring(0, Constants.MAXIMUM_DIGITS_FLOAT);

            return string.Format(SET_VAR_FORMAT, internalFieldName, sharePointValue);
        }

        public override string ToString()
        {
            return _isNull ? string.Empty : _value.ToString(_cultureInfo.NumberFormat);
        }

        public decimal? Value
        {
            get
            {
                return _isNull ? default(decimal?) : _value;
            }
        }

        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            var listItemValue = item[field.Id];
            if (AtLeastOneValueIsNullOrEmpty(listItemValue))
                return CompareNullOrEmpty(listItemValue);

            switch (field.Type)
            {
                case SPFieldType.Text:
                case SPFieldType.Note:
                    return CompareText(listItemValue);
                case SPFieldType.Number:
                    return CompareNumber(field, listItemValue);
                case SPFieldType.Currency:
                    return CompareCurreny(field, listItemValue);
                default:
                    return CompareText(listItemValue);
            }
        }

        private bool CompareText(object rawValue)
        {
            var nfi = (NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = string.Empty;

            decimal converted = 0;
            // Decimal equality ignores scale, so the text "3.10" matches a value of 3.1.
            if (decimal.TryParse(rawValue.ToString(), NumberStyles.Number, nfi, out converted))
                return converted == Value;

            return rawValue.ToString() == Value.ToString();
        }

        private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
        {
            return rawValue == null || Value == null;
        }

        private bool CompareNullOrEmpty(object rawValue)
        {
            // Returns true only when both the stored value and this value are null.
            return Value.Equals(rawValue);
        }

        private bool CompareCurreny(SPField field, object rawValue)
        {
            var cur = field as SPFieldCurrency;
            if (cur == null)
                return false;

            var notNullvalue = Convert.ToDecimal(rawValue);
            var rawValueDecimalPlaces = cur.DisplayFormat;

            // With Automatic display format, the values must be exactly equal. Otherwise this
            // value is rounded to the number of places given by the format's numeric value, ties
            // to even, so 2.345 at two places becomes 2.34.
            return rawValueDecimalPlaces == SPNumberFormatTypes.Automatic
                ? notNullvalue.Equals(Value.Value)
                : notNullvalue.Equals(Decimal.Round(Value.Value, (int)rawValueDecimalPlaces));
        }

        private bool CompareNumber(SPField field, object rawValue)
        {
            var num = field as SPFieldNumber;
            if (num == null)
                return false;

            // Same rule as CompareCurreny, applied to the Number field's DisplayFormat.
            var notNullvalue = Convert.ToDecimal(rawValue);
            var rawValueDecimalPlaces = num.DisplayFormat;
            return rawValueDecimalPlaces == SPNumberFormatTypes.Automatic
                ? notNullvalue.Equals(Value.Value)
                : notNullvalue.Equals(Decimal.Round(Value.Value, (int)rawValueDecimalPlaces));
        }
    }
}
