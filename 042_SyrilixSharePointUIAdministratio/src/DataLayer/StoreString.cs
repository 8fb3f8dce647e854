/*
 * Parses a stored connection reference into the identifiers used to find credentials. For
 * WebConfig locations, ApplicationId is the text after the first ':'. For SecureStore locations, a
 * fixed-length prefix is removed. The rest is read either as a bare application id or as key=value
 * pairs separated by ';'. ConnectionId starts as "connection" unless a pair sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.SharePoint.UI.Administration.Lists.Helper;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    internal class StoreString
    {
        private readonly string _givenString;
        private readonly ExternalStoreLocationType _location;

        public string ConnectionId { get; set; }

        /// <summary>
        /// Keys are matched after trimming and lowercasing, and each property accepts both a long
        /// key and a short key.
        /// </summary>
        private const string UserIdPattern = "userid";
        private const string PasswordIdPattern = "passwordid";
        private const string ConnectionIdPattern = "connectionid";
        private const string StoreApplicationIdPattern = "applicationid";

        private const string UserIdPattern2 = "user";
        private const string PasswordIdPattern2 = "password";
        private const string ConnectionIdPattern2 = "connection";
        private const string StoreApplicationIdPattern2 = "application";

        private const string WebApplicationIdPattern = ":";

        private const string DefaultConnectionId = "connection";

        public string UserId { get; set; }
        public string PasswordId { get; set; }
        public string ApplicationId { get; set; }

        private Char _separator = ';';
        private Char _valueSeparator = '=';

        public StoreString(string value, ExternalStoreLocationType location)
        {
            _givenString = value;
            _location = location;

            ConnectionId = DefaultConnectionId;

            SplitConnectionString();
        }

        private void SplitConnectionString()
        {
            switch (_location)
            {
                case ExternalStoreLocationType.WebConfig:
                    // IndexOf returns -1 when there is no ':', so the whole string becomes
                    // ApplicationId; "web:App1" gives "App1".
                    ApplicationId = _givenString.Substring(_givenString.IndexOf(WebApplicationIdPattern, StringComparison.Ordinal) + 1);

                    break;
                case ExternalStoreLocationType.SecureStore:
                    SplitConnectionStringForSecureStore();
                    break;
            }
        }

        private void SplitConnectionStringForSecureStore()
        {
            // Removes the first PATTERN_DATA_CONNECTIONSTRING_SECURESTORE.Length characters
            // without comparing them to the pattern. A shorter string makes Remove throw
            // ArgumentOutOfRangeException.
            string replacementString =
                _givenString.Remove(0, Constants.PATTERN_DATA_CONNECTIONSTRING_SECURESTORE.Length);

            // Text with neither ';' nor '=' is taken whole as ApplicationId, for example "App1".
            // The loop below then finds no pairs.
            if (!replacementString.Contains(_separator) && !replacementString.Contains(_valueSeparator))
                ApplicationId = replacementString;

            IEnumerable<string> splittedStoreString = replacementString.Split(_separator);
            foreach (string s in splittedStoreString)
            {
                // Entries without '=' are skipped, and only the first two parts count, so
                // "password=a=b" sets PasswordId to "a". Unknown keys are ignored, and a repeated
                // key overwrites the earlier one. For example, "application=App1; user=U;
                // password=P" sets ApplicationId "App1", UserId "U" and PasswordId "P".
                string[] splittedConnectionString = s.Split(_valueSeparator);

                if (splittedConnectionString.Length <= 1)
                    continue;

                string valueKey = splittedConnectionString[0].ToLower().Trim();
                string valueValue = splittedConnectionString[1].Trim();

                switch (valueKey)
                {
                    case UserIdPattern:
                    case UserIdPattern2:
                        UserId = valueValue;
                        break;
                    case PasswordIdPattern:
                    case PasswordIdPattern2:
                        PasswordId = valueValue;
                        break;
                    case ConnectionIdPattern:
                    case ConnectionIdPattern2:
                        ConnectionId = valueValue;
                        break;
                    case StoreApplicationIdPattern:
                    case StoreApplicationIdPattern2:
                        ApplicationId = valueValue;
                        break;
                }
            }
        }
    }
}
