/*
 * Adapts a CSOM client object to ILoadable. Load queues a load of the object on its own context,
 * sent at the next ExecuteQuery, and ToString names the object in log messages.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class SharePointClientObject : ILoadable {
		private readonly ClientObject _clientObject;

		public SharePointClientObject ( ClientObject clientObject ) {
			_clientObject = clientObject;
		}

		public override String ToString () {
			return _clientObject.ToString();
		}

		public void Load () {
			_clientObject.Context.Load(_clientObject);
		}
	}
}
