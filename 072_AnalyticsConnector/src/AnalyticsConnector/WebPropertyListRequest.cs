/*
 * Lists web properties through Run. A nextlink from an earlier page is requested as the whole URL.
 * Otherwise accountid fills the account segment, with ~all when fS holds for it; accountid 123
 * gives accounts/123/webproperties/ under ManagementApiUrl, followed by a max-results query when
 * maxresults is set.
 */
using System.IO.Compression;
using System.Xml.XPath;

namespace AnalyticsConnector
{
	internal class WebPropertyListRequest : AnalyticsBase, IAnalyticsCommand
	{

		public string GetBody()
		{
			string body = "";
			return body;
		}


		public void Execute(IExecutionContext context)
		{
			string nextLink = context.mI("nextlink");
			if (!ConnectionStringParser2.fS(nextLink))
			{
				Run(context, nextLink, "");
			}
			else
			{
				string accountId = context.mI("accountid");
				string url = AnalyticsBase.ManagementApiUrl + "accounts/" + (ConnectionStringParser2.fS(accountId) ? "~all" : accountId) + "/webproperties/";
				CriteriaTrace query = new CriteriaTrace();
				if (!ConnectionStringParser2.fS(context.mI("maxresults")))
				{
					query.sY("max-results=" + ConnectionStringParser2.fQ(context.mI("maxresults")));
				}

				if (query.B() > 0)
				{
					url = url + "?" + query.ToString();
				}

				Run(context, url, "");
			}

		}
	}
}
