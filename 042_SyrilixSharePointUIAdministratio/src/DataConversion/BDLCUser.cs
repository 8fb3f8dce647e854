/*
 * Turns a raw value (an int id, an "id;#name" string, a numeric string, or a group or login name)
 * into an SPFieldUserValue once, in the constructor, and keeps it with the web for later use.
 * GetBatchSetVarNode writes that value into SET_VAR_FORMAT for a batch, and IsEqualTo compares it
 * with an item's current field value, picking text, user or default comparison by field type. When
 * the value cannot be resolved it stays null, and both rendering and comparison treat null as an
 * empty value.
 */
using System;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    /// <summary>
    /// Handles the data conversion for SharePoint.
    /// </summary>
    internal class BDLCUser : BDLCField
    {
        private readonly SPFieldUserValue _value;
        private readonly SPWeb _web;

        /// <summary>
        /// Any exception is logged and swallowed, so construction never fails; _value then stays
        /// null, while _web is already set because it is assigned first.
        /// </summary>
        public BDLCUser(object value, SPWeb web, bool allowGroups)
        {
            try
            {
                _web = web;
                _value = TryGetUserValue(value, web, allowGroups);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.UnknownError, ex);
            }
        }

        /// <summary>
        /// Tries each form in turn: an int as a site user id, a string containing ";#" parsed
        /// directly, a numeric string as a site user id, a group by id or login name when
        /// allowGroups is set, and finally EnsureUser on the name. For example, "7" with no site
        /// user 7 and allowGroups true returns group 7 if one exists.
        /// </summary>
        private static SPFieldUserValue TryGetUserValue(object value, SPWeb web, bool allowGroups)
        {
            SPFieldUserValue userValue;
            // An int is tried as a site user id first; on failure it falls through and is
            // then handled in its string form.
            if (value is int)
            {
                try
                {
                    var user = web.SiteUsers.GetByID((int)value);
                    userValue = new SPFieldUserValue(web, user.ID, user.LoginName);
                    return userValue;
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.Internal, string.Format("Error in BDLCUser.TryGetUserValue: The given single userid <{0}> is not matching an existing user. Trying to match with group...", value), ex);
                }
            }

            // An int whose lookup failed becomes its string form, so it is retried as a numeric
            // string and then as a group id. Any other non-string type gives null here, which
            // returns null.
            var nameValue = value is int ? value.ToString() : value as string;

            try
            {
                if (string.IsNullOrEmpty(nameValue))
                {
                    userValue = null;
                    return userValue;
                }


                // The ";#" separator marks the "id;#name" lookup form, which SPFieldUserValue
                // parses itself with no user lookup.
                if (nameValue.Contains(";#"))
                {
                    userValue = new SPFieldUserValue(web, nameValue);
                    return userValue;
                }

                int id;
                var isValueId = int.TryParse(nameValue, out id);
                if (isValueId)
                {
                    try
                    {
                        var user = web.SiteUsers.GetByID(id);
                        userValue = new SPFieldUserValue(web, user.ID, user.LoginName);
                        return userValue;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(LogCategory.Internal, string.Format("Error in BDLCUser.TryGetUserValue: The given single userid <{0}> is not matching an existing user. Trying to match with group...", value), ex);
                    }
                }

                if (allowGroups)
                {
                    foreach (SPGroup group in web.Groups)
                    {
                        // A group matches when its id equals the parsed number or its login name
                        // equals the text, ignoring case. For example, "owners" matches a group
                        // whose login name is "Owners".
                        if ((!isValueId || !id.Equals(group.ID)) && !group.LoginName.Equals(nameValue, StringComparison.CurrentCultureIgnoreCase)) continue;
                     
                        userValue = new SPFieldUserValue(web, group.ID, group.LoginName);
                        return userValue;
                    }
                }
                // Reached only when no user or group matched; any exception EnsureUser throws
                // falls into the outer catch and yields null.
                var user2 = web.EnsureUser(nameValue);
                userValue = new SPFieldUserValue(web, user2.ID, user2.LoginName);
            }
            catch (Exception)
            {
                Logger.LogMessage(LogCategory.Settings, string.Format("Could not find userValue with name <{0}>.", nameValue));
                userValue = null;
            }
            return userValue;
        }

        /// <summary>
        /// Provides a SharePointFriendly formated value.
        /// </summary>
        /// <param name="internalFieldName"></param>
        /// <returns></returns>
        public override string GetBatchSetVarNode(string internalFieldName)
        {
            // With no resolved value, Author and Editor emit nothing at all, while any other field
            // gets a SetVar node with an empty value.
            if (_value == null)
            {
                //Skip these values as they will be overwritten through the configuration
                if (internalFieldName.Equals("Author") || internalFieldName.Equals("Editor"))
                    return string.Empty;

                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
            }

            // SPFieldUserValue.ToString gives the "id;#name" form that SharePoint lists store.
            return string.Format(SET_VAR_FORMAT, internalFieldName, GetBatchFriendlyUserValue(_value));
        }

        private static string GetBatchFriendlyUserValue(SPFieldUserValue userValue)
        {
            if (userValue != null)
            {
                return userValue.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Compares this decorator with a specific <see cref="SPField"/> and a specific <see cref="SPListItem"/>. 
        /// </summary>
        /// <param name="field"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            object rawValue = item[field.Id];
            // If either side is null, only the null/empty rule decides equality, so the
            // type-specific comparisons below always see a non-null _value and rawValue.
            if (AtLeastOneValueIsNullOrEmpty(rawValue))
            {
                return CompareNullOrEmpty(rawValue);
            }

            switch (field.Type)
            {
                case SPFieldType.Text:
                case SPFieldType.Note:
                    if (_value != null)
                    {
                        // Text and Note fields hold the value as plain text, so the stored text is
                        // compared with the serialized "id;#name" form.
                        return rawValue.ToString() == GetBatchFriendlyUserValue(_value);
                    }
                    return false; //Hack: avoid neverending loop, class user will always be null when called from this object
                case SPFieldType.User:
                    return CompareUserValue(rawValue);
                default:
                    // Other field types fall back to comparing the two string forms.
                    return rawValue.ToString() == _value.ToString();
            }
        }

        private bool CompareUserValue(object rawValue)
        {
            try
            {
                // The raw item value is parsed as an "id;#name" string against the stored web; any
                // failure in parsing or comparing is logged and counts as not equal.
                var externalUserValue = new SPFieldUserValue(_web, rawValue as string);
                return externalUserValue.IsEqualTo(_value);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.UnknownError, ex);
                return false;
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
        {
            return (rawValue == null || _value == null);
        }

        private bool CompareNullOrEmpty(object rawValue)
        {
            if (_value == null)
            {
                // An unresolved value equals an item value that is null or renders as an empty
                // string.
                return rawValue == null || string.IsNullOrEmpty(rawValue.ToString());
            }
            return _value.Equals(rawValue);
        }

        /// <summary>
        /// Gets the <see cref="SPFieldUserValue"/>.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the same text that the batch node uses, or an empty string when the value is
            // unresolved.
            return GetBatchFriendlyUserValue(_value);
        }
    }
}
