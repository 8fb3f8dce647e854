using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Objects;
using EvdeFen.Sql;

namespace eg220J {
	/// <summary>
	/// The provider's connection: its properties (from a connection string, names ignoring case) and the runner of
	/// the operations CalendarProviderSetup registers. Tables and columns come from the schema operations (LISTTABLES,
	/// LISTTABLECOLUMNS).
	/// </summary>
	internal class CalendarConnection : IDataConnection {
		private const string OperationPrefix = "MELMETRO.GOOGLECALENDARADOOPS.";
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

		public CalendarConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
		}

		/// <summary>
		/// Runs a registered operation on the connection's properties and the input values; the rows it writes are
		/// in the returned context.
		/// </summary>
		internal OperationContext Run(string operation, SqlParser query, LWL values) {
			Type type = CalendarProviderSetup.k.j(OperationPrefix + operation);
			if(type == null) {
				throw new ProviderException("500", "The operation " + operation + " is not supported.");
			}
			LWL input = new LWL();
			foreach(KeyValuePair<string, string> property in properties) {
				input.gd(property.Key, property.Value);
			}
			if(values != null) {
				IC.dM(values, input, false);
			}
			OperationContext context = new OperationContext(input);
			context.Put("connection", this);
			context.Put("query", query);
			((ICalendarOperation)Activator.CreateInstance(type)).Fu(context);
			return context;
		}

		/// <summary>The table of that name; an unknown one is an error.</summary>
		internal TableInfo Table(string name) {
			TableInfo[] tables = GetTables(null, null, name);
			if(tables.Length == 0) {
				throw new ProviderException("404", "Unknown table: " + name + ".");
			}
			return tables[0];
		}

		public string GetCatalogName() {
			return "GoogleCalendar";
		}

		public string GetSchemaName() {
			return "GoogleCalendar";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
		}

		/// <summary>The tables LISTTABLES lists (all of them for a null name).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(LWL row in Run("LISTTABLES", null, null).Rows) {
				string name = row.KJ("TableName");
				if(table == null || IC.dt(name, table)) {
					tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), name, "TABLE", null, null, false, ExtraInfo(row)));
				}
			}
			return tables.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		/// <summary>The columns LISTTABLECOLUMNS lists for a table.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			LWL input = new LWL();
			input.gd("TableName", Table(table).GetTableName());
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(LWL row in Run("LISTTABLECOLUMNS", null, input).Rows) {
				columns.Add(new ColumnInfo(columns.Count + 1, GetCatalogName(), GetSchemaName(), row.KJ("TableName"), row.KJ("ColumnName"),
					IC.Ug(row.KJ("DataType")), 2000, 0, 0, false, false, false, true, IC.Z(row.KJ("IsReadOnly"), false), IC.Z(row.KJ("IsKey"), false), false, null, null, ExtraInfo(row)));
			}
			return columns.ToArray();
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option) {
			return CalendarProviderSetup.V.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The provider has no functions of its own.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}

		/// <summary>The name/value pairs of a schema row's ExtraInfo values.</summary>
		private static IList<string> ExtraInfo(LWL row) {
			List<string> extraInfo = new List<string>();
			for(int i = 0; i < row.KL("ExtraInfo"); i++) {
				extraInfo.Add(row.gy("ExtraInfo", i));
			}
			return extraInfo;
		}
	}
}
