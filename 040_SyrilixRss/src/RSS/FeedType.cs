/*
 * Feed formats a connection can read; each one maps to a parser in FactoryStore.
 */
namespace Syrilix.Rss.RSS
{
  public enum FeedType
  {
    RSS,
    RDF,
    Atom
  }
}
