using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace ShopifyConnector {
	/// <summary>A value a request sends: its name, value, comparison and column.</summary>
	internal class QueryField {
		private string name;
		private string value;
		private ComparisonType comparison;
		private ColumnInfo column;

		public QueryField() {
		}

		public QueryField(string name, string value, ComparisonType comparison) : this(name, value, comparison, null) {
		}

		public QueryField(string name, string value, ComparisonType comparison, ColumnInfo column) {
			this.name = name;
			this.value = value;
			this.comparison = comparison;
			this.column = column;
		}

		public string GetName() { return name; }
		public void SetName(string name) { this.name = name; }
		public string GetValue() { return value; }
		public void SetValue(string value) { this.value = value; }
		public ColumnInfo GetColumn() { return column; }
		public void SetColumn(ColumnInfo column) { this.column = column; }
		public ComparisonType GetComparison() { return comparison; }
	}

	/// <summary>
	/// One side of a comparison or a value a statement gives a column: the column (Column, bfn, Mb) and the value
	/// (Value, A, Ma), or the values of an IN list (GetValues, Mk).
	/// </summary>
	internal class FilterParameters {
		public ColumnInfo Column;
		public string Value;
		private ItemList<string> values;

		public ColumnInfo bfn {
			get { return Column; }
			set { Column = value; }
		}

		public string A {
			get { return Value; }
			set { Value = value; }
		}

		public ColumnInfo GetColumn() { return Column; }
		public ColumnInfo Mb() { return Column; }
		public string Ma() { return Value; }
		public ItemList<string> Mk() { return values; }
		public ItemList<string> GetValues() { return values; }
		public void SetValues(ItemList<string> values) { this.values = values; }
	}

	/// <summary>
	/// The base of the REST request builder: Prepare (e) reads the statement into filters (the criteria the builder
	/// takes, TryAddFilter), the values it sets (BuildUpdateValues) and the fields asked for (BuildFieldList);
	/// GetRequestPath (q) is the path and query BuildSqlText writes (GetRequestPath refuses an empty one: no endpoint was filled).
	/// </summary>
	internal class SqlBuilderBase {
		protected FilterMap Filters = new FilterMap();
		protected StatementType StmtType;
		protected string TableName;
		protected SqlStatement Statement;
		protected ColumnSetInfo Columns;
		protected string[] Endpoints = new string[0];
		private string requestPath;

		/// <summary>Sets the statement and the columns of its table.</summary>
		public void Setup(SqlParser parser, ColumnSetInfo columns) {
			Statement = parser.GetStatement();
			StmtType = parser.GetStatementType();
			TableName = Statement.GetTableName();
			Columns = columns;
		}

		public virtual string BuildSqlText() {
			return "";
		}

		public virtual bool TryAddFilter(ComparisonType op, FilterParameters column, FilterParameters value, bool option) {
			return false;
		}

		public virtual void BuildFieldList(SqlCollection<SqlColumn> columns) {
		}

		public virtual void AppendFilterParameter(QueryField field) {
		}

		public virtual bool AllowOrder(SqlOrderSpec order) {
			return false;
		}

		public virtual void BuildUpdateValues(Dictionary2<string, QueryField> values) {
		}

		/// <summary>Reads the statement; the criteria the builder does not take are given back.</summary>
		public List<SqlConditionNode> Prepare() {
			Filters = new FilterMap();
			List<SqlConditionNode> left = new List<SqlConditionNode>();
			if (Statement.GetCriteria() != null) {
				AddCriteria(Statement.GetCriteria(), left);
			}
			foreach (QueryField field in new List<QueryField>(Filters.Values)) {
				if (field.GetColumn() != null) {
					AppendFilterParameter(field);
				}
			}
			if (StmtType == StatementType.UPDATE) {
				BuildUpdateValues(new Dictionary2<string, QueryField>());
			}
			if (StmtType == StatementType.SELECT) {
				BuildFieldList(Statement.GetColumns());
			}
			requestPath = BuildSqlText();
			return left;
		}

		public void e() {
			Prepare();
		}

		public string GetRequestPath() {
			if (requestPath == "") throw new ApiException("500", "The statement's WHERE clause gives no value for the names in the endpoints of the table [{0}] ({1}).", TableName, string.Join(", ", Endpoints));
			return requestPath;
		}

		public string q() {
			return requestPath;
		}

		private void AddCriteria(SqlConditionNode node, List<SqlConditionNode> left) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				AddCriteria(condition.GetLeft(), left);
				AddCriteria(condition.GetRight(), left);
				return;
			}
			SqlCriteria criteria = node as SqlCriteria;
			FilterParameters column = new FilterParameters();
			FilterParameters value = new FilterParameters();
			if (criteria == null || Columns == null || !ColumnInfoHelper.q(criteria, column, value, Columns, criteria.GetOperator(), null)) {
				left.Add(node);
				return;
			}
			int count = Filters.Count();
			bool taken = TryAddFilter(criteria.GetOperator(), column, value, false);
			foreach (KeyValuePair<string, QueryField> field in Filters) {
				if (field.Value.GetColumn() == null && StringUtil.xy(field.Key, column.Value)) {
					field.Value.SetColumn(column.Column);
				}
			}
			if (!taken) {
				left.Add(node);
			}
		}

		/// <summary>
		/// The request's path: the endpoint whose {names} the filters give all of (the one with the most of them), the
		/// names replaced by the values; for a query the other filters follow as its query string.
		/// </summary>
		public static string BuildQuery(Dictionary2<string, QueryField> filters, string[] endpoints, bool fill, bool encodeNames, bool withQuery, bool write, bool encode) {
			string chosen = null;
			int best = -1;
			foreach (string endpoint in endpoints) {
				MatchCollection names = Regex.Matches(endpoint, "\\{([^}]+)\\}");
				bool complete = true;
				foreach (Match name in names) {
					complete &= Find(filters, name.Groups[1].Value) != null;
				}
				if (complete && names.Count > best) {
					chosen = endpoint;
					best = names.Count;
				}
			}
			if (chosen == null) {
				if (write) throw new ApiException("500", "The statement's WHERE clause gives no value for the names in the table's endpoints ({0}).", string.Join(", ", endpoints));
				return "";
			}
			List<string> used = new List<string>();
			string path = Regex.Replace(chosen, "\\{([^}]+)\\}", match => {
				QueryField field = Find(filters, match.Groups[1].Value);
				used.Add(field.GetName());
				return Uri.EscapeDataString(field.GetValue() ?? "");
			});
			if (!withQuery) {
				return path;
			}
			StringBuilder query = new StringBuilder();
			foreach (KeyValuePair<string, QueryField> field in filters) {
				if (!used.Contains(field.Value.GetName()) && field.Value.GetValue() != null) {
					query.Append(query.Length == 0 && !path.Contains("?") ? "?" : "&");
					query.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value.GetValue()));
				}
			}
			return path + query;
		}

		private static QueryField Find(Dictionary2<string, QueryField> filters, string name) {
			foreach (KeyValuePair<string, QueryField> field in filters) {
				if (StringUtil.xy(field.Key, name)) {
					return field.Value;
				}
			}
			return null;
		}
	}

	/// <summary>The part's names for members of the request builders.</summary>
	internal static class QueryBuilderExtensions {
		/// <summary>Builds the query (SqlJsonQueryBuilder.Prepare).</summary>
		public static void d(this SqlJsonQueryBuilder builder) {
			builder.Prepare();
		}
	}

	internal partial class ShopifySqlBuilder {
		/// <summary>The resource an order items query reads (its Type filter).</summary>
		public enum ApiVersion {
			None,
			Orders,
			DraftOrders,
			AbandonedCheckouts
		}

		/// <summary>The endpoints an UPDATE or DELETE takes: those that name a row (a table without any is refused).</summary>
		private string[] RowEndpoints(string[] endpoints) {
			Endpoints = endpoints;
			string[] named = Array.FindAll(endpoints, endpoint => endpoint.Contains("{"));
			if ((StmtType == StatementType.UPDATE || StmtType == StatementType.DELETE) && named.Length == 0) throw new ApiException("500", "The table [{0}] has no endpoint that names a row: {1} is refused.", TableName, StmtType.ToString());
			return StmtType == StatementType.UPDATE || StmtType == StatementType.DELETE ? named : endpoints;
		}
	}

	internal partial class QueryPathNode {
		/// <summary>What a node of a GraphQL query is: a field, an argument of its parent, or a fragment spread.</summary>
		public enum NodeKind {
			Field,
			Argument,
			Fragment
		}
	}

	/// <summary>
	/// The base of the builders of a GraphQL query's filter: Visit takes the criteria (the base takes none: each goes to
	/// the operands, left for evaluation); EmitRaw sends a filter as a variable and an argument of the query's first
	/// level; ResolveFilter picks the path of possiblePaths named by a column the criteria compare with "=".
	/// </summary>
	internal class ConditionCompiler {
		protected ColumnSetInfo dataSource;
		protected ItemList<object> operands = new ItemList<object>();
		private Dictionary2<int, string> indexMap;
		private GraphQueryWriter pathWriter;
		private JsonBuilder variableWriter;

		public ConditionCompiler(ColumnSetInfo columns) {
			dataSource = columns;
		}

		public void SetIndexMap(Dictionary2<int, string> indexMap) {
			this.indexMap = indexMap;
		}

		public void SetPathWriter(GraphQueryWriter writer) {
			pathWriter = writer;
		}

		public void SetVariableWriter(JsonBuilder writer) {
			variableWriter = writer;
		}

		public ItemList<object> GetOperands() {
			return operands;
		}

		public virtual void Visit(SqlExpression expression, bool negate) {
			operands.Add(expression);
		}

		public void EmitRaw(string name, string type, string value, string path) {
			variableWriter.u("/json/variables/" + name, value, JsonFormatter<JsonFormat>.Q);
			pathWriter.AddQueryFieldWithArgs("/", "$" + name, type);
			pathWriter.AddQueryFieldWithArgs(path ?? indexMap.I(1), name, "$" + name);
		}

		/// <summary>The name a column is filtered by in a query's search text, or null when it is not.</summary>
		public static string GetFilterName(ColumnInfo column, ComparisonType comparison) {
			return column == null ? null : column.GetExtraInfo("other:filterName");
		}

		public string ResolveFilter(SqlConditionNode criteria, DataRecord pathInfo) {
			foreach (string key in pathInfo.WU()) {
				if (!StringUtil.xy(key, "path") && ColumnInfoHelper.eN(criteria, key) != null) {
					return pathInfo.WJ(key);
				}
			}
			return null;
		}
	}

	/// <summary>How a criteria's column is read: as a foreign key, in pages of a size, or as usual.</summary>
	internal class RequestOptions {
		public enum LoadMode {
			Default,
			ForeignKey,
			Paged
		}

		public readonly LoadMode Mode;
		public readonly int PageSize;

		public RequestOptions(LoadMode mode, int pageSize) {
			Mode = mode;
			PageSize = pageSize;
		}
	}

	/// <summary>
	/// What a query evaluation finds: Complete or Partial (u sets it), the elements of the query the source does not
	/// take, by their rank, and the tips for running it.
	/// </summary>
	internal class PartialResult : IQueryEvaluationResult {
		private ResultInfo info;
		private readonly SQLQuery query;
		private readonly ItemList<object> unsupported = new ItemList<object>();
		private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
		private readonly KeyValueMap<object, object> tips = new KeyValueMap<object, object>();

		public PartialResult(ResultInfo info) : this(info, null) {
		}

		public PartialResult(ResultInfo info, SQLQuery query) {
			this.info = info;
			this.query = query;
		}

		public void u(ResultInfo info) {
			this.info = info;
		}

		public void Add(OperationRank rank, object element) {
			unsupported.Add(element);
			if (!operations.ContainsKey(rank)) {
				operations.Put(rank, new ItemList<object>());
			}
			operations.Get(rank).Add(element);
			info = ResultInfo.Partial;
		}

		public ResultInfo GetResultInfo() { return info; }
		public SQLQuery GetExecutableQuery() { return query; }
		public ItemList<object> GetUnsupportedElements() { return unsupported; }
		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
		public KeyValueMap<object, object> GetExecutionTips() { return tips; }
	}

	/// <summary>
	/// The base of a query evaluation (DbOptions.QueryEvaluation): EvaluateQuery names the select-list items, criteria
	/// and sort orders the source does not take (those Rejects* does not reject from local evaluation; R adds one).
	/// bhz is the query, bhy the connection; kb finds a column of a table.
	/// </summary>
	internal abstract class SqlEvaluator : IQueryEvaluation {
		protected internal SQLQuery bhz;
		protected internal IDataConnection bhy;
		private PartialResult result;

		public IDataConnection GetConnection() {
			return bhy;
		}

		public void SetConnection(IDataConnection connection) {
			bhy = connection;
		}

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			bhz = query;
			SqlStatement statement = query.GetQuery().GetStatement();
			return statement is SqlQueryStatement ? EvaluateQuery((SqlQueryStatement)statement) : CanExecuteCUD(query);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new PartialResult(ResultInfo.Complete, query);
		}

		protected internal virtual IQueryEvaluationResult EvaluateQuery(SqlQueryStatement statement) {
			result = new PartialResult(ResultInfo.Complete, bhz);
			foreach (SqlColumn column in statement.GetColumns()) {
				if (!RejectsColumn(column)) {
					R(column, OperationRank.SelectListItem);
				}
			}
			if (statement.GetCriteria() != null && !RejectsExpression(statement.GetCriteria())) {
				R(statement.GetCriteria(), OperationRank.Where);
			}
			if (statement.GetOrderBy() != null) {
				foreach (SqlOrderSpec order in statement.GetOrderBy()) {
					if (!RejectsOrderSpec(order)) {
						R(order, OperationRank.OrderBy);
					}
				}
			}
			return result;
		}

		protected internal virtual bool RejectsExpression(SqlExpression expression) {
			return true;
		}

		protected internal virtual bool RejectsOrderSpec(SqlOrderSpec orderSpec) {
			return true;
		}

		protected internal virtual bool RejectsColumn(SqlColumn column) {
			return true;
		}

		protected void R(object element, OperationRank rank) {
			result.Add(rank, element);
		}

		protected object kb(string table, string column) {
			return ColumnInfoHelper.eO(bhy, table).f(column);
		}
	}

	/// <summary>
	/// The base of the REST query evaluation (DbOptions.QueryEvaluation): the criteria its request builder
	/// (CreateQueryBuilder) does not take and the sort orders it does not allow are not taken by the source; each
	/// criteria's column gets its RequestOptions as a tip.
	/// </summary>
	internal abstract class RequestPolicyBase : IQueryEvaluation {
		protected SqlBuilderBase Builder;
		private IDataConnection connection;

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}

		public abstract void CreateQueryBuilder();

		protected internal abstract object GetRequestOptions(string tableName, string columnName);

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			PartialResult result = new PartialResult(ResultInfo.Complete, query);
			SqlStatement statement = query.GetQuery().GetStatement();
			if (!(statement is SqlQueryStatement)) {
				return result;
			}
			string table = statement.GetTableName();
			CreateQueryBuilder();
			Builder.Setup(query.GetQuery(), ColumnInfoHelper.eO(connection, table));
			foreach (SqlConditionNode node in Builder.Prepare()) {
				result.Add(OperationRank.Where, node);
			}
			if (((SqlQueryStatement)statement).GetOrderBy() != null) {
				foreach (SqlOrderSpec order in ((SqlQueryStatement)statement).GetOrderBy()) {
					if (!Builder.AllowOrder(order)) {
						result.Add(OperationRank.OrderBy, order);
					}
				}
			}
			AddTips(statement.GetCriteria(), table, result);
			return result;
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new PartialResult(ResultInfo.Complete, query);
		}

		private void AddTips(SqlConditionNode node, string table, PartialResult result) {
			if (node is SqlCondition) {
				AddTips(((SqlCondition)node).GetLeft(), table, result);
				AddTips(((SqlCondition)node).GetRight(), table, result);
			} else if (node is SqlCriteria && ((SqlCriteria)node).GetResolvedLeftName() != null) {
				result.GetExecutionTips().Put(node, GetRequestOptions(table, ((SqlCriteria)node).GetResolvedLeftName()));
			}
		}
	}

	/// <summary>The comparisons the request builders send (DbOptions.SQLCapabilityCriteria): v of the REST API, O of GraphQL.</summary>
	internal static class sb {
		public static readonly string[] v = { "=", "IN", "<", "<=", ">", ">=" };
		public static readonly string[] O = { "=", "<>", "<", "<=", ">", ">=" };
	}

	/// <summary>
	/// The base of the provider's options by schema (DbOptions.ProviderOptionsExtensionClass): Initialize registers an
	/// option set per schema name (V); GetConfig reads the set ResolveSchema names.
	/// </summary>
	internal abstract class SchemaOptionsExtensionBase : IProviderOptionsExtension {
		private readonly KeyValueMap<string, DbOptionBuilder> sets = new KeyValueMap<string, DbOptionBuilder>(StringComparer.OrdinalIgnoreCase);
		private IDataConnection connection;

		public abstract void Initialize();

		public void SetDataConnection(IDataConnection connection) {
			this.connection = connection;
		}

		public IDataConnection GetDataConnection() {
			return connection;
		}

		protected void V(string schema, DbOptionBuilder options) {
			sets.Put(schema, options);
		}

		protected internal virtual string ResolveSchema() {
			return null;
		}

		public object GetConfig(DbOptions option) {
			string schema = ResolveSchema();
			DbOptionBuilder options = schema == null ? null : sets.Get(schema);
			return options == null ? null : options.GetConfigAsObject(option);
		}
	}
}
