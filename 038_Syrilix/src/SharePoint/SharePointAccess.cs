/*
 * Holds one SharePoint connection and opens lists from it. Connect builds the context through the
 * factory, which connects right away, then builds a ListManager over it, and only then sets the
 * connected flag. ReadList refuses to run before that and tags each list as a document library or
 * a plain list.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Web;

namespace Syrilix.SharePoint
{
	internal sealed class SharePointAccess
	{
		private bool _connected;
		private SharePointClientContext _context;
		private ListManager _listManager;

		public SharePointList ReadList(string listName, string viewName, int listThrottlingLimit, string scope,
			string folder, bool autoZipping, IEnumerable<string> neverBlockedExtensions)
		{
			ErrorHandling.CheckForNull("listName", listName);
			ErrorHandling.CheckForNull("viewName", viewName);
			ErrorHandling.CheckForNull("scope", scope);

			// CheckForNull only rejects null; this also rejects an empty list name, while viewName
			// and scope may still be empty.
			if(String.IsNullOrEmpty(listName))
			{
				throw new ArgumentOutOfRangeException("listName", "This parameter can not be emtpy!");
			}

			CheckConnection();
			var type = DetermineListType(listName);
			return new SharePointList(_context, listName, viewName, listThrottlingLimit, folder, scope, autoZipping, neverBlockedExtensions) { ListType = type };
		}

		private void CheckConnection()
		{
			if(this._connected)
			{
				return;
			}

			throw ErrorHandling.CreateException(Texts.NotConnectedErrorMessage);
		}

		public ListType DetermineListType(string listName)
		{
			// Needs Connect to have run first, because _listManager is assigned only there.
			var list = this._listManager.LoadList(listName);
			return list.IsDocumentLibrary() ? ListType.DocumentLibrary : ListType.List;
		}

		public void Connect(string sharePointUrl, IHttpWebRequestAuthentication authentication, int requestTimeout)
		{
			ErrorHandling.CheckForNull("sharePointUrl", sharePointUrl);
			ErrorHandling.CheckForNull("authentication", authentication);
			this._context = SharePointContextFactory.Create(sharePointUrl, authentication, requestTimeout);
			this._listManager = new ListManager(this._context);
			this._connected = true;
		}
	}
}
