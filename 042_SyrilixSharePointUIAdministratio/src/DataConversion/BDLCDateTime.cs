/*
 * Wraps one value as a nullable DateTime so it can be written into a SharePoint batch or checked
 * against a list item. The constructor normalises the input: it drops milliseconds and moves UTC
 * values into the web's regional time zone with Kind Local. It treats DBNull, or anything earlier
 * than SharePointDateTimeMinValue, as null. GetBatchSetVarNode writes the value as ISO 8601
 * through SPUtility, and IsEqualTo compares by field type through PropertyValue.
 */
using System;
using System.Globalization;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    internal class BDLCDateTime : BDLCField
    {
        private DateTime _value;
        private readonly CultureInfo _cultureInfo;
        private SPRegionalSettings _regionalSettings;
        private readonly bool _isNull;

        /// <summary>
        /// Earliest value that is kept; the constructor marks anything earlier as null.
        /// </summary>
        private static readonly DateTime SharePointDateTimeMinValue = new DateTime(1900, 1, 1);

        public BDLCDateTime(object value, SPRegionalSettings regionalSettings)
        {
            _regionalSettings = regionalSettings;

            if (value != DBNull.Value)
            {
                // DateTime values are taken as they are. Text containing "Z" is parsed with
                // AdjustToUniversal, so it comes out as UTC. Everything else goes through
                // Convert.ToDateTime.
                if (value is DateTime)
                {
                    _value = (DateTime)value;
                }
                else if (value.ToString().Contains("Z"))
                {
                    _value = DateTime.Parse(value.ToString(), null, DateTimeStyles.AdjustToUniversal);
                }
                else
                {
                    _value = Convert.ToDateTime(value);
                }
                // Subtracts the millisecond part, so 10:15:30.250 becomes 10:15:30.
                if (_value.Millisecond != 0)
                {
                    _value = _value.AddMilliseconds(_value.Millisecond * -1);
                }
                // For an Unspecified Kind, AsAdjustedUtcValue replaces _value by reparsing the
                // original input's text. If that result has Kind Utc, the next block converts it
                // to regional time.
                if (_value.Kind == DateTimeKind.Unspecified)
                {
                    this.AsAdjustedUtcValue(value);
                    
                }
                if (_value.Kind == DateTimeKind.Utc)
                {
                    // Converts to the web's regional time zone, then marks the result Local.
                    _value = _regionalSettings.TimeZone.UTCToLocalTime(_value);
                    _value = DateTime.SpecifyKind(_value, DateTimeKind.Local);
                }
                if (_value < SharePointDateTimeMinValue)
                {
                    _isNull = true;
                }
            }
            else
            {
                _isNull = true;
            }
        }

        /// <summary>
        /// Replaces _value by parsing the text of value with DateTimeStyles.AdjustToUniversal. A
        /// null value or empty text leaves _value unchanged.
        /// </summary>
        public void AsAdjustedUtcValue(object value)
        {
            if (value == null)
                return;

            if (string.IsNullOrEmpty(value.ToString()))
                return;

            _value = DateTime.Parse(value.ToString(), _cultureInfo, DateTimeStyles.AdjustToUniversal);
        }

        /// <summary>
        /// A null value clears the field with an empty node. For Created and Modified, no node is
        /// written at all.
        /// </summary>
        public override string GetBatchSetVarNode(string internalFieldName)
        {

            if (PropertyValue == null)
            {
                if (internalFieldName.Equals("Created") || internalFieldName.Equals("Modified"))
                    return string.Empty;

                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
            }

            return string.Format(SET_VAR_FORMAT, internalFieldName, SPUtility.CreateISO8601DateTimeFromSystemDateTime((DateTime)PropertyValue));
        }

        public override string ToString()
        {
            if (_isNull)
            {
                return string.Empty;
            }

            return _value.ToString("o");
        }

        public DateTime? PropertyValue
        {
            get
            {
                if (_isNull)
                    return default(DateTime?);

                return _value;
            }
        }

        /// <summary>
        /// Text and Note fields compare the item's text with the ISO 8601 form. DateTime fields go
        /// to CompareDateTime. Other field types compare the item's text with the DateTime's
        /// default string.
        /// </summary>
        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            var listItemValue = item[field.Id];

            if (AtLeastOneValueIsNullOrEmpty(listItemValue))
            {
                return CompareNullOrEmpty(listItemValue);
            }

            switch (field.Type)
            {
                case SPFieldType.Text:
                case SPFieldType.Note:
                    if (PropertyValue != null)
                    {
                        return listItemValue.ToString() == SPUtility.CreateISO8601DateTimeFromSystemDateTime((DateTime)PropertyValue);
                    }
                    return CompareNullOrEmpty(listItemValue);
                case SPFieldType.DateTime:
                    return CompareDateTime(field, listItemValue);
                default:
                    return listItemValue.ToString() == PropertyValue.ToString();
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object listItemValue)
        {
            return listItemValue == null || PropertyValue == null;
        }

        private bool CompareNullOrEmpty(object listItemValue)
        {
            // True only when both sides are null.
            return PropertyValue.Equals(listItemValue);
        }

        /// <summary>
        /// Date-only fields compare short date strings, so the time of day is ignored. Other
        /// formats compare the full strings in the current culture's default pattern, which
        /// includes seconds.
        /// </summary>
        private bool CompareDateTime(SPField field, object listItemValue)
        {
            var internalDateTimeField = field as SPFieldDateTime;
            if (internalDateTimeField == null)
                return false;

            var internalAsDateTime = Convert.ToDateTime(listItemValue);
            if (internalDateTimeField.DisplayFormat == SPDateTimeFieldFormatType.DateOnly)
            {
                var internalDate = PropertyValue.Value.ToShortDateString();
                var internalValueDate = internalAsDateTime.ToShortDateString();
                return internalDate.Equals(internalValueDate);
            }

            var externalDateTime = PropertyValue.Value.ToString(DateTimeFormatInfo.CurrentInfo);
            var internalDateTime = internalAsDateTime.ToString(DateTimeFormatInfo.CurrentInfo);
            return externalDateTime.Equals(internalDateTime);
        }
    }
}
