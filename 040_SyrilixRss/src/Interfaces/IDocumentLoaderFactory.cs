/*
 * Produces the document loader that DataConnection.Open uses to fetch each feed URL.
 */
using Syrilix.Web;

namespace Syrilix.Rss.Interfaces
{
  public interface IDocumentLoaderFactory
  {
    IDocumentLoader CreateDocumentLoader();
  }
}
