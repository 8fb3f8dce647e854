/*
 * Base type for the per-column value converters, plus the factory that chooses among them. Create
 * picks a subclass from the .NET type of the source value, except that user columns always get a
 * user converter. Each subclass renders itself as a SetVar element through SET_VAR_FORMAT and
 * compares itself with a list item through IsEqualTo. GetCorrespondingType gives the default
 * converter and column type for a source type, and GetAvailableTypelist lists the column types
 * that a source type may be mapped onto.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	public abstract class BDLCField
	{
		/// <summary>
		/// Placeholder {0} takes the internal field name and {1} the value, already formatted by
		/// the subclass.
		/// </summary>
		public static readonly string SET_VAR_FORMAT = "<SetVar Name=\"urn:schemas-microsoft-com:office:office#{0}\">{1}</SetVar>";

		public abstract string GetBatchSetVarNode(string internalFieldName);

		public static BDLCTypeMapping GetCorrespondingType(Type sourceType)
		{
			// Matches on Type.Name, the short name without namespace; for example typeof(decimal)
			// hits the Double branch and maps to BDLCDouble with a Number column.
			switch (sourceType.Name)
			{
				case "Boolean":
					return new BDLCTypeMapping(typeof(BDLCBoolean), SPFieldType.Boolean.ToString());
				case "Int":
				case "Int16":
				case "Int32":
				case "UInt":
				case "UInt16":
				case "UInt32":
					return new BDLCTypeMapping(typeof(BDLCInt), SPFieldType.Number.ToString());
				case "Int64":
				case "UInt64":
				case "Long":
					return new BDLCTypeMapping(typeof(BDLCBigInt), SPFieldType.Number.ToString());
				case "Double":
				case "Decimal":
					return new BDLCTypeMapping(typeof(BDLCDouble), SPFieldType.Number.ToString());
				case "DateTime":
					return new BDLCTypeMapping(typeof(BDLCDateTime), SPFieldType.DateTime.ToString());
				case "Object[]":
					return new BDLCTypeMapping(typeof(BDLCObject), SPFieldType.Text.ToString());
				default:
					return new BDLCTypeMapping(typeof(BDLCString), SPFieldType.Text.ToString());
			}
		}

		public static List<SPFieldType> GetAvailableTypelist(string name)
		{
			// Unlike GetCorrespondingType, this switch expects full names that include the System
			// namespace; any name not listed falls back to Text and Note only.
			switch (name)
			{
				case "System.Boolean":
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Boolean, SPFieldType.Note, SPFieldType.Recurrence, SPFieldType.AllDayEvent };
				case "System.Int":
				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Note, SPFieldType.Number, SPFieldType.Currency, SPFieldType.User, SPFieldType.Lookup, SPFieldType.Recurrence, SPFieldType.AllDayEvent };

				case "System.UInt":
				case "System.UInt16":
				case "System.UInt32":
				case "System.UInt64":
				case "System.Long":
				case "System.Double":
				case "System.Single":
				case "System.Decimal":
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Note, SPFieldType.Number, SPFieldType.Currency, SPFieldType.User, SPFieldType.Lookup };
				case "System.DateTime":
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Note, SPFieldType.DateTime };
				case "System.String":
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Note, SPFieldType.Boolean, SPFieldType.URL, SPFieldType.Currency, SPFieldType.Lookup, SPFieldType.Choice, SPFieldType.DateTime, SPFieldType.Number, SPFieldType.User, SPFieldType.MultiChoice, SPFieldType.Invalid, SPFieldType.Calculated, SPFieldType.Recurrence, SPFieldType.AllDayEvent };
				default:
					return new List<SPFieldType> { SPFieldType.Text, SPFieldType.Note };
			}
		}

		public static BDLCField Create(Type sourceType, object value, SPWeb web, SPField field)
		{
			// With no source type the value is handled as text, before field is looked at.
			if (sourceType == null)
			{
				return new BDLCString(value, field);
			}

			// The target column is checked before the source type. A User column gets a user
			// converter whatever the value's type: multiple when AllowMultipleValues is set,
			// single otherwise. Groups are accepted only when the selection mode is
			// PeopleAndGroups.
			if (field.Type == SPFieldType.User)
			{
				var userField = field as SPFieldUser;
				if (userField != null)
				{
					if (IsMultiUserField(userField))
					{
						return new BDLCMultiUser(value, web, userField.SelectionMode == SPFieldUserSelectionMode.PeopleAndGroups);
					}
					return new BDLCUser(value, web, userField.SelectionMode == SPFieldUserSelectionMode.PeopleAndGroups);
				}
			}

			switch (sourceType.Name)
			{
				case "Boolean":
					return new BDLCBoolean(value);
				case "Int":
				case "Int16":
				case "Int32":
				case "UInt":
				case "UInt16":
				case "UInt32":
					// Numeric converters receive web.Locale for formatting and parsing, while
					// BDLCDateTime receives the web's regional settings instead.
					return new BDLCInt(value, web.Locale, field);
				case "Int64":
				case "UInt64":
				case "Long":
					return new BDLCBigInt(value, web.Locale, field);
				case "Double":
				case "Decimal":
					return new BDLCDouble(value, web.Locale, field);
				case "DateTime":
					return new BDLCDateTime(value, web.RegionalSettings);
				case "Object[]":
					return new BDLCObject(field, value);
				default:
					return new BDLCString(value, field);
			}
		}

		private static bool IsMultiUserField(SPFieldUser field)
		{
			return field != null && field.AllowMultipleValues;
		}

		public abstract bool IsEqualTo(SPField field, SPListItem item);

		public abstract override string ToString();


	}
}
