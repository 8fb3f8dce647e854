/*
 * Lets a CSOM ListItemCollection be registered with QueryExecutor, and its ToString supplies the
 * text in the executor's log messages.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointListItemCollection : ILoadable
    {
        private readonly ListItemCollection _items;

        public SharePointListItemCollection(ListItemCollection items)
        {
            _items = items;
        }

        public override string ToString()
        {
            return _items.ToString();
        }
    }
}
