/*
 * Parses RDF feeds: entries are all item elements anywhere below the root, in any namespace,
 * handled with the base naming and value rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.Rss.RSS
{
  internal class RDFParser : BaseParser
  {
    public override IEnumerable<XElement> GetFeedEntries(XDocument document)
    {
      try
      {
        // Descendants searches every depth, so nested item elements are returned too.
        return from item in document.Root.Descendants().Where(i => i.Name.LocalName == "item") select item;
      }
      catch (Exception ex)
      {
        throw new FormatException("Invalid RDF feed format",ex);
      }
    }
  }
}
