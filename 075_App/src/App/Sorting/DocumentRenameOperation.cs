/*
 * Renames a Docs item with a conditional update. Execute requires id, newname and etag, and
 * reduces the id to a resource id with ExtractResourceId. It sends an entry built from the etag
 * and the new title to the item URL, with an If-Match header carrying the same etag. Under HTTP
 * rules the server applies the change only if that etag still matches the item. The fields of the
 * returned entry are copied onto the context, followed by the Success flag and a final context.Ei
 * call.
 */
using System;


namespace App.Sorting
{
	internal class DocumentRenameOperation: DocsToolBase, IRequestHandler
	{
		public string GetEmptyText()
		{
			return "";
		}

		public void Execute(RequestContext context)
		{
			string token = null;
			string url = null;
			string id = null;
			string newName = null;
			string etag = null;
			string response = null;
			HeaderCollection headers;
			FeedReader reader;
			string entryPath = null;
			bool check = ! FeatureChecker.B();
			if ( ! check ) FeatureChecker.kL(context, (RequestContext) null);
				this.ahm = context;
				token = this.X(context, DocsToolBase.DocsScope);
				url = DocsToolBase.DocsFeedUrl;
				id = context.ES("id");
				newName = context.ES("newname");
				etag = context.ES("etag");
				// All three values are required; the error message refers to newname as Title.
				check = ! FeatureChecker.tG(id) && ! FeatureChecker.tG(newName) && ! FeatureChecker.tG(etag);
				if ( ! check ) throw new GoogleApiException("Id, Title and etag parameters must be specified");
				// The id may be a full https URL or a bare resource id; both reduce to the segment
				// placed after the feed URL.
				id = DocumentRenameOperation.ExtractResourceId(context.ES("id"));
				url = url + "/" + FeatureChecker.tq(id);
				response = null;
				try
				{
					headers = new HeaderCollection();
					// The same etag is sent both in If-Match and inside the entry body built by
					// BuildEtagEntryXml.
					headers.V("If-Match", etag);
					response = this.g(HttpMethods.l, this.BuildEtagEntryXml(etag, newName), token, url, headers, "3.0");
				}
				catch (GoogleSheetsException ex)
				{
					check = FeatureChecker.tG(response);
					if ( ! check ) throw new GoogleApiException(response);
					throw new GoogleApiException((Exception) ex);
				}
				reader = new FeedReader(context, response);
				entryPath = "/entry";
				context.uG("title", reader.j(entryPath + "/title", (string) null));
				// etag is read from the returned entry with the gd namespace URI, so the caller
				// receives the new version's etag for any further update.
				context.uG("etag", reader.m(entryPath, "gd:etag", "http://schemas.google.com/g/2005"));
				context.uG("id", reader.j(entryPath + "/id", (string) null));
				context.uG("rss:guid", reader.j(entryPath + "/id", (string) null));
				context.uG("rss:link", reader.j(entryPath + "/content", "@src"));
				context.uG("pdflink", reader.j(entryPath + "/content", "@src"));
				context.uG("published", this.B(reader.j(entryPath + "/published", (string) null)));
				context.uG("updated", reader.j(entryPath + "/updated", (string) null));
				context.uG("author_name", reader.j(entryPath + "/author/name", (string) null));
				context.uG("author_email", reader.j(entryPath + "/author/email", (string) null));
				context.uG("lastmodifiedby_name", reader.j(entryPath + "/gd:lastModifiedBy/name", (string) null));
				context.uG("lastmodifiedby_email", reader.j(entryPath + "/gd:lastModifiedBy/email", (string) null));
				context.uG("lastviewed", reader.j(entryPath + "/gd:lastViewed", (string) null));
				reader.V("label", entryPath + "/category[@scheme='http://schemas.google.com/g/2005/labels']", "@label");
				context.uG("kind", reader.j(entryPath + "/category[@scheme='http://schemas.google.com/g/2005#kind']", "@label"));
				context.uG("acllink", reader.j(entryPath + "/gd:feedLink[@rel='http://schemas.google.com/acl/2007#accessControlList']", "@href"));
				context.uG("rss:link", reader.j(entryPath + "/link[@rel='alternate']", "@href"));
				context.uG("weblink", reader.j(entryPath + "/link[@rel='alternate']", "@href"));
				context.uG("parentname", reader.j(entryPath + "/link[@rel='http://schemas.google.com/docs/2007#parent']", "@title"));
				context.uG("parentid", reader.j(entryPath + "/link[@rel='http://schemas.google.com/docs/2007#parent']", "@href"));
				context.uG("resourceid", reader.j(entryPath + "/gd:resourceId", (string) null));
				context.uG("Success", "true");
				context.Ei();
		}

		private static string ExtractResourceId(string value)
		{
			string decoded;
			string[] segments;
			string result;

				if (value == null)
				{
					result = null;
				}
				else
				{
					if (value.StartsWith("https://"))
					{
						decoded = FeatureChecker.tL(value);
						string text = decoded;
						char[] separators = new char[1] { '/' };
						segments = text.Split(separators);
						// The test uses the segments from tL's result, but the recursion below
						// works on the raw value.
						if (!segments[segments.Length - 1].Contains(":") && !segments[segments.Length - 1].Contains("."))
						{
							result = DocumentRenameOperation.ExtractResourceId(StringHelper.I(value, 0, value.LastIndexOf('/')));
						}
						else
						{
							result = StringHelper.D(decoded, decoded.LastIndexOf('/') + 1);
						}
					}
					else
					{
						result = value;
					}
				}

			return result;
		}

		public DocumentRenameOperation()
		{
		}
	}
}
