/*
 * Turns list field names and external column names into names usable as SharePoint internal field
 * names, and decides which list fields count as system fields. The GetEncodedName overloads share
 * one pipeline. They XML-decode the name, re-encode it as an XML name token, escape further
 * characters as _xHHHH_, escape the first character of names that start with a digit or are a few
 * letters followed by digits, and usually cut the result to 32 characters. The system-field checks
 * flag hidden, read-only and a few special fields, but never Author, Created, Editor or Modified.
 * All members are static and keep no state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using System;
using System.Text;


namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
	public class FieldName
	{
		/// <summary>
		/// True when the name starts with a digit or, per
		/// EndsWithDigitsAndStartsWithOneToThreeLetters, is a short run of letters followed
		/// directly by trailing digits. An empty name gives false.
		/// </summary>
		private static bool NeedsShortNameRule(string value)
		{
			char _firstChar = '\0';
			char _secondChar;
			char _thirdChar;
			char _fourthChar;
			List<char> _nextChars = new List<char>();
			List<char> _allChars = new List<char>();

			var chars = value.ToCharArray();
			if (chars.Length == 0)
				return false;

			// Each guarded block copies one of the leading characters, so a short name simply
			// fills fewer entries.
			if (!(chars.Length < 1))
			{
				_firstChar = chars[0];
				_allChars.Add(_firstChar);
			}

			if (!(chars.Length < 2))
			{
				_secondChar = chars[1];
				_allChars.Add(_secondChar);
			}

			if (!(chars.Length < 3))
			{
				_thirdChar = chars[2];
				_allChars.Add(_thirdChar);
			}

			if (!(chars.Length < 4))
			{
				_fourthChar = chars[3];
				_allChars.Add(_fourthChar);
			}

			if (!(chars.Length < 5))
			{
				for (var i = 5; i < chars.Length; i++)
				{
					_nextChars.Add(chars[i]);
					_allChars.Add(chars[i]);
				}
			}

			// _firstChar keeps '\0' only for an empty name, which has already returned, so the
			// digit test always sees the real first character.
			return StartsWithDigit(_firstChar) ||
					 EndsWithDigitsAndStartsWithOneToThreeLetters(_allChars);
		}

		private static bool StartsWithDigit(char firstChar)
		{
			return char.IsDigit(firstChar);
		}

		/// <summary>
		/// Worked example "ab12": the forward loop stops at '1' with firstLetterIndex 1, the index
		/// of the last leading letter. The backward loop stops at 'b' with firstDigittIndex 2, and
		/// 2 - 1 == 1 gives true. For "ab_12" the indexes are 1 and 3, so the result is false.
		/// </summary>
		private static bool EndsWithDigitsAndStartsWithOneToThreeLetters(List<char> allChars)
		{
			var firstLetterIndex = 0;
			var firstDigittIndex = 0;

			for (var j = 0; j < allChars.Count; j++)
			{
				if (char.IsLetter(allChars[j]))
				{
					firstLetterIndex = j;
				}
				else
				{
					break;
				}
			}
			for (var k = allChars.Count - 1; k >= 0; k--)
			{
				if (char.IsDigit(allChars[k]))
				{
					firstDigittIndex = k;
				}
				else
				{
					break;
				}
			}

			// Zero means the list does not end in a digit, or consists only of digits, so there is
			// no trailing number after letters.
			if (firstDigittIndex == 0)
				return false;

			// More than three leading letters puts the last leading letter beyond index 2.
			if (firstLetterIndex > 2)
				return false;

			return firstDigittIndex - firstLetterIndex == 1;
		}


		/// <summary>
		/// The name is resolved against the list's fields ignoring case; an unknown name yields
		/// null and therefore false.
		/// </summary>
		internal static bool IsInternalSharePointField(SPList list, string fieldname)
		{
			var field = GetSpFieldCaseInsensitive(list, fieldname);
			return IsInternalSharePointField(field);
		}

		internal static bool IsInternalSharePointField(SPField field)
		{
			if (field == null)
				return false;

			// Author, Created, Editor and Modified are read-only, yet they are reported as regular
			// fields, so Mapping keeps them among its internal items.
			if (IsInternalButNeededField(field.InternalName))
				return false;

			// Any one of these marks a field as a system field: hidden, read-only, in the _hidden
			// group, an attachments or moderation-status field, or the content-type or ID field
			// matched by internal name ignoring case.
			return (field.Hidden || field.ReadOnlyField || field.Group == "_hidden" ||
					  field.Type == SPFieldType.Attachments || field.Type == SPFieldType.ModStat ||
					  field.InternalName.Equals(Constants.FIELD_CONTENTTYPE, StringComparison.InvariantCultureIgnoreCase)) ||
					 field.InternalName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Same rule for a web-service field schema, without the group test.
		/// </summary>
		internal static bool IsInternalSharePointField(FieldSchema fieldSchema)
		{
			if (fieldSchema == null)
				return false;

			if (IsInternalButNeededField(fieldSchema.InternalName))
				return false;

			return (fieldSchema.Hidden || fieldSchema.ReadOnly || fieldSchema.FieldType == SPFieldType.Attachments ||
					  fieldSchema.FieldType == SPFieldType.ModStat ||
					  fieldSchema.InternalName.Equals(Constants.FIELD_CONTENTTYPE, StringComparison.InvariantCultureIgnoreCase)) ||
					 fieldSchema.InternalName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase);
		}

		internal static bool IsInternalButNeededField(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
				return false;

			var neededFields = new List<string>()
			{
				"Author",
				"Created",
				"Editor",
				"Modified",
			};

			return neededFields.Any(p => p.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Builds a trimmed, lower-cased index of the item's internal field names, then fetches the
		/// field by its exact stored name. Two names that differ only in case make Dictionary.Add
		/// throw ArgumentException; a name that is not found throws FieldMappingException.
		/// </summary>
		internal static SPField GetSpFieldCaseInsensitive(SPListItem item, string internalFieldNameToCompare)
		{
			var internalFieldName = internalFieldNameToCompare.Trim().ToLower();
			var allFields = new Dictionary<string, string>();

			foreach (SPField field in item.Fields)
			{
				allFields.Add(field.InternalName.Trim().ToLower(), field.InternalName);
			}

			if (!allFields.ContainsKey(internalFieldName))
				throw new FieldMappingException($"Unable to find field {internalFieldNameToCompare} in list {item.ParentList.Title}");

			return item.Fields.GetFieldByInternalName(allFields[internalFieldName]);
		}

		/// <summary>
		/// Unlike the item overload, names that collide after lower-casing keep the first field,
		/// and a name that is not found returns null instead of throwing.
		/// </summary>
		internal static SPField GetSpFieldCaseInsensitive(SPList list, string internalFieldNameToCompare)
		{
			var internalFieldName = internalFieldNameToCompare.Trim().ToLower();
			var allFields = new Dictionary<string, SPField>();

			var fields = list.Fields;
			foreach (SPField field in fields)
			{
				if (allFields.ContainsKey(field.InternalName.Trim().ToLower()))
				{
					continue;
				}

				allFields.Add(field.InternalName.Trim().ToLower(), field);
			}

			if (!allFields.ContainsKey(internalFieldName))
				return null;

			return allFields[internalFieldName];
		}

		/// <summary>
		/// Worked example "Price-Net": decoding and EncodeNmToken leave it unchanged, since '-' is
		/// a valid name-token character. EncodeNonAlphaNumericalAsciiChars turns '-' (0x2d) into
		/// _x002d_, and the short-name rule does not apply. "Price_x002d_Net" is shorter than 32
		/// characters, so it is returned as is.
		/// </summary>
		internal static string GetEncodedName(string unencodedInternalFieldName)
		{
			if (unencodedInternalFieldName.Equals(Constants.TITLE_FIELD_INTERNAL_NAME, StringComparison.InvariantCultureIgnoreCase))
				return unencodedInternalFieldName; //don't encode Title

			// The ID field is replaced by FIELD_BDLC_ID instead of being encoded.
			if (unencodedInternalFieldName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase))
				return Constants.FIELD_BDLC_ID;


			// Decoding first means a name that already contains _xHHHH_ escapes is not escaped a
			// second time.
			var decodedValue = XmlConvert.DecodeName(unencodedInternalFieldName);

			var encodedValue = XmlConvert.EncodeNmToken(decodedValue);
			encodedValue = EncodeNonAlphaNumericalAsciiChars(encodedValue);
			encodedValue = EncodeShortAndNumberedNames(encodedValue);
			// Longer results are cut to their first 32 characters.
			encodedValue = ShortenFieldName(encodedValue);

			return encodedValue;
		}

		/// <summary>
		/// Same pipeline as GetEncodedName(string), but useFullLength true skips the 32-character
		/// cut; MappingItem calls it this way for external columns.
		/// </summary>
		internal static string GetEncodedName(string unencodedInternalFieldName, bool useFullLength)
		{
			if (unencodedInternalFieldName.Equals(Constants.TITLE_FIELD_INTERNAL_NAME, StringComparison.InvariantCultureIgnoreCase))
			{
				return unencodedInternalFieldName; //don't encode Title
			}

			if (unencodedInternalFieldName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase))
			{
				return Constants.FIELD_BDLC_ID;
			}

			var decodedValue = XmlConvert.DecodeName(unencodedInternalFieldName);

			var encodedValue = XmlConvert.EncodeNmToken(decodedValue);
			encodedValue = EncodeNonAlphaNumericalAsciiChars(encodedValue);
			encodedValue = EncodeShortAndNumberedNames(encodedValue);
			if (!useFullLength)
				encodedValue = ShortenFieldName(encodedValue);

			return encodedValue;
		}

		/// <summary>
		/// Encodes like GetEncodedName(string), then adds FIELD_INTERNAL_NAME_PREFIX when the
		/// result names a system field of the list, so the new name does not resolve to that field.
		/// </summary>
		internal static string GetEncodedName(SPList list, string unencodedInternalFieldName)
		{
			if (unencodedInternalFieldName.Equals(Constants.TITLE_FIELD_INTERNAL_NAME, StringComparison.InvariantCultureIgnoreCase))
			{
				return unencodedInternalFieldName; //don't encode Title
			}

			if (unencodedInternalFieldName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase))
			{
				return Constants.FIELD_BDLC_ID;
			}

			var decodedValue = XmlConvert.DecodeName(unencodedInternalFieldName);

			var encodedValue = XmlConvert.EncodeNmToken(decodedValue);
			encodedValue = EncodeNonAlphaNumericalAsciiChars(encodedValue);
			encodedValue = EncodeShortAndNumberedNames(encodedValue);
			encodedValue = ShortenFieldName(encodedValue);

			if (IsInternalSharePointField(list, encodedValue))
			{
				encodedValue = Constants.FIELD_INTERNAL_NAME_PREFIX + encodedValue;
			}

			return encodedValue;
		}

		/// <summary>
		/// Same escaping, with no length cut.
		/// </summary>
		internal static string GetEncodedNameForWebService(string unencodedInternalFieldName)
		{
			if (unencodedInternalFieldName.Equals(Constants.TITLE_FIELD_INTERNAL_NAME, StringComparison.InvariantCultureIgnoreCase))
			{
				//don't encode Title
				return unencodedInternalFieldName;
			}

			if (unencodedInternalFieldName.Equals(Constants.FIELD_INTERNAL_ID, StringComparison.InvariantCultureIgnoreCase))
			{
				return Constants.FIELD_BDLC_ID;
			}

			var decodedValue = XmlConvert.DecodeName(unencodedInternalFieldName);

			var encodedValue = XmlConvert.EncodeNmToken(decodedValue);


			encodedValue = EncodeNonAlphaNumericalAsciiChars(encodedValue);
			encodedValue = EncodeShortAndNumberedNames(encodedValue);

			return encodedValue;
		}

		private static string ShortenFieldName(string encodedInternalFieldName)
		{
			return encodedInternalFieldName.Length > 32 ? encodedInternalFieldName.Remove(32) : encodedInternalFieldName;
		}

		/// <summary>
		/// With appendSuffix set, a name whose part after the 32nd character parses as an int comes
		/// back uncut. A 32-character stem plus "12" is returned whole, while a stem plus "ab" is
		/// cut to 32.
		/// </summary>
		private static string ShortenFieldName(string encodedInternalFieldName, bool appendSuffix)
		{
			if (encodedInternalFieldName.Length <= 32)
				return encodedInternalFieldName;

			if (!appendSuffix)
				return encodedInternalFieldName.Remove(32);

			var restString = encodedInternalFieldName.Substring(32).Trim();

			int dummy;
			if (int.TryParse(restString, out dummy))
				return encodedInternalFieldName;

			return encodedInternalFieldName.Remove(32);
		}

		internal static string EncodeShortAndNumberedNames(string unencodedName)
		{
			var needsShortName = NeedsShortNameRule(unencodedName);

			if (needsShortName)
			{
				// 1. Convert the first character to its ASCII equivalent in hex (and add padding up to 4 chars)
				// 2. Put the ASCII equivalent hex value between _x and _ characters and prefix the rest of the string with the result.

				var _firstChar = unencodedName.Substring(0, 1);

				char _underscore_x_underscore = char.Parse(_firstChar);
				int _asciiValue = Convert.ToInt32(_underscore_x_underscore);
				// Example: "1Col" starts with a digit. '1' is 49, formatted as "31" and padded to
				// "0031", giving "_x0031_Col". Likewise "ab12" becomes "_x0061_b12".
				string _asciiValueAsHex = string.Format("{0:x2}", _asciiValue);
				_asciiValueAsHex = _asciiValueAsHex.PadLeft(4, '0');

				return string.Format("_x{0}_{1}", _asciiValueAsHex, unencodedName.Substring(1));
			}

			return unencodedName;
		}

		/// <summary>
		/// Escapes every character with code 127 or above, and each character NeedsMapping lists,
		/// as _xHHHH_ in lower-case hex. For example, 'ä' (0xE4) becomes _x00e4_ and '.' becomes
		/// _x002e_. '_' is not listed, so escapes already written by EncodeNmToken pass through.
		/// Null or empty input is returned unchanged.
		/// </summary>
		public static string EncodeNonAlphaNumericalAsciiChars(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				// 255 is only the starting capacity; longer names still grow the builder.
				var result = new StringBuilder(255);
				for (int i = value.Length, j = 0; j < i; ++j)
				{
					char currentChar = value[j];

					int value2 = currentChar;
					if (value2 >= 127 || NeedsMapping(currentChar))
					{
						string value3 = string.Format("{0:x2}", value2);
						value3 = value3.PadLeft(4, '0');
						result.AppendFormat("_x{0}_", value3);
					}
					else
					{
						result.Append(currentChar);
					}
				}

				return result.ToString();
			}

			return value;
		}

		private static bool NeedsMapping(char ch)
		{
			switch (ch)
			{
				case '*':
				case ':':
				case '<':
				case '>':
				case '?':
				case '{':
				case '|':
				case '}':
				case '~':
				case '%':
				case '&':
				case '\\':
				case '-':
				case '.':
				case '#':
				case '"':
				case 'Ä':
				case 'ä':
				case 'Ö':
				case 'ö':
				case 'Ü':
				case 'ü':
				case 'ß':
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Adds FIELD_INTERNAL_NAME_PREFIX unless it is already there (ignoring case), then cuts to
		/// 32 characters, so the prefix can push trailing characters off the end.
		/// </summary>
		internal static string GetSuffixedName(string newFieldInternalName)
		{
			if (!newFieldInternalName.StartsWith(Constants.FIELD_INTERNAL_NAME_PREFIX, StringComparison.CurrentCultureIgnoreCase))
				newFieldInternalName = Constants.FIELD_INTERNAL_NAME_PREFIX + newFieldInternalName;

			if (newFieldInternalName.Length > 32)
				newFieldInternalName = newFieldInternalName.Remove(32);

			return newFieldInternalName;
		}
	}
}
