/*
 * Converts user field values between text and SharePoint FieldUserValue objects, using two
 * injected delegates that map a user name to a lookup ID and back. Text is either a single name or
 * a bracketed list parsed through MultiChoiceConverter, with each entry converted recursively.
 * Values read from SharePoint become a name, or a joined list of names for multi-user fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class UserConverter : ISharePointFieldConverter
    {
        private readonly Func<int, string> _getUserName;

        private readonly Func<string, int> _getUserId;

        public UserConverter(Func<string, int> getUserId, Func<int, string> getUserName)
        {
            _getUserId = getUserId;
            _getUserName = getUserName;
        }

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value is FieldUserValue)
            {
                return value;
            }

            var stringValue = value?.ToString();

            // Null and empty input are returned unchanged rather than resolved to a user.
            if (string.IsNullOrEmpty(stringValue))
            {
                return stringValue;
            }

            if (stringValue.StartsWith("["))
            {
                // Multi Value, Format: [Value1],[Value2] ...
                return ParseMultiChoice(field, stringValue);
            }

            return CreateUserValue(stringValue);
        }

        private object ParseMultiChoice(SharePointFieldDefinition field, string stringValue)
        {
            var list = MultiChoiceConverter.ConvertToSharePoint(stringValue);

            // if there's an opening bracket but no ending backet, throw
            if (list.Any(x => x.StartsWith("[") && !x.EndsWith("]")))
            {
                throw ErrorHandling.CreateException($"Cannot convert '{stringValue}' to SharePoint multiple user values.");
            }

            // Each entry goes back through ConvertToSharePoint, so it resolves to a FieldUserValue
            // or null by the single-value path.
            return list.Select(x => ConvertToSharePoint(field, x)).Cast<FieldUserValue>().ToArray();
        }

        private object CreateUserValue(string stringValue)
        {
            var id = _getUserId(stringValue);

            // The ID lookup delegate reports an unknown user as -1, which yields null instead of a
            // value with an invalid ID.
            if (id != -1)
            {
                return new FieldUserValue() { LookupId = id };
            }

            return null;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            // Multi-user values are checked first; each element is turned into a name by the
            // single-value branch below before the names are joined.
            if (value is IEnumerable<FieldUserValue> userValues)
            {
                return MultiChoiceConverter.ConvertFromSharePoint(userValues
                    .Select(x => ConvertFromSharePoint(field, x))
                    .Cast<string>());
            }

            if (!(value is FieldUserValue userValue))
            {
                return null;
            }

            var userId = userValue.LookupId;
            return _getUserName(userId);
        }
    }
}
