/*
 * Keeps an XML namespace and a sequence of association elements, both set once in the constructor
 * and read-only afterward.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Syrilix.Data;
using Syrilix.Data.Sdr.Extensions;
using static Syrilix.Diagnostics.Logger;

namespace Syrilix.OData
{
    using Syrilix.Common;

    class NavigationPropertyResolver
    {
        private readonly XNamespace _namespacePrefix;
        /// <summary>
        /// Stored by reference, so a lazy query is re-run each time it is enumerated.
        /// </summary>
        private readonly IEnumerable<XElement> _associations;

        public NavigationPropertyResolver(XNamespace namespacePrefix, IEnumerable<XElement> associations)
        {
            _namespacePrefix = namespacePrefix;
            _associations = associations;
        }
    }
}
