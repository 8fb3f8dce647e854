/*
 * Lists segments through Run. A nextlink from an earlier page is requested as the whole URL;
 * otherwise the segments path under ManagementApiUrl is requested with no query.
 */
using System.IO.Compression;
using System.Xml.XPath;

namespace AnalyticsConnector
{
	internal class SegmentListRequest : AnalyticsBase, IAnalyticsCommand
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
				string url = AnalyticsBase.ManagementApiUrl + "segments";
				Run(context, url, "");
			}

		}
	}
}
