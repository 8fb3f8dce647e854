using System.Linq;
using System.Xml.Linq;

using Syrilix.Common;

namespace Syrilix.OData
{
    /// <summary>
    /// Helper-class for handling OData-namespaces all around the different OData-versions.
    /// </summary>
    public class EdmNamespaceHandler
    {
        private static readonly XNamespace EDM_V4_NAMESPACE = (XNamespace)"http://docs.oasis-open.org/odata/ns/edm";

        /// <summary>
        /// Create an instance for the given document to determine the Edm-namespace.
        /// </summary>
        /// <param name="document">The XContainer containing the OData-document-data.</param>
        public EdmNamespaceHandler(XContainer document)
        {
            // Used when the document has no Schema element, so a v4 namespace is assumed rather
            // than leaving Edm null.
            Edm = EDM_V4_NAMESPACE;

            // The match is on local name only and ignores case, so the first Schema of any EDM
            // version decides the namespace for the whole document.
            XElement schema = document.Descendants()
                                      .FirstOrDefault(x => x.Name.LocalName.EqualsIgnoreCase("Schema"));

            if (schema != null)
                Edm = schema.Name.Namespace;
        }

        /// <summary>
        /// Get the namespace to be used in the Edm namespace.
        /// </summary>
        public XNamespace Edm { get; private set; }
    }
}
