/*
 * Wraps one cell value as a nullable 64-bit integer and works with it both ways. It can turn the
 * value into a batch SetVar node for writing to a SharePoint list. It can also tell whether an
 * existing list item already holds an equal value. Incoming values go through Convert, with a
 * culture-aware decimal fallback when the text is not a plain integer. Equality first settles null
 * cases, then checks for the KVLC rendering control, then picks a comparison by the target field's
 * type.
 */
using System;
using System.Globalization;
using System.Xml;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Helper;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    internal class BDLCBigInt : BDLCField
    {
        /// <summary>
        /// Meaningful only when _isNull is false; after a DBNull input it stays 0.
        /// </summary>
        private long _value;
        private CultureInfo _cultureInfo;
        private bool _isNull;
        /// <summary>
        /// Set only by the three-argument constructor; GetBatchSetVarNode reads its Type.
        /// </summary>
        private SPField _field = null;

        public BDLCBigInt(object value, CultureInfo cultureInfo, SPField field)
        {
            _cultureInfo = cultureInfo;
            _field = field;

            if (value != DBNull.Value)
            {
                try
                {
                    // For fields that are not Number, Integer or Currency, text such as "True"
                    // becomes a bool, so Convert.ToInt64 yields 1 or 0 instead of throwing.
                    if (!(_field.Type.Equals(SPFieldType.Number) || _field.Type.Equals(SPFieldType.Integer) || _field.Type.Equals(SPFieldType.Currency)))
                    {
                        bool boolConverter;
                        if (Boolean.TryParse(value.ToString(), out boolConverter))
                        {
                            value = boolConverter;
                        }
                    }
                    // Uses the current culture, not _cultureInfo; a value like "12,5" throws
                    // FormatException here and falls through to the decimal path.
                    _value = Convert.ToInt64(value);
                }
                catch (FormatException)
                {
                    decimal tempValue = Convert.ToDecimal(value, _cultureInfo);
                    // Convert.ToInt64(decimal) rounds to the nearest integer, with ties to even:
                    // 12.5 becomes 12 and 13.5 becomes 14.
                    _value = Convert.ToInt64(tempValue, _cultureInfo);
                }
            }
            else
            {
                _isNull = true;
            }
        }

        /// <summary>
        /// Same conversion as the other constructor, minus the boolean step, since there is no
        /// field whose type could be checked.
        /// </summary>
        public BDLCBigInt(object value, CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;

            if (value != DBNull.Value)
            {
                try
                {

                    _value = Convert.ToInt64(value);

                }
                catch (FormatException)
                {
                    decimal tempValue = Convert.ToDecimal(value, _cultureInfo);
                    _value = Convert.ToInt64(tempValue, _cultureInfo);
                }
            }
            else
            {
                _isNull = true;
            }
        }

        public override string GetBatchSetVarNode(string internalFieldName)
        {

            if (ExternalValue == null)
                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);

            // The setters write into a copy of the culture's NumberFormat, so the culture itself
            // is left unchanged.
            NumberFormatInfo nfi = (NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = string.Empty;

            string sharePointValue = ExternalValue.Value.ToString(nfi);

            // Percentage Number fields replace the formatted text with the value from
            // PercentValue.GetSharePointPercent.
            if (_field.Type == SPFieldType.Number && ((SPFieldNumber)_field).ShowAsPercentage)
                sharePointValue = PercentValue.GetSharePointPercent(ExternalValue).ToString();

            // Text in exponent form is left whole; any other text at least MAXIMUM_DIGITS_FLOAT
            // long and containing a separator is cut to that length.
            if (!sharePointValue.ToLower().Contains("e+"))
                if (sharePointValue.Length >= Constants.MAXIMUM_DIGITS_FLOAT && (sharePointValue.Contains(".") || sharePointValue.Contains(",")))
                    sharePointValue = sharePointValue.Substring(0, Constants.MAXIMUM_DIGITS_FLOAT);

            return string.Format(SET_VAR_FORMAT, internalFieldName, sharePointValue);
        }

        public override string ToString()
        {
            return _isNull ? string.Empty : _value.ToString(_cultureInfo.NumberFormat);
        }

        public long? ExternalValue
        {
            get
            {
                return _isNull ? default(long?) : _value;
            }
        }

        /// <summary>
        /// Null cases are settled first, so every later comparison can assume both sides are
        /// present.
        /// </summary>
        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            var listItemValue = item[field.Id];
            if (AtLeastOneValueIsNullOrEmpty(listItemValue))
                return CompareNullOrEmpty(listItemValue);

            // The KVLC rendering control is checked by type name before the switch, so such a
            // field is never compared by its SPFieldType.
            if (field.FieldRenderingControl.GetType().FullName.Equals(Constants.KVLC_TYPENAME))
                return CompareKeyLookupValue(field, item);

            switch (field.Type)
            {
                case SPFieldType.Text:
                case SPFieldType.Note:
                    return CompareText(listItemValue);
                case SPFieldType.Number:
                    return CompareNumber(field, listItemValue);
                case SPFieldType.Boolean:
                    return CompareBoolean(field, listItemValue);
                case SPFieldType.Currency:
                    return CompareCurreny(field, listItemValue);
                case SPFieldType.Lookup:
                    return CompareLookup(listItemValue);
                default:
                    return CompareText(listItemValue);
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
        {
            return rawValue == null || ExternalValue == null;
        }

        private bool CompareNullOrEmpty(object rawValue)
        {
            // Nullable Equals returns true only when both sides are null; if just one side is
            // null, the result is false.
            return ExternalValue.Equals(rawValue);
        }

        private bool CompareLookup(object rawValue)
        {
            // Parses the stored lookup text, such as "7;#Title", and compares its numeric ID with
            // this value.
            var lookupField = new SPFieldLookupValue(rawValue.ToString());
            return ((long)lookupField.LookupId).Equals(ExternalValue);
        }

        private bool CompareText(object rawValue)
        {
            var nfi = (NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = string.Empty;

            var converted = 0L;
            var currentValue = rawValue.ToString();

            // NumberStyles.Number accepts "42.0" as 42 but rejects "42.5". Text that fails to
            // parse falls back to a plain string comparison.
            if (Int64.TryParse(currentValue, NumberStyles.Number, nfi, out converted))
                return converted == ExternalValue;

            return rawValue.ToString() == ExternalValue.ToString();
        }

        private bool CompareCurreny(SPField field, object rawValue)
        {
            var internalCurrenyField = field as SPFieldCurrency;
            if (internalCurrenyField == null)
                return false;

            var internalValueAsDecimal = Convert.ToDecimal(rawValue);
            // Truncates toward zero, so a stored 12.99 matches 12 and a stored -3.7 matches -3.
            return ExternalValue.Value.Equals(Convert.ToInt64(decimal.Truncate(internalValueAsDecimal)));
        }

        private bool CompareNumber(SPField field, object internalValue)
        {
            var internalNumber = field as SPFieldNumber;
            if (internalNumber == null)
                return false;

            var internalValueAsDecimal = Convert.ToDecimal(internalValue);
            if (internalNumber.ShowAsPercentage)
                internalValueAsDecimal = PercentValue.GetDecimalPercent(internalValueAsDecimal);

            // After the optional percent conversion, the value is truncated and passed through
            // Convert.ToInt32. That call throws OverflowException for magnitudes outside the Int32
            // range.
            return ExternalValue.Value.Equals((long)Convert.ToInt32(decimal.Truncate(internalValueAsDecimal)));
        }

        private bool CompareBoolean(SPField field, object rawValue)
        {
            var internalBoolean = field as SPFieldBoolean;
            if (internalBoolean == null)
                return false;

            // Any nonzero value counts as true, and only 0 counts as false.
            var externallValue = Convert.ToBoolean((long)ExternalValue);
            return Convert.ToBoolean(rawValue).Equals(externallValue);
        }

        /// <summary>
        /// Resolves a key-to-display lookup. It reads the LookupList, LookupKeyField and
        /// LookupDispField attributes from the field's schema XML. It then scans every item of that
        /// list for the first key whose text equals this value, and takes that item's display text.
        /// The stored value matches if, after two marker texts are removed and it is trimmed, it
        /// equals either that display text or this number's text.
        /// </summary>
        private bool CompareKeyLookupValue(SPField field, SPListItem item)
        {
            try
            {
                var keyLookupValueShareware = "(Shareware Modus)";
                var keyLookupValueTrial = "(Shareware Mode)";
                var internalValue = item[field.Id];
                var web = item.Web;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(field.SchemaXml);

                var keyValueLookupListId = xmlDoc.FirstChild.Attributes["LookupList"].Value;
                var keyValueLookupKeyFieldId = xmlDoc.FirstChild.Attributes["LookupKeyField"].Value;
                var keyValueLookupDisplayFieldId = xmlDoc.FirstChild.Attributes["LookupDispField"].Value;

                var keyValueLookupDisplayFieldValue = string.Empty;
                var keyValueLookupList = web.Lists[new Guid(keyValueLookupListId)];
                foreach (SPListItem keyValueLookupItem in keyValueLookupList.Items)
                {
                    var keyValueLookupKeyFieldValue = keyValueLookupItem[new Guid(keyValueLookupKeyFieldId)] != null ? keyValueLookupItem[new Guid(keyValueLookupKeyFieldId)].ToString() : string.Empty;
                    if (keyValueLookupKeyFieldValue.Equals(ExternalValue.ToString()))
                    {
                        // The as-cast yields null if the display field does not hold a string, and
                        // then that half of the final check is false.
                        keyValueLookupDisplayFieldValue = keyValueLookupItem[new Guid(keyValueLookupDisplayFieldId)] as string;
                        break;
                    }
                }

                var internalAsString = internalValue.ToString();
                if (internalAsString.Contains(keyLookupValueTrial) || internalAsString.Contains(keyLookupValueShareware))
                    internalAsString = internalAsString.Replace(keyLookupValueShareware, string.Empty).Replace(keyLookupValueTrial, string.Empty).Trim();

                return internalAsString.Equals(keyValueLookupDisplayFieldValue) || internalAsString.Equals(ExternalValue.ToString());
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "An error occurred on comparing the KVLC Lookup Value: " + ExceptionMessage.GetUserFriendly(ex), ex);
                // Any failure, such as a missing schema attribute or list, is logged and then
                // handled by a plain text comparison.
                return CompareText(item[field.Id]);
            }
        }
    }
}
