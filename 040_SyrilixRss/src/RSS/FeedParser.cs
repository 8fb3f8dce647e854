/*
 * Declares an empty public class with no members.
 */
namespace Syrilix.Rss.RSS
{
  public class FeedParser
  {
  }
}
