/*
 * Wraps a CSOM paging position. The raw object is exposed for the next query, and EndOfList
 * reports a null position, which CSOM returns when no further page exists.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointListItemCollectionPosition
    {
        private readonly ListItemCollectionPosition _listItemCollectionPosition;

        public SharePointListItemCollectionPosition(ListItemCollectionPosition listItemCollectionPosition)
        {
            _listItemCollectionPosition = listItemCollectionPosition;
        }

        public object WrappedObject
        {
            get { return _listItemCollectionPosition; }
        }

        public bool EndOfList
        {
            get { return _listItemCollectionPosition == null; }
        }
    }
}
