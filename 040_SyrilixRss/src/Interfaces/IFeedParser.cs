/*
 * Turns a loaded feed document into items; GetFeedEntries picks the entry elements to parse.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Syrilix.Rss.RSS;

namespace Syrilix.Rss.Interfaces
{
  internal interface IFeedParser
  {
    IList<RssItem> ParseFeedDocument(XDocument document, string feedSource);
    IEnumerable<XElement> GetFeedEntries(XDocument document);
  }
}
