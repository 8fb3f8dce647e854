/*
 * Builds one analytics report request from the values held in the execution context. Execute
 * chooses among three shapes: a Ga4Schema schema gives a JSON body posted to a property-specific
 * RunReportUrl, ApiVersion v3 gives a query string on ApiV3BaseUrl, and anything else gives a V4
 * batch body. The JSON bodies are written path by path into the inherited queryBody through
 * AddParameter and its variants and sent with ExecuteRequest. V3 goes through Run. GA4 filters
 * come as a small text grammar that ParseFilterExpression, SplitOperands and SplitCondition turn
 * into parallel lists of JSON paths and values.
 */
using System;
using System.IO.Compression;

namespace AnalyticsConnector
{
	internal class ReportRequest : ReportRequestBase, IAnalyticsCommand
	{

		public string GetBody()
		{
			string body = "";
			return body;
		}


		public void Execute(IExecutionContext context)
		{
			string apiVersion = context.mI("ApiVersion");
			// The schema test comes first, so ApiVersion is ignored whenever it holds.
			// metricExpressions must be filled before BuildGa4Request, whose AddMappedParameter
			// reads it; on the V3 and V4 paths it stays null.
			if (ConnectionStringParser2.yi(context.mI("schema"), AnalyticsBase.Ga4Schema))
			{
				InitMetricExpressions();
				BuildGa4Request(context);
			}
			else if (ConnectionStringParser2.yi(apiVersion, "v3"))
			{
				BuildV3Request(context);
			}
			else
			{
				BuildV4Request(context);
			}
		}


		private void BuildV3Request(IExecutionContext context)
		{
			// A nextlink from an earlier page is requested as the whole URL, so on later pages
			// none of the settings below are read or checked.
			string nextLink = context.mI("nextlink");
			// isYoutubeAnalytics switches the date, paging and index parameters to camelCase names
			// such as startDate instead of start-date; all other parameters keep the same name
			// either way.
			Boolean isYoutubeAnalytics = !ConnectionStringParser2.fS(context.mI("isyoutubeanalytics"));
			if (!ConnectionStringParser2.fS(nextLink))
			{
				Run(context, nextLink, "");
			}
			else
			{
				string url = ReportRequestBase.ApiV3BaseUrl;
				CriteriaTrace query = new CriteriaTrace();
				// profileid, startdate, enddate and metrics are required, and each one that is
				// missing throws ApiException "500" naming it; the remaining settings are
				// optional.
				if (!ConnectionStringParser2.fS(context.mI("profileid")))
				{
					// Only this first part has no leading &. profileid, metrics, dimensions,
					// filter and segment pass through fQ, while the dates, sort, samplingLevel,
					// maxresults and startindex are appended raw.
					query.sY("ids=" + ConnectionStringParser2.fQ(context.mI("profileid")));
				}
				else
				{
					throw new global::ApiException("500", "ProfileID");
				}
				// The V3 API takes one date range: two are refused, not cut to the first.
				if (context.mo("startdate") > 1)
				{
					throw new global::ApiException("500", "The V3 API takes one date range; two '=' on StartDate and on EndDate are read with ApiVersion=V4.");
				}

				if (!ConnectionStringParser2.fS(context.mI("startdate")))
				{
					if (isYoutubeAnalytics)
					{
						query.sY("&startDate=" + context.mI("startdate"));
					}

					else
					{
						query.sY("&start-date=" + context.mI("startdate"));
					}

				}
				else
				{
					throw new global::ApiException("500", "StartDate");
				}

				if (!ConnectionStringParser2.fS(context.mI("enddate")))
				{
					if (isYoutubeAnalytics)
					{
						query.sY("&endDate=" + context.mI("enddate"));
					}

					else
					{
						query.sY("&end-date=" + context.mI("enddate"));
					}

				}
				else
				{
					throw new global::ApiException("500", "EndDate");
				}

				if (!ConnectionStringParser2.fS(context.mI("metrics")))
				{
					query.sY("&metrics=" + ConnectionStringParser2.fQ(context.mI("metrics")));
				}
				else
				{
					throw new global::ApiException("500", "Metrics");
				}

				if (!ConnectionStringParser2.fS(context.mI("dimensions")))
				{
					query.sY("&dimensions=" + ConnectionStringParser2.fQ(context.mI("dimensions")));
				}

				if (!ConnectionStringParser2.fS(context.mI("sort")))
				{
					query.sY("&sort=" + context.mI("sort"));
				}

				if (!ConnectionStringParser2.fS(context.mI("filter")))
				{
					query.sY("&filters=" + ConnectionStringParser2.fQ(context.mI("filter")));
				}

				if (!ConnectionStringParser2.fS(context.mI("segment")))
				{
					query.sY("&segment=" + ConnectionStringParser2.fQ(context.mI("segment")));
				}

				if (!ConnectionStringParser2.fS(context.mI("samplingLevel")))
				{
					query.sY("&samplingLevel=" + context.mI("samplingLevel"));
				}

				if (!ConnectionStringParser2.fS(context.mI("maxresults")))
				{
					if (isYoutubeAnalytics)
					{
						query.sY("&maxResults=" + context.mI("maxresults"));
					}

					else
					{
						query.sY("&max-results=" + context.mI("maxresults"));
					}

				}
				if (!ConnectionStringParser2.fS(context.mI("startindex")))
				{
					if (isYoutubeAnalytics)
					{
						query.sY("&startIndex=" + context.mI("startindex"));
					}

					else
					{
						query.sY("&start-index=" + context.mI("startindex"));
					}

				}
				// The ? is added only when at least one part was appended to query.
				if (query.B() > 0)
				{
					url = url + "?" + query.ToString();
				}

				Run(context, url, "");
			}
		}


