/*
 * Converts user field values between SharePoint and text using two supplied lookups, name to id
 * and id to name. Text starting with "[" is split into several users, each converted on its own,
 * and a single name becomes a FieldUserValue by id. In the other direction, each FieldUserValue
 * becomes its user name, and a collection of them is joined back through MultiChoiceConverter.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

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
            // Values already in SharePoint form pass through unchanged, and empty text is returned
            // as is.
            if (value is FieldUserValue)
                return value;

            var stringValue = value.ToString();

            if (String.IsNullOrEmpty(stringValue))
                return stringValue;

            return stringValue.StartsWith("[") ? ParseMultiChoice(field, stringValue) : CreateUserValue(stringValue);
        }

        private object ParseMultiChoice(SharePointFieldDefinition field, string stringValue)
        {
            var values = MultiChoiceConverter.ConvertToSharePoint(stringValue);

            if (values.Any(x => x.StartsWith("[") && !x.EndsWith("]")))
                //the StringSplitOptions.RemoveEmptyEntries option may cause that results in an array entry that then starts with [
                //and never reaching the trailing ]
                throw ErrorHandling.CreateException($"Cannot convert '{stringValue}' to SharePoint multiple user values.");

            // Each part goes back through ConvertToSharePoint, so an unknown user becomes null in
            // the array rather than failing the cast.
            return values
                .Select(x => ConvertToSharePoint(field, x))
                .Cast<FieldUserValue>()
                .ToArray();
        }

        private object CreateUserValue(string stringValue)
        {
            var userId = _getUserId(stringValue);
            // An id of -1 from the lookup means no user matched, which gives null.
            return userId == -1 ? null : new FieldUserValue { LookupId = userId };
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            // Collections are checked first; each element is converted on its own and the names
            // are joined.
            var multiValue = value as IEnumerable<FieldUserValue>;

            if (multiValue != null)
            {
                return MultiChoiceConverter.ConvertFromSharePoint(multiValue
                    .Select(x => ConvertFromSharePoint(field, x))
                    .Cast<string>());
            }

            var userValue = value as FieldUserValue;

            // Values that are neither a collection nor a single FieldUserValue give null.
            if (userValue == null)
                return null;

            int userId = userValue.LookupId;
            return _getUserName(userId);
        }
    }
}
