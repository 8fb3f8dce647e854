/*
 * Supplies document loaders that are XDocumentLoader instances.
 */
using Syrilix.Rss.Interfaces;
using Syrilix.Web;


namespace Syrilix.Rss.ObjectCreation
{
    internal class DocumentLoaderFactory : IDocumentLoaderFactory
    {
        public IDocumentLoader CreateDocumentLoader()
        {
            return new XDocumentLoader();
        }
    }
}
