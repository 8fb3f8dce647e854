/*
 * Parses RSS 2.0 feeds: entries are the item children of the first channel element. Elements in
 * the Atom namespace are prefixed Atom_, so they stay apart from the native fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Syrilix.Rss.RSS
{
  internal class RssParser : BaseParser
  {
    public override IEnumerable<XElement> GetFeedEntries(XDocument document)
    {
      try
      {
        // First runs immediately, so a feed without a channel element throws here and is rethrown
        // as FormatException.
        return from item in document.Root.Descendants().First(i => i.Name.LocalName == "channel")
                      .Elements().Where(i => i.Name.LocalName == "item")
               select item;
      }
      catch (Exception ex)
      {
        throw new FormatException("Invalid RSS feed format", ex);
      }
    }

    protected override string GetFieldName(XElement xElement)
    {
      string fieldName = base.GetFieldName(xElement);
      if(xElement.Name.NamespaceName == ATOM_NAMESPACE_NAME)
      {
        // E.g. an atom:link inside an RSS item becomes Atom_link.
        fieldName = "Atom_" + xElement.Name.LocalName;
      }
      return fieldName;
    }
  }
}
