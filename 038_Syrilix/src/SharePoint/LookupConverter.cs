/*
 * Converts lookup field values between text and CSOM FieldLookupValue. Text going to SharePoint
 * can take several forms. A bracketed list "[a],[b]" is split by MultiChoiceConverter and
 * converted piece by piece. Taxonomy-like text is passed on as is. An "id;#value" pair or a bare
 * ID is parsed to a LookupId. With fromValueOnly set, a display value is resolved to an ID through
 * the cloned context's web. Reading back produces "id;#value", or just the value when valueOnly is
 * set, and joins multiple values in the bracket format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SharePoint.Client;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    internal class LookupConverter : ISharePointFieldConverter
    {
        /// <summary>
        /// Matches an optional "id;#" prefix followed by one or more "label|GUID" entries. IsMatch
        /// is unanchored, so such a run anywhere inside a longer string also counts.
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

        /// <summary>
        /// value must not be null, because ToString is called on it; SharePointFieldConverter
        /// filters null out before reaching here.
        /// </summary>
        public object ConvertToSharePoint(SharePointFieldDefinition field, object value, bool fromValueOnly)
        {
            if (value is FieldLookupValue)
            {
                return value;
            }

            var stringValue = value.ToString();

            if (string.IsNullOrEmpty(stringValue))
            {
                return stringValue;
            }

            if (stringValue.StartsWith("["))
            {
                // Pieces that come back as text (empty or taxonomy-like) or as null are removed by
                // the Where and OfType steps, so the array holds only resolved lookups.
                return MultiChoiceConverter.ConvertToSharePoint(stringValue)
                    .Select(x => HandleMultiChoiceResult(field, x, fromValueOnly))
                    .Where(x => x != null)
                    .OfType<FieldLookupValue>()
                    .ToArray();
            }

            if (Regex.IsMatch(stringValue, TAXONOMY_FIELD_REGEX))
            {
                return stringValue;
            }

            return CreateLookupValue(field, stringValue, fromValueOnly);
        }

        private object HandleMultiChoiceResult(SharePointFieldDefinition field, string value, bool fromValueOnly)
        {
            if (value.StartsWith("[") && !value.EndsWith("]"))
            {
                return null;
            }

            return ConvertToSharePoint(field, value, fromValueOnly);
        }

        private object CreateLookupValue(SharePointFieldDefinition field, string stringValue, bool fromValueOnly)
        {
            var lookupValue = new FieldLookupValue();

            if (stringValue.Contains(LOOKUP_PAIR_SEPARATOR))
            {
                // Only the ID part is used, so "5;#Sales" gives LookupId 5. Empty entries are
                // removed first, so ";#Sales" tries to parse "Sales" and int.Parse throws
                // FormatException.
                var splittedValue = stringValue.Split(new[] { LOOKUP_PAIR_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                lookupValue.LookupId = int.Parse(splittedValue[0]);
                return lookupValue;
            }

            if (!fromValueOnly)
            {
                // Without fromValueOnly, only a plain integer is accepted: "12" gives LookupId 12,
                // and anything else gives null.
                if (!int.TryParse(stringValue, out var id))
                {
                    return null;
                }

                lookupValue.LookupId = id;
                return lookupValue;
            }

            var lookupField = field as LookupSharePointFieldDefinition;

            if (lookupField == null)
            {
                throw ErrorHandling.CreateException("Invalid type for lookup field: '{0}'", field.GetType());
            }

            var lookupId = _context.Web.GetLookupId(lookupField, stringValue);

            // GetLookupId returns -1 when no item matches the value.
            if (lookupId == -1)
            {
                return null;
            }

            lookupValue.LookupId = lookupId;
            return lookupValue;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            return ConvertFromSharePoint(field, value, false);
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value, bool valueOnly)
        {
            if (value is IEnumerable<FieldLookupValue> lookupValues)
            {
                return MultiChoiceConverter.ConvertFromSharePoint(lookupValues
                    .Select(x => ConvertFromSharePoint(field, x, valueOnly))
                    .Cast<string>());
            }

            // Handles other sequences; for example, objects {"a","b"} become "a;b". Sequences of
            // FieldLookupValue were already handled above.
            if (value is IEnumerable<object> enumerableValue)
            {
                return enumerableValue.Aggregate(string.Empty, (x, y) => x + y + LOOKUP_LIST_SEPARATOR)
                    .TrimEnd(LOOKUP_LIST_SEPARATOR);
            }

            var fieldLookupValue = value as FieldLookupValue;

            if (fieldLookupValue == null)
            {
                return value;
            }

            if (!valueOnly)
            {
                // LookupId 3 with value "Sales" gives "3;#Sales", which CreateLookupValue parses
                // back to ID 3.
                return fieldLookupValue.LookupId + LOOKUP_PAIR_SEPARATOR + fieldLookupValue.LookupValue;
            }

            return fieldLookupValue.LookupValue;
        }
    }
}
