/*
 * Creates a new Docs item of a given type, optionally inside a folder, with a single request.
 * Execute picks the target URL from folderid, or from foldername resolved through
 * ResolveResourceId, and defaults to the top-level feed. It builds an entry from the name and a
 * kind URI, sends it with HttpMethods.E, and copies the title, ids, links, kind and labels of the
 * returned entry onto the context.
 */
using System;


namespace App.Sorting
{
	internal class DocumentCreateOperation: DocsToolBase, IRequestHandler
	{
		public string GetEmptyText()
		{
			return "";
		}

		public void Execute(RequestContext context)
		{
			string token = null;
			string url = null;
			string folderId = null;
			string folderName;
			string resourceId;
			string name;
			string type;
			string kindUri = null;
			string entryXml;
			string response;
			string entryPath;
			FeedReader reader;
			bool check = ! FeatureChecker.B();
			if ( ! check ) FeatureChecker.kL(context, (RequestContext) null);
			this.ahm = context;
			token = this.X(context, DocsToolBase.DocsScope);
			url = DocsToolBase.DocsFeedUrl;
			folderId = context.ES("folderid");
			folderName = context.ES("foldername");
			check = FeatureChecker.tG(folderId);
			// A folderid takes priority over foldername; when both are absent, the item is created
			// in the top-level feed.
			if ( ! check )
			{
				// Only a folderid that contains a slash goes through StringHelper.D, using the
				// index just past its last slash. A value without a slash is placed before
				// /contents as given.
				check = ! folderId.Contains("/");
				if ( ! check ) folderId = StringHelper.D(folderId, folderId.LastIndexOf("/") + 1);
				url = url + "/" + folderId + "/contents";
			}
			else
			{
				check = FeatureChecker.tG(folderName);
				if ( ! check )
				{
					resourceId = this.ResolveResourceId(context, folderName, true);
					url = url + "/" + FeatureChecker.tq(resourceId) + "/contents";
				}
			}

			name = context.ES("name");
			type = context.ES("type");
			// Both name and type are required before anything is sent.
			check = ! FeatureChecker.tG(name) && ! FeatureChecker.tG(type);

			if ( ! check ) throw ErrorFactory.h("DocsCreateException", "The name and the type of document must be specified.");

			// The type is lower-cased and appended to the kind scheme, so a type of Document gives
			// the kind URI ending in 2007#document.
			kindUri = "http://schemas.google.com/docs/2007#" + type.ToLower();
			entryXml = this.BuildEntryXml(kindUri, name);
			response = "";
			try
			{
				response = this.N(HttpMethods.E, entryXml, token, url, "3.0");
			}
			catch (GoogleSheetsException ex)
			{
				check = FeatureChecker.tG(response);
				if ( ! check ) throw new GoogleApiException(response);
				throw new GoogleApiException((Exception) ex);
			}
			entryPath = "/entry";
			reader = new FeedReader(context, response);
			// The id is published under both id and rss:guid, and the alternate link under both
			// weblink and rss:link.
			context.uG("title", reader.j(entryPath + "/title", (string) null));
			context.uG("id", reader.j(entryPath + "/id", (string) null));
			context.uG("rss:guid", reader.j(entryPath + "/id", (string) null));
			context.uG("pdflink", reader.j(entryPath + "/content", "src"));
			reader.V("label", entryPath + "/category[@scheme='http://schemas.google.com/g/2005/labels']", "@label");
			context.uG("kind", reader.j(entryPath + "/category[@scheme='http://schemas.google.com/g/2005#kind']", "label"));
			context.uG("acllink", reader.j(entryPath + "/gd:feedLink[@rel='http://schemas.google.com/acl/2007#accessControlList']", "href"));
			context.uG("weblink", reader.j(entryPath + "/link[@rel='alternate']", "href"));
			context.uG("rss:link", reader.j(entryPath + "/link[@rel='alternate']", "href"));
			context.uG("success", "true");
			context.ua("Document created", null);
		}

		public DocumentCreateOperation()
		{
		}
	}
}
