using System;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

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

            var urlValue = GetFieldUrlValue(value.ToString());

            EnsureUrlProtocol(urlValue);

            return urlValue;
        }

        private static FieldUrlValue GetFieldUrlValue(string valueAsString)
        {
            var urlValue = new FieldUrlValue();

            if (valueAsString.Contains(SEPARATOR))
            {
                // For 'a;#b;#c' this gives Url 'a' and Description 'b'; parts after the second are
                // ignored, and empty parts are dropped before indexing.
                var splittedValue = valueAsString.Split(new[] { SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

                urlValue.Url = splittedValue.Length > 0 ? splittedValue[0] : string.Empty;

                if (splittedValue.Length > 1)
                {
                    urlValue.Description = splittedValue[1];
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
            if (urlValue.Url.Length == 0 || urlValue.Url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase)
                || urlValue.Url.StartsWith("mailto:", StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            var old = urlValue.Url;
            urlValue.Url = "http://" + urlValue.Url;

            var message = string.Format(Texts.InvalidUrlProtocolWarningMessage, old, urlValue.Url);

            Logger.Write(LoggingLevel.Warning, message);
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            var urlValue = (FieldUrlValue)value;

            return urlValue.Url + SEPARATOR + urlValue.Description;
        }
    }
}
