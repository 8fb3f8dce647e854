using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class GetObjectHandler : ServiceOperationBase, IRequestHandler
	{

		/// <summary>
		/// Execute the query operation.
		/// </summary>
		public void br(OperationContext rSet) // execute
		{
			U = rSet;
			ServiceOperationBase.HttpExchange response = new ServiceOperationBase.HttpExchange(U.jj());
			try {
				this.RunQuery(response);
			}
			finally {
				response.V();
			}
		}

		private void RunQuery(ServiceOperationBase.HttpExchange response)
		{
			H(true);
			NamedValueMap varriables = new NamedValueMap();

			string entityname = dK.xl(U.jd("entityname"), "EntityName is required for this operation.");
			string format = "xml";
			if (!dK.jV(U.jd("format"))) {
				format = U.jd("format");
			}
			string nodeName = "/IntuitResponse/QueryResponse/" + entityname;
			if (format.Equals("json")) {
				nodeName = "/json/QueryResponse/" + entityname;
			}

			string urlname = "";
			string query = "";

			if (dK.Tl(entityname, "entitlement") || dK.Tl(entityname, "threshold"))
			{
				format = "xml";
				if (dK.Tl(entityname, "entitlement"))
				{
					nodeName = "/EntitlementsResponse/Entitlement";
				}
				else
				{
					nodeName = "/EntitlementsResponse/Thresholds/threshold";
				}
				
				urlname = "https://qbo.sbfinance.intuit.com/manage/entitlements/v3/" + dK.jd(U.jd("realmid"));
				
				if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
					throw new CodedException("500", "Entitlements are only available to production accounts.");
				}

			} else {

				string baseurl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
				if (!dK.jV(U.jd("usesandbox")) && dK.To(U.jd("usesandbox"), false)) {
					baseurl = "https://sandbox-quickbooks.api.intuit.com";
				}
				urlname = baseurl + "/v3/company/" + dK.jd(U.jd("realmid")) + "/query";
				query = dK.jl(U.jd("query"));
				varriables.B("query", query);
				string minorVersion = dK.TB(U.jd("minorversion"), "8");
				varriables.B("minorversion", minorVersion);
			}

			string xpath = nodeName + (!dK.jV(U.jd("xpath")) ? U.jd("xpath") : "");
			NamedValueMap xpaths = new NamedValueMap();
			NamedValueMap agpaths = new NamedValueMap();

			if (query.ToLower().StartsWith("select%20count%28"))
			{
				if (format.Equals("json"))
				{
					xpath = "/json/QueryResponse";
					
					xpaths.B("/json/QueryResponse/totalCount", "count");
				}
				else
				{
					xpath = "/IntuitResponse/QueryResponse";

					xpaths.B("/IntuitResponse/QueryResponse@totalCount", "count");
				}
			}
			else
			{
				if (format.Equals("json"))
				{
					xpaths.B("/json/QueryResponse/maxResults", "maxResults");
					xpaths.B("/json/QueryResponse/startPosition", "startPosition");

					if (SubstringHelpers.a(entityname, "journalcode"))
					{
						// JSON request for JournalCode has XMLAttribute NodeName
						xpaths.B("/IntuitResponse/QueryResponse/JournalCode/domain", "domain");
						xpaths.B("/IntuitResponse/QueryResponse/JournalCode/sparse", "sparse");
					}
				}
				else
				{
					xpaths.B("/IntuitResponse/QueryResponse@maxResults", "maxResults");
					xpaths.B("/IntuitResponse/QueryResponse@startPosition", "startPosition");

					if (SubstringHelpers.a(entityname, "journalcode"))
					{
						xpaths.B("/IntuitResponse/QueryResponse/JournalCode@domain", "domain");
						xpaths.B("/IntuitResponse/QueryResponse/JournalCode@sparse", "sparse");
					}
				}

				for (int F = 0; F < U.jA("aggregatename"); F++)
				{
					agpaths.B(nodeName + "/" + U.qy("aggregatexpath", F), U.qy("aggregatename", F));
				}
			}
			xpath = dK.jV(U.jd("xpath")) ? xpath : U.jd("xpath");
			
			QueryRowReader processor = new QueryRowReader(U, xpath, nodeName, entityname, response, xpaths, agpaths, true, format);

			l(response, "GET", urlname, varriables, U.jd("qbedition"), "", I, format.Equals("json") ? "application/json" : "application/xml", 10000);

			if (processor.L() != null)
			{
				throw processor.L ();
			}
			
			processor.R();

		} // RunQuery

		public string bt()
		{
			return "";
		}
		
	} // GetObjectHandler
} // rno220O
