using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ShopifyConnector {
	/// <summary>
	/// The bottom layer of the provider's data access: it answers the catalogue and runs statements by running the
	/// operations DataAccessFactory registers for the connection's schema (MELMETRO.SHOPIFYADOOPS.* for REST,
	/// MELMETRO.SHOPIFYGRAPHQLADOOPS.* for GRAPHQL): SYSTABLES and the scripts of the Location folder list the tables,
	/// SYSTABLECOLUMNS the columns, TESTCONNECTION tries the connection, SELECT, INSERT, UPDATE and DELETE run
	/// statements (with the inputs of the table's script), EXECUTEOPERATION runs a procedure. A query runs page after
	/// page while its operation gives a next page (the input "rows@next" is the page), keeping its state store.
	/// INSERT into a temporary table (#TEMP) keeps its rows on the connection.
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess {
		private readonly ConnectionInfo connection;

		public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (ConnectionInfo)connection;
		}

		private Type Operation(string name) {
			string schema = StringUtil.xy(connection.GetConnectionProperty("Schema"), "GRAPHQL") ? "SHOPIFYGRAPHQLADOOPS." : "SHOPIFYADOOPS.";
			Type type = DataAccessFactory.OperationTypes.I("MELMETRO." + schema + name);
			if (type == null && DataAccessFactory.FallbackOperationTypes != null) {
				type = DataAccessFactory.FallbackOperationTypes.I("MELMETRO." + schema + name);
			}
			return type;
		}

		/// <summary>Runs an operation with the input and the request's objects; the rows it pushes.</summary>
		internal List<DataRecord> Run(Type operation, DataRecord input, SqlParser query, ResultSet store, PageProvider pages) {
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
			objects.Put("connection", connection);
			objects.Put("query", query);
			objects.Put("statestore", store ?? new ResultSet());
			objects.Put("pageprovider", pages ?? new PageProvider());
			List<DataRecord> rows = new List<DataRecord>();
			RequestContext.Invoke((IActionHandler)Activator.CreateInstance(operation), new RequestContext(input, objects, null, rows.Add));
			return rows;
		}

		/// <summary>The scripts that only hold the columns of other tables (those the column operation names).</summary>
		private StringMap InternalScripts() {
			Type columns = Operation("SYSTABLECOLUMNS");
			return columns != null && typeof(TableBase).IsAssignableFrom(columns) ? ((TableBase)Activator.CreateInstance(columns)).OH() : new StringMap();
		}

		private string ScriptOf(string table) {
			return (string)InternalScripts().X(table) ?? table + ".rsd";
		}

		/// <summary>The inputs of the table's script and its name.</summary>
		private DataRecord Inputs(string table) {
			DataRecord input = new DataRecord();
			TableScript script = table == null ? null : TableScript.Read(connection, ScriptOf(table));
			if (script != null) {
				StringUtil.Le(script.Inputs, input, false);
			}
			input.vr("tableName", table);
			return input;
		}

		public override CatalogInfo[] GetCatalogs() {
			return new[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			List<string> names = new List<string>();
			Type listing = Operation("SYSTABLES");
			if (listing != null) {
				foreach (DataRecord row in Run(listing, new DataRecord(), null, null, null)) {
					List<string> extra = new List<string>();
					foreach (string name in row.WU()) {
						extra.Add(name);
						extra.Add(row.WJ(name));
					}
					Add(tables, names, new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.WJ("TableName"), row.WJ("TableType") ?? "TABLE", null, row.WJ("Description"), false, extra), table, types);
				}
			}
			StringMap internalScripts = InternalScripts();
			foreach (string file in TableScript.List(connection)) {
				if (internalScripts.ContainsValue(file)) {
					continue;
				}
				TableScript script = TableScript.Read(connection, file);
				List<string> extra = new List<string>();
				string description = null;
				foreach (KeyValuePair<string, string> info in script.Info) {
					extra.Add(info.Key);
					extra.Add(info.Value);
					if (info.Key == "desc") {
						description = info.Value;
					}
				}
				Add(tables, names, new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), script.Name, "TABLE", null, description, false, extra), table, types);
			}
			return tables.ToArray();
		}

		private static void Add(List<TableInfo> tables, List<string> names, TableInfo info, string table, string[] types) {
			if ((table == null || StringUtil.xy(table, info.GetTableName())) && !names.Contains(info.GetTableName().ToLowerInvariant())
					&& (types == null || StringUtil.LL(types, info.GetTableType(), true))) {
				names.Add(info.GetTableName().ToLowerInvariant());
				tables.Add(info);
			}
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			Type listing = Operation("SYSTABLECOLUMNS");
			List<DataRecord> rows = new List<DataRecord>();
			if (listing != null) {
				DataRecord input = Inputs(table);
				input.vr("tablename", table);
				rows = Run(listing, input, null, null, null);
			} else {
				TableScript script = TableScript.Read(connection, table + ".rsd");
				foreach (MetaFieldDefinition definition in script == null ? new List<MetaFieldDefinition>() : script.Columns) {
					DataRecord row = new DataRecord();
					TableScript.Describe(definition, row);
					rows.Add(row);
				}
			}
			foreach (DataRecord row in rows) {
				if (column != null && !StringUtil.xy(column, row.WJ("ColumnName"))) {
					continue;
				}
				List<string> extra = new List<string>();
				foreach (string name in row.WU()) {
					extra.Add(name);
					extra.Add(row.WJ(name));
				}
				columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, row.WJ("ColumnName"),
					miF.Code(row.WJ("DataTypeName")), StringUtil.xq(row.WJ("ColumnSize"), 2000), 0, 0, false, false, false, true,
					StringUtil.xf(row.WJ("IsReadOnly"), false), StringUtil.xf(row.WJ("IsKey"), false), false, row.WJ("Description"), null, extra));
			}
			return columns.ToArray();
		}

		public override void TestConnection() {
			Type test = Operation("TESTCONNECTION");
			if (test != null) {
				Run(test, new DataRecord(), null, null, null);
			}
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new ShopifyStatement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			string table = sql.GetTableName();
			if (parser.GetStatementType() == StatementType.INSERT && table != null && table.EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
				DataRecord row = new DataRecord();
				foreach (SqlColumn column in sql.GetColumns()) {
					row.vr(column.GetColumnName(), column.GetValueExpr() is SqlValueExpression ? ((SqlValueExpression)column.GetValueExpr()).GetParameterValueAsString() : null);
				}
				connection.kO().Add(table, row);
				return new RowResultSet(new ColumnInfo[0], new List<DataRecord>(), 1);
			}
			string name;
			DataRecord input;
			switch (parser.GetStatementType()) {
				case StatementType.SELECT: name = "SELECT"; input = Inputs(table); break;
				case StatementType.INSERT: name = "INSERT"; input = Inputs(table); break;
				case StatementType.UPDATE: name = "UPDATE"; input = Inputs(table); break;
				case StatementType.DELETE: name = "DELETE"; input = Inputs(table); break;
				case StatementType.EXEC:
					name = "EXECUTEOPERATION";
					input = new DataRecord();
					input.vr("operationName", table);
					foreach (SqlColumn argument in sql.GetColumns()) {
						input.vr(argument.GetColumnName().TrimStart('@'), argument.GetValueExpr() is SqlValueExpression ? ((SqlValueExpression)argument.GetValueExpr()).GetParameterValueAsString() : null);
					}
					break;
				default:
					throw new ApiException("NotSupported", "Statements of type {0} are not supported.", parser.GetStatementType().ToString());
			}
			Type operation = Operation(name);
			if (operation == null) {
				throw new ApiException("NotSupported", "The {0} schema does not run {1} statements.", connection.GetConnectionProperty("Schema"), name);
			}
			ColumnSetInfo keys = (name == "UPDATE" || name == "DELETE") && sql.GetCriteria() != null ? ColumnInfoHelper.eO(connection, table) : null;
			SqlConditionNode rest = keys == null ? null : RowFilter.Without(sql.GetCriteria(), c => c.GetResolvedLeftName() != null && keys.f(c.GetResolvedLeftName()) != null
				&& keys.f(c.GetResolvedLeftName()).GetIsKey() && c.GetOperator() == ComparisonType.EQUAL && c.GetRight() is SqlValueExpression);
			if (rest != null && rest != sql.GetCriteria()) {
				// A write whose WHERE holds more than equalities on the table's keys changes its row only where that row,
				// read first with the whole WHERE, meets it.
				ShopifyStatement check = new ShopifyStatement(connection, "SELECT * FROM [" + table + "]");
				check.GetQuery().GetQuery().GetStatement().SetCriteria(sql.GetCriteria());
				if (!ExecuteQuery(check, parameters, behavior).Next()) {
					return new RowResultSet(new ColumnInfo[0], new List<DataRecord>(), 0);
				}
			}
			List<DataRecord> rows = new List<DataRecord>();
			ResultSet store = new ResultSet();
			string page = null;
			// A query asks the service for every column of its table: the row filter below applies the statement to them.
			SqlCollection<SqlColumn> asked = sql.GetColumns();
			ColumnSetInfo all = parser.GetStatementType() == StatementType.SELECT ? ColumnInfoHelper.eO(connection, table) : null;
			if (all != null) {
				sql.SetColumns(new SqlCollection<SqlColumn>());
				Array.ForEach(all.c(), c => sql.GetColumns().Add(new SqlGeneralColumn(c.GetColumnName())));
			}
			try {
				while (true) {
					DataRecord pageInput = new DataRecord();
					StringUtil.Le(input, pageInput, false);
					if (page != null) {
						pageInput.vr("rows@next", page);
					}
					PageProvider pages = new PageProvider();
					rows.AddRange(Run(operation, pageInput, parser, store, pages));
					string next = pages.GetNextPage();
					if (StringUtil.wy(next) || next == page) {
						break;
					}
					page = next;
				}
			} finally {
				sql.SetColumns(asked);
			}
			int affected = parser.GetStatementType() == StatementType.SELECT ? -1 : 0;
			List<DataRecord> data = new List<DataRecord>();
			foreach (DataRecord row in rows) {
				if (row.WJ("@affectedrows") != null) {
					affected += StringUtil.xq(row.WJ("@affectedrows"), 0);
				} else if (row.WJ("@isschema") == null) {
					data.Add(row);
				}
			}
			ColumnInfo[] columns;
			if (parser.GetStatementType() == StatementType.SELECT) {
				// The rows in their columns' types; the statement's WHERE, ORDER BY (unless the service sorted them, QueryEvaluationDataAccess),
				// OFFSET/LIMIT and select list are applied to them, or not where the relation provider applies it to the
				// rows of all parents (parentRows).
				if (statement.GetContextVariableValue("parentRows") != null) {
					return new RowResultSet(all.c(), data, affected);
				}
				List<object[]> named = data.ConvertAll(row => Array.ConvertAll(all.c(), c => RowFilter.Typed(row.WJ(c.GetColumnName()), c.GetDataType())));
				SqlQueryStatement select = (SqlQueryStatement)sql;
				SqlCollection<SqlOrderSpec> order = select.GetOrderBy();
				if (statement.GetContextVariableValue("orderedByService") != null) {
					select.SetOrderBy(null);
				}
				try {
					return RowFilter.Apply(all.c(), named, select, affected);
				} finally {
					select.SetOrderBy(order);
				}
			} else {
				List<ColumnInfo> returned = new List<ColumnInfo>();
				foreach (DataRecord row in data) {
					foreach (string field in row.WU()) {
						if (returned.Find(c => StringUtil.xy(c.GetColumnName(), field)) == null) {
							returned.Add(new ColumnInfo(field, field));
						}
					}
				}
				columns = returned.ToArray();
			}
			return new RowResultSet(columns, data, affected);
		}
	}

	/// <summary>The layers of the provider's data access that pass every call on.</summary>
	internal class PassThroughDataAccess : ProxyIDataAccess {
		public PassThroughDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The layer that gives a statement's parameters the values of the command.</summary>
	internal class ParameterDataAccess : ProxyIDataAccess {
		public ParameterDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			return base.ExecuteQuery(statement, parameters, behavior);
		}
	}

	/// <summary>
	/// The layer that evaluates a query (the connection's DbOptions.QueryEvaluation): the parts the service does not take
	/// are applied to the rows by OperationDataAccess; a query whose ORDER BY the service takes whole is marked orderedByService.
	/// </summary>
	internal class QueryEvaluationDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public QueryEvaluationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			Type type = connection.GetDbOption(DbOptions.QueryEvaluation) as Type;
			if (type != null && statement.GetQuery().GetQuery().GetStatementType() == StatementType.SELECT) {
				IQueryEvaluation evaluation = (IQueryEvaluation)Activator.CreateInstance(type, true);
				evaluation.SetConnection(connection);
				IQueryEvaluationResult result = evaluation.CanExecute(statement.GetQuery());
				bool sorted = result.GetResultInfo() == ResultInfo.Complete
					|| (result.GetUnsupportedOperations().Count > 0 && !result.GetUnsupportedOperations().ContainsKey(OperationRank.OrderBy));
				statement.SetContextVariable("orderedByService", sorted ? "true" : null);
			}
			return base.ExecuteQuery(statement, parameters, behavior);
		}
	}

	/// <summary>The layer that gives a "*" its table's columns where the options ask for it (DbOptions.ExpandAsteriskColumn).</summary>
	internal class AsteriskExpansionDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public AsteriskExpansionDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
			if (true.Equals(connection.GetDbOption(DbOptions.ExpandAsteriskColumn)) && sql is SqlSelectStatement) {
				SqlCollection<SqlColumn> columns = sql.GetColumns();
				for (int i = columns.Size() - 1; i >= 0; i--) {
					if (columns.Get(i) is SqlWildcardColumn) {
						columns.RemoveAt(i);
						ColumnInfo[] all = connection.GetColumns(null, null, sql.GetTableName());
						for (int j = 0; j < all.Length; j++) {
							columns.Add(i + j, new SqlGeneralColumn(all[j].GetColumnName()));
						}
					}
				}
			}
			return base.ExecuteQuery(statement, parameters, behavior);
		}
	}

	/// <summary>
	/// A layer that reads a table through its parent: when a query of a table does not compare a relation's column
	/// with a value (Criteria: the "=" comparisons of its criteria), the parent table's values of the related column
	/// are read and the query runs once for each of them (parentRows: each gives its rows whole); the statement is
	/// applied to the rows of all of them (RowFilter). GetRelations names a table's relations.
	/// </summary>
	internal abstract class RelationProviderBase : ProxyIDataAccess {
		protected Dictionary2<string, QueryField> Criteria = new Dictionary2<string, QueryField>();

		protected RelationProviderBase(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public abstract ItemList<Relation> GetRelations(string tableName);

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			if (parser.GetStatementType() != StatementType.SELECT || sql.GetTableName() == null) {
				return base.ExecuteQuery(statement, parameters, behavior);
			}
			Criteria = new Dictionary2<string, QueryField>();
			ReadCriteria(sql.GetCriteria());
			foreach (Relation relation in GetRelations(sql.GetTableName())) {
				if (Criteria.ContainsKey((object)relation.Column.ToLowerInvariant())) {
					continue;
				}
				SQLQuery parentQuery = new SQLQuery(SqlParser.Parse("SELECT [" + relation.ParentColumn + "] FROM [" + relation.ParentTable + "]"), 1);
				IResultSet parents = base.ExecuteQuery(CreateStatement(parentQuery), null, behavior);
				SqlConditionNode criteria = sql.GetCriteria();
				ColumnInfo[] columns = null;
				List<object[]> rows = new List<object[]>();
				statement.SetContextVariable("parentRows", "true");
				try {
					while (parents.Next()) {
						SqlValueExpression value = new SqlValueExpression("@" + relation.Column);
						value.SetParameterValue(parents.GetValue(0));
						SqlCriteria link = new SqlCriteria(new SqlGeneralColumn(relation.Column), ComparisonType.EQUAL, value);
						sql.SetCriteria(criteria == null ? (SqlConditionNode)link : new SqlCondition(criteria, SqlLogicalOperator.And, link));
						IResultSet part = base.ExecuteQuery(statement, parameters, behavior);
						columns = part.GetMetadata();
						while (part.Next()) {
							object[] row = new object[columns.Length];
							for (int i = 0; i < columns.Length; i++) {
								row[i] = RowFilter.Typed(part.GetValue(i) as string, columns[i].GetDataType());
							}
							rows.Add(row);
						}
					}
				} finally {
					sql.SetCriteria(criteria);
					statement.SetContextVariable("parentRows", null);
				}
				return RowFilter.Apply(columns ?? _connObj.GetColumns(null, null, sql.GetTableName()), rows, (SqlQueryStatement)sql, -1);
			}
			return base.ExecuteQuery(statement, parameters, behavior);
		}

		private void ReadCriteria(SqlConditionNode node) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				ReadCriteria(condition.GetLeft());
				ReadCriteria(condition.GetRight());
			} else if (node is SqlCriteria && ((SqlCriteria)node).GetResolvedLeftName() != null && ((SqlCriteria)node).GetOperator() == ComparisonType.EQUAL) {
				SqlCriteria criteria = (SqlCriteria)node;
				string value = criteria.GetRight() is SqlValueExpression ? ((SqlValueExpression)criteria.GetRight()).GetParameterValueAsString() : null;
				Criteria.h(criteria.GetResolvedLeftName().ToLowerInvariant(), new QueryField(criteria.GetResolvedLeftName(), value, criteria.GetOperator()));
			}
		}

		/// <summary>A table's column that takes the values of a column of its parent table (Extra: columns read with it).</summary>
		internal class Relation {
			public readonly string Column;
			public readonly string ParentTable;
			public readonly string ParentColumn;
			public readonly string[] Extra;

			public Relation(string column, string parentTable, string parentColumn) : this(column, parentTable, parentColumn, new string[0]) {
			}

			public Relation(string column, string parentTable, string parentColumn, string[] extra) {
				Column = column;
				ParentTable = parentTable;
				ParentColumn = parentColumn;
				Extra = extra;
			}
		}
	}

	/// <summary>A statement on the connection; Execute runs it with its parameters through the connection's data access.</summary>
	internal class ShopifyStatement : IDataStatement {
		private readonly ConnectionInfo connection;
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		private bool passThrough;

		public ShopifyStatement(ConnectionInfo connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public ShopifyStatement(ConnectionInfo connection, string sql) : this(connection, new SQLQuery(SqlParser.Parse(sql), 1)) {
		}

		public IResultSet Execute(QueryParameterCollection parameters) {
			this.parameters = parameters;
			return connection.DataAccess().ExecuteQuery(this, parameters, 0);
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public bool GetQueryPassThrough() { return passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>The rows of a statement read by column name; GetRowsAffected is -1 for a query.</summary>
	internal class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<DataRecord> rows;
		private readonly int affected;
		private int at = -1;

		public RowResultSet(ColumnInfo[] columns, List<DataRecord> rows, int affected) {
			this.columns = columns;
			this.rows = rows;
			this.affected = affected;
		}

		public bool Previous() { return Absolute(at - 1); }
		public bool Next() { return Absolute(at + 1); }

		public bool Absolute(int row) {
			at = Math.Max(-1, Math.Min(row, rows.Count));
			return at >= 0 && at < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return rows[at].WJ(columns[colIndex].GetColumnName()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }

		public void AddNextPageWatcher(INextPageWatcher watcher) {
			throw new NotSupportedException("The rows of a Shopify statement come in one result.");
		}
	}
}
