using System;
using Syrilix.Web;

namespace Syrilix.OData
{
    /// <summary>
    ///  Configures which urls and verbs will be used to read and write OData.
    /// </summary>
    /// <remarks>
    /// These option were created to simplify merging with the corresponding PS solution.
    /// </remarks>
    public class ODataAccessConfiguration
    {
        public string Url { get; private set; }
        public string EntitySetName { get; private set; }

        public string EntityTypeName { get; set; }
        public string UpdateVerb { get; set; }

        public Batching Batching { get; set; }

        public IAuthentication Authentication { get; set; }


        public Ieee754Compatibility Ieee754Compatibility { get; set; }

        /// <summary>
        /// Date time format used when serialing records.
        /// </summary>
        /// <remarks>
        /// See <a href="https://msdn.microsoft.com/en-us/library/8kb3ddd4(v=vs.110).aspx">Standard date and time format strings</a>
        /// The format is different depending on the OData version serializing.
        /// </remarks>
        public string DateTimeFormatString { get; set; }

        public bool ExpandedPropertiesRequireType { get; set; }

        /// <summary>
        /// Only the URL is required; an empty string is rejected like null. Every other option
        /// defaults to automatic detection or anonymous access.
        /// </summary>
        public ODataAccessConfiguration(string url, string entitySetName)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            Url = url;
            EntitySetName = entitySetName;
            EntityTypeName = string.Empty;
            UpdateVerb = "Auto";
            Batching = Batching.Auto;
            Authentication = new AnonymousAuthentication();
            Ieee754Compatibility = Ieee754Compatibility.Auto;
            // "u" is the universal sortable format, e.g. "2008-04-10 13:30:00Z".
            DateTimeFormatString = "u";
            ExpandedPropertiesRequireType = false;
        }
    }
}
