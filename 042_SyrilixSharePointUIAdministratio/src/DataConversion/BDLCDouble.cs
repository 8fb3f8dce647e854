/*
 * Wraps one numeric cell value as a nullable double, both for batch list updates and for checking
 * whether a SharePoint list item already holds that value. The constructor parses the input once,
 * and Value exposes the result, with DBNull mapped to null. GetBatchSetVarNode writes the value
 * with a point decimal separator and no grouping. IsEqualTo reads the item's stored value and
 * picks a comparison by field type; Number fields get the same digit truncation as the batch
 * output.
 */
using System;
using System.Linq;

using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	internal class BDLCDouble : BDLCField
	{
		private double _value;
		private readonly System.Globalization.CultureInfo _cultureInfo;
		private readonly bool _isNull;
		readonly SPField _field;
		public BDLCDouble(object value, System.Globalization.CultureInfo cultureInfo, SPField field)
		{
			_field = field;
			_cultureInfo = cultureInfo;
			// Only DBNull marks an empty value; a plain null reaches value.ToString() and throws.
			if (value != DBNull.Value)
			{
				_value = Helpers.FormatNumber(value.ToString());
			}
			else
			{
				_isNull = true;
			}
		}


		public override string GetBatchSetVarNode(string internalFieldName)
		{
			if (!this.Value.HasValue)
				return String.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
			var numberFormat = (System.Globalization.NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
			// This changes a copy of the culture's NumberFormatInfo, so the culture itself keeps
			// its separators.
			numberFormat.NumberDecimalSeparator = Constants.SeparatorPoint;
			numberFormat.NumberGroupSeparator = string.Empty;
			var val = this.Value.Value.ToString(numberFormat);
			// Exponent text containing "e+" is left alone. Any other text of at least
			// MAXIMUM_DIGITS_FLOAT characters that holds a separator is cut to that length, which
			// drops trailing digits without rounding.
			if (!val.ToLower().Contains("e+"))
				if (val.Length >= Constants.MAXIMUM_DIGITS_FLOAT && (val.Contains(Constants.SeparatorPoint) || val.Contains(Constants.SeparatorComma)))
					val = val.Substring(0, Constants.MAXIMUM_DIGITS_FLOAT);

			return String.Format(SET_VAR_FORMAT, internalFieldName, val);
		}

		public override string ToString()
		{
			if (_isNull == true)
			{
				return string.Empty;
			}
			else
				return _value.ToString(_cultureInfo.NumberFormat);
		}

		public double? Value
		{
			get
			{
				if (_isNull == true)
				{
					return null;
				}
				else
					return _value;
			}
		}

		public override bool IsEqualTo(SPField field, SPListItem item)
		{
			var rawValue = item[field.Id];
			// If either side is empty, the nullable Equals decides: both empty gives true, and
			// exactly one empty gives false.
			if (AtLeastOneValueIsNullOrEmpty(rawValue))
				return CompareNullOrEmpty(rawValue);
			switch (field.Type)
			{
				case SPFieldType.Number: return CompareNumber(field, rawValue);
				case SPFieldType.Currency: return CompareCurreny(field, rawValue);
				default:
					return CompareText(rawValue);
			}
		}

		private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
		{
			return rawValue == null || !Value.HasValue;
		}

		private bool CompareNullOrEmpty(object rawValue)
		{
			return Value.Equals(rawValue);
		}

		private bool CompareText(object rawValue)
		{
			var numberFormat = (System.Globalization.NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
			numberFormat.NumberDecimalSeparator = Constants.SeparatorPoint;
			numberFormat.NumberGroupSeparator = string.Empty;
			double value;
			var val = rawValue.ToString();
			// The stored text is parsed with a point decimal separator and no group separator, as
			// in the batch output. If parsing fails, the raw text is compared with Value's default
			// string form.
			if (double.TryParse(val,
				System.Globalization.NumberStyles.Number,
				numberFormat, out value))
			{
				return value == this.Value;
			}


			return rawValue.ToString() == this.Value.ToString();
		}

		private bool CompareNumber(SPField field, object rawValue)
		{
			var valueAsNumber = field as SPFieldNumber;
			if (valueAsNumber == null)
				return false;
			var valueAsDouble = Convert.ToDouble(rawValue);
			// The value is cut as in GetBatchSetVarNode, but with the culture's own separators,
			// and then parsed back. This way a value shortened on write still equals what the item
			// holds.
			var val = Value.Value.ToString(_cultureInfo.NumberFormat);
			if (!val.ToLower().Contains("e+"))
				if (val.Length >= Constants.MAXIMUM_DIGITS_FLOAT && (val.Contains(Constants.SeparatorPoint) || val.Contains(Constants.SeparatorComma)))
					val = val.Substring(0, Constants.MAXIMUM_DIGITS_FLOAT);
			var value = Double.Parse(val, _cultureInfo.NumberFormat);
			return value.Equals(valueAsDouble);
		}

		private bool CompareCurreny(SPField field, object rawValue)
		{
			var valueAsCurrency = field as SPFieldCurrency;
			if (valueAsCurrency == null)
				return false;
			double differenceValue = Convert.ToDouble(rawValue);
			return Value.Value.Equals(differenceValue);
		}
	}
}
