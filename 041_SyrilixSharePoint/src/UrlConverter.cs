using System;
using Microsoft.SharePoint.Client;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class UrlConverter : ISharePointFieldConverter
    {
        private const string SEPARATOR = ";#";

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value is FieldUrlValue)
            {
                return value;
            }

            var fieldUrlValue = GetFieldUrlValue(value.ToString());
            EnsureUrlProtocol(fieldUrlValue);
            return fieldUrlValue;
        }

        private static FieldUrlValue GetFieldUrlValue(string valueAsString)
        {
            var urlValue = new FieldUrlValue();
            if (valueAsString.Contains(SEPARATOR))
            {
                // Because empty entries are removed, ";#Docs" yields only "Docs", which becomes
                // the Url rather than the Description. Parts after the second are dropped.
                var parts = valueAsString.Split(new[] { SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                urlValue.Url = parts.Length > 0 ? parts[0] : string.Empty;
                if (parts.Length > 1)
                {
                    urlValue.Description = parts[1];
                }
            }
            else
            {
                urlValue.Url = valueAsString;
            }

            return urlValue;
        }

        private static void EnsureUrlProtocol(FieldUrlValue urlValue)
        {
            // Only the prefix is checked, so "https" URLs also pass. An empty Url is left empty.
            if (urlValue.Url.Length == 0 || urlValue.Url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase)
                || urlValue.Url.StartsWith("mailto:", StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            var initialUrl = urlValue.Url;
            urlValue.Url = "http://" + urlValue.Url;
            var message = string.Format(Texts.InvalidUrlProtocolWarningMessage, initialUrl, urlValue.Url);
            Logger.Write(LoggingLevel.Warning, message);
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            var urlValue = (FieldUrlValue)value;
            // The separator is always written, so an empty or null Description gives "url;#".
            return urlValue.Url + SEPARATOR + urlValue.Description;
        }
    }
}
