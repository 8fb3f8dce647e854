/*
 * Picks the accounts URL and hands it to the inherited Run. When yi holds for mI("schema") and
 * UniversalSchema, a nextlink value is run as it is; otherwise the Management API accounts URL
 * gets a max-results term. For any other schema it uses the Admin API: a "name" filter from the
 * state store's GaQueryBuilder selects one account by its comparison value, and the accounts list
 * gets pageSize and pageToken terms.
 */
using System.Data.Common;

using System.Security;

using System.CodeDom.Compiler;


namespace AnalyticsConnector
{
	internal class AccountsProvider : AnalyticsBase, IAnalyticsCommand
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

		bool flag = !ConnectionStringParser2.yi(context.mI("schema"), AnalyticsBase.UniversalSchema);
		if (!flag)
		{
		  string nextLink = context.mI("nextlink");
		  flag = ConnectionStringParser2.fS(nextLink);
		  if (!flag)
		  {
			  // The early return skips the query suffix below, so the nextlink URL is requested
			  // unchanged.
			  Run(context, nextLink, "");
			  return;
		  }
		  url = AnalyticsBase.ManagementApiUrl + "accounts";
		  flag = ConnectionStringParser2.fS(context.mI("maxresults"));
		  if (!flag)
		  {
			  query.sY("max-results=").sY(ConnectionStringParser2.fQ(context.mI("maxresults")));
		  }
		}
		else
		{

		  stateStore = (StateStore) context.mJ("statestore");
		  GaQueryBuilder builder = (GaQueryBuilder) stateStore.Is("attrBuilder");
		  flag = builder == null;
		  if (!flag)
		  {
			  KeyValueMap<string, ColumnFilter> filters = builder.GetFilterMap();
			  // A missing builder, filter map or name filter leaves byName false and falls through
			  // to the list URL.
			  flag = filters == null || !filters.ContainsKey("name");
			  if (!flag)
			  {
				  url = AnalyticsBase.AdminApiUrl + filters.n("name").GetComparisonValue();

				  byName = true;
			  }
		  }

		  flag = byName;
		  if (!flag)
		  {
			  url = AnalyticsBase.AdminApiUrl + "accounts";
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
		}

		flag = query.B() <= 0;
		if (!flag)
		{
		  url = url + "?" + query.ToString();
		}
		Run(context, url, byName ? "" : "accounts");
	  }
	}

}
