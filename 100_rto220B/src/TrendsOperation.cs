using System;

namespace rto220B
{
	/// <summary>
	/// Returns trending topics for a place. When no woeid is given, it first finds the closest
	/// place from latitude and longitude.
	/// </summary>
	internal class TrendsOperation : OperationBase, ITwitterOperation, IResponseRowHandler
	{
		public void tD(OperationContext request)
		{
			l = request;
			try
			{
				GetTrends(l.WW());
			}
			catch (Exception ex)
			{
				throw new OperationException(TextHelpers.JA(ex));
			}
		}

		private void GetTrends(NamedValueItem settings)
		{
			n();

			// Without coordinates, fixed default latitude and longitude are used, so a lookup
			// always has a location.
			String lat = TextHelpers.vD(b("latitude"), "40.7142");
			String Long = TextHelpers.vD(b("longitude"), "-74.0064");
			String url = "https://api.twitter.com/1.1/trends/closest.json";

			OrderedNameMap parameters = new OrderedNameMap();
			
			RequestSettings conn = new RequestSettings(settings);
			HttpRequestClient eng = new HttpRequestClient(conn);

			if (TextHelpers.lk(b("woeid")))
			{
				parameters.P("lat", lat);
				parameters.P("long", Long);
				latitude = lat;
				longitude = Long;

				// currentType tells k which response it is handling. It must be set before each
				// parse call.
				currentType = TrendType.WOEID;

				String strCLJson = this.n(eng, conn, settings, "GET", url, parameters);
				// The first row sets createrWOEID, country and countrycode in k. Later rows are
				// ignored because createrWOEID is no longer empty.
				H(strCLJson, "/json", eng.U(), this);
			}
			else
			{
				createrWOEID = b("woeid");
			}

			parameters = new OrderedNameMap();
			url = "https://api.twitter.com/1.1/trends/place.json";
			// If the closest-place lookup returned no rows, createrWOEID stays empty and an empty
			// id is sent.
			parameters.P("id", createrWOEID);
			currentType = TrendType.TrendTopic;
			OrderedNameMap dictMapping = new OrderedNameMap();
			// Maps the response's as_of value into each trend row as "date", which k uses to build
			// row ids.
			dictMapping.P("/json/as_of", "date");
			String strTrendingJson = this.n(eng, conn, settings, "GET", url, parameters);
			y(strTrendingJson, "/json/trends", eng.U(), this, dictMapping);
		}
		public String tp()
		{
			string SelectQuery = "";
			return SelectQuery;
		}

		private string country = "";
		private string countrycode = "";
		private string latitude = "";
		private string longitude = "";
		private string createrWOEID = "";
		private int rowCount = 0;
		private int currentType = TrendType.WOEID;

		public void k(OperationContext row)
		{
			if (currentType == TrendType.WOEID)
			{
				if (TextHelpers.lk(createrWOEID))
				{
					country = row.WI().WA("country");
					countrycode = row.WI().WA("countrycode");
					createrWOEID = row.WI().WA("woeid");
				}

			}
			else if (currentType == TrendType.TrendTopic)
			{
				// rowCount continues across calls on the same instance. It makes each id unique
				// within one response that shares a single date.
				rowCount++;

				row.lA("id", row.WI().WA("date") + " | " + rowCount);
				l.lA("search_terms", row.WI().WA("query"));
				l.lA("topic", row.WI().WA("name"));
				l.lA("country", country);
				l.lA("countryCode", countrycode);
				// latitude and longitude are the coordinates the closest place was looked up by (empty
				// when a woeid was given).
				l.lA("latitude", latitude);
				l.lA("longitude", longitude);
				l.lA("woeid", createrWOEID);
				row.Wx();
			}
		}

		public void s(paJ<NamedValueItem> items)
		{

		}
	}

	class TrendType
    {
		public static int WOEID = 0;
		public static int TrendTopic = 1;
    }
}
