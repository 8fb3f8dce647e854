/*
 * Declares an internal class that has no members.
 */
using Syrilix.Rss.Interfaces;

namespace Syrilix.Rss.RSS
{
    internal class FeedParser
    {
    }
}
