/*
 * Converts lookup field values between text and FieldLookupValue. When writing, a bracketed list
 * such as "[3;#A],[5;#B]" is split by MultiChoiceConverter, and each part goes back through
 * ConvertToSharePoint into a FieldLookupValue array. A taxonomy-shaped string passes through. A
 * single value becomes an id taken from "id;#text", from a plain integer, or in value-only mode
 * from a lookup by display text. Reading reverses this into "id;#value" or the bare value, joined
 * as a bracketed list for collections.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class LookupConverter : ISharePointFieldConverter
    {
        /// <summary>
        /// An optional "digits;#" prefix, then one or more word|GUID pairs in lowercase hex; the
        /// pattern is unanchored, so a match anywhere in the string is enough.
        /// </summary>
        private const string TAXONOMY_FIELD_REGEX = @"([\d-]*;#)?(\w+\|[\da-f]{8}-[\da-f]{4}-[\da-f]{4}-[\da-f]{4}-[\da-f]{12};?)+";
        private const string LOOKUP_PAIR_SEPARATOR = ";#";
        private const char LOOKUP_LIST_SEPARATOR = ';';

        private readonly SharePointClientContext _context;

        public LookupConverter(SharePointClientContext context)
        {
            _context = context.Clone();
        }

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            return ConvertToSharePoint(field, value, false);
        }

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value, bool fromValueOnly)
        {
            if (value is FieldLookupValue)
            {
                return value;
            }

            // Null would throw here; SharePointFieldConverter returns null before reaching this
            // converter.
            string itemValue = value.ToString();

            if (string.IsNullOrEmpty(itemValue))
            {
                return itemValue;
            }

            // If current item value is in "bracketed by '[]' and seperated list" notation or
            // a single value must be be handled differently.
            if (itemValue.StartsWith("[")) // Multiple values.
            {
                // Parts that convert to null, or to anything but a FieldLookupValue such as a
                // taxonomy string, are dropped.
                return MultiChoiceConverter.ConvertToSharePoint(itemValue)
                        .Select(x => HandleMultiChoiceResult(field, x, fromValueOnly))
                        .Where(x => x != null)
                        .OfType<FieldLookupValue>().ToArray();
            }

            if (Regex.IsMatch(itemValue, TAXONOMY_FIELD_REGEX))
            {
                return itemValue;
            }

            return CreateLookupValue(field, itemValue, fromValueOnly);
        }

        // In the SharePoint list, some values come with a line break or other unwanted symbols like escaped HTML,
        // which should be ignored.
        private object HandleMultiChoiceResult(SharePointFieldDefinition field, string value, bool fromValueOnly)
        {
            // An unclosed part such as "[a" comes out of the split still bracketed; recursing on
            // it would split to the same text without end, so it is dropped.
            if (value.StartsWith("[") && !value.EndsWith("]"))
            {
                return null;
            }

            return ConvertToSharePoint(field, value, fromValueOnly);
        }

        private object CreateLookupValue(SharePointFieldDefinition field, string stringValue, bool fromValueOnly)
        {
            var fieldLookupValue = new FieldLookupValue();
            if (stringValue.Contains(LOOKUP_PAIR_SEPARATOR))
            {
                var pair = stringValue.Split(new[] { LOOKUP_PAIR_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                // Only the id before ";#" is used. A non-numeric id such as "x;#y" makes int.Parse
                // throw, and because empty entries are removed first, ";#A" parses "A" and throws
                // too.
                fieldLookupValue.LookupId = int.Parse(pair[0]);
                return fieldLookupValue;
            }

            if (!fromValueOnly)
            {
                // Without value-only mode a plain value must be an integer id; "Red" gives null.
                if (!int.TryParse(stringValue, out int id))
                {
                    return null;
                }

                fieldLookupValue.LookupId = id;
                return fieldLookupValue;
            }

            // Convert from value only.
            var lookupField = field as LookupSharePointFieldDefinition;
            if (lookupField == null)
            {
                throw ErrorHandling.CreateException("Invalid type for lookup field: '{0}'", field.GetType());
            }

            var lookupId = _context.Web.GetLookupId(lookupField, stringValue);
            // -1 from GetLookupId means no match, which gives null.
            if (lookupId == -1)
            {
                return null;
            }

            fieldLookupValue.LookupId = lookupId;
            return fieldLookupValue;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            return ConvertFromSharePoint(field, value, false);
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value, bool valueOnly)
        {
            var lookupItems = value as System.Collections.Generic.IEnumerable<FieldLookupValue>;
            if (lookupItems != null)
            {
                return MultiChoiceConverter.ConvertFromSharePoint(lookupItems.Select(x => ConvertFromSharePoint(field, x, valueOnly)).Cast<string>());
            }

            // This check comes after the FieldLookupValue case, because an
            // IEnumerable<FieldLookupValue> would also pass it through covariance; a string is not
            // an IEnumerable<object>. Each element is followed by ';' and all trailing ';' are
            // trimmed, so ["a", null, "b"] gives "a;;b" and ["a", null] gives "a".
            var arrayField = value as System.Collections.Generic.IEnumerable<object>;
            if (arrayField != null)
            {
                return arrayField
                    .Aggregate(string.Empty, (x, y) => $"{x}{(y != null ? y.ToString() : null)};")
                    .TrimEnd(LOOKUP_LIST_SEPARATOR);
            }

            // If current item value is in "bracketed by '[]' and seperated list" notation or
            // single values must be be handled differently.
            var lookupField = value as FieldLookupValue;
            if (lookupField == null)
            {
                return value;
            }

            // Example: LookupId 3 with value A gives "3;#A", or just "A" when valueOnly; a list of
            // two such values gives "[3;#A],[5;#B]".
            if (!valueOnly)
            {
                return lookupField.LookupId + LOOKUP_PAIR_SEPARATOR + lookupField.LookupValue;
            }

            return lookupField.LookupValue;
        }
    }
}
