/*
 * Wraps one cell value as a nullable integer, both for batch list updates and for checking whether
 * a SharePoint list item already holds it. The constructor normalises the input: a hidden
 * EventType text becomes its CalendarEventTypes number, "true"/"false" on non-numeric fields
 * becomes 1 or 0, and decimal text is rounded to an integer. GetBatchSetVarNode writes the value
 * invariantly or as a SharePoint percentage. IsEqualTo reads the item's stored value and
 * dispatches on the field's rendering control and type to a matching comparison.
 */
using System;
using System.Linq;

using Microsoft.SharePoint;
using System.Xml;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	internal class BDLCInt : BDLCField
	{
		private int _value;
		private readonly System.Globalization.CultureInfo _cultureInfo;
		private readonly bool _isNull;
		readonly SPField _field;
		public BDLCInt(object value, System.Globalization.CultureInfo cultureInfo, SPField field)
		{
			_cultureInfo = cultureInfo;
			_field = field;
			// Event type names are matched case-insensitively; a name that is not a
			// CalendarEventTypes member makes Enum.Parse throw out of the constructor.
			if (_field.InternalName == "EventType" && value is string && _field.Hidden)
			{
				var enumType = (CalendarEventTypes)Enum.Parse(typeof(CalendarEventTypes), value.ToString(), true);
				value = (int)enumType;
			}

			if (value != DBNull.Value)
			{
				//workaround: convert bool to 1/0 for integer fields in- and outbound
				if (!_field.Type.Equals(SPFieldType.Number) && !_field.Type.Equals(SPFieldType.Integer) && !_field.Type.Equals(SPFieldType.Currency))
				{
					bool valAsBool;
					if (bool.TryParse(value.ToString(), out valAsBool))
					{
						value = valAsBool;
					}
				}
				GetValueCultureInvariant(value);
			}
			else
			{
				_isNull = true;
			}
		}

		public override string GetBatchSetVarNode(string internalFieldName)
		{
			if (!this.ExternalValue.HasValue)
				return String.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
			var numberFormat = (System.Globalization.NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
			numberFormat.NumberDecimalSeparator = Constants.SeparatorPoint;
			numberFormat.NumberGroupSeparator = string.Empty;
			var val = this.ExternalValue.Value.ToString(numberFormat);
			// A percentage Number field replaces the plain text with the result of
			// PercentValue.GetSharePointPercent before the truncation step.
			if (_field.Type == SPFieldType.Number && ((SPFieldNumber)_field).ShowAsPercentage)
				val = PercentValue.GetSharePointPercent(this.ExternalValue).ToString();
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

		public int? ExternalValue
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
			if (AtLeastOneValueIsNullOrEmpty(rawValue))
				return CompareNullOrEmpty(rawValue);
			// Fields rendered by the control named in Constants.KVLC_TYPENAME are checked by key
			// before the type switch, whatever their field type.
			if (field.FieldRenderingControl.GetType().FullName.Equals(Constants.KVLC_TYPENAME))
				return CompareKeyLookupValue(field, item);
			switch (field.Type)
			{
				case SPFieldType.Text:
				case SPFieldType.Note:
					return CompareText(rawValue);
				case SPFieldType.Number:
					return CompareNumber(field, rawValue);
				case SPFieldType.Boolean:
				case SPFieldType.Recurrence:
				case SPFieldType.AllDayEvent:
					return CompareBoolean(field, rawValue);
				case SPFieldType.Currency:
					return CompareCurreny(field, rawValue);
				case SPFieldType.Lookup:
					return CompareLookup(rawValue);
				default:
					return CompareText(rawValue);
			}
		}

		private void GetValueCultureInvariant(object value)
		{
			var numberFormat = (System.Globalization.NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
			numberFormat.NumberDecimalSeparator = Constants.SeparatorPoint;
			numberFormat.NumberGroupSeparator = string.Empty;

			//first try: direct conversion
			try
			{
				// Convert.ToInt32 on text accepts only whole numbers, so "2.5" throws
				// FormatException and is retried as a decimal; OverflowException is not caught.
				_value = Convert.ToInt32(value, numberFormat);
			}
			catch (FormatException)
			{
				//second try: value might be decimal
				decimal decimalValue = Convert.ToDecimal(value, numberFormat);
				// Converting the decimal rounds to the nearest integer, with ties going to the
				// even number: "2.5" gives 2 and "3.5" gives 4.
				_value = Convert.ToInt32(decimalValue, numberFormat);
			}
		}

		private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
		{
			return rawValue == null || !ExternalValue.HasValue;
		}

		private bool CompareNullOrEmpty(object rawValue)
		{
			return this.ExternalValue.Equals(rawValue);
		}

		private bool CompareLookup(object rawValue)
		{
			var internalValue = new SPFieldLookupValue(rawValue.ToString());

			return internalValue.LookupId.Equals(this.ExternalValue);
		}

		private bool CompareText(object rawValue)
		{
			var numberFormat = (System.Globalization.NumberFormatInfo)_cultureInfo.NumberFormat.Clone();
			numberFormat.NumberDecimalSeparator = Constants.SeparatorPoint;
			numberFormat.NumberGroupSeparator = string.Empty;
			int value;
			var rawValueString = rawValue.ToString();
			if (int.TryParse(rawValueString,
				System.Globalization.NumberStyles.Number,
				numberFormat, out value))
			{
				return value == this.ExternalValue;
			}

			return rawValue.ToString() == this.ExternalValue.ToString();
		}

		private bool CompareCurreny(SPField field, object rawValue)
		{
			var valueAsCurrency = field as SPFieldCurrency;
			if (valueAsCurrency == null)
				return false;
			var differenceValue = Convert.ToDecimal(rawValue);
			// The stored currency amount is truncated toward zero, so 4.99 matches a wrapped 4 and
			// -4.99 matches -4.
			return this.ExternalValue.Value.Equals(Convert.ToInt32(decimal.Truncate(differenceValue)));
		}

		private bool CompareNumber(SPField field, object internalValue)
		{
			var valueAsNumber = field as SPFieldNumber;
			if (valueAsNumber == null)
				return false;
			var differenceValue = Convert.ToDecimal(internalValue);
			// Percentage fields first pass the stored amount through
			// PercentValue.GetDecimalPercent and are then truncated like currency.
			if (valueAsNumber.ShowAsPercentage)
				differenceValue = PercentValue.GetDecimalPercent(differenceValue);

			return this.ExternalValue.Value.Equals(Convert.ToInt32(decimal.Truncate(differenceValue)));
		}

		private bool CompareBoolean(SPField field, object rawValue)
		{
			// Any non-zero integer counts as true, so a wrapped 5 equals a stored true.
			var externalValueAsBool = Convert.ToBoolean(this.ExternalValue.Value);
			return Convert.ToBoolean(rawValue).Equals(externalValueAsBool);
		}

		private bool CompareKeyLookupValue(SPField field, SPListItem item)
		{
			try
			{
				const string modusDe = "(Shareware Modus)";
				const string modusEn = "(Shareware Mode)";
				var keyLookupValue = item[field.Id];
				var web = item.Web;
				var schema = new XmlDocument();
				schema.LoadXml(field.SchemaXml);
				// The lookup list, key field and display field are read as attributes of the
				// schema XML's root element. A missing attribute throws and ends in the fallback
				// below.
				string lookupListGuid = schema.FirstChild.Attributes["LookupList"].Value;
				string lookupKeyField = schema.FirstChild.Attributes["LookupKeyField"].Value;
				string lookupDispField = schema.FirstChild.Attributes["LookupDispField"].Value;
				var lookupList = web.Lists[new Guid(lookupListGuid)];
				string expectedRawValue = string.Empty;

				var all = lookupList.Items;
				// Items of the lookup list are scanned in order until one has key field text equal
				// to the wrapped integer's text. That item's display field text becomes the
				// expected value, which stays empty when no item matches.
				foreach (SPListItem val in all)
				{
					var currentKeyFieldValue = val[new Guid(lookupKeyField)] != null ? val[new Guid(lookupKeyField)].ToString() : string.Empty;
					if (currentKeyFieldValue.Equals(this.ExternalValue.ToString()))
					{
						expectedRawValue = val[new Guid(lookupDispField)] as string;
						break;
					}
				}

				var fieldRaws = keyLookupValue.ToString();
				// Both shareware marker texts are removed from the stored value before comparing,
				// so marked and unmarked display text compare the same.
				if (fieldRaws.Contains(modusDe) || fieldRaws.Contains(modusEn))
					fieldRaws = fieldRaws.Replace(modusDe, string.Empty).Replace(modusEn, string.Empty).Trim();

				// A match is either the display text or the plain integer text in the stored
				// value.
				return fieldRaws.Equals(expectedRawValue) || fieldRaws.Equals(this.ExternalValue.ToString());
			}
			catch (Exception ex)
			{
				Logging.Logger.LogError(
					Logging.LogCategory.Internal,
					"An error occurred on comparing the KVLC Lookup Value: " + Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
				// Any failure is logged, and the comparison falls back to the text rules.
				return CompareText(item[field.Id]);
			}
		}
	}
}
