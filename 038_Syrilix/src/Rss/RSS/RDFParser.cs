/*
 * Parses RDF feeds by taking every element named "item" at any depth below the root, whatever its
 * namespace. It uses the base field naming and values unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syrilix.Rss.RSS;

namespace Syrilix.Rss.RSS
{
    internal class RDFParser : BaseParser
    {
        #region Methods

        #region Overrides of BaseParser

        public override IEnumerable<XElement> GetFeedEntries(XDocument document)
        {
            try
            {
                // A missing root throws when Descendants is called and is rethrown as a
                // FormatException.
                return from i in document.Root.Descendants()
                       where i.Name.LocalName == "item"
                       select i;
            }
            catch (Exception ex)
            {
                throw new FormatException("Invalid RDF feed format", ex);
            }
        }

        #endregion


        #endregion
    }
}
