/*
 * Parses RSS 2.0 feeds. The items are the direct children named "item" of the first "channel"
 * element. Elements in the Atom namespace keep a readable name with an "Atom_" prefix, so
 * atom:link becomes "Atom_link".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.Rss.RSS
{
    internal class RssParser : BaseParser
    {
        #region Methods

        #region Overrides of BaseParser

        public override IEnumerable<XElement> GetFeedEntries(XDocument document)
        {
            try
            {
                // If the document has no channel element, First throws; like a missing root, this
                // is reported as a FormatException.
                return from i in (document.Root.Descendants().First(i => i.Name.LocalName == "channel")).Elements()
                       where i.Name.LocalName == "item"
                       select i;
            }
            catch (Exception ex)
            {
                throw new FormatException("Invalid RSS feed format", ex);
            }
        }
        
        protected override string GetFieldName(XElement xElement)
        {
            var retVal = base.GetFieldName(xElement);
            if (xElement.Name.NamespaceName == ATOM_NAMESPACE_NAME)
            {
                retVal = "Atom_" + xElement.Name.LocalName;
            }
            return retVal;
        }

        #endregion


        #endregion
    }
}
