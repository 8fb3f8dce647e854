/*
 * Looks up price levels either by one exact name or by a modified-date search, and writes each
 * result through W. The EXACT match type fetches a single record with P and logs the request.
 * Otherwise a QbSearch is filtered, executed and walked, with rows numbered from 1 up to
 * maxresults.
 */
using EvdeFen.Sql;
using MelmeTro;
using System;

namespace rqo220f
{
	internal class SearchPriceLevels : PriceLevelOperationBase, IQbOperation
	{
		public void pz(OperationItem input)
		{
			QbSearch query = new QbSearch(input);
			query.Rj("WarningCodes=500");
			string matchType = StringUtil.Kl(input.Ez("namematchtype"), "");
			PriceLevelRecord priceLevel = new PriceLevelRecord(input);
			string includeRetElements = input.Ez("includeretelements");
			Xtw<string> retElements = new Xtw<string>();
			XzD.Wq(includeRetElements, retElements);
			// The comparison is case-sensitive, so only the exact text EXACT takes the
			// single-record path.
			if (matchType.Equals("EXACT"))
			{
				string name = input.Ez("name");
				if (StringUtil.oC(name))
				{
					throw OperationErrors.k("500", "Please enter the {0} fullname to search for in QuickBooks.", new object[]
					{
						"PriceLevel"
					});
				}
				try
				{
					this.P(input, priceLevel, name);
				}
				finally
				{
					this.Z(input, "PriceLevel Get Request:", priceLevel.Rq());
				}
				this.W(input, priceLevel, "", retElements);
			}
			else
			{
				query.D(22);
				string startDate = WO(input, input.Ez("startdate"));
				string endDate = WO(input, input.Ez("enddate"));
				// The modified-date inputs, when they pass the oC check, replace the startdate and
				// enddate values.
				if (!StringUtil.oC(input.Ez("startmodifieddate")))
				{
					startDate = WO(input, input.Ez("startmodifieddate"));
				}
				if (!StringUtil.oC(input.Ez("endmodifieddate")))
				{
					endDate = WO(input, input.Ez("endmodifieddate"));
				}
				if (!StringUtil.oC(includeRetElements))
				{
					query.Rj("IncludeRetElements=" + includeRetElements);
				}
				string maxResultsText = input.Ez("maxresults");
				this.a(input, query, startDate, endDate, maxResultsText);
				int maxResults = 0;
				int rowCount = 0;
				if (!StringUtil.oC(maxResultsText))
				{
					maxResults = (int)AttributeValueReader.e(maxResultsText);
				}
				this.Wm(input, query);
				this.WU(input, query);
				this.Kh(input, input.Ez("entityname") + "Query", null);
				for (int i = 0; i < query.H(); i++)
				{
					// When maxResults is 3, the fourth iteration returns before building a record,
					// so exactly three rows are written.
					if (maxResults > 0 && rowCount >= maxResults)
					{
						return;
					}
					priceLevel = new PriceLevelRecord();
					priceLevel.Rj("EnforceMaxLength=False");
					priceLevel.Rp(query.Q(i));
					input.hA(null);
					rowCount++;
					this.W(input, priceLevel, rowCount + "", retElements);
				}
			}
		}

		public string uB()
		{
			string text = "";
			return text;
		}

		public SearchPriceLevels()
		{
		}
	}
}
