/*
 * Deletes a Docs item or folder by sending a delete request to its entry URL. Execute requires a
 * name or an id, resolves the resource id through ResolveResourceId using name and the isfolder
 * flag, and appends ?delete=true to the URL. The If-Match header carries the caller's etag, or *
 * when none is given, which under HTTP rules matches whatever version is current.
 */
using System;


namespace App.Sorting
{
	internal class DocumentDeleteOperation: DocsToolBase, IRequestHandler
	{
		public string GetEmptyText()
		{
			return "";
		}

		public void Execute(RequestContext context)
		{
			string id = null;
			string name = null;
			string token = null;
			string url = null;
			bool isFolder = false;
			string resourceId = null;
			HeaderCollection headers;
			string response = null;
			bool check = ! FeatureChecker.B();
			if ( ! check ) FeatureChecker.kL(context, (RequestContext) null);
			this.ahm = context;
			id = context.ES("id");
			name = context.ES("name");
			// The request is rejected only when both name and id fail the check; either one is
			// enough to continue.
			check = FeatureChecker.tG(name) && FeatureChecker.tG(id);
			if ( check ) throw ErrorFactory.h("DocsDeleteException", "You must specify either name or Id.");
			token = this.X(context, DocsToolBase.DocsScope);
			url = DocsToolBase.DocsFeedUrl;
			isFolder = FeatureChecker.gg(context.ES("isfolder"), false);
			resourceId = this.ResolveResourceId(context, name, isFolder);
			url = url + "/" + FeatureChecker.tq(resourceId) + "?delete=true";
			try
			{
				headers = new HeaderCollection();
				// With no etag the header is *, so the delete goes ahead regardless of the item's
				// current version.
				check = FeatureChecker.tG(context.ES("etag"));
				if ( check ) headers.V("If-Match", "*");
				else headers.V("If-Match", context.ES("etag"));
				response = this.g(HttpMethods.csb, "", token, url, headers, "3.0");
			}
			catch (GoogleSheetsException ex)
			{
				check = FeatureChecker.tG(response);
				if ( ! check ) throw new GoogleApiException(response);
				throw new GoogleApiException((Exception) ex);
			}
			// A null name or id is echoed back as an empty string.
			context.uG("name", name ?? "");
			context.uG("id", id ?? "");
			context.uG("success", "true");
			context.ua("Document deleted", null);
		}

		public DocumentDeleteOperation()
		{
		}
	}
}
