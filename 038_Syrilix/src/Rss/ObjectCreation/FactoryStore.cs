/*
 * Holds the process-wide document loader factory and turns a FeedType into the matching parser.
 */
using Syrilix.Rss.Interfaces;

using Syrilix.Rss.RSS;

namespace Syrilix.Rss.ObjectCreation
{
    internal static class FactoryStore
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
                    // Any value outside the three handled members, such as an undefined cast
                    // integer, ends up here.
                    throw new System.ArgumentOutOfRangeException("Feedtype");
            }
        }
    }
}
