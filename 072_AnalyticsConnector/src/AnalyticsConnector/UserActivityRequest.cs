/*
 * Posts a user activity search to UserActivitySearchUrl with a JSON body built in the inherited
 * queryBody. profileid and clientId are required and become viewId and user/userId; a missing one
 * throws. The date range is added only when Z does not hold for _offlineTest, and maxresults and
 * nextLink become pageSize and pageToken.
 */
using System;
using System.IO.Compression;
using System.Xml.XPath;

namespace AnalyticsConnector
{
	internal class UserActivityRequest : ReportRequestBase, IAnalyticsCommand
	{

		public void Execute(IExecutionContext context)
		{
			string url = ReportRequestBase.UserActivitySearchUrl;
			if (!ConnectionStringParser2.fS(context.mI("profileid")))
			{
				AddParameter(queryBody, "/json/viewId", context.mI("profileId"), "");
			}
			else
			{
				throw LocalizedMessages.CreateException("UserActivityListException", "You must specify a profile Id to retrieve data from a Google Analytics profile.");
			}

			if (!ConnectionStringParser2.fS(context.mI("clientId")))
			{
				AddParameter(queryBody, "/json/user/userId", context.mI("clientId"), "");
			}
			else
			{
				throw new global::ApiException("500", "ClientID");
			}

			if (!ConnectionStringParser2.Z(context.mI("_offlineTest")))
			{
				if (!ConnectionStringParser2.fS(context.mI("startdate")))
				{
					AddParameter(queryBody, "/json/dateRange/startDate", FormatDateValue(context.mI("startdate")), "");
				}

				if (!ConnectionStringParser2.fS(context.mI("enddate")))
				{
					AddParameter(queryBody, "/json/dateRange/endDate", FormatDateValue(context.mI("endDate")), "");
				}

			}

			if (!ConnectionStringParser2.fS(context.mI("maxresults")))
			{
				AddParameter(queryBody, "/json/pageSize", context.mI("maxresults"), "");
			}

			if (!ConnectionStringParser2.fS(context.mI("nextLink")))
			{
				AddParameter(queryBody, "/json/pageToken", context.mI("nextLink"), "");
			}

			try
			{
				this.ExecuteRequest(context, url, queryBody.ToString(), "");
			}
			catch (ApiException ex)
			{
				// An ApiException whose K() text starts with "CLIENT_ID:" and ends with "not
				// found." makes Execute return without error; every other one is thrown again.
				if (ex.K().StartsWith("CLIENT_ID:") && ex.K().EndsWith("not found."))
				{
					return;
				}

				throw ex;
			}

		}


		public string GetBody()
		{
			string body = "";
			return body;
		}

	}
}
