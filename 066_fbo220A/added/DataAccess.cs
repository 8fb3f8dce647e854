namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using EvdeFen.Sql;

	/// <summary>
	/// The bottom layer of the provider's data access: it answers the catalog and runs statements by running the
	/// operations ProviderOptions registers (LISTTABLES, LISTCOLUMNS, LISTPROCEDURES, TESTCONNECTION, EXECUTESEARCH,
	/// EXECUTEINSERT, EXECUTEUPDATE, EXECUTEDELETE) on the connection. The table list is read once per connection.
	/// </summary>
	internal class ApiCommandLoggingDataAccess : ProxyIDataAccess {
		private const string Prefix = "MELMETRO.DYNAMICS365NAVADOOPS.";
		private readonly BusinessCentralDataConnection connection;
		private List<TableInfo> tables;

		public ApiCommandLoggingDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (BusinessCentralDataConnection)connection;
		}

		/// <summary>Runs the registered operation on input (with the statement as "query") and gives its rows.</summary>
		internal List<ParameterSet> Run(string operation, ParameterSet input, SqlParser query) {
			DataContext context = new DataContext(connection, input, query);
			((ICommand)Activator.CreateInstance(ProviderOptions.CommandTypes.Get(Prefix + operation))).Execute(context);
			return context.Rows;
		}

		public override CatalogInfo[] GetCatalogs() {
			return new[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		/// <summary>The tables (the service's entity sets; it has no views), with their addresses as extra information.</summary>
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			if (types != null && Array.IndexOf(types, "TABLE") < 0) {
				return new TableInfo[0];
			}
			if (tables == null) {
				List<TableInfo> read = new List<TableInfo>();
				foreach (ParameterSet row in Run("LISTTABLES", new ParameterSet(), null)) {
					read.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.Get("TableName"), row.Get("TableType"), null, null, false, Extra(row)));
				}
				tables = read;
			}
			return tables.FindAll(t => table == null || Utils.EqualsIgnoreCase(t.GetTableName(), table)).ToArray();
		}

		public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ParameterSet input = new ParameterSet();
			input.Set("tablename", table);
			List<EvdeFen.Sql.ColumnInfo> columns = new List<EvdeFen.Sql.ColumnInfo>();
			foreach (ParameterSet row in Run("LISTCOLUMNS", input, null)) {
				if (column == null || Utils.EqualsIgnoreCase(column, row.Get("ColumnName"))) {
					columns.Add(new EvdeFen.Sql.ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, row.Get("ColumnName"),
						(int)(DbType)Enum.Parse(typeof(DbType), row.Get("DataTypeName")), 0, 0, 0, false, false, false, Utils.ToBool(row.Get("IsNullable"), true), false,
						Utils.ToBool(row.Get("IsKey"), false), false, null, null, Extra(row)));
				}
			}
			return columns.ToArray();
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (ParameterSet row in Run("LISTPROCEDURES", new ParameterSet(), null)) {
				if (procedure == null || Utils.EqualsIgnoreCase(procedure, row.Get("ProcedureName"))) {
					procedures.Add(new SpInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.Get("ProcedureName"), "PROCEDURE", null, null));
				}
			}
			return procedures.ToArray();
		}

		private static IList<string> Extra(ParameterSet row) {
			List<string> extra = new List<string>();
			foreach (string name in row.Names) {
				extra.Add(name);
				extra.Add(row.Get(name));
			}
			return extra;
		}

		public override void TestConnection() {
			Run("TESTCONNECTION", new ParameterSet(), null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		/// <summary>
		/// A SELECT gives the rows the service sent, typed by their columns, as the engine's row filter applies the
		/// statement to them (WHERE, ORDER BY, OFFSET/LIMIT, select list, COUNT); an INSERT, UPDATE or DELETE the number
		/// of entities it changed.
		/// </summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			foreach (SqlValueExpression parameter in sql.GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			switch (parser.GetStatementType()) {
				case EvdeFen.Sql.StatementType.SELECT:
					List<ParameterSet> rows = Run("EXECUTESEARCH", new ParameterSet(), parser);
					EvdeFen.Sql.ColumnInfo[] columns = GetColumns(null, null, sql.GetTableName(), null);
					return RowFilter.Apply(columns, rows.ConvertAll(row => Array.ConvertAll(columns, c => RowFilter.Typed(row.Get(c.GetColumnName()), c.GetDataType()))), (SqlQueryStatement)sql, -1);
				case EvdeFen.Sql.StatementType.INSERT:
					return new RowResultSet(new EvdeFen.Sql.ColumnInfo[0], new List<ParameterSet>(), Run("EXECUTEINSERT", new ParameterSet(), parser).Count);
				case EvdeFen.Sql.StatementType.UPDATE:
					return new RowResultSet(new EvdeFen.Sql.ColumnInfo[0], new List<ParameterSet>(), Run("EXECUTEUPDATE", new ParameterSet(), parser).Count);
				case EvdeFen.Sql.StatementType.DELETE:
					return new RowResultSet(new EvdeFen.Sql.ColumnInfo[0], new List<ParameterSet>(), Run("EXECUTEDELETE", new ParameterSet(), parser).Count);
				default:
					throw new MR("", "Statements of type " + parser.GetStatementType() + " are not supported.");
			}
		}
	}

	/// <summary>The layers of the provider's data access above the bottom one (ProviderOptions.CreateDataAccess): each passes every call on.</summary>
	internal class HttpRequestHandlingDataAccess : ProxyIDataAccess {
		public HttpRequestHandlingDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	internal class XmlNamespaceDataAccess : ProxyIDataAccess {
		public XmlNamespaceDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	internal class RequestCachingDataAccess : ProxyIDataAccess {
		public RequestCachingDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	internal class TextContentParserDataAccess : ProxyIDataAccess {
		public TextContentParserDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>
	/// The layer of the API endpoints (/api/v1.0, /api/v2.0): the criteria layer LineTableCriteriaDataAccess, which gives a query on a line
	/// table (SalesInvoiceLines, ...) the condition on its parent document.
	/// </summary>
	internal class ApiDataAccess : LineTableCriteriaDataAccess {
		public ApiDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The base of the provider's option extension: its option sets by name, the default one chosen by the connection.</summary>
	internal abstract class ProviderOptionsExtensionBase : IProviderOptionsExtension {
		private readonly Dictionary<string, DbOptionBuilder> classes = new Dictionary<string, DbOptionBuilder>();
		private IDataConnection connection;

		public abstract void Initialize();

		protected internal abstract string GetDefaultProviderExtensionClassName();

		public void SetDataConnection(IDataConnection dataConnection) {
			connection = dataConnection;
		}

		public IDataConnection GetDataConnection() {
			return connection;
		}

		protected void AddProviderExtensionClass(string name, DbOptionBuilder options) {
			classes[name] = options;
		}

		/// <summary>The option of the connection's set; a set not added (server-side paging) gives the provider's options.</summary>
		public object GetConfig(DbOptions dboption) {
			DbOptionBuilder options;
			return classes.TryGetValue(GetDefaultProviderExtensionClassName(), out options) ? options.GetConfigAsObject(dboption) : ProviderOptions.Options.GetConfigAsObject(dboption);
		}
	}

	/// <summary>The SQL capabilities the provider names in its options.</summary>
	internal static class SqlCapabilities {
		public const string Criteria = "Criteria";
	}
}
