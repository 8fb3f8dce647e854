using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace bs220P {
	/// <summary>
	/// The provider's connection: its properties (from a connection string over the builder's defaults, names ignoring
	/// case and spaces) and the runner of the operations ProviderRegistry.L registers. Tables and columns come from the schema
	/// operations (LISTTABLES, LISTCOLUMNS), read once per connection.
	/// </summary>
	internal partial class SmartsheetDataConnection : IDataConnection {
		private const string OperationPrefix = "MELMETRO.SMARTSHEETADOOPS.";
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyValueMap<string, ColumnInfo[]> columns = new KeyValueMap<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		private TableInfo[] tables;

		public SmartsheetDataConnection(string connectionString) {
			// The builder's documented defaults first (its connection string leaves them out), each under its name without spaces.
			System.Data.CData.Smartsheet.SmartsheetConnectionStringBuilder defaults = new System.Data.CData.Smartsheet.SmartsheetConnectionStringBuilder();
			foreach (string name in defaults.Keys) {
				properties.Put(name.Replace(" ", ""), Convert.ToString(defaults[name], System.Globalization.CultureInfo.InvariantCulture));
			}
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach (string name in builder.Keys) {
				properties.Put(name.Replace(" ", ""), Convert.ToString(builder[name]));
			}
		}

		/// <summary>Runs a registered operation on the input values; the rows it hands on come back.</summary>
		internal RtV<Record> Run(string operation, SqlParser query, Record inputs) {
			Type type = ProviderRegistry.L.U(OperationPrefix + operation);
			if (type == null) {
				throw DriverMessageSource.g("500", "The operation {0} is not supported.", operation);
			}
			Dictionary<string, object> items = new Dictionary<string, object>();
			items["connection"] = this;
			items["query"] = query;
			RowCollector rows = new RowCollector();
			OperationContext.Run((eD)Activator.CreateInstance(type), new OperationContext(inputs ?? new Record(), items, rows));
			return rows.Rows;
		}

		public int Fd(string name, int defaultValue) { return WK.hP(GetConnectionProperty(name), defaultValue); }
		public bool FS(string name, bool defaultValue) { return WK.hB(GetConnectionProperty(name), defaultValue); }

		/// <summary>The tables (all of them for a null name).</summary>
		public TableList a(string catalog, string schema, string table, bool refresh) { return new TableList(GetTables(catalog, schema, table)); }

		/// <summary>The reader of a table's rows through the provider's own data-access chain.</summary>
		public jQ eu() { return new jQ(this); }

		public string GetCatalogName() { return "CData"; }
		public string GetSchemaName() { return "Smartsheet"; }

		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }
		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }

		public CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) }; }
		public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) }; }

		/// <summary>The tables LISTTABLES lists (all of them for a null name).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			if (tables == null) {
				List<TableInfo> list = new List<TableInfo>();
				foreach (Record row in Run("LISTTABLES", null, null)) {
					list.Add(new TableInfo(GetCatalogName(), GetSchemaName(), row.Pi("TableName"), WK.ha(row.Pi("TableType"), "TABLE"), null, row.Pi("Description"), false, ExtraInfo(row)));
				}
				tables = list.ToArray();
			}
			List<TableInfo> result = new List<TableInfo>();
			foreach (TableInfo info in tables) {
				if (table == null || WK.hf(info.GetTableName(), table)) {
					result.Add(info);
				}
			}
			return result.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }

		/// <summary>The columns LISTCOLUMNS lists for a table.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			ColumnInfo[] result = columns.Get(table);
			if (result == null) {
				Record inputs = new Record();
				inputs.tP("tablename", table);
				List<ColumnInfo> list = new List<ColumnInfo>();
				foreach (Record row in Run("LISTCOLUMNS", null, inputs)) {
					System.Data.DbType type;
					if (!Enum.TryParse(row.Pi("DataTypeName"), true, out type)) {
						type = System.Data.DbType.String;
					}
					list.Add(new ColumnInfo(list.Count + 1, GetCatalogName(), GetSchemaName(), WK.ha(row.Pi("TableName"), table), row.Pi("ColumnName"), (int)type, 2000, 0, 0,
						false, false, WK.hB(row.Pi("IsPseudoColumn"), false), true, WK.hB(row.Pi("IsReadOnly"), false), WK.hB(row.Pi("IsKey"), false), false,
						row.Pi("Description"), row.Pi("References"), ExtraInfo(row)));
				}
				result = list.ToArray();
				columns.Put(table, result);
			}
			return result;
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
		public object GetDbOption(DbOptions option) { return ProviderRegistry.dcr.GetConfigAsObject(option); }
		public void RegisterFunction(IFunction function) { throw new NotSupportedException("The provider has no functions of its own."); }
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }

		// A row's named values as an extra-info list (name, value, name, value...).
		private static IList<string> ExtraInfo(Record row) {
			List<string> info = new List<string>();
			foreach (string name in row.PQ()) {
				info.Add(name);
				info.Add(row.Pi(name));
			}
			return info;
		}
	}

	/// <summary>The rows an operation hands on.</summary>
	internal sealed class RowCollector : hD {
		public readonly RtV<Record> Rows = new RtV<Record>();
		public void Gh(Record row) { Rows.Add(row); }
	}

	/// <summary>A list of tables (SmartsheetDataConnection.a).</summary>
	internal sealed class TableList {
		private readonly TableInfo[] tables;
		public TableList(TableInfo[] tables) { this.tables = tables; }
		public TableInfo[] W() { return tables; }
	}
}
