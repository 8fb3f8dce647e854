using System;
using System.Collections.Generic;
using System.Data.CData.QuickBooksOnline;
using EvdeFen.Sql;

namespace rno220O {
	/// <summary>
	/// The provider's connection: its properties (CompanyId, OAuthAccessToken, UseSandbox, CustomBaseURL, ...; names
	/// ignore case), the cache of tables read and the options (ProviderRegistry) the engine reads.
	/// </summary>
	internal class aC : IDataConnection {
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly TableCache cache = new TableCache();

		public aC(IDictionary<string, string> values) {
			foreach(KeyValuePair<string, string> value in values) {
				properties.Put(value.Key, value.Value);
			}
		}

		public TableCache My() {
			return cache;
		}

		/// <summary>
		/// Refuses an operation that changes data on a connection set ReadOnly.
		/// </summary>
		public void R(string constraintTypes, string operationName) {
			if(dK.To(GetConnectionProperty("ReadOnly"), false)) {
				throw new CodedException("ReadOnly", "The connection is read-only; " + operationName + " is not allowed.");
			}
		}

		public string GetCatalogName() { return "QuickBooksOnline"; }
		public string GetSchemaName() { return "QuickBooksOnline"; }

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }

		public bool GetBoolean(string name, bool defaultValue) {
			return dK.To(GetConnectionProperty(name), defaultValue);
		}

		public CatalogInfo[] GetCatalogs() { return ProviderRegistry.V(this, DataAccessOptions.None).GetCatalogs(); }
		public SchemaInfo[] GetSchemas(string catalog) { return ProviderRegistry.V(this, DataAccessOptions.None).GetSchemas(catalog); }
		public TableInfo[] GetTables(string catalog, string schema, string table) { return ProviderRegistry.V(this, DataAccessOptions.None).GetTables(catalog, schema, table, null); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return ProviderRegistry.V(this, DataAccessOptions.None).GetColumns(catalog, schema, table, null); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }

