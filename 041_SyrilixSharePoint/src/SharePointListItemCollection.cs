/*
 * Adapts a CSOM list item collection to ILoadable, queuing its load on its own context and naming
 * it by the collection's ToString in log messages.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class SharePointListItemCollection : ILoadable {
		private readonly ListItemCollection _items;

		public SharePointListItemCollection ( ListItemCollection items ) {
			_items = items;
		}

		public void Load () {
			_items.Context.Load(_items);
		}

		public override String ToString () {
			return _items.ToString();
		}
	}
}
