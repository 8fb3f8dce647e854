/*
 * Picks the account-summaries URL and hands it to the inherited Run. If the GaQueryBuilder stored
 * under "attrBuilder" has a "name" filter, the URL is AdminApiUrl plus that filter's comparison
 * value. Otherwise the accountSummaries list URL gets optional pageSize and pageToken terms in
 * query, joined by "&".
 */
using System.Data.Common;

using System.Security;

using System.CodeDom.Compiler;


namespace AnalyticsConnector
{
	internal class AccountSummariesProvider : AnalyticsBase, IAnalyticsCommand
	{
		private StateStore stateStore = null;

	  public string GetCommandName()
	  {
		string name = "";
		return name;
	  }

	  public void Execute(IExecutionContext context)
	  {
		bool byName = false;
		CriteriaTrace query = new CriteriaTrace();
		string url = null;

		stateStore = (StateStore) context.mJ("statestore");
		KeyValueMap<string, ColumnFilter> filters = ((GaQueryBuilder) stateStore.Is("attrBuilder")).GetFilterMap();
		bool flag = !filters.ContainsKey("name");
		if (!flag)
		{
		  url = AnalyticsBase.AdminApiUrl + filters.n("name").GetComparisonValue();
		  byName = true;
		}

		flag = byName;
		if (!flag)
		{
		  url = AnalyticsBase.AdminApiUrl + "accountSummaries";
		  flag = ConnectionStringParser2.fS(context.mI("maxresults"));
		  if (!flag)
		  {
			  query.sY("pageSize=").sY(ConnectionStringParser2.fQ(context.mI("maxresults")));
		  }
		  flag = ConnectionStringParser2.fS(context.mI("nextPageToken"));
		  if (!flag)
		  {
			flag = query.B() <= 0;
			if (!flag)
			{
				query.sY("&");
			}
			query.sY("pageToken=").sY(ConnectionStringParser2.fQ(context.mI("nextPageToken")));
		  }
		}

		flag = query.B() <= 0;
		if (!flag)
		{
		  url = url + "?" + query.ToString();
		}
		// The result path is empty for a named lookup and "accountSummaries" for the list; for a
		// GA4 non-reporting, non-metadata service, ConfigureGa4Reader turns it into the record
		// path "/json/accountSummaries/".
		Run(context, url, byName ? "" : "accountSummaries");
	  }
	}

}
