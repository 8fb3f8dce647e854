/*
 * Default factory set by DataConnection.Open; each call returns a new XDocumentLoader for reading
 * feed documents.
 */
using Syrilix.Rss.Interfaces;
using Syrilix.Web;

namespace Syrilix.Rss.ObjectCreation
{
  public class DocumentLoaderFactory : IDocumentLoaderFactory
  {
    #region Implementation of IFactory

    public IDocumentLoader CreateDocumentLoader()
    {
      return new XDocumentLoader();
    }

    #endregion Implementation of IFactory
  }
}
