/*
 * Holds the settings for reaching an OData service: URL and entity-set name are fixed at
 * construction, while the other settings can be changed and start at automatic or default values.
 */
using System;
using Syrilix.Web;

namespace Syrilix.OData
{
    internal class ODataAccessConfiguration
    {
        public string Url { get; private set; }
        public string EntitySetName { get; private set; }

        public string EntityTypeName { get; set; }

        public string UpdateVerb { get; set; }

        public Batching Batching { get; set; }

        public IAuthentication Authentication { get; set; }

        public Ieee754Compatibility Ieee754Compatibility { get; set; }

        public string DateTimeFormatString { get; set; }

        public bool ExpandedPropertiesRequireType { get; set; }

        public ODataAccessConfiguration(string url, string entitySetName)
        {
            // Only a null or empty url is rejected; entitySetName may be null or empty.
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException("url");

            Url = url;
            EntitySetName = entitySetName;

            EntityTypeName = string.Empty;
            UpdateVerb = "Auto";
            Batching = Batching.Auto;
            Authentication = new AnonymousAuthentication();
            Ieee754Compatibility = Ieee754Compatibility.Auto;
            // "u" is the .NET universal sortable date/time pattern.
            DateTimeFormatString = "u";
            ExpandedPropertiesRequireType = false;
        }
    }
}