		private void BuildV4Request(IExecutionContext context)
		{
			// Every value is written under reportRequests[0]. Paths with [*] (metrics, dimensions,
			// cohort values, segments) are given "," as the last argument, and single values are
			// given an empty one.
			string url = ReportRequestBase.BatchGetUrl;
			if (!ConnectionStringParser2.fS(context.mI("profileid")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/viewId", context.mI("profileId"), "");
			}
			else
			{
				throw LocalizedMessages.CreateException("ReportingListException", "You must specify a profile Id to retrieve data from a Google Analytics profile.");
			}

			// Date ranges are left out entirely when Z holds for _offlineTest. Otherwise the i-th
			// startdate and i-th enddate values go through FormatDateValue into dateRanges[i], so
			// two of each give two ranges paired by index.
			if (!ConnectionStringParser2.Z(context.mI("_offlineTest")))
			{
				int startDateCount = context.mo("startdate");
				for (int i = 0; i < startDateCount; i++)
				{
					if (!ConnectionStringParser2.fS(context.Vk("startdate", i)))
					{
						if (!ConnectionStringParser2.fS(context.Vk("startdate", i)))
						{
							AddParameter(queryBody, "/json/reportRequests[0]/dateRanges[" + i + "]/startDate", FormatDateValue(context.Vk("startdate", i)), "");
						}

					}

				}

				int endDateCount = context.mo("enddate");
				for (int i = 0; i < endDateCount; i++)
				{
					if (!ConnectionStringParser2.fS(context.Vk("enddate", i)))
					{
						AddParameter(queryBody, "/json/reportRequests[0]/dateRanges[" + i + "]/endDate", FormatDateValue(context.Vk("endDate", i)), "");
					}

				}

			}

			// Unlike the other settings, metrics is required here and its absence throws
			// ApiException "500".
			if (!ConnectionStringParser2.fS(context.mI("metrics")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/metrics[*]/expression", context.mI("metrics"), ",");
			}
			else
			{
				throw new global::ApiException("500", "Metrics");
			}

			if (!ConnectionStringParser2.fS(context.mI("dimensions")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/dimensions[*]/name", context.mI("dimensions"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("sort")))
			{
				String[] sortFields = ConnectionStringParser2.yc(context.mI("sort"), ",");
				for (int i = 0; i < sortFields.Length; i++)
				{
					// A leading - means descending and is stripped from the name: "-sessions"
					// gives fieldName sessions with DESCENDING, and "date" gives date with
					// ASCENDING. The index i reaches the orderBys path through Ri and fP.
					Boolean descending = sortFields[i].StartsWith("-");
					string sortOrder = descending ? "DESCENDING" : "ASCENDING";
					string fieldName = descending ? sortFields[i].Substring(1) : sortFields[i];
					AddParameter(queryBody, ConnectionStringParser2.Ri("/json/reportRequests[0]/orderBys[*]/fieldName", "*", ConnectionStringParser2.fP(i)), fieldName, "");
					AddParameter(queryBody, ConnectionStringParser2.Ri("/json/reportRequests[0]/orderBys[*]/sortOrder", "*", ConnectionStringParser2.fP(i)), sortOrder, "");
				}

			}

			if (!ConnectionStringParser2.fS(context.mI("cohorttypes")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]//cohortGroup/cohorts[*]/type", context.mI("cohorttypes"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("cohortStartDates")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]//cohortGroup/cohorts[*]/dateRange/startDate", context.mI("cohortStartDates"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("cohortEndDates")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]//cohortGroup/cohorts[*]/dateRange/endDate", context.mI("cohortEndDates"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("filter")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/filtersExpression", context.mI("filter"), "");
			}

			if (!ConnectionStringParser2.fS(context.mI("segment")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/segments[*]/segmentId", context.mI("segment"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("samplingLevel")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/samplingLevel", context.mI("samplingLevel"), "");
			}

			// includeEmptyRows and useresourcequotas are written only when Z holds for them,
			// through AddParameterValues with aib, the same variant the GA4 code uses for its desc
			// and caseSensitive flags.
			if (ConnectionStringParser2.Z(context.mI("includeEmptyRows")))
			{
				AddParameterValues(queryBody, "/json/reportRequests[0]/includeEmptyRows", context.mI("includeEmptyRows"), "", DateRangeDefaults<DefaultRange>.aib);
			}

			if (!ConnectionStringParser2.fS(context.mI("maxresults")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/pageSize", context.mI("maxresults"), "");
			}

			// nextLink is sent in the body as pageToken here, not requested as a URL as in V3.
			if (!ConnectionStringParser2.fS(context.mI("nextLink")))
			{
				AddParameter(queryBody, "/json/reportRequests[0]/pageToken", context.mI("nextLink"), "");
			}

			if (ConnectionStringParser2.Z(context.mI("useresourcequotas")))
			{
				AddParameterValues(queryBody, "/json/useResourceQuotas", context.mI("UseResourceQuotas"), "", DateRangeDefaults<DefaultRange>.aib);
			}

			this.ExecuteRequest(context, url, queryBody.ToString(), "");
		}


		private void BuildGa4Request(IExecutionContext context)
		{
			string url = ReportRequestBase.RunReportUrl;
			// propertyid is required, and xg receives RunReportUrl with properties/ followed by
			// the id.
			if (!ConnectionStringParser2.fS(context.mI("propertyid")))
			{
				url = ConnectionStringParser2.xg(url, "properties/" + context.mI("propertyid"));
			}
			else
			{
				throw LocalizedMessages.CreateException("ReportingListException", "To retrieve data from Google Analytics Reports, either set PropertyId connection property or specify PropertyId in WHERE clause.");
			}

			// Unlike V4, GA4 date ranges have no _offlineTest gate. Each end date also names its
			// range with fP(i), so the ranges can be told apart.
			int startDateCount = context.mo("startdate");
			for (int i = 0; i < startDateCount; i++)
			{
				if (!ConnectionStringParser2.fS(context.Vk("startdate", i)))
				{
					if (!ConnectionStringParser2.fS(context.Vk("startdate", i)))
					{
						AddParameter(queryBody, "/json/dateRanges[" + i + "]/startDate", FormatDateValue(context.Vk("startdate", i)), "");
					}

				}

			}

			int endDateCount = context.mo("enddate");
			for (int i = 0; i < endDateCount; i++)
			{
				if (!ConnectionStringParser2.fS(context.Vk("enddate", i)))
				{
					AddParameter(queryBody, "/json/dateRanges[" + i + "]/endDate", FormatDateValue(context.Vk("endDate", i)), "");
					AddParameter(queryBody, "/json/dateRanges[" + i + "]/name", ConnectionStringParser2.fP(i), "");
				}

			}

			if (ConnectionStringParser2.Z(context.mI("includeEmptyRows")))
			{
				AddParameterValues(queryBody, "/json/keepEmptyRows", context.mI("includeEmptyRows"), "", DateRangeDefaults<DefaultRange>.aib);
			}

			if (!ConnectionStringParser2.fS(context.mI("sort")))
			{
				String[] sortFields = ConnectionStringParser2.yc(context.mI("sort"), ",");
				// The first sort entry is not a field: it decides, for every later entry, whether
				// dimensionName or metricName is written, and entry i lands in orderBys[i - 1].
				// For entries [dimensions, -date, country], this gives orderBys[0] date with desc
				// true and orderBys[1] country with desc false. A single-entry sort writes no
				// orderBys.
				Boolean sortByDimensions = ConnectionStringParser2.yi(sortFields[0], "dimensions");
				for (int i = 1; i < sortFields.Length; i++)
				{
					Boolean descending = sortFields[i].StartsWith("-");
					string sortOrder = descending ? "true" : "false";
					string fieldName = descending ? sortFields[i].Substring(1) : sortFields[i];
					if (!sortByDimensions)
					{
						AddParameter(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/metric/metricName", "*", ConnectionStringParser2.fP(i - 1)), fieldName, "");
					}
					else
					{
						AddParameter(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/dimension/dimensionName", "*", ConnectionStringParser2.fP(i - 1)), fieldName, "");
					}

					AddParameterValues(queryBody, ConnectionStringParser2.Ri("/json/orderBys[*]/desc", "*", ConnectionStringParser2.fP(i - 1)), sortOrder, "", DateRangeDefaults<DefaultRange>.aib);
				}

			}

			if (!ConnectionStringParser2.fS(context.mI("metrics")))
			{
				// metrics is required. AddMappedParameter gets both a name path and an expression
				// path together with metricExpressions, whose keys are set in
				// InitMetricExpressions.
				AddMappedParameter(queryBody, "/json/metrics[*]/name", "/json/metrics[*]/expression", context.mI("metrics"), ",", metricExpressions);
			}
			else
			{
				throw new global::ApiException("500", "Metrics");
			}

			if (!ConnectionStringParser2.fS(context.mI("dimensions")))
			{
				AddParameter(queryBody, "/json/dimensions[*]/name", context.mI("dimensions"), ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("dimensionFilter")))
			{
				string dimensionFilter = context.mI("dimensionFilter");
				ObjectList<string> dimensionPaths = new ObjectList<string>();
				ObjectList<string> dimensionValues = new ObjectList<string>();
				// The parsed path and value lists share indexes. Paths ending in caseSensitive use
				// the aib variant, and all other paths use ahz; metric filter pairs below go
				// through plain AddParameter.
				ParseFilterExpression(dimensionFilter, "", dimensionPaths, dimensionValues);
				for (int i = 0; i < dimensionValues.Ex(); i++)
				{
					AddParameterValues(queryBody, "/json/dimensionFilter/" + dimensionPaths.VY(i), dimensionValues.VY(i), "", dimensionPaths.VY(i).EndsWith("caseSensitive") ? DateRangeDefaults<DefaultRange>.aib : DateRangeDefaults<DefaultRange>.ahz);
				}

			}

			if (!ConnectionStringParser2.fS(context.mI("metricFilter")))
			{
				string metricFilter = context.mI("metricFilter");
				ObjectList<string> metricPaths = new ObjectList<string>();
				ObjectList<string> metricValues = new ObjectList<string>();
				ParseFilterExpression(metricFilter, "", metricPaths, metricValues);
				for (int i = 0; i < metricValues.Ex(); i++)
				{
					AddParameter(queryBody, "/json/metricFilter/" + metricPaths.VY(i), metricValues.VY(i), "");
				}

			}

			if (!ConnectionStringParser2.fS(context.mI("offset")))
			{
				EvdeFenConnection connection = (EvdeFenConnection)context.mJ("connection");
				string offset = context.mI("offset");
				// offset is replaced by the connection property _currentRowCount when that
				// property is set and fT of offset is below fT of it; otherwise offset is sent as
				// given.
				if (!ConnectionStringParser2.fS(connection.GetConnectionProperty("_currentRowCount")) && ConnectionStringParser2.fT(offset) < ConnectionStringParser2.fT((connection.GetConnectionProperty("_currentRowCount"))))
				{
					offset = (connection.GetConnectionProperty("_currentRowCount"));
				}

				AddParameter(queryBody, "/json/offset", offset, ",");
			}

			if (!ConnectionStringParser2.fS(context.mI("maxresults")))
			{
				AddParameter(queryBody, "/json/limit", context.mI("maxresults"), ",");
			}

			this.ExecuteRequest(context, url, queryBody.ToString(), "");
		}


		/// <summary>
		/// Grammar is "andGroup a;b;c" (each operand one condition, the builder's AND chain),
		/// "andGroup(a;b)", "orGroup(a;b)" or "notExpression(a)", their operands split at the ";" outside
		/// parentheses and "\" escapes. A condition "a==x" is an exact, case-sensitive match ("a==x,y" an
		/// in-list one) and "a=~x" a full regular expression's; their values' "\" escapes are taken off.
		/// </summary>
		private void ParseFilterExpression(string expression, string pathPrefix, ObjectList<string> paths, ObjectList<string> values)
		{
			expression = expression.Trim();
			// Only the opening keyword is tested, and everything after it is the group's body.
			string group = expression.StartsWith("andGroup") ? "andGroup" : expression.StartsWith("orGroup") ? "orGroup" : expression.StartsWith("notExpression") ? "notExpression" : null;
			if (group != null)
			{
				string inner = StringSlicer.a(expression, group.Length).Trim();
				inner = inner.StartsWith("(") && inner.EndsWith(")") ? StringSlicer.d(inner, 1, inner.Length - 1) : inner;
				System.Collections.Generic.List<string> operands = SplitOperands(inner, ';');
				for (int i = 0; i < operands.Count; i++)
				{
					// andGroup and orGroup give each operand its own expressions[i]/ step, while
					// notExpression/ takes no index, so all of its operands write under the same
					// path. For example, orGroup(a==x;b=~y) gives
					// orGroup/expressions[0]/filter/fieldName a and
					// orGroup/expressions[1]/filter/fieldName b.
					ParseFilterExpression(operands[i], pathPrefix + group + (group == "notExpression" ? "/" : "/expressions[" + i + "]/"), paths, values);
				}
			}
			else
			{
				string[] condition = SplitCondition(expression);
				if (condition[2] == "EXACT" || condition[2] == "FULL_REGEXP")
				{
					// EXACT values are split at commas outside parentheses and escapes, but a
					// regular expression is kept whole, commas included. For "a==x,y", this gives
					// inListFilter values[0] x and values[1] y with caseSensitive true and no
					// matchType. For "a=~x.*", it gives stringFilter value x.*, matchType
					// FULL_REGEXP and caseSensitive false.
					System.Collections.Generic.List<string> items = condition[2] == "EXACT" ? SplitOperands(condition[1], ',') : new System.Collections.Generic.List<string> { condition[1] };
					string filter = pathPrefix + (items.Count > 1 ? "filter/inListFilter/" : "filter/stringFilter/");
					paths.Add(pathPrefix + "filter/fieldName");
					values.Add(condition[0]);
					for (int i = 0; i < items.Count; i++)
					{
						paths.Add(filter + (items.Count > 1 ? "values[" + i + "]" : "value"));
						// Each backslash is dropped and the character after it kept, so \; becomes
						// ; and \\ becomes \.
						values.Add(System.Text.RegularExpressions.Regex.Replace(items[i], "\\\\(.)", "$1"));
					}
					if (items.Count == 1)
					{
						paths.Add(filter + "matchType");
						values.Add(condition[2]);
					}
					paths.Add(filter + "caseSensitive");
					values.Add(condition[2] == "EXACT" ? "true" : "false");
				}
				else if (condition[1].IndexOf(",") != -1)
				{
					paths.Add(pathPrefix + "filter/fieldName");
					values.Add(condition[0]);
					// Any other operator with a comma in its value gives an in-list of the pieces
					// yc returns for ","; the operator itself is not written, and backslashes are
					// kept.
					String[] listValues = ConnectionStringParser2.yc(condition[1], ",");
					for (int i = 0; i < listValues.Length; i++)
					{
						paths.Add(pathPrefix + "filter/inListFilter/values[" + i + "]");
						values.Add(listValues[i]);
					}

				}
				else
				{
					paths.Add(pathPrefix + "filter/fieldName");
					values.Add(condition[0]);
					// Numeric values get an operation and a double or int64 value slot. Anything
					// else becomes a string filter: only a dimension's "=" is sent as one.
					if (ConnectionStringParser2.fg(condition[1]))
					{
						paths.Add(pathPrefix + "filter/numericFilter/operation");
						values.Add(condition[2]);
						// double.Parse also accepts whole numbers, so both "5" and "1.5" get
						// doubleValue; int64Value is chosen only when double.Parse throws
						// FormatException.
						if (IsDouble(condition[1]))
						{
							paths.Add(pathPrefix + "filter/numericFilter/value/doubleValue");
						}
						else
						{
							paths.Add(pathPrefix + "filter/numericFilter/value/int64Value");
						}

					}
					else
					{
						paths.Add(pathPrefix + "filter/stringFilter/value");
					}

					// The value is appended last in both branches, so it pairs with the value path
					// just added, while the operation path, when present, took condition[2].
					values.Add(condition[1]);
				}

			}

		}


		/// <summary>The parts of text between its separators outside parentheses and "\" escapes.</summary>
		private static System.Collections.Generic.List<string> SplitOperands(string text, char separator)
		{
			System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
			// depth counts open parentheses, and a backslash skips the next character. As a
			// result, "a;(b;c)" splits into "a" and "(b;c)", and "a\;b" stays one part with its
			// backslash.
			int depth = 0, start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\')
				{
					i++;
				}
				else if (text[i] == '(' || text[i] == ')')
				{
					depth += text[i] == '(' ? 1 : -1;
				}
				else if (text[i] == separator && depth == 0)
				{
					parts.Add(StringSlicer.d(text, start, i));
					start = i + 1;
				}
			}
			// The last part is always added, so empty text gives one empty part and a trailing
			// separator gives an empty last part.
			parts.Add(StringSlicer.a(text, start));
			return parts;
		}


		private string[] SplitCondition(string expression)
		{
			string[] result = new string[3];
			KeyValueMap<string, string> operatorNames = new KeyValueMap<string, string>();
			operatorNames.t("=", "EQUAL");
			operatorNames.t(">=", "GREATER_THAN_OR_EQUAL");
			operatorNames.t("<=", "LESS_THAN_OR_EQUAL");
			operatorNames.t("<", "LESS_THAN");
			operatorNames.t(">", "GREATER_THAN");
			operatorNames.t("==", "EXACT");
			operatorNames.t("=~", "FULL_REGEXP");
			// The operator is the first one after the field's name; of two there, the two-character one,
			// so ">=" is not split as ">". With no operator every part stays null.
			string[] operators = new string[] { "==", "=~", ">=", "<=", "=", "<", ">" };
			string found = null;
			for (int i = 0; i < operators.Length; i++)
			{
				// The test is strictly less than, so at equal positions the operator earlier in
				// the array wins. In "a>=5", ">=" and ">" both start at 1 and ">=" is kept, giving
				// ["a", "5", GREATER_THAN_OR_EQUAL].
				if (expression.Contains(operators[i]) && (found == null || expression.IndexOf(operators[i]) < expression.IndexOf(found)))
				{
					found = operators[i];
				}

			}
			if (found != null)
			{
				// Only the first occurrence is used, so the value may itself hold operator
				// characters: "a==x=y" gives the value "x=y".
				result[0] = StringSlicer.d(expression, 0, expression.IndexOf(found));
				result[1] = StringSlicer.a(expression, expression.IndexOf(found) + found.Length);
				result[2] = operatorNames.n(found);
			}

			return result;
		}


		private void InitMetricExpressions()
		{
			metricExpressions = new KeyValueMap<string, string>();
			// Each key pairs a metric name with a ratio of two other metrics, for example
			// viewsperuser with screenPageViews/totalUsers.
			metricExpressions.t("engagedsessionsperuser", "engagedSessions/totalUsers");
			metricExpressions.t("firsttimebuyerspernewusers", "firstTimePurchasers/newUsers");
			metricExpressions.t("viewsperuser", "screenPageViews/totalUsers");
			metricExpressions.t("PageviewsPerSession", "screenPageViews/sessions");
			metricExpressions.t("RevenuePerTransaction", "purchaseRevenue/transactions");
		}


		private Boolean IsDouble(string value)
		{
			// Only FormatException is caught; any other exception from double.Parse passes to the
			// caller.
			try
			{
				double.Parse(value);
				return true;
			}
			catch (System.FormatException)
			{
				return false;
			}

		}


		private KeyValueMap<string, string> metricExpressions = null;
	}
}
