/*
 * Collects the values of sensitive-looking attributes from an NLog XML configuration file. The
 * document is loaded, then every "target" element is checked for each name in a fixed attribute
 * list. Each value found is returned both as written and URL-encoded, without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.Common;
using static System.String;
namespace Syrilix.Data.Synchronization.Persistence
{
    public class NlogPrivateDataFilter
    {
        /// <summary>
        /// These names are matched against XML attribute names exactly, so case matters: "ApiKey"
        /// does not match an attribute written "apiKey".
        /// </summary>
        readonly IEnumerable<string> _attributeNames = new[]
        {
            "to", "bcc", "cc", "from", "smtpUserName", "smtpPassword", "connectionString",
            "dbUserName", "dbPassword", "dbHost", "installConnectionString", "databaseName",
            "serverUrl",  "token", "proxyUrl", "proxyUser", "proxyPassword", "AccountNumber",
            "Topic", "QueueUrl", "AwsAccessKeyId", "AwsSecretAccessKey", "customerToken", "endpointHostname",
            "connectionStringKey", "StorageConnectionString", "applicationKey", "userOrGroupName",
            "user", "password", "ApiKey", "userName", "Authorization"
        };

        public IEnumerable<string> GetNlogPrivateData(string nlogFilePath)
        {
            var nlogDocument = GetXmlDocument(nlogFilePath);

            var targetValues = GetTargetValues(nlogDocument);

            return targetValues;
        }

        private IEnumerable<string> GetTargetValues(XmlDocument nlogDocument)
        {
            var attributes = new List<string>();

            // GetElementsByTagName searches the whole document, so targets nested inside wrapper
            // targets are included too.
            var targetElements = nlogDocument.GetElementsByTagName("target");
            foreach (XmlNode targetElement in targetElements)
            {
                foreach (var attributeName in _attributeNames)
                {
                    var attribute = targetElement.Attributes?[attributeName];
                    if (attribute != null)
                    {
                        attributes.Add(attribute.Value);
                        // The URL-encoded form is added as well; a value "a b&c" adds both "a b&c"
                        // and "a+b%26c".
                        attributes.Add(global::System.Web.HttpUtility.UrlEncode(attribute.Value));
                    }
                }
            }

            // Distinct drops the copy when encoding leaves a value unchanged, e.g. "abc", and also
            // values repeated across targets.
            return attributes.Distinct();
        }

        private static XmlDocument GetXmlDocument(string path)
        {
            var nlogDocument = new XmlDocument();

            try
            {
                nlogDocument.Load(path);
            }
            catch (Exception ex)
            {
                // Any load failure, from a missing file to malformed XML, is rethrown wrapped with
                // this message.
                throw ErrorHandling.CreateException(ex, "Error while loading Nlog file.");
            }

            return nlogDocument;
        }
    }
}
