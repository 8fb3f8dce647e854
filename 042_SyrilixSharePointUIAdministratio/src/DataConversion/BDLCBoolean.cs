/*
 * Wraps one value as a nullable bool so it can be written into a SharePoint batch or checked
 * against a list item's stored value. The constructor converts the raw input, with DBNull meaning
 * null. GetBatchSetVarNode and IsEqualTo both read the value through ExternalValue.
 */
using System;
using Syrilix.SharePoint.UI.Administration.Lists.Helper;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    internal class BDLCBoolean : BDLCField
    {
        private bool _value;
        private bool _isNull;

        public BDLCBoolean(object value)
        {
            if (value != DBNull.Value)
            {
                try
                {
                    // Handles bools and text such as "true". Other strings throw FormatException
                    // and are retried as Int32, so "1" becomes true and "0" false. Text that is
                    // neither form throws from that retry.
                    _value = Convert.ToBoolean(value);
                }
                catch (FormatException)
                {
                    int tempValue = Convert.ToInt32(value);
                    _value = Convert.ToBoolean(tempValue);
                }
            }
            else
            {
                _isNull = true;
            }
        }

        public bool? ExternalValue
        {
            get
            {
                return _isNull ? default(bool?) : _value;
            }
        }

        public override string GetBatchSetVarNode(string internalFieldName)
        {
            // A null value formats as an empty string; otherwise the node holds "True" or "False".
            return string.Format(SET_VAR_FORMAT, internalFieldName, ExternalValue);
        }

        public override string ToString()
        {
            if (_isNull)
            {
                return string.Empty;
            }
            return _value.ToString();
        }

        /// <summary>
        /// Boolean and Recurrence fields compare as bools. Other field types compare the item's
        /// text with "True" or "False".
        /// </summary>
        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            var listItemValue = item[field.Id];
            if (AtLeastOneValueIsNullOrEmpty(listItemValue))
                return CompareNullOrEmpty(listItemValue);

            switch (field.Type)
            {
                case SPFieldType.Boolean:
                case SPFieldType.Recurrence:
                    return CompareBoolean(field, listItemValue);
                default:
                    return listItemValue.ToString() == ExternalValue.ToString();
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object externalValue)
        {
            return externalValue == null || ExternalValue == null;
        }

        private bool CompareNullOrEmpty(object externalValue)
        {
            // True only when both sides are null.
            return ExternalValue.Equals(externalValue);
        }

        private bool CompareBoolean(SPField field, object externalValue)
        {
            // The item's value must convert to bool. IsEqualTo has already ruled out a null value
            // here.
            var storedValue = Convert.ToBoolean(externalValue);
            return ExternalValue != null && ExternalValue.Value.Equals(storedValue);
        }
    }
}
