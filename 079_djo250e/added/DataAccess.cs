using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>
	/// The bottom layer of the provider's data access (JsonProviderSetup.i): it runs the operations that JsonProviderSetup registers
	/// (MELMETRO.JSONPROVIDEROPS.*) on the connection.
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess {
		private const string Prefix = "MELMETRO.JSONPROVIDEROPS.";
		private readonly IDataConnection connection;

		public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		/// <summary>The registered operation's type for a name (GET, SYSTABLES, SYSTABLECOLUMNS, ...).</summary>
		internal static Type OperationType(string name) {
			Type type;
			if (!JsonProviderSetup.S.TryGetValue(Prefix + name, out type)) {
				throw new InvalidOperationException("The operation " + name + " is not registered.");
			}
			return type;
		}

		/// <summary>Runs a registered operation on the inputs (with the connection and the query, if any) and returns the rows it pushes.</summary>
		internal List<NamedValues> Run(string operation, NamedValues inputs, SqlParser query = null) {
			List<NamedValues> rows = new List<NamedValues>();
			Dictionary<string, object> objects = new Dictionary<string, object> { { "connection", connection }, { "statestore", new OperationStateStore() }, { "query", query } };
			IOperation op = (IOperation)Activator.CreateInstance(OperationType(operation));
			op.sC(new OperationContext(inputs, objects, rows.Add));
			return rows;
		}

		/// <summary>The inputs of an operation: the connection's properties (URI, BackwardsCompatibilityMode, ...).</summary>
		private NamedValues Inputs() {
			NamedValues inputs = new NamedValues();
			foreach (string name in connection.ListConnectionPropertyNames()) {
				inputs.sY(name, connection.GetConnectionProperty(name));
			}
			return inputs;
		}

		/// <summary>The tables that SYSTABLES lists (its rows: tablename, TableType, other:uri, ...).</summary>
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach (NamedValues row in Run("SYSTABLES", Inputs())) {
				string name = row.po("tablename");
				if (table != null && !string.Equals(table, name, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				List<string> extra = new List<string>();
				foreach (string attribute in row.Names) {
					extra.Add(attribute);
					extra.Add(row.po(attribute));
				}
				tables.Add(new TableInfo(row.po("BaseCatalogName"), row.po("BaseSchemaName"), name, row.po("TableType"), null, null, false, extra));
			}
			return tables.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new JsonStatement(connection, query);
		}

		/// <summary>
		/// Runs a statement through the GET operation (JsonGetOperation) with the connection's properties and the statement's
		/// table as inputs; its rows come back with the columns they hold, typed as the table's columns are listed.
		/// </summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			NamedValues inputs = Inputs();
			SqlParser query = statement.GetQuery().GetQuery();
			SqlStatement sql = query.GetStatement();
			if (sql.GetTable() != null) {
				inputs.sY("tablename", sql.GetTable().GetName());
			}
			List<NamedValues> rows = Run("GET", inputs, query);
			ColumnInfo[] listed = sql is SqlQueryStatement && sql.GetTable() != null ? GetColumns(null, null, sql.GetTable().GetName(), null) : new ColumnInfo[0];
			List<string> names = new List<string>();
			foreach (NamedValues row in rows) {
				foreach (string name in row.Names) {
					if (name.IndexOf('@') < 0 && !names.Contains(name)) {
						names.Add(name);
					}
				}
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (string name in names) {
				ColumnInfo match = Array.Find(listed, c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase));
				columns.Add(match != null ? new ColumnInfo(columns.Count, match) : new ColumnInfo(name, name));
			}
			return new RowResultSet(columns.ToArray(), rows);
		}

		/// <summary>
		/// The columns that SYSTABLECOLUMNS lists for a table (its rows: ColumnName, DataTypeName, ColumnSize,
		/// IsKey, IsReadOnly, Description, other:xPath, ...); their type names as the System.Data.DbType numbers.
		/// </summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			NamedValues inputs = Inputs();
			inputs.sY("tablename", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (NamedValues row in Run("SYSTABLECOLUMNS", inputs)) {
				string name = row.po("ColumnName");
				if (column != null && !string.Equals(column, name, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				List<string> extra = new List<string>();
				foreach (string attribute in row.Names) {
					extra.Add(attribute);
					extra.Add(row.po(attribute));
				}
				columns.Add(new ColumnInfo(columns.Count, row.po("BaseCatalogName"), row.po("BaseSchemaName"), table, name, (int)TypeOf(row.po("DataTypeName")), TextUtil.aS(row.po("ColumnSize"), 0), TextUtil.aS(row.po("NumericPrecision"), 0), 0, false, false, false, true, TextUtil.aW(row.po("IsReadOnly"), true), TextUtil.aW(row.po("IsKey"), false), false, row.po("Description"), null, extra));
			}
			return columns.ToArray();
		}

		private static System.Data.DbType TypeOf(string name) {
			switch ((name ?? "").ToLowerInvariant()) {
				case "integer": case "int": return System.Data.DbType.Int32;
				case "long": return System.Data.DbType.Int64;
				case "double": return System.Data.DbType.Double;
				case "decimal": return System.Data.DbType.Decimal;
				case "boolean": return System.Data.DbType.Boolean;
				case "date": return System.Data.DbType.Date;
				case "datetime": return System.Data.DbType.DateTime;
				default: return System.Data.DbType.String;
			}
		}

		/// <summary>A table's columns (SchemaScriptGenerator reads them for CREATESCHEMA).</summary>
		internal ColumnInfo[] i(string table, object items, bool refresh) {
			return GetColumns(null, null, table, null);
		}

		public override void TestConnection() {
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}
		public dynamic i(object p0, object p1, object p2) { throw new NotSupportedException("OperationDataAccess.i is not here."); }
	}

	/// <summary>A statement on the connection, as the bottom layer runs it.</summary>
	internal sealed class JsonStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public JsonStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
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

		public string GetContextVariableValue(string variableName) {
			string value;
			return variables.TryGetValue(variableName, out value) ? value : null;
		}

		public void SetContextVariable(string variableName, string variableValue) {
			variables[variableName] = variableValue;
		}
	}

	/// <summary>The rows an operation pushed, read by column name, each value as its column's type (text that does not read as it stays text).</summary>
	internal sealed class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<NamedValues> rows;
		private int at = -1;

		public RowResultSet(ColumnInfo[] columns, List<NamedValues> rows) {
			this.columns = columns;
			this.rows = rows;
		}

		public bool Previous() { return Absolute(at - 1); }
		public bool Next() { return Absolute(at + 1); }

		public bool Absolute(int row) {
			at = Math.Max(-1, Math.Min(row, rows.Count));
			return at >= 0 && at < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows[at].po(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }

		/// <summary>The type of the values of a column type (a System.Data.DbType number), as the columns are listed.</summary>
		internal static Type ClrType(int dataType) {
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Int32: return typeof(int);
				case System.Data.DbType.Int64: return typeof(long);
				case System.Data.DbType.Double: return typeof(double);
				case System.Data.DbType.Decimal: return typeof(decimal);
				case System.Data.DbType.Boolean: return typeof(bool);
				case System.Data.DbType.Date: case System.Data.DbType.DateTime: return typeof(DateTime);
				case System.Data.DbType.Object: return typeof(object);
				default: return typeof(string);
			}
		}
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }

		public void AddNextPageWatcher(INextPageWatcher watcher) {
			throw new NotSupportedException("The rows of a JSON query come in one page.");
		}
	}

	/// <summary>The layers of the data access above OperationDataAccess (JsonProviderSetup.i): each passes every call on.</summary>
	internal class jSE : ProxyIDataAccess {
		public jSE(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>
	/// The filtering layer of the data access (JsonProviderSetup.i's filteredAccess): the rows of a SELECT come back from the
	/// layers below it whole (the document reader takes none of the statement); the engine's RowFilter applies its
	/// WHERE, ORDER BY, OFFSET/LIMIT and select list (columns, operations, COUNT) to them.
	/// </summary>
	internal class RowFilterDataAccess : ProxyIDataAccess {
		public RowFilterDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			IResultSet result = base.ExecuteQuery(statement, parameters, behavior);
			SqlQueryStatement query = statement.GetQuery().GetQuery().GetStatement() as SqlQueryStatement;
			return query == null ? result : RowFilter.Apply(result, query);
		}
	}

	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess(IDataConnection connection, IDataAccess next, QPC options) : base(connection, next) {
		}
	}

	internal class Fn : ProxyIDataAccess {
		public Fn(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	internal class OA : ProxyIDataAccess {
		public OA(IDataConnection connection, IDataAccess next, ywF options) : base(connection, next) {
		}
	}
}

namespace EvdeFen.Sql {
	/// <summary>The connection's properties, as the part's AWS sign-in code reads and writes them (AwsSignIn).</summary>
	internal interface IConnectionProperties {
		string GetConnectionProperty(string name);

		void SetConnectionProperty(string name, string value);

		bool GetConnectionPropertyAsBoolean(string name, bool defaultValue);

		djo250e.ID Connection();
	}

	/// <summary>The properties of a connection (its ID), for the AWS sign-in code.</summary>
	internal sealed class DataConnectionProperties : IConnectionProperties {
		private readonly djo250e.ID connection;

		public DataConnectionProperties(djo250e.ID connection) {
			this.connection = connection;
		}

		public string GetConnectionProperty(string name) {
			return connection.GetConnectionProperty(name);
		}

		public void SetConnectionProperty(string name, string value) {
			connection.SetConnectionProperty(name, value);
		}

		public bool GetConnectionPropertyAsBoolean(string name, bool defaultValue) {
			return djo250e.TextUtil.aW(GetConnectionProperty(name), defaultValue);
		}

		public djo250e.ID Connection() {
			return connection;
		}
	}
}
