/*
 * Wraps one incoming value for one SharePoint field so it can be written as a batch SetVar node
 * and compared with what a list item already holds. BDLCObject joins any number of objects into
 * one string and has rules for text and note fields only. BDLCString converts a single value and
 * adds type-specific rules for numbers, percentages, URLs, dates, choices, lookups, users,
 * booleans, currency and key-value lookup fields. In both classes the write path
 * (GetBatchSetVarNode) and the compare path (IsEqualTo) share the stored string and the saved
 * field type. Some compare helpers change that state, so calling IsEqualTo before
 * GetBatchSetVarNode can change what gets written. BDLCTypeMapping pairs a wrapper type with a
 * field type name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint.WebControls;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    /// <summary>
    /// Handles the data conversion for SharePoint.
    /// </summary>
    internal class BDLCObject : BDLCField
    {
        #region Variables

        /// <summary>
        /// Starts as the field's own type; CompareNote overwrites it with Note, which switches off
        /// the length cut in GetBatchSetVarNode for the rest of the object's life.
        /// </summary>
        private SPFieldType _fieldType;
        private SPField _field;

        #endregion

        #region Publics

        /// <summary>
        /// Returns the joined text built by the constructor; it starts empty and is not reassigned
        /// anywhere else in this class.
        /// </summary>
        public string ExternalValue
        {
            get { return _value; }
        }
        private string _value = string.Empty;
        #endregion

        /// <summary>
        /// Concatenates the ToString text of every object in order, with no separator, and keeps
        /// the field for later type checks.
        /// </summary>
        public BDLCObject(SPField field, params object[] objs)
        {
            foreach (object obj in objs)
            {
                try
                {
                    // A null entry throws here and is skipped by the empty catch, so {"a", null,
                    // 5} gives "a5".
                    _value += obj.ToString();
                }
                catch (Exception)
                {
                }
            }

            _fieldType = field.Type;
            _field = field;
        }

        /// <summary>
        /// Provides a SharePointFriendly formated value.
        /// </summary>
        /// <param name="internalFieldName"></param>
        /// <returns></returns>
        public override string GetBatchSetVarNode(string internalFieldName)
        {
            // An empty value still yields a SetVar node with empty content.
            if (ExternalValue == String.Empty)
            {
                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
            }

            // Escaping comes first, then the length cut, then HTML encoding, so the encoded text
            // placed in the batch can be longer than MAX_LENGTH.
            string content = Helpers.SqlEscape(ExternalValue);

            // Non-note fields keep only the first MAX_LENGTH characters and note fields keep their
            // full length; CompareText cuts the external value the same way, so a long value
            // written here later compares equal.
            if (_fieldType != SPFieldType.Note && _value.Length > Constants.MAX_LENGTH)
            {
                content = _value.Substring(0, Constants.MAX_LENGTH);
            }

            content = SPHttpUtility.HtmlEncode(content);
            // If nothing but whitespace remains after encoding, each space becomes the numeric
            // entity &#32;, so three spaces are written as &#32;&#32;&#32;.
            if (content.Trim() == string.Empty)
            {
                content = content.Replace(" ", "&#32;");
            }

            return string.Format(SET_VAR_FORMAT, internalFieldName, content);
        }

        /// <summary>
        /// Compares this decorator with a specific <see cref="SPField"/> and a specific <see cref="SPListItem"/>. 
        /// </summary>
        /// <param name="field"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool IsEqualTo(SPField field, SPListItem item)
        {
            // The item's current value is read by field id, so the field's display or internal
            // name plays no part in the lookup.
            object rawValue = item[field.Id];

            // A null item value is settled here: it matches an empty external value and nothing
            // else, because string.Equals(null) is false.
            if (AtLeastOneValueIsNullOrEmpty(rawValue))
            {
                return CompareNullOrEmpty(rawValue);
            }

            // Fast path: both tests succeed only when the item value is a string with exactly the
            // same characters.
            if (ExternalValue == rawValue as string || ExternalValue.Equals(rawValue))
            {
                return true;
            }

            // Any field type other than Text or Note falls back to plain equality of the item
            // value's ToString text.
            switch (field.Type)
            {
                case SPFieldType.Text:
                    return CompareText(rawValue);
                case SPFieldType.Note:
                    return CompareNote(field, rawValue);
                default:
                    return rawValue.ToString() == ExternalValue;
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object internalValue)
        {
            return (internalValue == null || ExternalValue == null);
        }

        private bool CompareNullOrEmpty(object rawValue)
        {
            return ExternalValue.Equals(string.Empty) || ExternalValue.Equals(rawValue);
        }

        private bool CompareNote(SPField field, object internalValue)
        {
            // This assignment stays on the object, so after one note comparison GetBatchSetVarNode
            // no longer truncates the value.
            _fieldType = SPFieldType.Note;

            string content = internalValue.ToString();
            string value = ExternalValue;

            // The cast throws for fields that are not multi-line text; IsEqualTo calls this method
            // only for Note fields.
            var noteField = (SPFieldMultiLineText)field;
            if (noteField.RichText)
            {
                // For rich text, both sides go through the same three steps in the same order, so
                // differences in tag case, blanks or an outer div do not cause a mismatch; entity
                // decoding comes last.
                content = Helpers.LowerHtmlTagsAndRemoveBlanks(content);
                value = Helpers.LowerHtmlTagsAndRemoveBlanks(value);

                content = Helpers.StripOuterDivTag(content);
                value = Helpers.StripOuterDivTag(value);

                content = System.Web.HttpUtility.HtmlDecode(content);
                value = System.Web.HttpUtility.HtmlDecode(value);
            }

            var equals = value.Equals(content);
            // A strict mismatch gets a second chance with control characters removed.
            if (!equals) return CompareWithoutC0Chars(value, content);

            return true;
        }

        private bool CompareText(object internalValue)
        {
            // The external value is cut to MAX_LENGTH just as the write path does, so a value that
            // was truncated on write still counts as equal.
            string value = ExternalValue.Length > Constants.MAX_LENGTH
                               ? ExternalValue.Substring(0, Constants.MAX_LENGTH)
                               : ExternalValue;
            string content = internalValue.ToString();
            // Uses a culture-invariant comparison rather than ordinal; a mismatch is retried
            // without control characters.
            bool equals = value.Equals(internalValue.ToString(), StringComparison.InvariantCulture);

            if (!equals) return CompareWithoutC0Chars(value, content);

            return true;
        }

        // Compares values without control characters within the C0 range.
        // https://en.wikipedia.org/wiki/Control_character
        // http://www.asciitable.com/
        private static bool CompareWithoutC0Chars(string value1, string value2)
        {
            // Eight characters are removed: null, plus every character from alert to carriage
            // return. For example "a\r\nb" and "ab" compare equal, while other control characters
            // such as escape still count.
            string[] c0ControlChars =
            {
                "\0",   // Null
                "\x07", // Alert
                "\x08", // Backspace
                "\x09", // Horizontal Tab
                "\x0A", // Line Feed
                "\x0B", // Vertical Tab
                "\x0C", // Form Feed
                "\x0D"  // Carriage Return
            };

            foreach (var controlChar in c0ControlChars)
            {
                value1 = value1.Replace(controlChar, string.Empty);
                value2 = value2.Replace(controlChar, string.Empty);
            }

            // The final test is ordinal and case-sensitive.
            return value1.Equals(value2);
        }

        /// <summary>
        /// Returns the full value of <code>BDLCObject</code>. Useful for debugging or
        /// reporting. To access the string in the right format always use
        /// <code>ExternalValue</code>.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return _value;
        }
    }

    /// <summary>
    /// Converts one value for one field using type-specific write formatting and comparison rules;
    /// unlike BDLCObject, it writes nothing at all for empty system columns.
    /// </summary>
    internal class BDLCString : BDLCField
    {
        #region Variables

        /// <summary>
        /// Starts as the field's type; CompareNote changes it to Note, which disables the length
        /// cut on a later write.
        /// </summary>
        private SPFieldType _fieldType;
        private SPField _field;

        #endregion

        #region Publics

        public string ExternalValue
        {
            get { return _value; }
        }
        /// <summary>
        /// Stays empty for DBNull or the binary null marker, and CompareDateTime clears it for
        /// dates before the minimum.
        /// </summary>
        private string _value = string.Empty;

        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="field"></param>
        public BDLCString(object value, SPField field)
        {
            // A hidden EventType field carries a calendar event type name. That name is parsed
            // case-insensitively into CalendarEventTypes and stored as its integer; a name that is
            // not an enum member makes Enum.Parse throw out of the constructor.
            if (field.InternalName == "EventType" && field.Hidden)
            {
                var calendarEventType =
                    (CalendarEventTypes)Enum.Parse(typeof(CalendarEventTypes), value.ToString(), true);
                value = (int)calendarEventType;
            }

            // The binary null marker is turned into DBNull, so both kinds of null leave _value
            // empty.
            if (Constants.BinaryNull.Equals(value))
            {
                value = DBNull.Value;
            }

            if (value != DBNull.Value)
            {
                // Convert.ToString formats numbers and dates with the current culture, while
                // CompareNumber and CompareCurrency parse with the web's locale.
                _value = Convert.ToString(value);
            }

            _fieldType = field.Type;
            _field = field;
        }
        
        /// <summary>
        /// Provides a SharePointFriendly formated value.
        /// </summary>
        /// <param name="internalFieldName"></param>
        /// <returns></returns>
        public override string GetBatchSetVarNode(string internalFieldName)
        {
            // For an empty value, Created, Modified, Author and Editor return an empty string, so
            // no SetVar node is emitted for them; any other column gets a node with empty content.
            if (ExternalValue == String.Empty)
            {
                //Skip these values as SharePoint will take care of
                if (internalFieldName.Equals("Created") || internalFieldName.Equals("Modified"))
                    return string.Empty;
                //Skip these values as they will be overwritten through the configuration
                else if (internalFieldName.Equals( "Author") || internalFieldName.Equals("Editor"))
                    return string.Empty;

                return string.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
            }

            string content = Helpers.SqlEscape(ExternalValue);
            // Number fields are reformatted through Helpers.FormatNumber and written in the
            // invariant culture. Percentage fields then go through
            // PercentValue.GetSharePointPercent with the web's locale, which needs the ParentList
            // and ParentWeb chain to be reachable.
            if (_field.Type == SPFieldType.Number) content = Helpers.FormatNumber(content).ToString(CultureInfo.InvariantCulture);
            if (_field.Type == SPFieldType.Number && ((SPFieldNumber)_field).ShowAsPercentage) content = PercentValue.GetSharePointPercent(content, _field.ParentList.ParentWeb.Locale);

            // Non-note values longer than MAX_LENGTH are cut to their first MAX_LENGTH characters.
            if (_fieldType != SPFieldType.Note && _value.Length > Constants.MAX_LENGTH)
            {
                content = _value.Substring(0, Constants.MAX_LENGTH);
            }

            content = SPHttpUtility.HtmlEncode(content);
            if (content.Trim() == string.Empty)
            {
                content = content.Replace(" ", "&#32;");
            }


            if (_fieldType == SPFieldType.URL && !content.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) && 
                !content.StartsWith(@"\", StringComparison.InvariantCultureIgnoreCase))
            {
                content = string.Format("http://{0}", content);
            }

            if (_fieldType == SPFieldType.URL && content.StartsWith(@"\\", StringComparison.InvariantCultureIgnoreCase))
            {
                content = content.Replace(@"\\", @"file://");
            }

            // The SharePoint separator is swapped for the URL field separator, and a comma is used
            // as the separator only when no URL field separator is present; CompareUrl applies the
            // same two steps, so written and compared values agree.
            if (_fieldType == SPFieldType.URL && content.Contains(Constants.SeparatorSharePoint))
            {
                content = content.Replace(Constants.SeparatorSharePoint, Constants.SeparatorUrlField);
            }
            if (_fieldType == SPFieldType.URL && !content.Contains(Constants.SeparatorUrlField) && content.Contains(Constants.SeparatorComma))
            {
                content = content.Replace(Constants.SeparatorComma, Constants.SeparatorUrlField);
            }

            // A DateTime value containing a Z, in any case and anywhere in the text, is parsed
            // from the raw external value as UTC. It is then moved to the server's local time and
            // written as yyyy-MM-ddTHH:mm:ss without an offset, replacing the encoded content
            // built above.
            if (_fieldType == SPFieldType.DateTime && ExternalValue.ToUpper().Contains("Z"))
            {
                var cultureKind = DateTime.Parse(ExternalValue, null, DateTimeStyles.AdjustToUniversal);
                var localTimeKind = cultureKind.ToLocalTime();
                content = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", localTimeKind);
            }

            return string.Format(SET_VAR_FORMAT, internalFieldName, content);
        }

        /// <summary>
        /// Returns the full value of <code>BDLCString</code>. Useful for debugging or
        /// reporting. To access the string in the right format always use
        /// <code>ExternalValue</code>.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return _value;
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

            if (AtLeastOneValueIsNullOrEmpty(rawValue))
            {
                return CompareNullOrEmpty(rawValue);
            }

            if (ExternalValue == rawValue as string || ExternalValue.Equals(rawValue))
            {
                return true;
            }
 
            //Treat Key Value Lookup fields first 
            if(field.Type == SPFieldType.Invalid)
            {
                if (field.FieldRenderingControl.GetType().FullName.Equals(Constants.KVLC_TYPENAME))
                {
                    return CompareKeyLookupValue(field, item);
                }
            }

            switch (field.Type)
            {
                case SPFieldType.Text:
                    return CompareText(rawValue);
                case SPFieldType.Number:
                    return CompareNumber(field, rawValue);
                case SPFieldType.Note:
                    return CompareNote(field, rawValue);
                case SPFieldType.DateTime:
                    return CompareDateTime(field, rawValue);
                case SPFieldType.Choice:
                    return CompareChoice(field, rawValue);
                case SPFieldType.Lookup:
                    return CompareLookup(rawValue);
                // Recurrence and AllDayEvent flags are compared as booleans too.
                case SPFieldType.Boolean:
                case SPFieldType.Recurrence:
                case SPFieldType.AllDayEvent:
                    return CompareBoolean(rawValue);
                case SPFieldType.Currency:
                    return CompareCurrency(field, rawValue);
                case SPFieldType.URL:
                    return CompareUrl(rawValue);
                case SPFieldType.User:
                    return CompareUser(field, item, rawValue);
                default:
                    return rawValue.ToString() == ExternalValue;
            }
        }

        private bool AtLeastOneValueIsNullOrEmpty(object internalValue)
        {
            return (internalValue == null || ExternalValue == null);
        }

        private bool CompareNullOrEmpty(object rawValue)
        {
            return ExternalValue.Equals(string.Empty) || ExternalValue.Equals(rawValue);
        }

        /// <summary>
        /// A field that is not an SPFieldChoice never matches; otherwise the stored choice text
        /// must equal the external value exactly, case included.
        /// </summary>
        private bool CompareChoice(SPField field, object internalValue)
        {
            var choice = field as SPFieldChoice;
            if (choice == null) return false;

            string choiceValue = Convert.ToString(internalValue);
            return choiceValue.Equals(ExternalValue);
        }

        private bool CompareUser(SPField field, SPListItem listItem, object internalValue)
        {
            // Multi-user values arrive as a collection and are compared as sets; single values go
            // on to the alternatives below.
            if(internalValue is SPFieldUserValueCollection)
                return CompareMultiUser(internalValue, listItem.Web);
            BdlcLookupValue userValue = new BdlcLookupValue(internalValue.ToString());
            BdlcLookupValue userExternalValue = new BdlcLookupValue(ExternalValue);

            // Any one test is enough: the same resolved user; the external value equal to the
            // stored display name, the stored id, or the whole stored text ignoring case; the same
            // parsed id other than -1; or the same non-empty display name ignoring case. Because
            // && binds tighter than ||, the non-empty check applies only to the last test.
            // TryEnsureUsers runs first and may call SPWeb.EnsureUser, which can add users to the
            // web during a comparison.
            return TryEnsureUsers(field, listItem, internalValue) || 
                userValue.LookupValue.Equals(ExternalValue) || 
                userValue.LookupId.ToString().Equals(ExternalValue) || 
                internalValue.ToString().ToLower().Equals(ExternalValue.ToLower()) || 
                    (userValue.LookupId.Equals(userExternalValue.LookupId) && 
                    userValue.LookupId != -1) || 
                    userValue.LookupValue.Equals(userExternalValue.LookupValue, StringComparison.CurrentCultureIgnoreCase) && 
                    !string.IsNullOrEmpty(userValue.LookupValue);
        }

        /// <summary>
        /// Resolves both sides to SPUser objects and matches them by ID or by name ignoring case;
        /// any exception, including a user that cannot be resolved, yields false.
        /// </summary>
        private bool TryEnsureUsers(SPField field, SPListItem listItem, object internalValue)
        {
            try
            {
                if (field.Type != SPFieldType.User) return false;

                SPWeb web = listItem.Web;
                SPFieldUserValue internalUserValue = new SPFieldUserValue(web, internalValue as string);
                // If the parsed value has no user, its display text is handed to EnsureUser
                // instead.
                SPUser internalUser = internalUserValue.User ?? web.EnsureUser(internalUserValue.LookupValue);
                SPFieldUserValue externalUserValue = new SPFieldUserValue(web, ExternalValue);
                SPUser externalUser = externalUserValue.User ?? web.EnsureUser(externalUserValue.LookupValue);

                return externalUser.ID.Equals(internalUser.ID) || externalUser.Name.Equals(internalUser.Name, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool CompareMultiUser(object internalValue, SPWeb web)
        {
            var internalUserValueCollection = (SPFieldUserValueCollection)internalValue;
            // The external string is parsed into a user collection on the item's web.
            var externalUserValueCollection = new SPFieldUserValueCollection(web, ExternalValue);

            // An empty stored collection matches only an empty external value.
            if(internalUserValueCollection.Count==0)
            {
                return string.IsNullOrEmpty(ExternalValue);
            }

            // Counts must match and each side must be contained in the other. Example: stored {A,
            // A} and external {A, B} have equal counts and every stored user is found, but B is
            // missing from the stored side, so the result is false.
            if (externalUserValueCollection.Count != internalUserValueCollection.Count) return false;
            if (!UserCollectionContainsUserCollection(internalUserValueCollection, externalUserValueCollection))
            {
                return false;
            }
            return UserCollectionContainsUserCollection(externalUserValueCollection, internalUserValueCollection);
        }

        private static bool UserCollectionContainsUserCollection(IEnumerable<SPFieldUserValue> collectionToIterate,
                                                                 SPFieldUserValueCollection collectionToSearch)
        {
            foreach (
                SPFieldUserValue userValue in collectionToIterate)
            {
                Logger.LogMessage(
                    LogCategory.Debug,
                    string.Format("UserName: {0}, UserId: {1}", userValue.LookupId, userValue.LookupValue),
                    Microsoft.SharePoint.Administration.TraceSeverity.Verbose);
                var eUserValue = userValue;
                // A user counts as found when either its lookup id or its lookup value matches,
                // ordinal; the first user not found ends the scan with false.
                if (collectionToSearch.Exists(user => user.LookupId == eUserValue.LookupId || user.LookupValue == eUserValue.LookupValue)) continue;
                return false;
            }
            return true;
        }

        private bool CompareLookup(object rawValue)
        {
            // Multi-value lookups are compared by their whole ToString text, and an empty
            // collection matches only an empty external value.
            var lookupValues = rawValue as SPFieldLookupValueCollection;

            if (lookupValues != null)
            {
                if (lookupValues.Count == 0)
                {
                    return string.IsNullOrEmpty(ExternalValue);
                }
                else
                    return lookupValues.ToString().Equals(ExternalValue);
            }

            try
            {
                // A single lookup is parsed from its stored id;#value text and matches on the
                // value, the id or the whole text, all ordinal; if parsing fails, the error is
                // logged and only the whole text is compared.
                var lookup = new SPFieldLookupValue(rawValue.ToString());
                var value = lookup.LookupValue;
                var id = lookup.LookupId.ToString();
                return value.Equals(ExternalValue) || id.Equals(ExternalValue) || rawValue.ToString().Equals(ExternalValue);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, string.Format("Unable to parse lookup value <{0}>, using limited comparison now.", rawValue), ex);
                return rawValue.ToString().Equals(ExternalValue);
            }
        }

        private bool CompareBoolean(object internalValue)
        {
            bool value;
            // Stored values that Convert.ToBoolean rejects with a FormatException, such as the
            // string "1", are read as integers, so "1" gives true and "0" gives false.
            try
            {
                value = Convert.ToBoolean(internalValue);
            }
            catch (FormatException)
            {
                int intValue = Convert.ToInt32(internalValue);
                value = Convert.ToBoolean(intValue);
            }
            bool external;

            // The external value must be text that bool.TryParse accepts, such as "True" or
            // "false"; an external "1" never matches.
            return bool.TryParse(ExternalValue, out external) && external.Equals(value);
        }

        private bool CompareNumber(SPField field, object internalValue)
        {
            var numberField = field as SPFieldNumber;
            if (numberField == null) return false;

            double numberValue;
            // The external text is parsed with the web's locale, so under a German locale "1,5"
            // reads as 1.5; text that cannot be parsed means no match.
            if (!double.TryParse(ExternalValue, NumberStyles.Number, field.ParentList.ParentWeb.Locale, out numberValue))
            {   // Nothing to compare so return false
                return false;
            }

            double internalNumber = Convert.ToDouble(internalValue);

            // Percentage fields pass the stored number through PercentValue.GetDecimalPercent
            // before the comparison.
            if (numberField.ShowAsPercentage) internalNumber = PercentValue.GetDecimalPercent(internalNumber);

            // This is exact double equality, with no tolerance.
            return numberValue.Equals(internalNumber);
        }

        private bool CompareCurrency(SPField field, object internalValue)
        {
            var currencyField = field as SPFieldCurrency;
            if (currencyField == null) return false;

            double currencyValue;
            // Currency text is parsed with the web's locale like numbers, and the result is
            // compared with the stored amount by exact double equality.
            if (!double.TryParse(ExternalValue, NumberStyles.Number, field.ParentList.ParentWeb.Locale, out currencyValue))
            {   // Nothing to compare so return false
                return false;
            }

            double internalCurrency = Convert.ToDouble(internalValue);
            return currencyValue.Equals(internalCurrency);
        }

        private bool CompareUrl(object internalValue)
        {
            // The external URL is normalised with the same separator rules as GetBatchSetVarNode
            // before the comparison.
            string url = this.ExternalValue;  // Handle semicolon.
            if (url.Contains(Constants.SeparatorSharePoint))
            {
                url = url.Replace(Constants.SeparatorSharePoint, Constants.SeparatorUrlField);
            }
            if (!url.Contains(Constants.SeparatorUrlField) && url.Contains(Constants.SeparatorComma))
            {
                url = url.Replace(Constants.SeparatorComma, Constants.SeparatorUrlField);
            }

            var urlValue = new SPFieldUrlValue(internalValue.ToString());
            if (!url.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) && !url.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                url = string.Format("http://{0}", url);
            }
            string descr = urlValue.Url;
            // Matches either the stored URL part or the whole stored text, ignoring case.
            return descr.Equals(url, StringComparison.InvariantCultureIgnoreCase) || internalValue.ToString().Equals(url, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// CompareDateTime rejects any external date earlier than this constant.
        /// </summary>
        private static readonly DateTime SharePointDateTimeMinValue = new DateTime(1900, 1, 1);

        private bool CompareDateTime(SPField field, object internalValue)
        {
            var dateTimeField = field as SPFieldDateTime;
            if(dateTimeField == null)
            {
                return false;
            }

            // The stored value is converted directly; if its text contains a Z it is parsed again
            // and kept in UTC.
            var internalTime = Convert.ToDateTime(internalValue);
            if(internalValue.ToString().Contains("Z"))
            {
                internalTime = DateTime.Parse(internalValue.ToString(), null, DateTimeStyles.AdjustToUniversal);
            }
            DateTime externalTime;
            
            // External text is parsed with the current culture, and text that cannot be parsed
            // never matches.
            if(!DateTime.TryParse(ExternalValue, out externalTime))
            {
                return false;
            }

            // An external value containing a Z is parsed as UTC and moved to local time, the same
            // conversion the write path uses.
            if (ExternalValue.Contains("Z"))
            {
                externalTime = DateTime.Parse(ExternalValue, null, DateTimeStyles.AdjustToUniversal);
                externalTime = externalTime.ToLocalTime();
            }

            // An external date before the minimum also clears _value, so a later
            // GetBatchSetVarNode writes an empty SetVar node for this field.
            if(externalTime < SharePointDateTimeMinValue)
            {
                _value = string.Empty;
                return false;
            }

            // Date-only fields compare short date strings, so different times on the same day
            // still match.
            if (dateTimeField.DisplayFormat == SPDateTimeFieldFormatType.DateOnly)
            {
                string externalC = externalTime.ToShortDateString();
                string internalC = internalTime.ToShortDateString();
                return externalC.Equals(internalC);
            }

            // Other fields compare the current culture's general format, which shows seconds, so
            // differences below one second are ignored.
            string external = externalTime.ToString(DateTimeFormatInfo.CurrentInfo);
            string i = internalTime.ToString(DateTimeFormatInfo.CurrentInfo);

            return external.Equals(i);
        }

        private bool CompareNote(SPField field, object internalValue)
        {
            // As in BDLCObject, comparing a note field marks this object as Note, which turns off
            // the length cut on a later write.
            _fieldType = SPFieldType.Note;

            string content = internalValue.ToString();
            string value = ExternalValue;

            // The cast succeeds only for multi-line text fields; rich text is normalised on both
            // sides before the comparison.
            var noteField = (SPFieldMultiLineText)field;
            if (noteField.RichText)
            {
                content = Helpers.LowerHtmlTagsAndRemoveBlanks(content);
                value = Helpers.LowerHtmlTagsAndRemoveBlanks(value);

                content = Helpers.StripOuterDivTag(content);
                value = Helpers.StripOuterDivTag(value);

                content = System.Web.HttpUtility.HtmlDecode(content);
                value = System.Web.HttpUtility.HtmlDecode(value);
            }

            var equals = value.Equals(content);
            if (!equals) return CompareWithoutC0Chars(value, content);

            return true;
        }

        private bool CompareText(object internalValue)
        {
            // Cutting the external value to MAX_LENGTH mirrors the write path.
            string value = ExternalValue.Length > Constants.MAX_LENGTH
                ? ExternalValue.Substring(0, Constants.MAX_LENGTH)
                : ExternalValue;
            string content = internalValue.ToString();
            bool equals = value.Equals(internalValue.ToString(), StringComparison.InvariantCulture);

            if (!equals) return CompareWithoutC0Chars(value, content);

            return true;
        }

        // Compares values without control characters within the C0 range.
        // https://en.wikipedia.org/wiki/Control_character
        // http://www.asciitable.com/
        private static bool CompareWithoutC0Chars(string value1, string value2)
        {
            // The same eight control characters as in BDLCObject are removed from both sides
            // before an ordinal comparison.
            string[] c0ControlChars =
            {
                "\0",   // Null
                "\x07", // Alert
                "\x08", // Backspace
                "\x09", // Horizontal Tab
                "\x0A", // Line Feed
                "\x0B", // Vertical Tab
                "\x0C", // Form Feed
                "\x0D"  // Carriage Return
            };

            foreach (var controlChar in c0ControlChars)
            {
                value1 = value1.Replace(controlChar, string.Empty);
                value2 = value2.Replace(controlChar, string.Empty);
            }

            return value1.Equals(value2);
        }

        /// <summary>
        /// Resolves the external key to its display text through the lookup list named in the field
        /// schema, then compares that text, or the raw key, with the stored value. Errors are
        /// logged, and both errors and a schema root without attributes end in a plain CompareText.
        /// </summary>
        private bool CompareKeyLookupValue(SPField field, SPListItem item)
        {
            try
            {
                #region Helping Variables
                string kvlcSwMode = "(Shareware Modus)";
                string kvlcSwMode2 = "(Shareware Mode)";
                #endregion

                #region Get SPListItem from Schema
                object internalValue = item[field.Id];

                //get internalvalue of SPListItem
                SPWeb web = item.Web;
                XmlDocument doc = new XmlDocument();

                // The schema's root element must carry LookupList, LookupKeyField and
                // LookupDispField as GUID strings; a missing attribute throws and leads to the
                // CompareText fallback.
                doc.LoadXml(field.SchemaXml);
                if (doc.FirstChild.Attributes != null)
                {
                    string valLookupList = doc.FirstChild.Attributes["LookupList"].Value;
                    string valLookupKeyField = doc.FirstChild.Attributes["LookupKeyField"].Value;
                    string valLookupDispField = doc.FirstChild.Attributes["LookupDispField"].Value;

                    SPList list = web.Lists[new Guid(valLookupList)];
                    // Items of the lookup list are scanned until the first one whose key field
                    // text equals the external value. That item's display field becomes kvlcValue,
                    // which stays empty if no row matches; it becomes null if the display value is
                    // not a string.
                    string kvlcValue = string.Empty;
                    
                    //get externalvalue of kvlc and get the existing key of kvlc for external value
                    foreach (SPListItem row in list.Items)
                    {
                        string keyVal = row[new Guid(valLookupKeyField)] != null ? row[new Guid(valLookupKeyField)].ToString() : string.Empty;
                        if (keyVal.Equals(ExternalValue))
                        {
                            kvlcValue = row[new Guid(valLookupDispField)] as string;
                            break;
                        }
                    }
                    
                    //eventually need to remove shareware mode msg
                    string internalString = internalValue.ToString();

                    // Both marker texts are removed and the result is trimmed, so a stored value
                    // carrying such a suffix still matches.
                    if (internalString.Contains(kvlcSwMode2) || internalString.Contains(kvlcSwMode))
                        internalString = internalString.Replace(kvlcSwMode, string.Empty).Replace(kvlcSwMode2, string.Empty).Trim();

                    #endregion

                    // Ordinal match against either the resolved display text or the external key
                    // itself.
                    return internalString.Equals(kvlcValue) || internalString.Equals(ExternalValue);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal,"An error occurred on comparing the KVLC Lookup Value: " + ExceptionMessage.GetUserFriendly(ex), ex);
            }

            return CompareText(item[field.Id]);
        }
    }

    /// <summary>
    /// Holds a pair made of a wrapper type and a field type name; both setters are public, so
    /// either can change after construction.
    /// </summary>
    public class BDLCTypeMapping
    {
        public BDLCTypeMapping(Type bdlcType, string spFieldType)
        {
            BDLCType = bdlcType;
            SPFieldType = spFieldType;
        }
        public Type BDLCType { get; set; }
        public string SPFieldType { get; set; }
    }
}
