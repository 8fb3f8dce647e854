/*
 * Lists Docs items page by page and emits one context item per entry. Execute builds a feed URL
 * from an optional folder, a type category path and query parameters. It then follows each page's
 * next link until no next link remains or the maxresults count is reached. For every entry it sets
 * a fixed group of fields on the context and then calls ua with a running "Item #n" label.
 */
using System;


namespace App.Sorting
{
	internal class DocumentListOperation: DocsToolBase, IRequestHandler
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
			string folderName = null;
			string resourceId;
			string docType = null;
			int maxResults = 0;
			string query = null;
			string title = null;
			string owner = null;
			string writer = null;
			string readerName = null;
			string startModified = null;
			string endModified = null;
			string pageUrl = null;
			int itemCount = 0;
			string response = null;
			FeedReader reader;
			string entryPath = null;
			int entryCount = 0;
			int index = 0;

			bool check = ! FeatureChecker.B();
			if ( ! check ) FeatureChecker.kL(context, (RequestContext) null);
				this.ahm = context;
				token = this.X(context, DocsToolBase.DocsScope);
				url = DocsToolBase.DocsFeedUrl;
				folderId = context.ES("folderid");
				folderName = context.ES("foldername");
				check = FeatureChecker.tG(folderId);
				// Folder selection follows the same rules as the create handler: folderid first,
				// then foldername, otherwise the top-level feed.
				if ( ! check )
				{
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
				// doctype values map to category paths: docs to /-/document, pdfs to /-/pdf, and
				// presentations, spreadsheets, drawing and folder to their own paths. Any other
				// value, such as ALL, adds no path.
				check = FeatureChecker.tG(FeatureChecker.gC(context.ES("doctype"), "ALL"));
				if ( ! check )
				{
					docType = FeatureChecker.gC(context.ES("doctype"), "ALL").ToLower();
					check = ! docType.Equals("docs");
					if ( ! check ) url = url + "/-/document";
					else
					{
						check = ! docType.Equals("pdfs");
						if ( ! check ) url = url + "/-/pdf";
						else
						{
							check = ! docType.Equals("presentations");
							if ( ! check ) url = url + "/-/presentation";
							else
							{
								check = ! docType.Equals("spreadsheets");
								if ( ! check ) url = url + "/-/spreadsheet";
								else
								{
									check = ! docType.Equals("drawing");
									if ( ! check ) url = url + "/-/drawing";
									else
									{
										check = ! docType.Equals("folder");
										if ( ! check ) url = url + "/-/folder";
									}
								}
							}
						}
					}
				}

				// showroot=true is always the first parameter, so every parameter after it can
				// start with &.
				url = url + "?showroot=true";
				// Each page is capped at 100 entries: maxresults 250 gives max-results=100, while
				// 40 gives max-results=40. The same maxResults value also limits the total number
				// of items emitted across all pages.
				maxResults = FeatureChecker.tc(context.ES("maxresults"));
				check = maxResults <= 100;
				if ( ! check ) url = url + "&max-results=100";
				else url = url + "&max-results=" + maxResults;
				query = context.ES("query");
				title = context.ES("title");
				owner = context.ES("owner");
				writer = context.ES("writer");
				readerName = context.ES("reader");
				startModified = context.ES("startmodifieddate");
				endModified = context.ES("endmodifieddate");
				check = FeatureChecker.tG(title);
				if ( ! check ) url = url + "&title=" + FeatureChecker.tq(title);

				check = ! FeatureChecker.gg(context.ES("titleexact"), false);
				if ( ! check ) url = url + "&title-exact=true";

				check = FeatureChecker.tG(startModified);
				if ( ! check ) url = url + "&edited-min=" + this.B(startModified);

				check = FeatureChecker.tG(endModified);
				if ( ! check ) url = url + "&edited-max=" + this.B(endModified);

				check = ! FeatureChecker.gg(context.ES("showdeleted"), false);
				if ( ! check ) url = url + "&showdeleted=true";

				check = ! FeatureChecker.gg(context.ES("showfolders"), false);
				if ( ! check ) url = url + "&showfolders=true";

				check = FeatureChecker.tG(owner);
				if ( ! check ) url = url + "&owner=" + FeatureChecker.tq(owner);

				check = FeatureChecker.tG(writer);
				if ( ! check ) url = url + "&writer=" + FeatureChecker.tq(writer);

				check = FeatureChecker.tG(readerName);
				if ( ! check ) url = url + "&reader=" + FeatureChecker.tq(readerName);

				check = FeatureChecker.tG(query);
				if ( ! check ) url = url + "&q=" + FeatureChecker.tq(query);

				// pageUrl starts as the built URL and, after each page, is replaced by that page's
				// next link.
				pageUrl = url;
				// itemCount is 1-based and numbers items across all pages. For example, with
				// maxresults 3, items #1 to #3 are emitted and the loop stops once itemCount
				// reaches 4.
				itemCount = 1;
				do
				{
					response = "";
					try
					{
						response = this.N(HttpMethods.Q, "", token, pageUrl, "3.0");
					}
					catch (GoogleSheetsException ex)
					{
						check = FeatureChecker.tG(response);
						if ( ! check ) throw new GoogleApiException(response);
						throw new GoogleApiException((Exception) ex);
					}
					reader = new FeedReader(context, response);
					// The next link is read before the entries so that the limit check below can
					// clear it.
					pageUrl = reader.j("/feed/link[@rel='next']", "@href");
					entryPath = "/feed/entry";
					entryCount = reader.L(entryPath);
					for (index = 1; index <= entryCount; index++)
					{
						context.uG("title", reader.j(entryPath + "[" + index + "]/title", (string) null));
						// etag is read with the gd namespace URI passed explicitly, unlike the
						// child elements, which are read by path.
						context.uG("etag", reader.m(entryPath + "[" + index + "]", "gd:etag", "http://schemas.google.com/g/2005"));
						context.uG("id", reader.j(entryPath + "[" + index + "]/id", (string) null));
						context.uG("rss:guid", reader.j(entryPath + "[" + index + "]/id", (string) null));
						context.uG("rss:link", reader.j(entryPath + "[" + index + "]/content", "@src"));
						context.uG("pdflink", reader.j(entryPath + "[" + index + "]/content", "@src"));
						context.uG("published", this.B(reader.j(entryPath + "[" + index + "]/published", (string) null)));
						context.uG("updated", reader.j(entryPath + "[" + index + "]/updated", (string) null));
						context.uG("author_name", reader.j(entryPath + "[" + index + "]/author/name", (string) null));
						context.uG("author_email", reader.j(entryPath + "[" + index + "]/author/email", (string) null));
						context.uG("lastmodifiedby_name", reader.j(entryPath + "[" + index + "]/gd:lastModifiedBy/name", (string) null));
						context.uG("lastmodifiedby_email", reader.j(entryPath + "[" + index + "]/gd:lastModifiedBy/email", (string) null));
						context.uG("lastviewed", reader.j(entryPath + "[" + index + "]/gd:lastViewed", (string) null));
						reader.V("label", entryPath + "[" + index + "]/category[@scheme='http://schemas.google.com/g/2005/labels']", "@label");
						context.uG("kind", reader.j(entryPath + "[" + index + "]/category[@scheme='http://schemas.google.com/g/2005#kind']", "@label"));
						context.uG("acllink", reader.j(entryPath + "[" + index + "]/gd:feedLink[@rel='http://schemas.google.com/acl/2007#accessControlList']", "@href"));
						context.uG("rss:link", reader.j(entryPath + "[" + index + "]/link[@rel='alternate']", "@href"));
						context.uG("weblink", reader.j(entryPath + "[" + index + "]/link[@rel='alternate']", "@href"));
						context.uG("parentname", reader.j(entryPath + "[" + index + "]/link[@rel='http://schemas.google.com/docs/2007#parent']", "@title"));
						context.uG("parentid", reader.j(entryPath + "[" + index + "]/link[@rel='http://schemas.google.com/docs/2007#parent']", "@href"));
						context.uG("resourceid", reader.j(entryPath + "[" + index + "]/gd:resourceId", (string) null));
						// Every field of the entry is set before this call, which carries the
						// item's running number.
						context.ua("Item #" + itemCount, null);
						itemCount++;
						// Reaching the limit clears pageUrl and leaves the entry loop, so the
						// do-while condition fails and no further page is fetched.
						check = itemCount <= maxResults;
						if ( ! check )
						{
							pageUrl = "";
							break;
						}
					}
					// Another page is fetched only while the last page supplied a next link.
					check = ! FeatureChecker.tG(pageUrl);
				}
				while ( check );
		}

		public DocumentListOperation()
		{
		}
	}
}
