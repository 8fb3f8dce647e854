/*
 * Static holder for the loader factory that all connections share, plus a switch that maps each
 * FeedType to a new parser instance.
 */
using System;
using Syrilix.Rss.Interfaces;
using Syrilix.Rss.RSS;

namespace Syrilix.Rss.ObjectCreation
{
  public static class FactoryStore
  {
    public static IDocumentLoaderFactory Factory { get; set; }

    public static IFeedParser CreateFeedParser(FeedType feedType)
    {
      switch (feedType)
      {
        case FeedType.RSS:
          return new RssParser();
        case FeedType.Atom:
          return new AtomParser();
        case FeedType.RDF:
          return new RDFParser();
        default:
            // Reached only for values outside the three enum members, e.g. an integer cast to
            // FeedType.
            throw new ArgumentOutOfRangeException("Feedtype");
      }
    }
  }
}
