using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// A table of the connection: its name, the settings its operations read (entityname, objecttype, querytype,
	/// linekey, ...) and its columns (a column's "other:selectcolumnname" names its qbXML element). No part holds the
	/// provider's table definitions, so they are given to the connection.
	/// </summary>
	internal class ReckonTable {
		public ReckonTable(string name, IDictionary<string, string> settings, ColumnInfo[] columns) {
			Name = name;
			Settings = settings;
			Columns = columns;
		}

		public string Name { get; private set; }
		public IDictionary<string, string> Settings { get; private set; }
		public ColumnInfo[] Columns { get; private set; }
	}

	/// <summary>
	/// The provider's connection: its properties (URL, User, Password, CompanyFile, ApplicationName, QBXMLVersion,
	/// ...; names ignore case) and its tables.
	/// </summary>
	internal class QbConnection : IDataConnection {
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyValueMap<string, ReckonTable> tables = new KeyValueMap<string, ReckonTable>(StringComparer.OrdinalIgnoreCase);
		private readonly string id = Guid.NewGuid().ToString();

		public QbConnection(IDictionary<string, string> values, IEnumerable<ReckonTable> definitions) {
			foreach(KeyValuePair<string, string> value in values) {
				properties.Put(value.Key, value.Value);
			}
			foreach(ReckonTable table in definitions) {
				tables.Put(table.Name, table);
			}
		}

		public ReckonTable Table(string name) {
			ReckonTable table = tables.Get(name);
			if(table == null) {
				throw QbErrors.n("500", "The table {0} does not exist.", new object[] { name });
			}
			return table;
		}

		public IEnumerable<ReckonTable> Tables() { return tables.Values; }

		/// <summary>
		/// The check of the connection's constraints before an operation: the constraint names are the part's hidden
		/// strings (ln, not decoded), so no constraint is known and none is checked.
		/// </summary>
		public void W(string constraintTypes, string operationName) {
		}

		public bool Ha(string name, bool defaultValue) { return TextHelpers.dm(GetConnectionProperty(name), defaultValue); }

		public int HI(string name, int defaultValue) {
			int value;
			return int.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
		}

		/// <summary>
		/// The id of this connection (the key its queries' connection ids are kept under).
		/// </summary>
		public string ki() { return id; }

		/// <summary>
		/// The location of the connection's files, as set.
		/// </summary>
		public string ri() { return GetConnectionProperty("Location"); }

		/// <summary>
		/// The store of the connection's temporary tables (#TEMP), which no part holds.
		/// </summary>
		public WZ rC() {
			throw QbErrors.n("500", "Temporary tables are not available on this connection.", new object[0]);
		}

		/// <summary>
		/// The holder of the culture its caller sets (Sl); the connection formats no values by it, so it is not kept.
		/// </summary>
		public QbConnection rr() { return this; }
		public void Sl(System.Globalization.CultureInfo value) { }

		public string GetCatalogName() { return "Reckon"; }
		public string GetSchemaName() { return "Reckon"; }
		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }
		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }

		public CatalogInfo[] GetCatalogs() { return DataAccessRegistry.U(this, DataAccessOptions.None).GetCatalogs(); }
		public SchemaInfo[] GetSchemas(string catalog) { return DataAccessRegistry.U(this, DataAccessOptions.None).GetSchemas(catalog); }
		public TableInfo[] GetTables(string catalog, string schema, string table) { return DataAccessRegistry.U(this, DataAccessOptions.None).GetTables(catalog, schema, table, null); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return DataAccessRegistry.U(this, DataAccessOptions.None).GetColumns(catalog, schema, table, null); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }

		public object GetDbOption(DbOptions option) {
			string[] values = DataAccessRegistry.H.GetConfigAsStringArray(option, null);
			return values != null ? (object)values : DataAccessRegistry.H.GetConfigAsString(option, null);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Reckon connection registers no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }
	}

	/// <summary>
	/// A table's columns as QbRequestBuilder reads them: by name (n, h, S: the qbXML element, OB: the data type) or position (l, f).
	/// </summary>
	internal class TableColumns {
		private readonly ColumnInfo[] columns;

		public TableColumns(ColumnInfo[] columns) { this.columns = columns; }

		public int l() { return columns.Length; }
		public ColumnInfo f(int index) { return columns[index]; }
		public bool h(string name) { return Find(name) != null; }

		public ColumnInfo n(string name) {
			ColumnInfo column = Find(name);
			if(column == null) {
				throw QbErrors.n("500", "The column {0} does not exist.", new object[] { name });
			}
			return column;
		}

		public string S(string name) { return n(name).GetExtraInfo("other:selectcolumnname"); }
		public int OB(string name) { return n(name).GetDataType(); }

		internal ColumnInfo Find(string name) {
			return Array.Find(columns, c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>
	/// Schema and statement helpers of the operations.
	/// </summary>
	internal static class SchemaHelpers {
		public static ColumnInfo[] W(OperationContext c, string table) { return ((QbConnection)c.dB("connection")).Table(table).Columns; }
		public static TableColumns l(OperationContext c, string table) { return new TableColumns(W(c, table)); }
		public static ColumnInfo S(string name, TableColumns schema) { return schema.n(name); }

		/// <summary>
		/// The value given for a column in an INSERT or UPDATE, or "" when the statement has no such column.
		/// </summary>
		public static string Z(SqlCollection<SqlColumn> columns, string name) {
			foreach(SqlColumn column in columns) {
				if(string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return column.EvaluateValue().GetValueAsString("");
				}
			}
			return "";
		}

		/// <summary>
		/// The output names (alias, else the function name) of a statement's calls to the given function.
		/// </summary>
		public static WalkableList<string> f(string function, SqlStatement statement) {
			WalkableList<string> names = new WalkableList<string>();
			foreach(SqlColumn column in statement.GetColumns()) {
				if(column is SqlFormulaColumn && string.Equals(((SqlFormulaColumn)column).GetColumnName(), function, StringComparison.OrdinalIgnoreCase)) {
					names.Add(column.GetAlias() ?? column.GetColumnName());
				}
			}
			return names;
		}

		public static void t(WalkableList<string> names, string value, NamedValues row) {
			foreach(string name in names) {
				row.eV(name, value);
			}
		}

		/// <summary>
		/// Whether the record of a write's id meets the write's whole WHERE: true where the rest of it is only equalities
		/// of the Id that agree, else whether a SELECT * of the whole WHERE reads the record. A condition on what the
		/// table's rows do not hold (an input such as ActiveStatus) is refused before any request.
		/// </summary>
		public static bool Names(OperationContext c, SqlStatement statement, string id) {
			SqlConditionNode rest = RowFilter.Without(statement.GetCriteria(), k => k.GetOperator() == ComparisonType.EQUAL && IsId(k.GetLeft(), k.GetRight(), id) || k.GetOperator() == ComparisonType.EQUAL && IsId(k.GetRight(), k.GetLeft(), id));
			if(rest == null) {
				return true;
			}
			TableColumns schema = l(c, statement.GetTableName());
			RowFilter.Matches(rest, name => {
				if(!schema.h(name)) {
					throw QbErrors.n("500", "The condition on {0} can not be checked on the record before a write; only the table's columns can be.", new object[] { name });
				}
				return null;
			});
			SqlParser select = SqlParser.Parse("SELECT * FROM [" + statement.GetTableName() + "]");
			((SqlQueryStatement)select.GetStatement()).SetCriteria(statement.GetCriteria());
			IDataAccess access = new DesktopOperationAccess((QbConnection)c.dB("connection"), null);
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(select, 1)), null, 0).Next();
		}

		private static bool IsId(SqlExpression column, SqlExpression value, string id) {
			return column is SqlGeneralColumn && string.Equals(((SqlGeneralColumn)column).GetColumnName(), "id", StringComparison.OrdinalIgnoreCase)
				&& value is SqlValueExpression && ((SqlValueExpression)value).Evaluate().GetValueAsString("") == id;
		}

		/// <summary>
		/// The connection settings RemoteConnectorSettings writes are all the Remote Connector takes; nothing more is added.
		/// </summary>
		public static void o(NamedValues request, QbConnection connection) { }
	}

	// The layers of the data-access chain (DataAccessRegistry.U): each passes every call on to the layer below; the bottom one (DesktopOperationAccess)
	// runs the registered Desktop operations.
	internal class JMG : ProxyIDataAccess {
		public JMG(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	internal class aJJ : ProxyIDataAccess {
		public aJJ(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	internal class pK : ProxyIDataAccess {
		public pK(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}

	/// <summary>
	/// The bottom layer: tables and columns from the connection's definitions; SELECT, INSERT, UPDATE, DELETE,
	/// GETDELETED and the connection test through the Desktop operations that DataAccessRegistry registers. What a SELECT's request
	/// does not take (the conditions QbRequestBuilder leaves, ORDER BY, OFFSET/LIMIT, the select list, COUNT) is applied to the rows
	/// that come back by the engine's RowFilter; a write reports the rows its operation changed (@affectedrows).
	/// </summary>
	internal class DesktopOperationAccess : ProxyIDataAccess {
		private readonly QbConnection connection;

		public DesktopOperationAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (QbConnection)connection;
		}

		public override CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(connection.GetCatalogName(), null) }; }
		public override SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) }; }

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> result = new List<TableInfo>();
			foreach(ReckonTable t in connection.Tables()) {
				if(table == null || string.Equals(t.Name, table, StringComparison.OrdinalIgnoreCase)) {
					result.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), t.Name, "TABLE", null, null, false, null));
				}
			}
			return result.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.Table(table).Columns, c => column == null || string.Equals(c.GetColumnName(), column, StringComparison.OrdinalIgnoreCase));
		}

		public override IDataStatement CreateStatement(SQLQuery query) { return new Statement(connection, query); }

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			ReckonTable table = connection.Table(query.GetStatement().GetTableName());
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			string name;
			switch(query.GetStatementType()) {
				case StatementType.SELECT: name = "MELMETRO.RECKONADOOPS.DESKTOPSEARCH"; break;
				case StatementType.UPDATE: name = "MELMETRO.RECKONADOOPS.DESKTOPUPDATE"; break;
				case StatementType.DELETE: name = "MELMETRO.RECKONADOOPS.DESKTOPDELETE"; break;
				case StatementType.INSERT: name = "MELMETRO.RECKONADOOPS.DESKTOPADD"; break;
				case StatementType.GETDELETED: name = "MELMETRO.RECKONADOOPS.DESKTOPGETDELETED"; break;
				default: throw QbErrors.n("500", "The statement {0} is not supported by Reckon.", new object[] { query.GetStatementType() });
			}
			OperationContext context = Run(name, table, query, statement.GetQuery().GetQueryId());
			if(query.GetStatementType() != StatementType.SELECT) {
				return RowsResultSet.Of(context.Rows, null, null);
			}
			QbRequestBuilder request = (QbRequestBuilder)context.dB("request");
			if(request.Fr() == "CountOnly") {
				return RowsResultSet.Of(context.Rows, table, query.GetStatement());
			}
			SqlQueryStatement filter = (SqlQueryStatement)query.GetStatement().Clone();
			filter.SetCriteria(request.CriteriaNotTaken);
			return RowFilter.Apply(new RowsResultSet(table.Columns, context.Rows), filter);
		}

		private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			foreach(SqlValueExpression parameter in statement.GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName()) ?? parameters.Get(parameter.GetParameterName().Substring(1));
				if(value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}

		public override void TestConnection() { Run("MELMETRO.RECKONADOOPS.DESKTOPTESTCONNECTION", null, null, null); }

		private OperationContext Run(string operation, ReckonTable table, SqlParser query, string queryId) {
			ResponseValues inputs = new ResponseValues();
			if(table != null) {
				foreach(KeyValuePair<string, string> setting in table.Settings) {
					inputs.eV(setting.Key, setting.Value);
				}
			}
			OperationContext context = new OperationContext(inputs);
			context.SetObject("connection", connection);
			context.SetObject("query", query);
			context.SetObject("queryid", queryId ?? Guid.NewGuid().ToString());
			((IQbOperation)Activator.CreateInstance(DataAccessRegistry.u.c(operation))).rz(context);
			return context;
		}

		public override void Connect() { }
		public override void Disconnect() { }
		public override void Reset() { }
		public override int GetIsolationLevel() { return 0; }
		public override bool GetAutoCommit() { return true; }
		public override void SetAutoCommit(bool commitOption) { }
		public override void BeginTransaction() { throw new NotSupportedException("Reckon has no transactions."); }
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
	/// The rows an operation wrote as a result set (values as their column's type, else text): a SELECT's columns (its table's for *), else the
	/// names the rows hold.
	/// </summary>
	internal class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<ResponseValues> rows;
		private int position = -1;

		internal RowsResultSet(ColumnInfo[] columns, List<ResponseValues> rows) {
			this.columns = columns;
			this.rows = rows;
		}

		public static RowsResultSet Of(List<ResponseValues> rows, ReckonTable table, SqlStatement select) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			if(select != null) {
				foreach(SqlColumn column in select.GetColumns()) {
					if(column is SqlWildcardColumn) {
						columns.AddRange(table.Columns);
					} else {
						// A count the service gave is held under its alias, and is a number.
						columns.Add(new ColumnInfo(column.GetAlias() ?? column.GetColumnName(), column.GetAlias() ?? column.GetColumnName(), column is SqlFormulaColumn ? (int)System.Data.DbType.Int32 : 0, 0));
					}
				}
			} else {
				foreach(ResponseValues row in rows) {
					foreach(string name in row.du()) {
						if(!columns.Exists(c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase))) {
							columns.Add(new ColumnInfo(name, name));
						}
					}
				}
			}
			return new RowsResultSet(columns.ToArray(), rows);
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		/// <summary>
		/// The value as its column's type (a number, boolean or date-time column's empty value is NULL), so that the
		/// conditions applied to the rows compare it as that type; an element the record does not hold is NULL.
		/// </summary>
		public object GetValue(int colIndex) { return rows[position].dy(columns[colIndex].GetColumnName()) == 0 ? null : RowFilter.Typed(rows[position].dd(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		/// <summary>
		/// The rows a write changed: the sum of the counts its operation wrote (@affectedrows); -1 where none is written.
		/// </summary>
		public int GetRowsAffected() {
			int affected = -1;
			foreach(ResponseValues row in rows.FindAll(r => r.dd("@affectedrows") != "")) {
				affected = Math.Max(affected, 0) + int.Parse(row.dd("@affectedrows"));
			}
			return affected;
		}
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
