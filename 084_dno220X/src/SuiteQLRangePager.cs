/*
 * Splits a SuiteQL SELECT into paged requests keyed on a numeric key column and hands one page key
 * per page to a queue. SuiteQLRangePager first decides whether one request is enough. If not, it
 * runs a min/max/count query through QueryClient, which posts the SQL and turns each row into a
 * KeyRange through RangeResultHandler. When the count exceeds the count limit, it also counts key
 * slices in UNION ALL batches and packs those counts into groups under that limit. Each group
 * becomes a range-filtered query, and SuiteQLRequestHelper.BuildPageKey joins its text, an offset
 * and a single flag into each queued key. SuiteQLRequestHelper also builds the request URL,
 * settings and authorization value, and SuiteQLQueryEvaluator answers capability checks for query
 * parts.
 */
namespace dno220X {
	/// <summary>
	/// Stateless helpers shared by the pager and QueryClient for URLs, request settings,
	/// authorization, count rewrites and configured limits.
	/// </summary>
	internal class SuiteQLRequestHelper
	{
		/// <summary>
		/// When xG.AI(accountId) is false, the id is lowercased and underscores become hyphens
		/// before it is used as the host prefix; e.g. "ABC_SB1" becomes "abc-sb1". limit and offset
		/// are appended as query-string values.
		/// </summary>
		public static string BuildQueryUrl(string accountId, int limit, int offset)
		{
			qGG queryUrl = new qGG(200);
			string url;
			if (!xG.AI(accountId))
			{
				accountId = accountId.ToLower().Replace('_', '-');
			}
			queryUrl.su("").su(accountId).su(".suitetalk.api.netsuite.com/services/rest/query/v1/suiteql?limit=").su((object)limit).su("&offset=").su((object)offset);
			url = queryUrl.ToString();
			return url;
		}

		/// <summary>
		/// Writes to the given request object in place: a prefer/transient header pair, the row
		/// path /json/items, a POST body and the four OAuth values taken from connection
		/// properties. QueryClient reuses one request, so each call replaces the previous query's
		/// values.
		/// </summary>
		public static void ConfigureRequest(qKl request, EvdeFen.Sql.IDataConnection connection, string postData)
		{
			request.Hs("header:name", "prefer");
			request.Hs("header:value", "transient");
			xG.XJ(request, SuiteQlQueryProcedure.I, SuiteQlQueryProcedure.s);
			request.HD("repeatpath", "/json/items");
			request.HD("postdata", postData);
			request.HD("httpmethod", "POST");
			request.HD("client_id", connection.GetConnectionProperty("oauthclientid"));
			request.HD("client_secret", connection.GetConnectionProperty("oauthclientsecret"));
			request.HD("token", connection.GetConnectionProperty("oauthaccesstoken"));
			request.HD("token_secret", connection.GetConnectionProperty("oauthaccesstokensecret"));
		}

		/// <summary>
		/// Picks one of three results. The OAuth branch needs xG.RA(Bqq.T(connection), "1.0") to
		/// hold and xG.AI to be false for client_id. It then signs with HMAC-SHA256 and appends a
		/// realm derived from the account id. Otherwise a Bearer value is built from the stored
		/// access token, and with no token the result is an empty string.
		/// </summary>
		protected internal static string BuildAuthorization(qAx context, qKl request, string httpMethod)
		{
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) context.DI("connection");
			string authorization;
			if (xG.RA(Bqq.T(connection), "1.0") && !xG.AI(context.Do("client_id")))
			{
				OAuthRequest oauth = OAuthRequest.wZ(request);
				oauth.qm(context);
				oauth.yq("HMAC-SHA256");
				string realm = OperationBase.F(context.Do("accountid"));
				authorization = BfJ.e(oauth, httpMethod, context.Do("url")) + ",realm=\"" + realm + "\"";
			}
			else
			{
				// The Bearer form is used only when xG.AI is false for the access token property,
				// even if the OAuth 1.0 condition failed only because client_id was absent.
				if (!xG.AI(connection.GetConnectionProperty("oauthaccesstoken")))
				{
					authorization = "Bearer " + connection.GetConnectionProperty("oauthaccesstoken");
				}
				else
				{
					authorization = "";
				}
			}
			return authorization;
		}

		/// <summary>
		/// Tries name, then name2, name3 and so on until the lowercased candidate is not a key of
		/// names, then passes the chosen candidate to names.d. E.g. with keys "id" and "id2"
		/// present, "id" yields "id3".
		/// </summary>
		public static string GetUniqueName(fzv<string, string> names, string name)
		{
			string str = name;
			for (int i = 2; true; i++)
			{
				if (names.ContainsKey((object) str.ToLower()))
				{
					str = name + i;
					continue;
				}
				names.d(str, "");
				break;
			}
			return str;
		}

