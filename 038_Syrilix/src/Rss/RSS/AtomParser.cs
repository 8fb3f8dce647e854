/*
 * Parses Atom feeds. The entries are the root's direct children named "entry", whatever their
 * namespace. Field names and values are adjusted so that links and categories keep the information
 * stored in their attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.Rss.RSS
{
    internal class AtomParser : BaseParser
    {
        #region Overrides of BaseParser

        public override IEnumerable<XElement> GetFeedEntries(XDocument document)
        {
            try
            {
                // Root.Elements() is evaluated at once, so a document with no root throws here and
                // is reported as a FormatException.
                return from i in document.Root.Elements()
                       where i.Name.LocalName == "entry"
                       select i;
            }
            catch (Exception ex)
            {
                throw new FormatException("Invalid atom feed format", ex);
            }
        }
        protected override string GetFieldName(XElement xElement)
        {
            string fieldName = base.GetFieldName(xElement);
            // Elements in the Atom namespace drop the "{namespace}" prefix that the base naming
            // would add.
            if (xElement.Name.NamespaceName == ATOM_NAMESPACE_NAME)
            {
                fieldName = xElement.Name.LocalName;
            }
            if (xElement.Name.LocalName == "link")
            {
                // Links are told apart by rel, so <link rel="alternate"> becomes field
                // "link_rel_alternate" and does not merge with the other links.
                if (xElement.Attributes().Any(x => x.Name.LocalName == "rel"))
                {
                    var relValue = xElement.Attribute("rel").Value;
                    fieldName = string.Format("{0}_{1}_{2}", fieldName, "rel", relValue);
                }
            }
            return fieldName;
        }
        protected override string GetFieldValue(XElement element)
        {
            string fieldValue = base.GetFieldValue(element);
            if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("href").Any() && element.Name.LocalName == "link")
            {
                fieldValue = element.Attribute("href").Value;
            }
            // A category's value is its term attribute, because the element itself is usually
            // empty.
            if (element.Name.NamespaceName == ATOM_NAMESPACE_NAME && element.Attributes("term").Any())
            {
                if (element.Name.LocalName == "category" || element.Name.LocalName == "categories")
                {
                    fieldValue = element.Attribute("term").Value;
                }
            }
            return fieldValue;
        }

        #endregion
    }
}
