/*
 * Turns a SELECT on one table into a SurveyMonkey API URL. The setters t, Q and J have to be
 * called before nj, and nR is only meaningful after it. Each ANDed WHERE comparison goes one of
 * two ways. Columns with a filter name and a supported operator become query-string filters. All
 * other comparisons become URL parameters, which QueryHelpers.r uses to pick and fill an endpoint
 * template. Paging and the query string are added last, unless the chosen endpoint returns a
 * single record.
 */
namespace fm220u {
	internal class RequestUrlBuilder: RequestBuilderBase {
		/// <summary>
		/// g becomes the per_page value of every paged URL.
		/// </summary>
		public RequestUrlBuilder(EvdeFen.Sql.SqlStatement c, ColumnList d, EvdeFen.Sql.StatementType e, int g) {
			statement = c;
			columns = d;
			statementType = e;
			pageSize = g;
		}
		/// <summary>
		/// The first entry is the list endpoint; the other entries are chosen by QueryHelpers.r from the
		/// parameters it is given.
		/// </summary>
		private static string[] GetEndpoints(string table) {
			// Suffix checks come before the exact names. The names are compared in lower case
			// because nj lowercases the table name. An unknown table throws.
			if (ServiceOperationBase.P(table, "_responses")) {
				return new string[] { "surveys/{surveyid}/responses/bulk", "surveys/{surveyid}/responses/{id}/details" };
			}
			if (ServiceOperationBase.P(table, "_questions")) {
				return new string[] { "surveys/{surveyid}/details" };
			}
			if (table.Equals("collectormessages")) {
				return new string[] { "collectors/{collectorid}/messages", "collectors/{collectorid}/messages/{id}" };
			}
			if (table.Equals("collectorrecipients")) {
				return new string[] {
					"collectors/{collectorid}/recipients?include=survey_response_status,mail_status,remove_link,survey_link",
					"collectors/{collectorid}/recipients/{id}",
					"collectors/{collectorid}/messages/{messageid}/recipients?include=survey_response_status,mail_status,remove_link,survey_link"
				};
			}
			if (table.Equals("collectors")) {
				return new string[] { "collectors/{id}", "surveys/{surveyid}/collectors?include=type,status,date_created,date_modified,url" };
			}
			if (table.Equals("collectorstats")) {
				return new string[] { "collectors/{collectorid}/stats", "collectors/{collectorid}/messages/{messageid}/stats" };
			}
			if (table.Equals("contacts")) {
				return new string[] { "contacts/bulk", "contacts/{id}", "contact_lists/{contactlistid}/contacts/bulk" };
			}
			if (table.Equals("contactlists")) {
				return new string[] { "contact_lists", "contact_lists/{id}" };
			}
			if (table.Equals("rollupquestions")) {
				return new string[] { "surveys/{surveyid}/rollups" };
			}
			if (table.Equals("rollups")) {
				return new string[] { "surveys/{surveyid}/rollups" };
			}
			if (table.Equals("pages")) {
				return new string[] { "surveys/{surveyid}/pages", "surveys/{surveyid}/pages/{id}" };
			}
			if (table.Equals("surveys")) {
				return new string[] { "surveys?include=category,date_created,date_modified,folder_id,is_owner,language,question_count,response_count", "surveys/{id}" };
			}
			throw LocalizedMessages.LC("500", "A table could not be found that matches {0}.", new object[] { table });
		}
		/// <summary>
		/// Only SELECT is accepted. The parameter lists are filled while the URL is built, so each
		/// call adds to what earlier calls stored.
		/// </summary>
		public string nj() {
			tableName = statement.GetTableName().ToLower();
			if (statementType != EvdeFen.Sql.StatementType.SELECT) {
				throw LocalizedMessages.LC("500", "The SQL statement '{0}' is not supported.", new object[] { statementType.ToString() });
			}
			return BuildUrl();
		}
		private string BuildUrl() {
			if (statement.GetCriteria() != null) {
				ParseCriteria(statement.GetCriteria());
			}
			// A survey's own table reads that survey, whatever survey id its WHERE names (the rows are checked on it).
			if (!MP.bU(surveyId)) {
				urlParameters.Insert(0, new RequestParameter("surveyid", surveyId));
			}
			string[] endpoints = GetEndpoints(tableName);
			string endpoint;
			// r returns the URL and also reports which template it chose, and that template
			// decides below whether the answer is a single record.
			string url = QueryHelpers.r(urlParameters, endpoints, true, columns, out endpoint);
			// The rows hold an input such as ContactListId only from the equality that fills its endpoint.
			QueryHelpers.Mirrored(statement.GetCriteria(), statement.GetCriteria(), columns);
			// Only an endpoint of one record (its {id} filled) answers with a single object.
			hasIdCriteria = hasIdCriteria && endpoint.Contains("{id}");
			// A total_time range given without a unit is sent with total_time_units=second.
			// SurveyMonkeyQueryEvaluation asks for local evaluation when the unit is anything
			// other than second.
			if (hasTotalTimeFilter && !hasTotalTimeUnit) {
				queryParameters.Add(new RequestParameter("total_time_units", "second"));
			}
			string pagination = noPagination ? "" : GetPaginationParameters(url);
			// The query string starts with "?" only when paging is off and the URL has none. For
			// example, with paging off, "contact_lists" and name=x give "contact_lists?name=x".
			// With page 2 and pageSize 50, "surveys?include=..." gets "&page=2&per_page=50" and
			// then "&name=x".
			return url + (hasIdCriteria || ServiceOperationBase.P(tableName, "_questions") ? "" : pagination + BuildQueryString(noPagination && !url.Contains("?"), queryParameters));
		}
		/// <summary>
		/// Only AND nodes are descended. An OR node, or a comparison that QueryHelpers.d cannot
		/// resolve to a column, adds no parameter.
		/// </summary>
		private void ParseCriteria(EvdeFen.Sql.SqlExpression expression) {
			if (expression is EvdeFen.Sql.SqlCondition) {
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
				if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And) {
					ParseCriteria(condition.GetLeft());
					ParseCriteria(condition.GetRight());
				}
				return;
			}
			if (!(expression is EvdeFen.Sql.SqlCriteria)) {
				return;
			}
			EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
			ComparisonSide column = new ComparisonSide();
			ComparisonSide value = new ComparisonSide();
			EvdeFen.Sql.ComparisonType op = criteria.GetOperator();
			if (!QueryHelpers.d(criteria, column, value, columns, op, "other:internalname")) {
				return;
			}
			string filterName = MP.BN(column.Q.GetExtraInfo("other:filtername"), "");
			string filterOperators = MP.BN(column.Q.GetExtraInfo("other:filterOperator"), "");
			// The operator text is kept so endpoint selection can tell equality from other
			// comparisons.
			if (MP.bU(filterName) || !SupportsOperator(op, filterOperators)) {
				urlParameters.Add(new RequestParameter(column.ID(), value.ID(), op.ToString()));
			} else if (op == EvdeFen.Sql.ComparisonType.IN) {
				// IN values are joined with commas and the trailing comma is trimmed, so a and b
				// become "a,b".
				TextBuilder values = new TextBuilder();
				ListEnumerator<string> items = value.IO().Q();
				try {
					while (items.MoveNext()) {
						values.vR(items.get_Current()).vR(",");
					}
				} finally {
					if (items != null) {
						((System.IDisposable)items).Dispose();
					}
				}
				queryParameters.Add(new RequestParameter(filterName, TextHelpers.l(values, 0, values.k() - 1)));
			} else if (op == EvdeFen.Sql.ComparisonType.EQUAL) {
				queryParameters.Add(new RequestParameter(filterName, value.R));
				if (MP.Bg(column.R, "totaltimeunit")) {
					hasTotalTimeUnit = true;
				}
			} else if (op == EvdeFen.Sql.ComparisonType.SMALLER || op == EvdeFen.Sql.ComparisonType.BIGGER || op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL || op == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) {
				// The filter name holds two comma-separated names. The first is used for < and <=,
				// the second for > and >=. For example, "before,after" with column > x sends
				// after=x. Dates are on by default and formatted as yyyy-MM-dd'T'HH:mm:ssZ, and <=
				// and >= shift the timestamp with o(1) and o(-1).
				bool convertToDateTime = MP.BD(column.Q.GetExtraInfo("other:convertToDateTime"), true);
				UtcTimestamp date = null;
				if (convertToDateTime) {
					date = UtcTimestamp.k(value.R, false, true);
					if (op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) {
						date.o(1);
					}
					if (op == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) {
						date.o(-1);
					}
				}
				int bound = op == EvdeFen.Sql.ComparisonType.SMALLER || op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL ? 0 : 1;
				string filterValue = convertToDateTime ? date.gb("yyyy-MM-dd'T'HH:mm:ssZ") : value.R;
				queryParameters.Add(new RequestParameter(MP.Dk(filterName, ",")[bound], filterValue));
				if (MP.Bg(column.R, "total_time")) {
					hasTotalTimeFilter = true;
				}
			}
			// This is set for any id equality, whichever branch handled it. BuildUrl keeps it only
			// if the chosen template contains {id}.
			if (op == EvdeFen.Sql.ComparisonType.EQUAL && MP.Bg(column.R, "id")) {
				hasIdCriteria = true;
			}
		}
		/// <summary>
		/// The operator's English name is compared with each comma-separated entry. An empty list
		/// supports nothing.
		/// </summary>
		private bool SupportsOperator(EvdeFen.Sql.ComparisonType op, string operators) {
			foreach (string supported in MP.Dk(operators, ",")) {
				if (MP.Bg(EvdeFen.Sql.SqlCriteria.GetOperatorAsEnglishString(op), supported)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// An empty list gives "". Otherwise each pair is followed by "&amp;" and the last one is
		/// trimmed, so a=1 and b=2 give "&amp;a=1&amp;b=2" when startQuery is false.
		/// </summary>
		private string BuildQueryString(bool startQuery, ItemCollection<RequestParameter> parameters) {
			if (parameters.OX() == 0) {
				return "";
			}
			TextBuilder builder = new TextBuilder(startQuery ? "?" : "&");
			ListEnumerator<RequestParameter> items = parameters.Q();
			try {
				while (items.MoveNext()) {
					RequestParameter parameter = items.get_Current();
					builder.vR(parameter.I).vR("=").vR(parameter.T).vR("&");
				}
			} finally {
				if (items != null) {
					((System.IDisposable)items).Dispose();
				}
			}
			return TextHelpers.l(builder, 0, builder.k() - 1);
		}
		public void t(string c) {
			surveyId = c;
		}
		private string GetPaginationParameters(string url) {
			return string.Concat(url.Contains("?") ? "&" : "?", "page=", page, "&per_page=", pageSize);
		}
		public void Q(string c) {
			page = c;
		}
		public bool nR() {
			return hasIdCriteria;
		}
		public void J(bool c) {
			noPagination = c;
		}

		private EvdeFen.Sql.SqlStatement statement;

		private EvdeFen.Sql.StatementType statementType;

		private ColumnList columns;

		private string tableName;

		// Pagination
		private int pageSize;

		/// <summary>
		/// These are comparisons the API cannot filter on, used to choose and fill an endpoint
		/// template.
		/// </summary>
		private ItemCollection<RequestParameter> urlParameters = new ItemCollection<RequestParameter>();

		// Columns we'll hit with the Server for the URL
		private ItemCollection<RequestParameter> queryParameters = new ItemCollection<RequestParameter>();

		/// <summary>
		/// When set, this is placed first among the URL parameters.
		/// </summary>
		private string surveyId = "";

		// Whether we read an ID from the user
		private bool hasIdCriteria = false;

		// Whether we read a time threshold value from the user
		private bool hasTotalTimeFilter = false;

		// Whether we read a time threshold unit from the user
		private bool hasTotalTimeUnit = false;

		/// <summary>
		/// When true, the page and per_page parameters are left out.
		/// </summary>
		private bool noPagination = false;

		// page 1? 2? etc.
		private string page = "1";
	}
}
