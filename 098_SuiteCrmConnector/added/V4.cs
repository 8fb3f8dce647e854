using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// The base of the operations on SuiteCRM's v4.1 REST service (service/v4_1/rest.php under the url property): a
	/// form POST of "method" and "rest_data", the JSON of the parameters in the order the method takes them, the first
	/// of them the session. Initialize starts a request (signing in with user and password when the connection has no
	/// session yet) and, for a statement, its StatementBuilder and the table's columns.
	/// </summary>
	internal abstract class SuiteCrmOperation {
		protected ImportRequest executionContext;
		protected IDataConnection connection;
		protected ListRecord requestSettings;
		protected string endpointUrl;
		protected JsonBuilder requestBuilder;
		protected StringList<ApiParameter> restParameters;
		protected StatementBuilder queryBuilder;
		protected ColumnInfoList columnInfos;

		protected void Initialize(ImportRequest request, bool forStatement) {
			executionContext = request;
			connection = request.Km();
			requestSettings = new ListRecord(request.Input);
			endpointUrl = (connection.GetConnectionProperty("url") ?? "").TrimEnd('/') + "/service/v4_1/rest.php";
			requestBuilder = new JsonBuilder("input_type=JSON&response_type=JSON&");
			restParameters = new StringList<ApiParameter>();
			restParameters.Add(new ApiParameter("session", GetSession()));
			if(forStatement) {
				SqlStatement statement = (SqlStatement)request.Kj("statement");
				columnInfos = ConnectionHelper.I(connection, statement.GetTableName());
				queryBuilder = new StatementBuilder(statement, columnInfos, statement.GetStatementType());
				queryBuilder.SetModule(ConnectionHelper.r(request, statement.GetTableName(), true).GetExtraInfo("moduleName"));
			}
		}

		/// <summary>The rest_data parameter: the request's parameters as one JSON object.</summary>
		protected ApiParameter CreateRestParameters() {
			return RestData(restParameters);
		}

		private static ApiParameter RestData(StringList<ApiParameter> parameters) {
			ApiParameter restData = new ApiParameter("rest_data", parameters, false);
			restData.QuoteName = false;
			restData.QuoteValue = false;
			restData.BraceWrapped = true;
			return restData;
		}

		protected void WriteMethod(string method) {
			requestBuilder.mf(new ApiParameter("method", method, !ApiParameter.DefaultFourth, ApiParameter.DefaultThird, ApiParameter.DefaultSecond, !ApiParameter.DefaultFirst, ApiParameter.DefaultFifth).Serialize() + "&");
		}

		/// <summary>Whether the module's schema comes with the provider (a script of its name in the connection's catalog) rather than from the service.</summary>
		protected bool IsModuleSupported(string module) {
			return SchemaRegistry.ForCatalog(ConnectionHelper.Catalog(connection)).ContainsSchema(module + ".rsd");
		}

		/// <summary>
		/// Maps each column of the table to the value of its field in an entry's name_value_list: columns gives the
		/// column's path, fields the path's column; the request's element map takes them too.
		/// </summary>
		protected void MapColumns(ClaimCollection columns, ClaimCollection fields) {
			foreach(ColumnInfo column in columnInfos.o()) {
				string path = "name_value_list/" + column.GetExtraInfo("other:truename") + "/value";
				columns.b(column.GetColumnName(), path);
				fields.b(path, column.GetColumnName());
				requestSettings.Add("elementmap:name", path);
				requestSettings.Add("elementmap:value", column.GetColumnName());
			}
		}

		/// <summary>The statement's kind as the columns' supported operations name it.</summary>
		public static string GetStatementName(StatementType kind) {
			return kind.ToString();
		}

		private string GetSession() {
			SuiteCrmDataConnection data = connection as SuiteCrmDataConnection;
			if(data != null && data.Session != null) {
				return data.Session;
			}
			StringList<ApiParameter> credentials = new StringList<ApiParameter>();
			credentials.Add(new ApiParameter("user_name", connection.GetConnectionProperty("user")));
			credentials.Add(new ApiParameter("password", Md5(connection.GetConnectionProperty("password") ?? "")));
			ApiParameter userAuth = new ApiParameter("user_auth", credentials, false);
			userAuth.QuoteValue = false;
			userAuth.BraceWrapped = true;
			StringList<ApiParameter> login = new StringList<ApiParameter>();
			login.Add(userAuth);
			login.Add(new ApiParameter("application_name", ""));
			ListRecord settings = new ListRecord();
			settings.dK("postdata", "input_type=JSON&response_type=JSON&method=login&" + RestData(login).Serialize());
			settings.dK("url", endpointUrl);
			settings.dK("repeatelementxpath", "/json");
			SessionReader session = new SessionReader();
			executionContext.Td(new RestPostExecutor(), settings, session);
			if(StringUtil.sk(session.Id)) {
				throw new ConnectorException("", "The sign-in to SuiteCRM gave no session.");
			}
			if(data != null) {
				data.Session = session.Id;
			}
			return session.Id;
		}

		private static string Md5(string text) {
			using(MD5 md5 = MD5.Create()) {
				StringBuilder hex = new StringBuilder();
				foreach(byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text))) {
					hex.Append(b.ToString("x2"));
				}
				return hex.ToString();
			}
		}

		/// <summary>Takes the session id of the sign-in's answer.</summary>
		private sealed class SessionReader : IRecordHandler {
			public string Id;

			public void HandleResponse(ListRecord record) {
				Id = record.KN("id");
			}
		}
	}

	/// <summary>
	/// The v4 INSERT and DELETE operations (suitecrmv4adoInsert, suitecrmv4adoDelete): the statement's set_entry (new
	/// values, or deleted=1 for the id) as the StatementBuilder builds it; the answer's record (the entry's id) is the
	/// statement's row.
	/// </summary>
	internal sealed class EntryWriter : SuiteCrmOperation, IOperation {
		public void Execute(ImportRequest request) {
			Initialize(request, true);
			queryBuilder.BuildParameters();
			WriteMethod(queryBuilder.methodName);
			restParameters.k(queryBuilder.parameters);
			requestBuilder.mf(CreateRestParameters().Serialize());
			requestSettings.dK("postdata", requestBuilder.ToString());
			requestSettings.dK("url", endpointUrl);
			requestSettings.dK("repeatelementxpath", "/json");
			request.ie(new RestPostExecutor(), requestSettings);
		}

		public string GetText() {
			return null;
		}
	}

	/// <summary>The base of the statement builder: C gives a query's OFFSET as text (empty when it has none).</summary>
	internal abstract class WW {
		protected string C(SqlStatement statement) {
			SqlQueryStatement query = statement as SqlQueryStatement;
			return query == null || query.GetOffset() < 0 ? "" : query.GetOffset().ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A part of a statement that cannot go to the service (m), and the clause it is in (b).</summary>
	internal sealed class qfy {
		public SqlExpression m;
		public OperationRank b;

		public qfy(SqlExpression expression, OperationRank rank) {
			m = expression;
			b = rank;
		}
	}

	/// <summary>A value a criteria gives (y: its text; Column: the table's column it names).</summary>
	internal class lq {
		public string y;
		internal ColumnInfo Column;
	}

	/// <summary>A criteria's value or column; GO gives the column.</summary>
	internal sealed class lu : lq {
		public ColumnInfo GO() {
			return Column;
		}
	}

	/// <summary>
	/// Helpers of the operations: the connection's tables (r) and columns (I), a criteria's column and value (J), a
	/// value's text (E), how a data type's value is written in JSON (Cb), a statement of a request (k), the key columns
	/// of a table (Yb).
	/// </summary>
	internal static class ConnectionHelper {
		/// <summary>The catalog of the connection's scripts: its schema property (suitecrmv4 when none is set).</summary>
		internal static string Catalog(IDataConnection connection) {
			string schema = connection.GetConnectionProperty("schema");
			return StringUtil.sk(schema) ? "suitecrmv4" : schema;
		}

		/// <summary>Whether the request can list the service's tables (it runs on a connection).</summary>
		public static bool GF(ImportRequest request) {
			return request.Km() != null;
		}

		public static ColumnInfoList I(IDataConnection connection, string table) {
			return new ColumnInfoList(connection.GetColumns(null, null, table));
		}

		/// <summary>The table of a name (case ignored); none, when it must exist, is an error.</summary>
		public static TableInfo r(ImportRequest request, string table, bool mustExist) {
			foreach(TableInfo info in request.Km().GetTables(null, null, table)) {
				if(StringUtil.lp(info.GetTableName(), table)) {
					return info;
				}
			}
			if(mustExist) {
				throw new ConnectorException("", "The table [" + table + "] does not exist.");
			}
			return null;
		}

		/// <summary>
		/// Reads a criteria "column operator value": the column (its ColumnInfo among the columns, none when the table
		/// has no such column) and the value's text; false when its left side is no column or its right side is no
		/// value or list of values.
		/// </summary>
		public static bool J(SqlCriteria criteria, lq column, lq operand, ColumnInfoList columns, ComparisonType op, string prefix) {
			SqlColumn left = criteria.GetLeft() as SqlColumn;
			SqlExpression right = criteria.GetRight();
			if(!(left is SqlGeneralColumn) || left is SqlWildcardColumn || !(right == null || right is SqlValueExpression || right is SqlExpressionList)) {
				return false;
			}
			column.Column = columns != null && columns.L(left.GetColumnName()) ? columns.r(left.GetColumnName()) : null;
			column.y = left.GetColumnName();
			if(right is SqlValueExpression) {
				E((SqlValueExpression)right, operand);
			}
			return true;
		}

		/// <summary>The text of a value (a parameter's value; null for NULL or an unbound parameter).</summary>
		public static void E(SqlValueExpression value, lq holder) {
			object raw = value == null || !value.IsEvaluatable() ? null : value.Evaluate().GetOriginalValue();
			holder.y = raw is DateTime ? ((DateTime)raw).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : StringUtil.on(raw);
		}

		/// <summary>How a value of a data type is written in JSON: numbers and booleans bare, others as the fallback says.</summary>
		public static int Cb(int dataType, int fallback) {
			switch(dataType) {
				case 3:
					return JsonFormatOptions<JsonFormatKind>.g;
				case 2: case 4: case 7: case 8: case 10: case 11: case 12: case 14: case 15: case 18: case 19: case 20: case 21:
					return JsonFormatOptions<JsonFormatKind>.aja;
				default:
					return fallback;
			}
		}

		/// <summary>The statement a request runs for a table.</summary>
		public static SqlStatement k(ImportRequest request, string table) {
			return (SqlStatement)request.Kj("statement");
		}

		/// <summary>The names of the columns a table's records give their modification time in (the provider's ReplicationTimeCheckColumns, none when not set).</summary>
		public static string[] Yb(IDataConnection connection, SqlTable table, ILogger logger) {
			return OperationRegistry.optionBuilder.GetConfigAsStringArray(DbOptions.ReplicationTimeCheckColumns) ?? new string[0];
		}
	}

	/// <summary>Statement helpers: A says whether an expression is a parameter; U reads a table's name ([catalog.][schema.]name).</summary>
	internal static class CsT {
		public static bool A(SqlExpression expression) {
			return expression is SqlValueExpression && ((SqlValueExpression)expression).IsParameter();
		}

		public static SqlTable U(SqlTokenizer tokenizer) {
			StringList<string> parts = new StringList<string>();
			parts.Add(tokenizer.NextToken().Value);
			while(tokenizer.HasMoreTokens() && tokenizer.LookaheadToken2().Is(".")) {
				tokenizer.NextToken();
				parts.Add(tokenizer.NextToken().Value);
			}
			string[] names = parts.n();
			return names.Length == 1 ? new SqlTable(names[0]) : names.Length == 2 ? new SqlTable((string)null, names[0], names[1]) : new SqlTable(names[0], names[1], names[2]);
		}
	}

	/// <summary>The kinds of a JSON value.</summary>
	internal enum JsonFormatKind {
		String = 1,
		Number = 2,
		Boolean = 3,
		Raw = 4
	}

	/// <summary>How a value is written in JSON: l quoted (a string), aja a number, g a boolean, R as it is (JSON).</summary>
	internal static class JsonFormatOptions<T> {
		public static readonly int l = (int)JsonFormatKind.String;
		public static readonly int aja = (int)JsonFormatKind.Number;
		public static readonly int g = (int)JsonFormatKind.Boolean;
		public static readonly int R = (int)JsonFormatKind.Raw;
	}

	/// <summary>
	/// A date and time: x and t read one, U is now; u is the same time in UTC, Yj its text in a format, MM its ticks
	/// (the constructor takes them), g adds minutes, y compares, J gives the difference in a unit (3: minutes).
	/// </summary>
	internal sealed class DateTimeParser {
		private DateTime value;

		public DateTimeParser(long ticks) {
			value = new DateTime(ticks);
		}

		internal DateTimeParser(DateTime value) {
			this.value = value;
		}

		/// <summary>The date and time.</summary>
		internal DateTime Value {
			get { return value; }
		}

		public static DateTimeParser x(string text) {
			return new DateTimeParser(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
		}

		public static DateTimeParser t(string text, bool local, bool lenient) {
			return x(text);
		}

		public static DateTimeParser U() {
			return new DateTimeParser(DateTime.Now);
		}

		public DateTimeParser u() {
			return new DateTimeParser(value.ToUniversalTime());
		}

		public string Yj(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public long MM() {
			return value.Ticks;
		}

		public void g(int minutes) {
			value = value.AddMinutes(minutes);
		}

		public int y(DateTimeParser other) {
			return value.CompareTo(other.value);
		}

		public long J(DateTimeParser other, int unit) {
			TimeSpan span = value - other.value;
			switch(unit) {
				case 1: return (long)span.TotalMilliseconds;
				case 2: return (long)span.TotalSeconds;
				case 3: return (long)span.TotalMinutes;
				case 4: return (long)span.TotalHours;
				default: return (long)span.TotalDays;
			}
		}

		public override string ToString() {
			return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The base of the provider's query evaluation: a SELECT's WHERE, HAVING and each ORDER BY item are asked of
	/// EvaluateWhere, EvaluateHaving, EvaluateOrderBy (whether they go to the service whole: kept as the result's tips by
	/// clause); k names a part that cannot go to the service. bjm is the connection.
	/// </summary>
	internal abstract class fu : IQueryEvaluation {
		protected internal IDataConnection bjm;
		private Result result;

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			result = new Result(query);
			SqlStatement statement = query.GetQuery().GetStatement();
			return statement is SqlQueryStatement ? EvaluateSelectStatement((SqlQueryStatement)statement) : result;
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new Result(query);
		}

		public IDataConnection GetConnection() {
			return bjm;
		}

		public void SetConnection(IDataConnection connection) {
			bjm = connection;
		}

		protected internal virtual IQueryEvaluationResult EvaluateSelectStatement(SqlQueryStatement statement) {
			if(statement.GetCriteria() != null) {
				result.GetExecutionTips().Put(OperationRank.Where, EvaluateWhere(statement.GetCriteria()));
			}
			SqlSelectStatement select = statement as SqlSelectStatement;
			if(select != null && select.GetHavingClause() != null) {
				result.GetExecutionTips().Put(OperationRank.Having, EvaluateHaving(select.GetHavingClause()));
			}
			foreach(SqlOrderSpec order in statement.GetOrderBy()) {
				result.GetExecutionTips().Put(OperationRank.OrderBy, EvaluateOrderBy(order.GetExpr()));
				// An ORDER BY position or select-list alias is not a field the service can sort by.
				if(!(order.GetExpr() is SqlGeneralColumn) || statement.GetColumns().Any(c => string.Equals(c.GetAlias(), ((SqlColumn)order.GetExpr()).GetColumnName(), StringComparison.OrdinalIgnoreCase))) {
					k(order.GetExpr(), OperationRank.OrderBy);
				}
			}
			// The service gives fields only: COUNT, operations and DISTINCT are applied to the rows.
			foreach(SqlColumn column in statement.GetColumns()) {
				if(!(column is SqlGeneralColumn) || column.GetExpr() != column || statement.IsDistinct()) {
					k(column, OperationRank.SelectListItem);
				}
			}
			return result;
		}

		protected internal virtual bool EvaluateWhere(SqlExpression criteria) {
			return true;
		}

		protected internal virtual bool EvaluateHaving(SqlExpression criteria) {
			return true;
		}

		protected internal virtual bool EvaluateOrderBy(SqlExpression expression) {
			return true;
		}

		protected internal void k(SqlExpression expression, OperationRank rank) {
			result.Unsupported(rank, expression);
		}

		private sealed class Result : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ItemList<object> unsupported = new ItemList<object>();
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
			private readonly KeyValueMap<object, object> tips = new KeyValueMap<object, object>();

			public Result(SQLQuery query) {
				this.query = query;
			}

			public void Unsupported(OperationRank rank, object element) {
				unsupported.Add(element);
				if(!operations.Contains(rank)) {
					operations.Put(rank, new ItemList<object>());
				}
				operations.Get(rank).Add(element);
			}

			public ResultInfo GetResultInfo() { return unsupported.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial; }
			public SQLQuery GetExecutableQuery() { return query; }
			public ItemList<object> GetUnsupportedElements() { return unsupported; }
			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
			public KeyValueMap<object, object> GetExecutionTips() { return tips; }
		}
	}
}