		/// <summary>
		/// Builds a fresh parser for counting rather than changing the caller's. A deleted-records
		/// statement is replaced by a query on deletedrecord filtered by record type. When
		/// DeletedRecordsDateBound.Q returns bounds, a DeletedDate comparison is added, using
		/// bounds[0] as the operator and bounds[1] as the value.
		/// </summary>
		public static EvdeFen.Sql.SqlParser BuildCountParser(EvdeFen.Sql.SqlParser sqlParser)
		{
			// One of GetSelect or GetGetDeleted must be non-null, or the ToString call throws.
			string stmt = sqlParser.GetSelect() != null ? sqlParser.GetSelect().ToString() : sqlParser.GetGetDeleted().ToString();
			EvdeFen.Sql.SqlParser newParser = EvdeFen.Sql.SqlParser.Parse(stmt);
			if (sqlParser.GetGetDeleted() != null)
			{
				string[] bounds = DeletedRecordsDateBound.Q(sqlParser.GetGetDeleted().GetCriteria(), "lastmodifieddate");
				// The table name and the bound value are quote-escaped before being spliced into
				// single-quoted literals.
				string tableName = EscapeLiteral(sqlParser.GetGetDeleted().GetTable().GetName().ToLower());
				if (bounds == null)
				{
					newParser = EvdeFen.Sql.SqlParser.Parse("SELECT name AS entityid FROM deletedrecord WHERE recordtypeid = '" + tableName + "'");
				}
				else
				{
					newParser = EvdeFen.Sql.SqlParser.Parse("SELECT name AS entityid FROM deletedrecord WHERE recordtypeid = '" + tableName + "'" + " AND DeletedDate " + bounds[0] + " '" + EscapeLiteral(bounds[1]) + "'");
				}
			}
			// Offset and limit are removed so the rebuilt query covers every matching row.
			newParser.GetSelect().SetOffsetExpr(null);
			newParser.GetSelect().SetLimitExpr(null);
			// Only an aggregate select with no GROUP BY and no criteria is changed. A filtered or
			// already grouped aggregate is left as parsed.
			if (HasAggregateColumn(newParser.GetSelect().GetColumns()) && newParser.GetSelect().GetGroupBy().Size() == 0 && newParser.GetSelect().GetCriteria() == null)
			{
				newParser.GetSelect().GetGroupBy().Add(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NUMBER, "1")));
			}
			return newParser;
		}

		/// <summary>
		/// Doubles single quotes, e.g. it's becomes it''s. A null value stays null.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Returns true at the first formula column that xG.RA matches against one of the six
		/// aggregate names. Plain columns are ignored, and an empty collection gives false.
		/// </summary>
		public static bool HasAggregateColumn(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
		{
			foreach (EvdeFen.Sql.SqlColumn column in columns)
			{
				if (column is EvdeFen.Sql.SqlFormulaColumn && (xG.RA("MAX", column.GetColumnName()) || xG.RA("MIN", column.GetColumnName()) || xG.RA("AVG", column.GetColumnName()) || xG.RA("MEDIAN", column.GetColumnName()) || xG.RA("SUM", column.GetColumnName()) || xG.RA("COUNT", column.GetColumnName())))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from 100000. A null connection keeps it; otherwise the result is what
		/// connection.tw returns for _countlimit with that default.
		/// </summary>
		public static int GetCountLimit(GA connection)
		{
			int num = 100000;
			if (connection != null)
			{
				num = connection.tw("_countlimit", num);
			}
			return num;
		}

		/// <summary>
		/// Starts from 100. A null connection keeps it; otherwise the result is what connection.tw
		/// returns for _maxUnionStatementsPerRequest with that default.
		/// </summary>
		public static int GetMaxUnionStatements(GA connection)
		{
			int num = 100;
			if (connection != null)
			{
				num = connection.tw("_maxUnionStatementsPerRequest", num);
			}
			return num;
		}

		/// <summary>
		/// E.g. ("SELECT ...", 500, false) gives "SELECT
		/// ..._evdefen_separator_500_evdefen_separator_False", since string.Concat renders the bool
		/// as True or False.
		/// </summary>
		public static string BuildPageKey(string query, int offset, bool single)
		{
			return string.Concat(query, "_evdefen_separator_", offset, "_evdefen_separator_", single);
		}

	}

	/// <summary>
	/// Holds the connection, the queue that receives page keys and the two limits, both read once
	/// at construction.
	/// </summary>
	internal class SuiteQLRangePager
	{
		private readonly GA connection;

		/// <summary>
		/// Every page key produced by QueuePageRequests is passed to requestQueue.tP.
		/// </summary>
		private readonly zy requestQueue;

		/// <summary>
		/// Maximum row count one range group may cover; it is also the key width of each slice in
		/// BuildRangeCountQueries.
		/// </summary>
		private readonly int countLimit;

		/// <summary>
		/// Number of slice queries joined into one UNION ALL statement; it is also the row limit
		/// passed to QueryRanges for those batches.
		/// </summary>
		private readonly int maxUnionStatements;

		private bool isEnabled;

		public void SetEnabled(bool enabled)
		{
			isEnabled = enabled;
		}

		public SuiteQLRangePager(GA dataConnection, zy queue)
		{
			connection = dataConnection;
			requestQueue = queue;
			countLimit = SuiteQLRequestHelper.GetCountLimit(dataConnection);
			maxUnionStatements = SuiteQLRequestHelper.GetMaxUnionStatements(dataConnection);
		}

		/// <summary>
		/// One request is chosen when SuiteAnalyticsConnect is reported, when limit is under 100000
		/// with offset 0, when there is no key column, or when the select is grouped. A limit of 0
		/// or -1 with offset 0 takes this path too. IsSuiteAnalyticsConnectEnabled runs first
		/// regardless, so it may send its own lookup query.
		/// </summary>
		public void QueuePageRequests(EvdeFen.Sql.SqlParser parser, QueryClient client, EvdeFen.Sql.SqlColumn keyColumn, int limit, int offset, int pageSize)
		{
			bool singleRequest = this.IsSuiteAnalyticsConnectEnabled(client);
			if (limit < 100000 && offset == 0)
			{
				singleRequest = true;
			}
			if (!singleRequest)
			{
				singleRequest = keyColumn == null;
				if (!singleRequest)
				{
					singleRequest = parser.GetSelect().GetGroupBy().Size() > 0;
				}
			}
			if (singleRequest)
			{
				// The single request carries the whole query with no range filter, together with
				// the caller's offset.
				string sql = BuildSql((EvdeFen.Sql.SqlStatement) BuildRangeQuery((EvdeFen.Sql.SqlParser) parser.Clone(), null, keyColumn, false));
				requestQueue.tP(SuiteQLRequestHelper.BuildPageKey(sql, offset, true));
			}
			else
			{
				// A min/max/count of the key column, limited by BuildQuery's ROWNUM wrapper to the
				// caller's offset and limit, gives the total key span.
				string countSql = BuildSql((EvdeFen.Sql.SqlStatement) this.BuildQuery((EvdeFen.Sql.SqlParser) parser.Clone(), (fiB<KeyRange>) null, keyColumn, true, limit, offset));
				// The builder quotes identifiers, so when the lowercased key name appears, xG.Xs
				// is called with its quoted and unquoted forms.
				if (countSql.Contains(keyColumn.GetColumnName().ToLower()))
				{
					countSql = xG.Xs(countSql, "\"" + keyColumn.GetColumnName().ToLower() + "\"", keyColumn.GetColumnName().ToLower());
				}
				// QueryRanges is asked for one row, and Xa(0) on the result supplies the KeyRange
				// holding min, max and count.
				KeyRange totalRange = client.QueryRanges(countSql, 1).Xa(0);
				fiB<fiB<KeyRange>> groups;
				// With the 100000 default, a count of 80000 gives one group holding the whole
				// span.
				if (totalRange.GetCount() <= this.countLimit)
				{
					groups = new fiB<fiB<KeyRange>>();
					fiB<KeyRange> group = new fiB<KeyRange>();
					group.Add(totalRange);
					groups.Add(group);
				}
				else
				{
					// Larger spans are cut into countLimit-wide key slices, counted in UNION ALL
					// batches and packed by GroupRanges. E.g. keys 1 to 250000 with a limit of
					// 100000 give slices 1-100000, 100001-200000 and 200001-250000.
					fiB<EvdeFen.Sql.SqlQueryStatement> rangeQueries = this.BuildRangeCountQueries(totalRange, parser, keyColumn);
					fiB<KeyRange> ranges = new fiB<KeyRange>();
					foreach (EvdeFen.Sql.SqlQueryStatement rangeQuery in rangeQueries)
					{
						foreach (KeyRange range in client.QueryRanges(BuildSql((EvdeFen.Sql.SqlStatement) rangeQuery), this.maxUnionStatements))
						{
							ranges.Add(range);
						}
					}
					groups = this.GroupRanges(ranges);
				}
				foreach (fiB<KeyRange> group in groups)
				{
					// Each group becomes one query whose key ranges are OR-ed together.
					string sql = BuildSql((EvdeFen.Sql.SqlStatement) BuildRangeQuery((EvdeFen.Sql.SqlParser) parser.Clone(), group, keyColumn, false));
					int total = 0;
					foreach (KeyRange range in group)
					{
						total = total + range.GetCount();
					}
					// A positive limit below the group's row total caps that total. The cap is
					// applied to each group separately.
					if (limit > 0 && limit < total)
					{
						total = limit;
					}
					// Offsets run from offset up to and including total in pageSize steps; e.g.
					// offset 0, total 250 and pageSize 100 queue 0, 100 and 200. pageSize must be
					// positive for the loop to end.
					for (int position = offset; position <= total; position = position + pageSize)
					{
						requestQueue.tP(SuiteQLRequestHelper.BuildPageKey(sql, position, false));
					}
				}
			}
		}

		/// <summary>
		/// The AccountSupportsSuiteAnalyticsConnect setting (default false) decides directly when
		/// true. Detection is also skipped when __autoDetectSuiteAnalyticsConnectEnabled (default
		/// true) is false. Only otherwise is CompanyFeatureSetup queried.
		/// </summary>
		public bool IsSuiteAnalyticsConnectEnabled(QueryClient client)
		{
			bool supported = connection.tI("AccountSupportsSuiteAnalyticsConnect", false);
			bool autoDetect = connection.tI("__autoDetectSuiteAnalyticsConnectEnabled", true);
			if (!(supported || !autoDetect))
			{
				try
				{
					string sql = "SELECT CompanyFeatureSetup.isactive FROM CompanyFeatureSetup where id = \'SUITEANALYTICSCONNECT\'";
					fiB<KeyRange> result = client.QueryRanges(sql, 1);
					if (result.Ha() > 0)
					{
						// The isactive text from the first row's values goes through xG.Rt with a
						// false default.
						supported = xG.Rt((string) result.Xa(0).GetValues().e("isactive"), false);
					}
				}
				catch (Ew ex)
				{
					if (connection.GetLogger() != null)
					{
						connection.GetLogger().Log(LogLevel.SEVERE, ex.x(), ex.g());
					}
				}
			}
			return supported;
		}

		/// <summary>
		/// Takes the first key column whose table xG.RA matches the statement's table, or returns
		/// null when there is none, which makes QueuePageRequests send one request.
		/// </summary>
		public static EvdeFen.Sql.SqlColumn FindKeyColumn(EvdeFen.Sql.SqlParser parser, MB columns, int limit, int offset)
		{
			string tableName = parser.GetStatement().GetTableName();
			string keyName = null;
			EvdeFen.Sql.ColumnInfo keyInfo = null;
			for (int index = 0; index < columns.U(); index++)
			{
				EvdeFen.Sql.ColumnInfo info = columns.O(index);
				bool isTableKey = info.GetIsKey() && xG.RA(info.GetTableName(), tableName);
				if (isTableKey)
				{
					keyName = info.GetColumnName();
					keyInfo = info;
					break;
				}
			}
			if (keyInfo == null)
			{
				return null;
			}
			// Uses the same threshold as QueuePageRequests. An unpaged query gets the key
			// qualified by its table, with the table name as both name and alias; a paged query
			// gets the bare column name.
			bool paged = limit >= 100000 || offset != 0;
			EvdeFen.Sql.SqlColumn column;
			if (!paged)
			{
				column = new EvdeFen.Sql.SqlGeneralColumn(new EvdeFen.Sql.SqlTable((string) null, (string) null, keyInfo.GetTableName(), keyInfo.GetTableName()), keyInfo.GetColumnName());
			}
			else
			{
				column = new EvdeFen.Sql.SqlGeneralColumn(keyName);
			}
			return column;
		}

		/// <summary>
		/// Walks the key span in countLimit-wide slices, each a count query filtered to [start,
		/// end] with a placeholder count of -1. It chains them into UNION ALL statements of up to
		/// maxUnionStatements parts. E.g. span 1 to 350000, limit 100000 and 2 per union give
		/// statements (1-100000, 100001-200000) and (200001-300000, 300001-350000).
		/// </summary>
		public fiB<EvdeFen.Sql.SqlQueryStatement> BuildRangeCountQueries(KeyRange totalRange, EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.SqlColumn keyColumn)
		{
			fiB<EvdeFen.Sql.SqlQueryStatement> queries = new fiB<EvdeFen.Sql.SqlQueryStatement>();
			long start = totalRange.GetMin();
			int statementCount = 0;
			EvdeFen.Sql.SqlSelectUnionStatement union = null;
			while (start <= totalRange.GetMax())
			{
				// The end is clamped to the span maximum, and long arithmetic keeps start plus
				// countLimit from overflowing.
				long end = System.Math.Min(start + this.countLimit - 1L, totalRange.GetMax());
				fiB<KeyRange> ranges = new fiB<KeyRange>();
				ranges.Add(new KeyRange(start, end, -1));
				EvdeFen.Sql.SqlQueryStatement query = BuildRangeQuery((EvdeFen.Sql.SqlParser) parser.Clone(), ranges, keyColumn, true);
				// The first query opens a union with no right side, and the second fills that
				// side. Later queries wrap the existing union as the new left side, giving ((a,
				// b), c).
				if (union == null)
				{
					union = new EvdeFen.Sql.SqlSelectUnionStatement(query, new EvdeFen.Sql.OracleDialect());
					union.SetUnionType(EvdeFen.Sql.UnionType.UNION_ALL);
				}
				else
				{
					if (union.GetRight() == null)
					{
						union.SetRight(query);
					}
					else
					{
						union = new EvdeFen.Sql.SqlSelectUnionStatement(union, new EvdeFen.Sql.OracleDialect());
						union.SetUnionType(EvdeFen.Sql.UnionType.UNION_ALL);
						union.SetRight(query);
					}
				}
				start = end + 1;
				statementCount++;
				// A batch is closed at the union size limit or when the span is exhausted, and the
				// counter and union are reset.
				if (statementCount == this.maxUnionStatements || start > totalRange.GetMax())
				{
					// A batch of one query never received a right side, so the bare query is
					// emitted instead of a half-built union.
					if (union.GetRight() == null)
					{
						queries.Add(union.GetLeft());
					}
					else
					{
						queries.Add(union);
					}
					statementCount = 0;
					union = null;
				}
			}
			return queries;
		}

		/// <summary>
		/// Packs ranges in order into groups whose counts sum to at most countLimit. E.g. counts
		/// 60000, 30000 and 50000 with a limit of 100000 give [60000, 30000] and [50000].
		/// </summary>
		public fiB<fiB<KeyRange>> GroupRanges(fiB<KeyRange> ranges)
		{
			fiB<fiB<KeyRange>> groups = new fiB<fiB<KeyRange>>();
			fiB<KeyRange> current = new fiB<KeyRange>();
			int currentCount = 0;
			foreach (KeyRange range in ranges)
			{
				// Zero-count slices join no group, so they produce no page requests.
				if (range.GetCount() == 0)
				{
					continue;
				}
				if (currentCount + range.GetCount() <= this.countLimit)
				{
					currentCount = currentCount + range.GetCount();
					current.Add(range);
				}
				else
				{
					groups.Add(current);
					current = new fiB<KeyRange>();
					current.Add(range);
					currentCount = range.GetCount();
				}
			}
			if (current.Ha() > 0)
			{
				groups.Add(current);
			}
			return groups;
		}

		/// <summary>
		/// Passes -1 for limit and offset, so count queries built here skip the ROWNUM wrapper.
		/// </summary>
		public EvdeFen.Sql.SqlQueryStatement BuildRangeQuery(EvdeFen.Sql.SqlParser parser, fiB<KeyRange> ranges, EvdeFen.Sql.SqlColumn keyColumn, bool countOnly)
		{
			EvdeFen.Sql.SqlQueryStatement statement = this.BuildQuery(parser, ranges, keyColumn, countOnly, -1, -1);
			return statement;
		}

		/// <summary>
		/// Works on a clone of the parser's statement. For counts with a positive limit, the query
		/// is nested: an inner select of ROWNUM as RN plus the key, then a select keeping RN from
		/// offset to limit, then an outer select. E.g. offset 100 and limit 500 keep RN 100 through
		/// 500.
		/// </summary>
		public EvdeFen.Sql.SqlQueryStatement BuildQuery(EvdeFen.Sql.SqlParser parser, fiB<KeyRange> ranges, EvdeFen.Sql.SqlColumn keyColumn, bool countOnly, int limit, int offset)
		{
			EvdeFen.Sql.SqlQueryStatement statement = (EvdeFen.Sql.SqlQueryStatement) parser.GetStatement().Clone();
			if (countOnly)
			{
				if (limit > 0)
				{
					statement.GetColumns().Clear();
					statement.GetColumns().Add(new EvdeFen.Sql.SqlConstantColumn("RN", new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.UNKNOWN, "ROWNUM")));
					statement.GetColumns().Add(keyColumn);
					EvdeFen.Sql.SqlParser rowParser = EvdeFen.Sql.SqlParser.Parse("select * from dummy");
					// The dummy select is parsed only to get a statement shell whose FROM source
					// is the count query.
					rowParser.GetStatement().SetTable(new EvdeFen.Sql.SqlTable(statement, (string) null, (string) null));
					EvdeFen.Sql.SqlGeneralColumn rowNumber = new EvdeFen.Sql.SqlGeneralColumn("RN");
					EvdeFen.Sql.SqlCriteria lowerBound = new EvdeFen.Sql.SqlCriteria(rowNumber, EvdeFen.Sql.ComparisonType.BIGGER_EQUAL, new EvdeFen.Sql.SqlLiteralExpression(System.Convert.ToString(offset)));
					EvdeFen.Sql.SqlCriteria upperBound = new EvdeFen.Sql.SqlCriteria(rowNumber, EvdeFen.Sql.ComparisonType.SMALLER_EQUAL, new EvdeFen.Sql.SqlLiteralExpression(System.Convert.ToString(limit)));
					rowParser.GetSelect().SetCriteria(new EvdeFen.Sql.SqlCondition(lowerBound, EvdeFen.Sql.SqlLogicalOperator.And, upperBound));
					statement = rowParser.GetSelect();
					EvdeFen.Sql.SqlParser outerParser = EvdeFen.Sql.SqlParser.Parse("select * from dummy");
					outerParser.GetStatement().SetTable(new EvdeFen.Sql.SqlTable(statement, (string) null));
					statement = outerParser.GetSelect();
				}
				// The columns replaced here belong to the outermost select when wrapped, so min,
				// max and count are computed over the rows the RN filter kept.
				statement.GetColumns().Clear();
				statement.GetColumns().Add(CreateAggregate("min", keyColumn));
				statement.GetColumns().Add(CreateAggregate("max", keyColumn));
				statement.GetColumns().Add(CreateAggregate("count", keyColumn));
				statement.GetOrderBy().Clear();
			}
			if (ranges != null)
			{
				// Null entries are skipped, and the range conditions are OR-ed left-nested as ((a
				// OR b) OR c).
				EvdeFen.Sql.SqlCondition condition = null;
				foreach (KeyRange range in ranges)
				{
					if (range != null)
					{
						// Bounds are written as numeric literals, so the key column must hold
						// numbers.
						EvdeFen.Sql.SqlCriteria lower = new EvdeFen.Sql.SqlCriteria(keyColumn, EvdeFen.Sql.ComparisonType.BIGGER_EQUAL, new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, System.Convert.ToString(range.GetMin())));
						EvdeFen.Sql.SqlCriteria upper = new EvdeFen.Sql.SqlCriteria(keyColumn, EvdeFen.Sql.ComparisonType.SMALLER_EQUAL, new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, System.Convert.ToString(range.GetMax())));
						EvdeFen.Sql.SqlCondition rangeCondition = new EvdeFen.Sql.SqlCondition(lower, EvdeFen.Sql.SqlLogicalOperator.And, upper);
						if (condition == null)
						{
							condition = rangeCondition;
						}
						else
						{
							condition = new EvdeFen.Sql.SqlCondition(condition, EvdeFen.Sql.SqlLogicalOperator.Or, rangeCondition);
						}
					}
				}
				statement.AddCondition(condition);
			}
			return statement;
		}

		/// <summary>
		/// Renders the statement in the Oracle dialect, with identifiers quoted as "{0}",
		/// parameters written as @{0} and parameter values resolved inline. Any builder exception
		/// is rethrown wrapped in an Ew built from "500" and xG.kS of the exception.
		/// </summary>
		public static string BuildSql(EvdeFen.Sql.SqlStatement statement)
		{
			try
			{
				EvdeFen.Sql.OracleDialect dialect = new EvdeFen.Sql.OracleDialect();
				EvdeFen.Sql.RebuildOptions options = new EvdeFen.Sql.RebuildOptions("\"{0}\"", "@{0}", false, false, false, false, false);
				options.SetResolveParameterValues(true);
				dialect.SetRebuildOptions(options);
				EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder(dialect);
				return builder.Build(statement);
			}
			catch (System.Exception ex)
			{
				throw new Ew("500", xG.kS(ex));
			}
		}

		/// <summary>
		/// The function name is also used as the alias, so the columns are named min, max and
		/// count, the names RangeResultHandler reads.
		/// </summary>
		private EvdeFen.Sql.SqlFormulaColumn CreateAggregate(string function, EvdeFen.Sql.SqlColumn column)
		{
			EvdeFen.Sql.SqlFormulaColumn formula = CreateFormula(function, function, column);
			return formula;
		}

		private EvdeFen.Sql.SqlFormulaColumn CreateFormula(string name, string alias, EvdeFen.Sql.SqlColumn column)
		{
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
			parameters.Add(column);
			EvdeFen.Sql.SqlFormulaColumn formula = new EvdeFen.Sql.SqlFormulaColumn(name, alias, parameters);
			return formula;
		}

		/// <summary>
		/// Runs raw SuiteQL through one shared request object and returns the result rows as
		/// KeyRange objects.
		/// </summary>
		public sealed class QueryClient : OperationBase
		{
			private readonly qAx context;

			private readonly qKl request;

			private readonly GA connection;

			public QueryClient(qAx connectorContext, qKl httpRequest, GA dataConnection)
			{
				context = connectorContext;
				request = httpRequest;
				connection = dataConnection;
				this.l(connectorContext, true);
			}

			protected override void Gk(qAx connectorContext)
			{
			}

			/// <summary>
			/// Rewrites the shared request on every call: a body from Bo with path /json/q, the
			/// settings from ConfigureRequest, and a URL with the given limit and offset 0. It then
			/// runs SuiteQlCallOperation through this.S with a fresh handler.
			/// </summary>
			public fiB<KeyRange> QueryRanges(string sql, int limit)
			{
				string postData = new Bo("/json/q", sql, qG.e, false).ToString();
				SuiteQLRequestHelper.ConfigureRequest(request, connection, postData);
				request.HD("url", SuiteQLRequestHelper.BuildQueryUrl(connection.GetConnectionProperty(Bnw.c), limit, 0));
				SuiteQlCallOperation parser = new SuiteQlCallOperation();
				RangeResultHandler handler = new RangeResultHandler();
				this.S(parser, context, request, handler);
				fiB<KeyRange> ranges = handler.GetRanges();
				return ranges;
			}
		}

		/// <summary>
		/// Turns each received row into a KeyRange: count, min and max read through xG.RX and xG.RP
		/// with 0 defaults, plus every column's text stored in a qGf under its name.
		/// </summary>
		public sealed class RangeResultHandler : IRowReceiver
		{
			public fiB<KeyRange> GetRanges()
			{
				// Returns the field itself, so rows added later also appear in the returned list.
				fiB<KeyRange> result = ranges;
				return result;
			}

			public void fG(qKl row)
			{
				int count = xG.RX(row.sY("count"), 0);
				long min = xG.RP(row.sY("min"), 0);
				long max = xG.RP(row.sY("max"), 0);
				qGf values = new qGf();
				string[] names = row.sJ();
				for (int index = 0; index < names.Length; index++)
				{
					string name = names[index];
					values.O(name, xG.Ro(row.sY(name), ""));
				}
				// The feature-setup lookup goes through this same path, and its isactive column is
				// later reached through GetValues.
				ranges.Add(new KeyRange(min, max, count, values));
			}

			private readonly fiB<KeyRange> ranges = new fiB<KeyRange>();
		}

		/// <summary>
		/// A span of key values [min, max] with a row count; every field is assigned only in the
		/// constructor. A count of -1 marks a slice built before its count is known.
		/// </summary>
		public sealed class KeyRange
		{
			private readonly long min;

			private readonly long max;

			private readonly int count;

			private qGf values;

			public long GetMin()
			{
				long result = min;
				return result;
			}

			public long GetMax()
			{
				long result = max;
				return result;
			}

			public int GetCount()
			{
				int result = this.count;
				return result;
			}

			public qGf GetValues()
			{
				qGf result = this.values;
				return result;
			}

			public KeyRange(long minValue, long maxValue, int rowCount) : this(minValue, maxValue, rowCount, new qGf())
			{}

			public KeyRange(long minValue, long maxValue, int rowCount, qGf rowValues)
			{
				min = minValue;
				max = maxValue;
				this.count = rowCount;
				this.values = rowValues;
			}
		}
	}

	/// <summary>
	/// Overrides base capability checks with SuiteQL answers. The checks on formulas defer to
	/// functionEvaluator, which is rebuilt in each CanExecute.
	/// </summary>
	internal class SuiteQLQueryEvaluator : pK
	{
		public override EvdeFen.Sql.IQueryEvaluationResult CanExecute(EvdeFen.Sql.SQLQuery query)
		{
			// functionEvaluator is rebuilt from m before every base evaluation, so the formula
			// checks below need CanExecute to have run first.
			functionEvaluator = new pB((JT) (GA) (object) m);
			this.u = pK.C;
			EvdeFen.Sql.IQueryEvaluationResult result = base.CanExecute(query);
			return result;
		}

		protected internal override bool LR(EvdeFen.Sql.SqlExpression expression)
		{
			return true;
		}

		protected internal override bool LD(EvdeFen.Sql.SqlExpression expression)
		{
			return true;
		}

		protected internal override bool LY(EvdeFen.Sql.SqlJoin join)
		{
			return true;
		}

		/// <summary>
		/// Subquery columns are refused, formula columns depend on IsServerSideFormula, and every
		/// other column passes.
		/// </summary>
		protected internal override bool Lf(EvdeFen.Sql.SqlColumn column)
		{
			bool result;
			if (column is EvdeFen.Sql.SqlSubQueryColumn)
			{
				result = false;
			}
			else
			{
				if (column is EvdeFen.Sql.SqlFormulaColumn)
				{
					result = IsServerSideFormula((EvdeFen.Sql.SqlFormulaColumn) column);
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		protected internal override bool LL(EvdeFen.Sql.SqlTable table)
		{
			bool result;
			if (table.IsNestedQueryTable() || table.IsFunctionValueTable())
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// IN (SELECT) and EXISTS conditions are accepted outright; every other expression gets the
		/// base answer.
		/// </summary>
		protected internal override bool LX(EvdeFen.Sql.SqlExpression expression)
		{
			bool result;
			if (expression is EvdeFen.Sql.SqlConditionInSelect || expression is EvdeFen.Sql.SqlConditionExists)
			{
				result = true;
			}
			else
			{
				result = base.LX(expression);
			}
			return result;
		}

		protected internal override bool LV(EvdeFen.Sql.SqlConditionNode node)
		{
			return true;
		}

		/// <summary>
		/// Sort items are checked recursively, and aggregates are refused inside sort formulas.
		/// </summary>
		protected internal override bool LE(EvdeFen.Sql.SqlOrderSpec orderSpec)
		{
			return this.IsSortExpressionSupported(orderSpec.GetExpr());
		}

		protected internal override bool Lk(EvdeFen.Sql.SqlExpression expression)
		{
			bool result;
			if (expression is EvdeFen.Sql.SqlFormulaColumn)
			{
				result = IsServerSideFormula((EvdeFen.Sql.SqlFormulaColumn) expression);
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// A formula must pass IsServerSideFormula before the base check is consulted; other
		/// expressions go straight to the base.
		/// </summary>
		protected internal override bool LH(EvdeFen.Sql.SqlExpression expression)
		{
			bool supported = true;
			if (expression is EvdeFen.Sql.SqlFormulaColumn)
			{
				EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn) expression;
				supported = IsServerSideFormula(formula);
			}
			bool result;
			if (supported)
			{
				result = base.LH(expression);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Recurses through formula parameters and both sides of operations, stopping at the first
		/// refusal; any other expression kind is accepted. E.g. ROUND(SUM(amount)) fails at SUM,
		/// even when ROUND is server-side.
		/// </summary>
		private bool IsSortExpressionSupported(EvdeFen.Sql.SqlExpression expression)
		{
			bool supported = true;
			if (expression is EvdeFen.Sql.SqlFormulaColumn)
			{
				EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn) expression;
				supported = IsServerSideScalarFormula((EvdeFen.Sql.SqlFormulaColumn) expression);
				foreach (EvdeFen.Sql.SqlExpression parameter in formula.GetParameters())
				{
					if (!supported)
					{
						break;
					}
					supported = this.IsSortExpressionSupported(parameter);
				}
			}
			else
			{
				if (expression is EvdeFen.Sql.SqlOperationExpression)
				{
					supported = this.IsSortExpressionSupported(((EvdeFen.Sql.SqlOperationExpression) expression).GetRight());
					if (supported)
					{
						supported = this.IsSortExpressionSupported(((EvdeFen.Sql.SqlOperationExpression) expression).GetLeft());
					}
				}
			}
			return supported;
		}

		/// <summary>
		/// Checks the formula and only its direct formula parameters, using the outer formula's
		/// table for each.
		/// </summary>
		private bool IsServerSideFormula(EvdeFen.Sql.SqlFormulaColumn formula)
		{
			bool supported = functionEvaluator.IsServerSideFunction(formula.GetTable(), formula);
			foreach (EvdeFen.Sql.SqlExpression parameter in formula.GetParameters())
			{
				if (!supported)
				{
					break;
				}
				if (parameter is EvdeFen.Sql.SqlFormulaColumn)
				{
					supported = functionEvaluator.IsServerSideFunction(formula.GetTable(), (EvdeFen.Sql.SqlFormulaColumn) parameter);
				}
			}
			return supported;
		}

		/// <summary>
		/// The six aggregate names are rejected by name before the function evaluator is asked.
		/// </summary>
		private bool IsServerSideScalarFormula(EvdeFen.Sql.SqlFormulaColumn formula)
		{
			string name = formula.GetColumnName();
			bool result;
			if (xG.RA("AVG", name) || xG.RA("COUNT", name) || xG.RA("MIN", name) || xG.RA("MAX", name) || xG.RA("SUM", name) || xG.RA("MEDIAN", name))
			{
				result = false;
			}
			else
			{
				result = IsServerSideFormula(formula);
			}
			return result;
		}

		/// <summary>
		/// Stays null until CanExecute assigns it.
		/// </summary>
		private pB functionEvaluator = null;
	}
}
