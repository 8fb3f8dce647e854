using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace ew220P
{
	/// <summary>
	/// The data connection: its settings (the connection string's properties) and its catalogue, which it reads by
	/// running the provider's listing operations (SYSTABLES, SYSTABLECOLUMNS) from the command map (ProviderSetup.Q).
	/// </summary>
	internal class ProviderDataConnection : IDataConnection
	{
		private const string Commands = "MELMETRO.CLOUDANTADOOPS.";
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly ItemList<string> names = new ItemList<string>();
		private ProviderOptionsExtensionBase extension;

		public ProviderDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach (string key in builder.Keys) {
				SetConnectionProperty(key, Convert.ToString(builder[key]));
			}
			// The settings the connection string leaves out take the defaults of the provider's catalogue (UUj).
			foreach (KeyValuePair<string, string> setting in UUw.k("ado").Defaults()) {
				if (GetConnectionProperty(setting.Key) == null) {
					SetConnectionProperty(setting.Key, setting.Value);
				}
			}
		}

		public string GetCatalogName() {
			return UUw.e;
		}

		public string GetSchemaName() {
			return UUw.e;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(names);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			if (!properties.ContainsKey(name)) {
				names.Add(name);
			}
			properties[name] = value;
		}

		/// <summary>A setting read as a boolean.</summary>
		public bool Bq(string name, bool defaultValue) {
			return vm.Ry(GetConnectionProperty(name), defaultValue);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return List("TABLE", table);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return List("VIEW", view);
		}

		/// <summary>The databases (TABLE) or design-document views (VIEW) the SYSTABLES operation lists, of one name when name is given.</summary>
		private TableInfo[] List(string tableType, string name) {
			NamedValues input = new NamedValues();
			input.pR("TableType", tableType);
			List<TableInfo> tables = new List<TableInfo>();
			int affected;
			foreach (NamedValues row in Run(Commands + "SYSTABLES", null, input, out affected)) {
				string tableName = row.Rj("TableName");
				if (!vm.ec(name) && !vm.RP(name, tableName)) {
					continue;
				}
				tables.Add(new TableInfo(row.Rj("BaseCatalogName"), row.Rj("BaseSchemaName"), tableName, row.Rj("TableType"), null, null, false, ExtraInfo(row)));
			}
			return tables.ToArray();
		}

		/// <summary>The columns the SYSTABLECOLUMNS operation finds in a table's documents.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			NamedValues input = new NamedValues();
			input.pR("tablename", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			int affected;
			foreach (NamedValues row in Run(Commands + "SYSTABLECOLUMNS", null, input, out affected)) {
				int dataType = DataTypes.I(row.Rj("DataTypeName"));
				columns.Add(new ColumnInfo(columns.Count, row.Rj("BaseCatalogName"), row.Rj("BaseSchemaName"), row.Rj("TableName"), row.Rj("ColumnName"),
					dataType, dataType == (int)DbType.String ? 2000 : 0, 0, 0, false, false, false, true, false, vm.Ry(row.Rj("IsKey"), false), false,
					null, null, ExtraInfo(row)));
			}
			return columns.ToArray();
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		/// <summary>The provider's option: from the options extension (ProviderOptionsExtension) first, else from the provider's options (ProviderSetup.U).</summary>
		public object GetDbOption(DbOptions option) {
			if (extension == null) {
				extension = (ProviderOptionsExtensionBase)Activator.CreateInstance((Type)ProviderSetup.U.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass), true);
				extension.Connection = this;
				extension.Initialize();
			}
			return extension.GetConfig(option) ?? ProviderSetup.U.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The provider registers no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}

		/// <summary>
		/// Runs the operation the command map gives for command, with the connection's settings and input, and gives the
		/// rows it wrote. An operation that marks its last row with rows@next is run again with that mark, for the next page.
		/// </summary>
		internal List<NamedValues> Run(string command, SqlParser query, NamedValues input, out int affected) {
			Type type = ProviderSetup.Q.k(command);
			if (type == null) {
				throw AfS.b("500", "The command '{0}' is not supported.", command);
			}
			PageState state = new PageState();
			List<NamedValues> rows = new List<NamedValues>();
			string next = null;
			affected = -1;
			do {
				NamedValues settings = new NamedValues();
				foreach (string name in names) {
					settings.pR(name, properties[name]);
				}
				vm.MH(input, settings, true);
				if (next != null) {
					settings.pR("rows@next", next);
				}
				OperationContext context = new OperationContext(this, query, settings, state);
				((IOperation)Activator.CreateInstance(type, true)).FB(context);
				affected = context.RowsAffected;
				rows.AddRange(context.Output);
				next = context.Output.Count == 0 ? null : context.Output[context.Output.Count - 1].Rj("rows@next");
				if (vm.ec(next)) {
					next = null;
				}
			} while (next != null);
			return rows;
		}

		/// <summary>The row's "other:" values, as the name/value pairs of extra info.</summary>
		private static IList<string> ExtraInfo(NamedValues row) {
			List<string> pairs = new List<string>();
			foreach (string name in row.Names()) {
				if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
					pairs.Add(name);
					pairs.Add(row.Rj(name));
				}
			}
			return pairs;
		}
	}
}
