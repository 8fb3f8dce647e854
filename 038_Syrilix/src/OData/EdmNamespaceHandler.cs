/*
 * Works out which EDM XML namespace a metadata document uses: the namespace of the first element
 * whose local name matches Schema, or else the OData v4 EDM namespace.
 */
using System.Linq;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.OData
{
    internal class EdmNamespaceHandler
    {
        private static readonly XNamespace EDM_V4_NAMESPACE = "http://docs.oasis-open.org/odata/ns/edm";

        public EdmNamespaceHandler(XContainer document)
        {
            this.Edm = EDM_V4_NAMESPACE;
            // Descendants runs in document order, so the first Schema-named element at any depth
            // decides, whatever its prefix.
            var schemaElement = document.Descendants().FirstOrDefault(x => x.Name.LocalName.EqualsIgnoreCase("Schema"));
            if (schemaElement != null)
            {
                this.Edm = schemaElement.Name.Namespace; 
            }
        }

        public XNamespace Edm { get; private set; }
    }
}
