using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// The bottom layer of the data-access chain (SqlDataAccessImplBase.CreateDataAccess): runs a statement through
	/// StatementExecutor (which takes the handler OperationFactory picks), keeps the rows of an INSERT into a "#TEMP" table in the
	/// connection's temporary tables (which INSERT ... SELECT reads), answers the schema calls from the connection, and
	/// the connection test through testconnection.
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess {
		private readonly ContactsConnection connection;

		public OperationDataAccess(IDataConnection a, IDataAccess b) : base(a, b) {
			connection = (ContactsConnection)a;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.GetColumns(catalog, schema, table), c => column == null || CT.Og(c.GetColumnName(), column));
		}

		public override IDataStatement CreateStatement(SQLQuery query) { return new DataStatement(connection, query); }

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			TempTables source = connection.xi();
			if(query.GetStatementType() == StatementType.INSERT && query.GetStatement().GetTableName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
				return Keep(source, query.GetInsert());
			}
			source.Results = null;
			QFu input = new QFu();
			foreach(string name in connection.ListConnectionPropertyNames()) {
				input.Vh(name, connection.GetConnectionProperty(name));
			}
			OperationContext context = new OperationContext(input);
			if(query.GetSelect() != null) {
				context.MaxRows = query.GetSelect().GetLimit();
			}
			context.Put("connection", connection);
			context.Put("query", query);
			// An Id IN list goes in pages of the size RequestBuilderFactory.xl gives for the table (a batchGet takes about 200 names).
			SqlCriteria ids = Ids(query);
			SqlExpression list = ids == null ? null : ids.GetRight();
			List<SqlExpression> values = ids == null ? null : new List<SqlExpression>(((SqlExpressionList)list).GetExprList());
			int size = ids == null ? -1 : ((LookupPaging)new RequestBuilderFactory().xl(query.GetStatement().GetTableName(), "Id")).Size;
			for(int start = 0; start == 0 || (size > 0 && start < values.Count); start += Math.Max(size, 1)) {
				if(size > 0) {
					ids.SetRight(new SqlExpressionList(values.GetRange(start, Math.Min(size, values.Count - start)).ToArray()));
				}
				new StatementExecutor().bt(context);
			}
			if(ids != null) {
				ids.SetRight(list);
			}
			xdd<QFu> rows = source.Results ?? context.Rows;
			if(query.GetStatementType() == StatementType.SELECT) {
				return new RowsResultSet(Selected(query), rows, -1);
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			if(rows.Vs() > 0) {
				foreach(string name in rows[0].MO()) {
					columns.Add(new ColumnInfo(name, (int)System.Data.DbType.String, 2000));
				}
			}
			return new RowsResultSet(columns.ToArray(), rows, context.AffectedRows >= 0 ? context.AffectedRows : rows.Vs());
		}

		public override void TestConnection() {
			QFu values = new QFu();
			values.Vh("operationname", "testconnection");
			connection.Run(ProviderRegistrations.C().xK(connection, null, new StatementFlags(new OperationContext(values))), null, values);
		}

		public override void Connect() { }
		public override void Disconnect() { }

		/// <summary>The rows of an INSERT into a "#TEMP" table, kept in the connection's temporary tables for an INSERT ... SELECT.</summary>
		private static IResultSet Keep(TempTables source, SqlInsertStatement insert) {
			xdd<QFu> rows = source.Tables.Get(insert.GetTableName());
			if(rows == null) {
				rows = new xdd<QFu>();
				source.Tables.Put(insert.GetTableName(), rows);
			}
			foreach(SqlExpression[] values in insert.GetValues()) {
				QFu row = new QFu();
				for(int i = 0; i < values.Length; i++) {
					SqlValue value = values[i].Evaluate();
					row.Vh(insert.GetColumns().Get(i).GetColumnName(), value == null ? null : value.GetValueAsString(null));
				}
				rows.Add(row);
			}
			return new RowsResultSet(new ColumnInfo[0], new xdd<QFu>(), insert.GetValues().Size());
		}

		/// <summary>A SELECT's AND-joined Id IN (...) list, or null.</summary>
		private static SqlCriteria Ids(SqlParser query) {
			List<SqlConditionNode> nodes = new List<SqlConditionNode>();
			nodes.Add(query.GetStatementType() == StatementType.SELECT ? query.GetSelect().GetCriteria() : null);
			for(int i = 0; i < nodes.Count; i++) {
				SqlCriteria c = nodes[i] as SqlCriteria;
				if(nodes[i] is SqlCondition && ((SqlCondition)nodes[i]).GetLogicOp() == SqlLogicalOperator.And) {
					nodes.Add(((SqlCondition)nodes[i]).GetLeft());
					nodes.Add(((SqlCondition)nodes[i]).GetRight());
				} else if(c != null && c.GetOperator() == ComparisonType.IN && c.GetLeft() is SqlGeneralColumn && CT.Og(((SqlGeneralColumn)c.GetLeft()).GetColumnName(), "Id") && c.GetRight() is SqlExpressionList) {
					return c;
				}
			}
			return null;
		}

		private ColumnInfo[] Selected(SqlParser query) {
			TableColumns columns = StatementHelper.D(connection, query.GetStatement().GetTableName());
			List<ColumnInfo> selected = new List<ColumnInfo>();
			foreach(SqlColumn column in query.GetStatement().GetColumns()) {
				if(column is SqlWildcardColumn) {
					selected.AddRange(columns.j());
				} else {
					selected.Add(columns.B(column.GetColumnName()));
				}
			}
			return selected.ToArray();
		}

		internal static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if(parameters == null) {
				return;
			}
			foreach(SqlValueExpression parameter in statement.GetParameterList()) {
				QueryParameter value = parameters.Get(parameter.GetParameterName());
				if(value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}
	}

	/// <summary>The proxy layer over the bottom one: the part's table-to-source mapping (ResourceMapper), which fills a group table's ids.</summary>
	internal class ResourceMapperDataAccess : ResourceMapper {
		public ResourceMapperDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>The enhanced-query layer (DataAccessOptions.EnhancedQuery); it passes every call on.</summary>
	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>
	/// The evaluation layer: a SELECT on a table reads all the table's columns (and, where a condition, order or offset
	/// is applied to the rows, all its rows); the engine's row filter then applies the statement to the rows, with its
	/// condition less the AND-joined comparisons of input columns (SearchTerms), which the rows do not hold.
	/// </summary>
	internal class EvaluationDataAccess : ProxyIDataAccess {
		public EvaluationDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlQueryStatement select = statement.GetQuery().GetQuery().GetSelect();
			if(statement.GetQuery().GetQuery().GetStatementType() != StatementType.SELECT || select.GetTable() == null || select.GetTable().GetQuery() != null) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			SqlConditionNode criteria = select.GetCriteria();
			SqlConditionNode onRows = criteria == null ? null : OnRows(criteria, next.GetColumns(null, null, select.GetTable().GetName(), null));
			SqlCollection<SqlColumn> columns = select.GetColumns();
			SqlExpression limit = select.GetLimitExpr();
			SqlCollection<SqlColumn> all = new SqlCollection<SqlColumn>();
			all.Add(new SqlWildcardColumn());
			select.SetColumns(all);
			if(onRows != null || select.GetOrderBy().Size() > 0 || select.GetOffset() > 0) {
				select.SetLimitExpr(null);
			}
			try {
				IResultSet rows = base.ExecuteQuery(statement, commandParameters, behavior);
				select.SetColumns(columns);
				select.SetLimitExpr(limit);
				select.SetCriteria(onRows);
				return RowFilter.Apply(rows, select);
			} finally {
				select.SetColumns(columns);
				select.SetLimitExpr(limit);
				select.SetCriteria(criteria);
			}
		}

		/// <summary>The condition without its AND-joined comparisons of input columns.</summary>
		private static SqlConditionNode OnRows(SqlConditionNode a, ColumnInfo[] columns) {
			return RowFilter.Without(a, criteria => {
				SqlGeneralColumn column = criteria.GetLeft() as SqlGeneralColumn;
				return column != null && Array.Exists(columns, c => CT.Og(c.GetColumnName(), column.GetColumnName()) && CT.Oa(c.GetExtraInfo("IsPseudoColumn"), false));
			});
		}
	}

	/// <summary>The OAuth layer (DbOptions.UseOAuth set); it passes every call on.</summary>
	internal class OAuthDataAccess : ProxyIDataAccess {
		public OAuthDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }
	}

	/// <summary>The tracing layer, on top when W is set; it passes every call on.</summary>
	internal class TracingDataAccess : ProxyIDataAccess {
		public static bool W = false;
		public TracingDataAccess(IDataConnection a, IDataAccess b) : base(a, b) { }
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

	/// <summary>The rows of a statement as a result set: a column's value is the row's value of the column's name.</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly xdd<QFu> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] a, xdd<QFu> b, int c) {
			columns = a;
			rows = b;
			rowsAffected = c;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.Vs()));
			return position >= 0 && position < rows.Vs();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows[position].Mp(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>
	/// The evaluation of a query (SqlExpressionDataAccessImpl's base): CanExecute walks each SELECT (bZ), asking of its
	/// conditions (Jl), orders (JN) and columns (Jt) whether the source takes them; what it does not is kept (T) by
	/// rank, and the result is Complete, Partial or None.
	/// </summary>
	internal abstract class QueryEvaluationBase : IQueryEvaluation {
		protected internal IDataConnection G;
		private KeyValueMap<object, OperationRank> unsupported = new KeyValueMap<object, OperationRank>();

		public IDataConnection GetConnection() { return G; }
		public void SetConnection(IDataConnection a) { G = a; }

		public virtual IQueryEvaluationResult CanExecute(SQLQuery b) {
			unsupported = new KeyValueMap<object, OperationRank>();
			SqlQueryStatement s = b.GetQuery().GetStatement() as SqlQueryStatement;
			return s == null ? new Evaluation(b, ResultInfo.None, unsupported) : bZ(s);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery b) { return new Evaluation(b, ResultInfo.Complete, new KeyValueMap<object, OperationRank>()); }

		protected internal virtual IQueryEvaluationResult bZ(SqlQueryStatement b) {
			if(b.GetCriteria() != null) {
				T(b.GetCriteria(), OperationRank.Where);
			}
			foreach(SqlOrderSpec o in b.GetOrderBy()) {
				if(!JN(o)) {
					T(o, OperationRank.OrderBy);
				}
			}
			foreach(SqlColumn c in b.GetColumns()) {
				if(!Jt(c)) {
					T(c, OperationRank.SelectListItem);
				}
			}
			return new Evaluation(null, unsupported.Count == 0 ? ResultInfo.Complete : ResultInfo.Partial, unsupported);
		}

		protected internal virtual bool Jl(SqlExpression b) { return false; }
		protected internal virtual bool JN(SqlOrderSpec b) { return false; }
		protected internal virtual bool Jt(SqlColumn b) { return true; }
		protected internal KeyValueMap<object, OperationRank> T() { return unsupported; }
		protected internal void T(object a, OperationRank b) { unsupported.Put(a, b); }

		private sealed class Evaluation : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ResultInfo info;
			private readonly KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
			private readonly ItemList<object> elements = new ItemList<object>();

			public Evaluation(SQLQuery a, ResultInfo b, KeyValueMap<object, OperationRank> c) {
				query = a;
				info = b;
				foreach(KeyValuePair<object, OperationRank> e in c) {
					elements.Add(e.Key);
					if(!operations.ContainsKey(e.Value)) {
						operations.Put(e.Value, new ItemList<object>());
					}
					operations.Get(e.Value).Add(e.Key);
				}
			}

			public ResultInfo GetResultInfo() { return info; }
			public SQLQuery GetExecutableQuery() { return query; }
			public ItemList<object> GetUnsupportedElements() { return elements; }
			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() { return operations; }
			public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
		}
	}

	/// <summary>The connection's tables and columns as an alias-resolving normalization reads them (SqlDataAccessImpl).</summary>
	internal sealed class ConnectionMetadata : IDataMetadata {
		private readonly ContactsConnection connection;
		public ConnectionMetadata(ContactsConnection a) { connection = a; }

		public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }
		public TableInfo[] GetTableMetadata(string catalog, string schema, string table) { return connection.GetTables(catalog, schema, table); }
		public TableInfo[] GetViewMetadata(string catalog, string schema, string table) { return connection.GetViews(catalog, schema, table); }
		public SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure) { return connection.GetProcedureParameters(catalog, schema, procedure); }
		public string GetDefaultCatalog() { return connection.GetCatalogName(); }
		public string GetDefaultSchema() { return connection.GetSchemaName(); }
	}
}
