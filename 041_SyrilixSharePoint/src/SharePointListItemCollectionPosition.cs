/*
 * Wraps a CSOM paging position: WrappedObject exposes the raw position to callers, and a null
 * position marks the end of the list, since CSOM returns none after the last page.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint {
	internal class SharePointListItemCollectionPosition {
		private readonly ListItemCollectionPosition _listItemCollectionPosition;

		public SharePointListItemCollectionPosition (ListItemCollectionPosition listItemCollectionPosition) {
			_listItemCollectionPosition = listItemCollectionPosition;
		}

		public object WrappedObject {
			get { return _listItemCollectionPosition; }
		}

		public bool EndOfList {
			get { return _listItemCollectionPosition == null; }
		}
	}
}