		public object GetDbOption(DbOptions option) {
			string[] values = ProviderRegistry.ctj.GetConfigAsStringArray(option, null);
			return values != null ? (object)values : ProviderRegistry.ctj.GetConfigAsString(option, null);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The QuickBooks Online connection registers no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }
	}

	// The layers of the data-access chain (ProviderRegistry.V): each passes every call on to the layer below; the bottom one
	// (TableDataAccess) runs them against the service.
	internal class Ru : ProxyIDataAccess {
		public Ru(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	internal class uXq : ProxyIDataAccess {
		public uXq(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	internal class NN : ProxyIDataAccess {
		public NN(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	internal class XJo : ProxyIDataAccess {
		public XJo(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	/// <summary>
	/// The bottom layer: tables (TableLister) and columns (ColumnLister), SELECT through the search operation (SearchOperation), UPDATE and
	/// DELETE through the table operations (BatchUpdateHandler, DeleteOperation), and the connection test (TestConnectionHandler).
	/// </summary>
	internal class TableDataAccess : ProxyIDataAccess {
		private readonly aC connection;

		public TableDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (aC)connection;
		}

		public override CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(connection.GetCatalogName(), null) }; }
		public override SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) }; }

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return new TableLister(connection).W(table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return new ColumnLister(connection).W(table, column);
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			RequestContext context = new RequestContext(new NameValues());
			context.SetObject("connection", connection);
			context.SetObject("query", query);
			switch(query.GetStatementType()) {
				case StatementType.SELECT:
					return new SearchOperation().Run(context);
				case StatementType.UPDATE:
					if(!Meets(query)) {
						return RowsResultSet.Of(new[] { Affected() }, null);
					}
					new BatchUpdateHandler().br(context);
					return RowsResultSet.Of(context.Rows, null);
				case StatementType.DELETE:
					if(!Meets(query)) {
						return RowsResultSet.Of(new[] { Affected() }, null);
					}
					new DeleteOperation().RetrieveData(context);
					return RowsResultSet.Of(context.Rows, null);
				default:
					throw new CodedException("500", "The statement " + query.GetStatementType() + " is not supported by QuickBooks Online.");
			}
		}

		/// <summary>
		/// Whether the row an UPDATE or DELETE names by its key (an equality every row must meet) meets the rest of its
		/// WHERE: where there is more than key equalities that agree, or the row is a line (which its invoice may not hold),
		/// the row is read first by a SELECT with the whole WHERE (without a key the operation refuses the statement; a line
		/// without its parent's Id and LineId is refused here).
		/// </summary>
		private bool Meets(SqlParser query) {
			SqlConditionNode criteria = query.GetStatement().GetCriteria();
			QboTableInfo table = new TableLister(connection).Find(query.GetStatement().GetTableName());
			string entity = table.GetExtraInfo("other:entityname");
			if(criteria != null && !dK.jV(table.GetExtraInfo("other:linekey")) && (Metadata.GetCriteriaValue(criteria, entity + "Id") == null || Metadata.GetCriteriaValue(criteria, "LineId") == null)) {
				throw new CodedException("500", "A line is changed or deleted by its " + entity + "Id and LineId, each given by an equality that every row must meet.");
			}
			if(criteria == null || dK.jV(connection.GetConnectionProperty("CompanyId")) || Metadata.GetCriteriaValue(criteria, "Id") == null && Metadata.GetCriteriaValue(criteria, entity + "Id") == null || RowFilter.Without(criteria, c => c.GetOperator() == ComparisonType.EQUAL && c.GetLeft() is SqlColumn
				&& Array.Exists(new[] { "Id", "LineId", entity + "Id" }, key => dK.Tl(key, ((SqlColumn)c.GetLeft()).GetColumnName()) && Metadata.GetCriteriaValue(c, key) == Metadata.GetCriteriaValue(criteria, key))) == null && dK.jV(table.GetExtraInfo("other:linekey"))) {
				return true;
			}
			SqlParser select = SqlParser.Parse("SELECT * FROM " + query.GetStatement().GetTableName());
			((SqlQueryStatement)select.GetStatement()).SetCriteria(criteria);
			RequestContext context = new RequestContext(new NameValues());
			context.SetObject("connection", connection);
			context.SetObject("query", select);
			return new SearchOperation().Run(context).Next();
		}

		private static NamedValueSet Affected() {
			NamedValueSet row = new NamedValueSet();
			row.Fj("@affectedrows", "0");
			return row;
		}

		public override void TestConnection() {
			RequestContext context = new RequestContext(new NameValues());
			context.SetObject("connection", connection);
			new TestConnectionHandler().br(context);
		}

		public override void Connect() { }
		public override void Disconnect() { }
		public override void Reset() { }
		public override int GetIsolationLevel() { return 0; }
		public override bool GetAutoCommit() { return true; }
		public override void SetAutoCommit(bool commitOption) { }
		public override void BeginTransaction() { throw new NotSupportedException("QuickBooks Online has no transactions."); }
		public override void CommitTransaction() { }
		public override void RollbackTransaction() { }
		public override void SetIsolationLevel(int level) { }
		public override void CancelQuery(IDataStatement statement) { }
		public override PreparedResult PrepareQuery(IDataStatement statement) { return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]); }
		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return new PrimaryKeyInfo[0]; }
		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return new ForeignKeyInfo[0]; }
		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) { return new IndexInfo[0]; }
		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
		public override SpInfo[] GetFunctions(string catalog, string schema, string function) { return new SpInfo[0]; }
		public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) { return new SpParameterInfo[0]; }

		private class Statement : IDataStatement {
			private readonly IDataConnection connection;
			private SQLQuery query;
			private QueryParameterCollection parameters;
			private int timeout;
			private bool passThrough;
			private readonly Dictionary<string, string> variables = new Dictionary<string, string>();

			public Statement(IDataConnection connection, SQLQuery query) {
				this.connection = connection;
				this.query = query;
			}

			public IDataConnection GetConnection() { return connection; }
			public string GetUserStatementId() { return query.GetQueryId(); }
			public int GetTimeout() { return timeout; }
			public void SetTimeout(int timeout) { this.timeout = timeout; }
			public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
			public SQLQuery GetQuery() { return query; }
			public void SetQuery(SQLQuery query) { this.query = query; }
			public QueryParameterCollection GetQueryParameters() { return parameters; }
			public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
			public bool GetQueryPassThrough() { return passThrough; }
			public void Close() { }
			public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
			public string GetContextVariableValue(string variableName) { string v; return variables.TryGetValue(variableName, out v) ? v : null; }
			public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
		}
	}

	/// <summary>
	/// Rows read from the service as a result set (values typed by their column, ColumnLister.TypeOf; the columns given, or
	/// those of the rows).
	/// </summary>
	internal class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<NamedValueSet> rows;
		private int position = -1;

		private RowsResultSet(ColumnInfo[] columns, List<NamedValueSet> rows) {
			this.columns = columns;
			this.rows = rows;
		}

		public static RowsResultSet Of(IEnumerable<NamedValueSet> source, string[] names) {
			List<NamedValueSet> rows = new List<NamedValueSet>(source);
			List<string> columns = new List<string>();
			if(names != null) {
				columns.AddRange(names);
			} else {
				foreach(NamedValueSet row in rows) {
					foreach(string name in row.Names()) {
						if(!columns.Exists(c => dK.Tl(c, name))) {
							columns.Add(name);
						}
					}
				}
			}
			return new RowsResultSet(columns.ConvertAll(c => new ColumnInfo(c, c, ColumnLister.TypeOf(c), 0)).ToArray(), rows);
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows[position].jW(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}

namespace System.Data.CData.QuickBooksOnline {
	/// <summary>
	/// The connection (aC) under the names QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class ProviderConnection : rno220O.aC {
		public ProviderConnection(Collections.Generic.IDictionary<string, string> values) : base(values) {
		}

		public rno220O.TableCache GetCache() {
			return My();
		}
	}
}
