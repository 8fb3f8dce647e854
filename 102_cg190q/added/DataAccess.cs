using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>
	/// The bottom layer of the data-access chain (ProviderRegistry.v): answers the schema calls from the connection, and runs a
	/// statement through the operation its table's script names for the statement's method (GET for SELECT), found in
	/// the operations ProviderRegistry registers ("youtubeadoSelect": MELMETRO.YOUTUBEADOOPS.SELECT). The operation runs in a context
	/// whose input is the connection's properties, the table's name and the values its script sets, with the query
	/// and the connection as its objects. Its rows are read by column (other:xpath, else the column's name; a column
	/// the script mirrors to the output gives the value the WHERE compares it with by =), and what the request did
	/// not take of a SELECT is applied to them by the engine's RowFilter (RowQuery); an OR or IN over a filter column is
	/// run as one request per value (Disjuncts), each one's rows filtered by its own condition. A procedure (EXEC) runs its
	/// operation on its arguments. The connection test runs the TESTCONNECTION operation.
	/// </summary>
	internal class YouTubeDataAccess : ProxyIDataAccess {
		private readonly YouTubeDataConnection connection;

		public YouTubeDataAccess(IDataConnection a, IDataAccess b) : base(a, b) {
			connection = (YouTubeDataConnection)a;
		}

		public override CatalogInfo[] GetCatalogs() { return connection.GetCatalogs(); }
		public override SchemaInfo[] GetSchemas(string catalog) { return connection.GetSchemas(catalog); }
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return connection.B(catalog, schema, table, types, null).u(); }

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.GetColumns(catalog, schema, table), c => column == null || TextHelpers.ED(c.GetColumnName(), column));
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return connection.GetProcedures(catalog, schema, procedure); }
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return connection.GetProcedureParameters(catalog, schema, procedure); }
		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return connection.L(catalog, schema, table, keyType); }
		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) { return connection.o(catalog, schema, table).u(); }
		public override IDataStatement CreateStatement(SQLQuery query) { return new DataStatement(connection, query); }
		public override void Connect() { }
		public override void Disconnect() { }

		public override void TestConnection() {
			Run("MELMETRO.YOUTUBEADOOPS.TESTCONNECTION", new OperationContext(connection.Input()));
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			Bind(parser.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			string table = parser.GetStatement().GetTableName();
			Script script = connection.Script(table);
			if(parser.GetStatementType() == StatementType.EXEC) {
				return Exec(script, table, parser.GetStatement());
			}
			if(script == null || !script.IsTable) {
				throw new RQ("", nT.o("The table [{0}] does not exist.", new object[] { table }));
			}
			string method = parser.GetStatementType() == StatementType.SELECT ? "GET" : parser.GetStatementType() == StatementType.INSERT ? "POST"
				: parser.GetStatementType() == StatementType.UPDATE ? "PUT" : parser.GetStatementType() == StatementType.DELETE ? "DELETE" : parser.GetStatementType().ToString();
			string operation = (string)(script.Operations.v(method) ?? script.Operations.v("*"));
			if(operation == null) {
				throw new RQ("", nT.o("The table [{0}] does not support the {1} method.", new object[] { script.Name, method }));
			}
			NamedValueRow input = connection.Input();
			foreach(KeyValuePair<string, object> set in script.Sets) {
				input.mK(set.Key, set.Value);
			}
			input.mK("tablename", script.Name);
			input.mK("query:table", script.Name);
			SqlQueryStatement select = parser.GetStatement() as SqlQueryStatement;
			Predicate<string> filtered = name => script.Columns.Exists(k => TextHelpers.ED(k.GetColumnName(), name) && Array.Exists(new[] { "searchspecific", "single", "optional", "conditional" }, f => TextHelpers.ED(k.GetExtraInfo(JAV.p), f)));
			Predicate<string> listed = name => TextHelpers.ED(script.Name, "Videos") && (TextHelpers.ED(name, "Id") || TextHelpers.ED(name, "ChannelId")) || TextHelpers.ED(script.Name, "VideoCategories") && TextHelpers.ED(name, "Id");
			List<SqlParser> queries = select == null ? new List<SqlParser> { parser } : Disjuncts(select.GetCriteria(), filtered, listed).ConvertAll(d => {
				SqlQueryStatement each = (SqlQueryStatement)select.Clone();
				each.SetCriteria(d);
				return new SqlParser(parser.GetOriginal(), each, parser.GetStatementType());
			});
			List<SqlQueryStatement> rowQueries = queries.ConvertAll(q => select == null ? null : RowQuery((SqlQueryStatement)q.GetStatement(), script.Columns, filtered));
			List<object[]> kept = new List<object[]>();
			HashSet<string> seen = new HashSet<string>();
			ColumnInfo[] read = null;
			for(int i = 0; i < queries.Count; i++) {
				SqlParser query = queries[i];
				OperationContext context = new OperationContext(input);
				context.Put("query", query);
				SqlQueryStatement rowQuery = rowQueries[i];
				if(rowQuery != null) {
					context.Put("limit", rowQuery.GetCriteria() != null || rowQuery.GetOrderBy().Count > 0 || rowQuery.GetLimit() < 0 ? -1 : rowQuery.GetLimit() + Math.Max(0, rowQuery.GetOffset()));
				}
				Run(OperationName(operation), context);
				ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
				SqlSelectStatement all = new SqlSelectStatement();
				all.SetTable(new SqlTable(script.Name));
				foreach(NamedValueRow row in context.Rows) {
					NamedValueRow values = EmptyRowFactory.M();
					foreach(ColumnInfo column in script.Columns) {
						SqlExpression mirrored = TextHelpers.Ey(column.GetExtraInfo("other:mirrortooutput"), false) ? OperationHelpers.o(query.GetStatement().GetCriteria(), column.GetColumnName(), false) : null;
						values.mK(column.GetColumnName(), mirrored != null ? mirrored.Evaluate().GetValueAsString(null) : row.OT(TextHelpers.Et(column.GetExtraInfo("other:xpath"), column.GetColumnName())));
					}
					rows.Add(values);
				}
				foreach(ColumnInfo column in script.Columns) {
					all.GetColumns().Add(new SqlGeneralColumn(column.GetColumnName()));
				}
				if(rowQuery == null) {
					return new StatementResultSet(rows, parser.GetStatement(), connection, null);
				}
				all.SetCriteria(rowQuery.GetCriteria());
				IResultSet matching = RowFilter.Apply(new StatementResultSet(rows, all, connection, null), all);
				read = matching.GetMetadata();
				while(matching.Next()) {
					object[] values = new object[read.Length];
					for(int c = 0; c < values.Length; c++) {
						values[c] = matching.GetValue(c);
					}
					if(queries.Count == 1 || seen.Add(string.Join("\u0001", Array.ConvertAll(values, v => v == null ? "\u0000" : Convert.ToString(v, CultureInfo.InvariantCulture))))) {
						kept.Add(values);
					}
				}
			}
			rowQueries[0].SetCriteria(null);
			return RowFilter.Apply(read, kept, rowQueries[0], -1);
		}

		/// <summary>
		/// The conditions of which a row meets one, each read by a request of its own: an OR with a comparison on a filter
		/// column in it gives each side's, an IN over a filter column whose list the request does not take (listed) each
		/// value's =, an AND each pair of its sides'; any other condition (NOT among them) is one, applied to the rows.
		/// </summary>
		private static List<SqlConditionNode> Disjuncts(SqlConditionNode node, Predicate<string> filtered, Predicate<string> listed) {
			SqlCondition condition = node as SqlCondition;
			SqlCriteria criteria = node as SqlCriteria;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.Or && Filters(node, filtered)) {
				return Disjuncts(condition.GetLeft(), filtered, listed).Concat(Disjuncts(condition.GetRight(), filtered, listed)).ToList();
			}
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				List<SqlConditionNode> right = Disjuncts(condition.GetRight(), filtered, listed);
				return Disjuncts(condition.GetLeft(), filtered, listed).SelectMany(l => right.Select(r => (SqlConditionNode)new SqlCondition(l, SqlLogicalOperator.And, r))).ToList();
			}
			if(criteria != null && criteria.GetOperator() == ComparisonType.IN && criteria.GetRight() is SqlExpressionList && Filters(node, filtered) && !listed(((SqlColumn)criteria.GetLeft()).GetColumnName())) {
				return ((SqlExpressionList)criteria.GetRight()).GetExprList().Select(v => (SqlConditionNode)new SqlCriteria(criteria.GetLeft(), ComparisonType.EQUAL, v)).ToList();
			}
			return new List<SqlConditionNode> { node };
		}

		/// <summary>Whether a condition compares a filter column (one the request may take) outside a NOT.</summary>
		private static bool Filters(SqlConditionNode node, Predicate<string> filtered) {
			return node is SqlCondition ? Filters(((SqlCondition)node).GetLeft(), filtered) || Filters(((SqlCondition)node).GetRight(), filtered)
				: node is SqlCriteria && ((SqlCriteria)node).GetLeft() is SqlColumn && filtered(((SqlColumn)((SqlCriteria)node).GetLeft()).GetColumnName());
		}

		/// <summary>
		/// What the rows that come back still need of a SELECT, for the engine's row filter: its WHERE, ORDER BY,
		/// OFFSET/LIMIT and select list. The request's inputs (pseudo columns, and the columns the script mirrors to the
		/// output) are the service's to apply and the rows do not hold what the service matched, so a condition on one
		/// that the request takes (joined by AND: an = on an input with a filter kind) is left out, as is an ORDER BY the
		/// rows can't sort by (an input or the service's own order, such as relevance); another condition on an input is
		/// kept where the rows hold its value (a mirrored column given a value by =), else the statement is refused; * is
		/// the table's columns but its pseudo columns.
		/// </summary>
		private static SqlQueryStatement RowQuery(SqlQueryStatement statement, List<ColumnInfo> columns, Predicate<string> filtered) {
			Predicate<string> input = name => columns.Exists(c => TextHelpers.ED(c.GetColumnName(), name)
				&& (TextHelpers.Ey(c.GetExtraInfo("IsPseudoColumn"), false) || TextHelpers.Ey(c.GetExtraInfo("other:mirrortooutput"), false)));
			SqlQueryStatement query = (SqlQueryStatement)statement.Clone();
			Predicate<SqlCriteria> sent = c => c.GetOperator() == ComparisonType.EQUAL && !TextHelpers.tk(c.GetRight().Evaluate().GetValueAsString(null))
				&& filtered(((SqlColumn)c.GetLeft()).GetColumnName());
			Predicate<string> held = name => columns.Exists(c => TextHelpers.ED(c.GetColumnName(), name) && TextHelpers.Ey(c.GetExtraInfo("other:mirrortooutput"), false)) && OperationHelpers.o(statement.GetCriteria(), name, false) != null;
			query.SetCriteria(WithoutInputs(query.GetCriteria(), input, sent, held));
			SqlCollection<SqlOrderSpec> order = new SqlCollection<SqlOrderSpec>();
			foreach(SqlOrderSpec spec in query.GetOrderBy()) {
				SqlColumn column = spec.GetExpr() as SqlColumn;
				if(column == null || columns.Exists(c => TextHelpers.ED(c.GetColumnName(), column.GetColumnName())) && !input(column.GetColumnName())) {
					order.Add(spec);
				}
			}
			query.SetOrderBy(order);
			SqlCollection<SqlColumn> select = new SqlCollection<SqlColumn>();
			foreach(SqlColumn column in query.GetColumns()) {
				if(column is SqlWildcardColumn) {
					columns.FindAll(c => !TextHelpers.Ey(c.GetExtraInfo("IsPseudoColumn"), false)).ForEach(c => select.Add(new SqlGeneralColumn(c.GetColumnName())));
				} else {
					select.Add(column);
				}
			}
			query.SetColumns(select);
			return query;
		}

		/// <summary>
		/// The condition without its AND'ed criteria on an input that the request sends (null when nothing is left); one
		/// it does not send stays where the rows hold the input's value, else the statement is refused.
		/// </summary>
		private static SqlConditionNode WithoutInputs(SqlConditionNode node, Predicate<string> input, Predicate<SqlCriteria> sent, Predicate<string> held) {
			return RowFilter.Without(node, criteria => {
				if(!(criteria.GetLeft() is SqlColumn) || !input(((SqlColumn)criteria.GetLeft()).GetColumnName())) {
					return false;
				}
				if(!sent(criteria) && !held(((SqlColumn)criteria.GetLeft()).GetColumnName())) {
					throw new RQ("", nT.o("The condition on the input column [{0}] can't be applied: the service does not take it, and the rows do not hold the column's value.", new object[] { ((SqlColumn)criteria.GetLeft()).GetColumnName() }));
				}
				return sent(criteria);
			});
		}

		/// <summary>
		/// Runs a procedure: its operation, with the connection's properties, the values its script sets and the
		/// arguments (by name, without their @) as its input; the rows it writes have the procedure's columns.
		/// </summary>
		private IResultSet Exec(Script script, string name, SqlStatement statement) {
			if(script == null || script.IsTable) {
				throw new RQ("", nT.o("The procedure [{0}] does not exist.", new object[] { name }));
			}
			NamedValueRow input = connection.Input();
			foreach(KeyValuePair<string, object> set in script.Sets) {
				input.mK(set.Key, set.Value);
			}
			foreach(SqlColumn argument in statement.GetColumns()) {
				input.mK(argument.GetColumnName().TrimStart('@'), argument.GetValueExpr().Evaluate().GetValueAsString(null));
			}
			OperationContext context = new OperationContext(input);
			Run(OperationName((string)script.Operations.v("*")), context);
			SqlSelectStatement select = new SqlSelectStatement();
			select.SetTable(new SqlTable(script.Name));
			select.GetColumns().Add(new SqlWildcardColumn((string)null));
			return new StatementResultSet(context.Rows, select, connection, null);
		}

		/// <summary>The name an operation is registered under: "youtubeadoSelect" is MELMETRO.YOUTUBEADOOPS.SELECT.</summary>
		private static string OperationName(string operation) {
			int prefix = operation.IndexOf("ado", StringComparison.OrdinalIgnoreCase) + 3;
			return "MELMETRO." + operation.Substring(0, prefix).ToUpperInvariant() + "OPS." + operation.Substring(prefix).ToUpperInvariant();
		}

		private void Run(string name, OperationContext context) {
			Type type = ProviderRegistry.g.k(name);
			if(type == null) {
				throw new RQ("", nT.o("The operation {0} does not exist.", new object[] { name }));
			}
			context.Put("connection", connection);
			((IYouTubeOperation)Activator.CreateInstance(type, true)).I(context);
		}

		private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if(parameters == null) {
				return;
			}
			foreach(SqlValueExpression parameter in statement.GetParameterList()) {
				QueryParameter value = OperationHelpers.x(parameters, parameter.GetParameterName());
				if(value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}
	}

	/// <summary>The layer over the bottom one; it passes every call on.</summary>
	internal class Yo : ProxyIDataAccess {
		public Yo(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>The enhanced-query layer (DataAccessOptions.EnhancedQuery); it passes every call on.</summary>
	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>The metadata layer: a statement on a system table (sys_...) is answered by SystemTableDataAccess, the others are passed on.</summary>
	internal class MetadataDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public MetadataDataAccess(IDataConnection a, IDataAccess b) : base(a, b) {
			connection = a;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			string table = statement.GetQuery().GetQuery().GetStatement().GetTableName();
			if(table != null && table.StartsWith("sys_", StringComparison.OrdinalIgnoreCase)) {
				return new SystemTableDataAccess(connection).ExecuteQuery(statement.GetQuery(), commandParameters ?? statement.GetQueryParameters(), behavior);
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>The top layer of the chain; it passes every call on.</summary>
	internal class oD : ProxyIDataAccess {
		public oD(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>A statement of the chain: the query, its parameters and timeout.</summary>
	internal sealed class DataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly string id = Guid.NewGuid().ToString();
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public DataStatement(IDataConnection a, SQLQuery b) {
			connection = a;
			query = b;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return id; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int a) { timeout = a; }
		public void SetQueryPassThrough(bool a) { passThrough = a; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery a) { query = a; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection a) { parameters = a; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string a) { return variables.Get(a); }
		public void SetContextVariable(string a, string b) { variables.Put(a, b); }
	}

	/// <summary>
	/// The rows of a statement as a result set: its columns are the statement's (all of the table's columns but its
	/// pseudo columns for *), described as the connection describes the table's; a value is the row's value of the
	/// column's name, read as the column's type. The statement's LIMIT keeps that many rows.
	/// </summary>
	internal sealed class StatementResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly ASI<NamedValueRow> rows;
		private int position = -1;

		public StatementResultSet(ASI<NamedValueRow> rows, SqlStatement statement, IY connection, ph options) {
			ColumnInfo[] table = connection.GetColumns(null, null, statement.GetTableName());
			List<ColumnInfo> selected = new List<ColumnInfo>();
			foreach(SqlColumn column in statement.GetColumns()) {
				if(column is SqlWildcardColumn) {
					selected.AddRange(Array.FindAll(table, c => !TextHelpers.Ey(c.GetExtraInfo("IsPseudoColumn"), false)));
					continue;
				}
				ColumnInfo info = Array.Find(table, c => TextHelpers.ED(c.GetColumnName(), column.GetColumnName()));
				if(info == null) {
					throw new RQ("", nT.o("Invalid column name '{0}'.", new object[] { column.GetColumnName() }));
				}
				selected.Add(column.HasAlias() ? ColumnInfo.CreateFrom(info, info.GetOrdinal(), info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableAlias(), info.GetColumnName(), column.GetAlias(),
					info.GetDataType(), info.GetBinaryDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsDbGenerated(), info.GetIsOwnedByDB(), info.GetIsHidden(), info.GetIsNullable(),
					info.GetIsReadonly(), info.GetIsKey(), info.GetIsAutoIncrement(), info.GetDescription(), info.GetReference()) : info);
			}
			columns = selected.ToArray();
			int limit = statement is SqlQueryStatement ? ((SqlQueryStatement)statement).GetLimit() : -1;
			this.rows = new ASI<NamedValueRow>();
			foreach(NamedValueRow row in rows) {
				if(limit < 0 || this.rows.q() < limit) {
					this.rows.Add(row);
				}
			}
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.q()));
			return position >= 0 && position < rows.q();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return GetValue(colIndex, columns[colIndex].GetDataType()); }

		public object GetValue(int colIndex, int dataType) {
			string text = rows.DJ(position).OT(columns[colIndex].GetColumnName());
			if(text == null) {
				return null;
			}
			try {
				switch((System.Data.DbType)dataType) {
					case System.Data.DbType.Boolean: return bool.Parse(text);
					case System.Data.DbType.Int32: return int.Parse(text, CultureInfo.InvariantCulture);
					case System.Data.DbType.Int64: return long.Parse(text, CultureInfo.InvariantCulture);
					case System.Data.DbType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
					case System.Data.DbType.Decimal: return decimal.Parse(text, CultureInfo.InvariantCulture);
					case System.Data.DbType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					default: return text;
				}
			} catch(FormatException) {
				return text;
			}
		}

		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>The evaluation of a query on a system table: the source runs all of it.</summary>
	internal sealed class SystemTableEvaluation : IQueryEvaluationResult {
		private readonly SQLQuery query;

		public SystemTableEvaluation(SQLQuery query) {
			this.query = query;
		}

		public ResultInfo GetResultInfo() { return ResultInfo.Complete; }
		public SQLQuery GetExecutableQuery() { return query; }
		public ItemList<object> GetUnsupportedElements() { return new ItemList<object>(); }
		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return new KeyValueMap<OperationRank, ItemList<object>>(); }
		public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
	}

	/// <summary>An evaluation with a given result and no query to run.</summary>
	internal sealed class FixedEvaluationResult : IQueryEvaluationResult {
		private readonly ResultInfo info;

		public FixedEvaluationResult(ResultInfo info) {
			this.info = info;
		}

		public ResultInfo GetResultInfo() { return info; }
		public SQLQuery GetExecutableQuery() { return null; }
		public ItemList<object> GetUnsupportedElements() { return new ItemList<object>(); }
		public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return new KeyValueMap<OperationRank, ItemList<object>>(); }
		public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
	}

	/// <summary>Resolves a statement's column names to its table's (L; R one name): a name differing only in case takes the table's spelling.</summary>
	internal sealed class ColumnNameResolver {
		private readonly YouTubeDataConnection connection;
		private ApJ<string, TableColumns> tables = new ApJ<string, TableColumns>();
		private string table;

		public ColumnNameResolver(YouTubeDataConnection connection) {
			this.connection = connection;
		}

		public void L(SqlParser parser, ApJ<string, TableColumns> tableColumns) {
			tables = tableColumns;
			table = parser.GetStatement().GetTableName();
			foreach(SqlColumn column in parser.GetStatement().GetColumns()) {
				if(!(column is SqlWildcardColumn)) {
					column.SetColumnName(R(column.GetColumnName()));
				}
			}
		}

		public string R(string name) {
			TableColumns columns = table == null ? null : tables.k(table.ToLower());
			ColumnInfo column = columns == null ? null : columns.Find(name);
			return column == null ? name : column.GetColumnName();
		}
	}

	/// <summary>Visits a statement on a system table: the columns its WHERE clause compares are resolved to the table's names (ColumnNameResolver).</summary>
	internal sealed class SystemTableCriteriaVisitor : ISqlQueryVisitor {
		private readonly ColumnNameResolver resolver;

		public SystemTableCriteriaVisitor(YouTubeDataConnection connection, ColumnNameResolver resolver, string catalog, string schema, string table, ApJ<string, TableColumns> tableColumns) {
			this.resolver = resolver;
		}

		public void Visit(SqlStatement statement) {
			Resolve(statement.GetCriteria());
		}

		private void Resolve(SqlConditionNode node) {
			if(node is SqlCondition) {
				Resolve(((SqlCondition)node).GetLeft());
				Resolve(((SqlCondition)node).GetRight());
			} else if(node is SqlConditionNot) {
				Resolve(((SqlConditionNot)node).GetCondition());
			} else if(node is SqlCriteria && ((SqlCriteria)node).GetLeft() is SqlColumn) {
				SqlColumn column = (SqlColumn)((SqlCriteria)node).GetLeft();
				column.SetColumnName(resolver.R(column.GetColumnName()));
			}
		}

		public void Visit(SqlTable table) { }
		public void Visit(SqlColumn column) { }
		public void Visit(SqlConditionNode criteria) { }
		public void Visit(SqlCommonTableExpression commonTableExpr) { }
	}

	/// <summary>Whether a command behavior asks for the schema only (v).</summary>
	internal static class xp {
		public static bool v(int behavior) {
			return (behavior & (int)System.Data.CommandBehavior.SchemaOnly) != 0;
		}
	}

	/// <summary>How tables are listed: o expand catalogs and schemas, T hidden ones too, M sorted by name.</summary>
	internal sealed class xn {
		public bool o;
		public bool T;
		public bool M = true;
	}

	/// <summary>How columns are listed: P, i, B, s (the API call column).</summary>
	internal sealed class xo {
		public bool P;
		public bool i;
		public bool B;
		public bool s;
	}

	/// <summary>The result of the last INSERT, UPDATE or DELETE: its table (c), rows (a), batch (d) and statement (x).</summary>
	internal sealed class LastWriteResult {
		public SqlTable c() { return null; }
		public ASI<NamedValueRow> a() { return null; }
		public string d() { return null; }
		public SqlParser x() { return null; }
	}

	/// <summary>The store of kept results; it keeps none (G refuses every table).</summary>
	internal sealed class pI {
		public IResultSet G(string table) {
			throw new RQ("", nT.o("The table [{0}] does not exist.", new object[] { table }));
		}
	}

	/// <summary>A query's statistics: id (s), connection (bgs), SQL (O), running (e), start time (N), rows (y).</summary>
	internal sealed class QueryStatistics {
		public string s;
		public string bgs;
		public string O;
		public bool e;
		public Re N;
		public long y;
	}

	/// <summary>The statistics of the queries that run (v): the part keeps none.</summary>
	internal static class RunningQueryStatistics {
		public static QueryStatistics[] v(string connectionId, string id) { return new QueryStatistics[0]; }
	}

	/// <summary>
	/// The replication jobs' status (M opens it on the replication store; v narrows it to a REPLICATE statement; a moves to
	/// the next job). The part keeps no replication store, so there is no job.
	/// </summary>
	internal sealed class ReplicationJobStatus {
		public static ReplicationJobStatus M(YouTubeDataConnection connection, object store) { return new ReplicationJobStatus(); }
		public void v(SqlReplicateStatement replicate) { }
		public bool a() { return false; }
		public string u() { return null; }
		public string c() { return null; }
		public string P() { return null; }
		public string W() { return null; }
		public string s() { return null; }
		public Re n() { return null; }
		public Re R() { return null; }
		public long o() { return 0; }
		public string k() { return null; }
		public string f() { return null; }
	}

	/// <summary>A REPLICATE statement (the engine's parser reads none).</summary>
	internal sealed class SqlReplicateStatement : SqlStatement {
		public SqlReplicateStatement() : base(null) { }
		public override EvdeFen.Sql.StatementType GetStatementType() { return EvdeFen.Sql.StatementType.UNKNOWN; }
	}

	internal static class SqlParserCalls {
		/// <summary>The statement as a REPLICATE statement (null when it is another).</summary>
		public static SqlReplicateStatement GetReplicate(this SqlParser parser) {
			return parser.GetStatement() as SqlReplicateStatement;
		}
	}
}
