using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>
	/// The data connection: its settings (the connection string's properties) and its catalogue, which it reads by
	/// running the provider's listing operations (SYSSCHEMAS, SYSTABLES, SYSTABLECOLUMNS, SYSSPS, SYSSPPARAMS) from the
	/// command map (ProviderSetup.h) and keeps. kl is the state of the statement that runs (its batch), nO reads a setting as a
	/// boolean.
	/// </summary>
	internal class ProviderDataConnection : IDataConnection
	{
		internal const string Commands = "MELMETRO.COSMOSDBADOOPS.";
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly ItemList<string> names = new ItemList<string>();
		private readonly Dictionary<string, object> catalogue = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private StatementState batch = new StatementState();

		public ProviderDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach (string key in builder.Keys) {
				SetConnectionProperty(key, Convert.ToString(builder[key]));
			}
		}

		public string GetCatalogName() {
			return "EvdeFen";
		}

		public string GetSchemaName() {
			return GetConnectionProperty("schema");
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
		public bool nO(string name, bool defaultValue) {
			return FS.Su(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>Tells the connection the kind and name of the operation it runs; nothing in the provider reads them back.</summary>
		public void N(string kind, string operation) {
		}

		/// <summary>The state of the statement that runs: its batch's columns and rows, and the temporary tables it reads.</summary>
		public StatementState kl() {
			return batch;
		}

		/// <summary>Starts the state of a new statement.</summary>
		internal void NewStatement() {
			batch = new StatementState(batch);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		/// <summary>The databases (SYSSCHEMAS).</summary>
		public SchemaInfo[] GetSchemas(string catalog) {
			return Keep("schemas", () => {
				List<SchemaInfo> schemas = new List<SchemaInfo>();
				foreach (NamedValues row in Run(Commands + "SYSSCHEMAS", null, new NamedValues(), false)) {
					schemas.Add(new SchemaInfo(row.wD("BaseCatalogName"), row.wD("BaseSchemaName"), ExtraInfo(row)));
				}
				return schemas.ToArray();
			});
		}

		/// <summary>The collections (SYSTABLES) of the schema, or of the Schema setting, or of every database; of one name when table is given.</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<string> schemas = new List<string>();
			if (!FS.iS(FS.Sa(schema, GetSchemaName()))) {
				schemas.Add(FS.Sa(schema, GetSchemaName()));
			} else {
				foreach (SchemaInfo info in GetSchemas(catalog)) {
					schemas.Add(info.GetSchemaName());
				}
			}
			List<TableInfo> tables = new List<TableInfo>();
			foreach (string name in schemas) {
				TableInfo[] found = Keep("tables|" + name, () => {
					NamedValues input = new NamedValues();
					input.Uw("schemaname", name);
					input.Uw("TableType", "TABLE");
					List<TableInfo> list = new List<TableInfo>();
					foreach (NamedValues row in Run(Commands + "SYSTABLES", null, input, false)) {
						list.Add(new TableInfo(row.wD("BaseCatalogName"), row.wD("BaseSchemaName"), row.wD("TableName"), row.wD("TableType"), null, null, false, ExtraInfo(row)));
					}
					return list.ToArray();
				});
				tables.AddRange(Array.FindAll(found, t => FS.iS(table) || FS.SG(t.GetTableName(), table)));
			}
			return tables.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		/// <summary>The columns the SYSTABLECOLUMNS operation finds in a collection's documents.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Keep("columns|" + schema + "|" + table, () => {
				NamedValues input = new NamedValues();
				input.Uw("tableName", table);
				input.Uw("schemaname", schema);
				List<ColumnInfo> columns = new List<ColumnInfo>();
				foreach (NamedValues row in Run(Commands + "SYSTABLECOLUMNS", null, input, false)) {
					int dataType = DataType(row.wD("DataTypeName"));
					columns.Add(new ColumnInfo(columns.Count, row.wD("BaseCatalogName"), row.wD("BaseSchemaName"), row.wD("TableName"), row.wD("ColumnName"),
						dataType, dataType == (int)DbType.String ? 2000 : 0, 0, 0, false, false, false, true, FS.Su(row.wD("IsReadOnly"), false), FS.Su(row.wD("IsKey"), false), false,
						null, null, ExtraInfo(row)));
				}
				return columns.ToArray();
			});
		}

		/// <summary>The stored procedures (SYSSPS), of one name when procedure is given.</summary>
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (NamedValues row in Run(Commands + "SYSSPS", null, new NamedValues(), false)) {
				if (FS.iS(procedure) || FS.SG(procedure, row.wD("ProcedureName"))) {
					procedures.Add(new SpInfo(row.wD("BaseCatalogName"), row.wD("BaseSchemaName"), row.wD("ProcedureName"), "PROCEDURE", row.wD("Description"), ExtraInfo(row)));
				}
			}
			return procedures.ToArray();
		}

		/// <summary>A stored procedure's parameters (SYSSPPARAMS).</summary>
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			NamedValues input = new NamedValues();
			input.Uw("ProcedureName", procedure);
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			foreach (NamedValues row in Run(Commands + "SYSSPPARAMS", null, input, false)) {
				parameters.Add(new SpParameterInfo(parameters.Count, row.wD("ProcedureName"), row.wD("BaseCatalogName"), row.wD("BaseSchemaName"), row.wD("ProcedureName"),
					row.wD("ParameterName"), 1, (int)DbType.String, 0, 0, 0, true, false, "string", null, ExtraInfo(row)));
			}
			return parameters.ToArray();
		}

		public object GetDbOption(DbOptions option) {
			return ProviderSetup.A.GetConfigAsObject(option);
		}

		/// <summary>Registers the function with the provider's function resolver.</summary>
		public void RegisterFunction(IFunction function) {
			GetFunctionResolver(null).Register(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return (IFunctionResolver)Activator.CreateInstance((Type)GetDbOption(DbOptions.FunctionResolverExtension), true);
		}

		public ILogger GetLogger() {
			return null;
		}

		/// <summary>
		/// Runs the operation the command map gives for command, with the connection's settings and input, and gives the
		/// rows it wrote. When pages is set, an operation whose last row carries rows@next is run again with that mark,
		/// for the next page.
		/// </summary>
		internal List<NamedValues> Run(string command, SqlParser query, NamedValues input, bool pages) {
			int affected;
			return Run(command, query, input, pages, out affected);
		}

		internal List<NamedValues> Run(string command, SqlParser query, NamedValues input, bool pages, out int affected) {
			Type type = ProviderSetup.h.R(command);
			if (type == null) {
				throw BBB.i("500", "The command '{0}' is not supported.", command);
			}
			yRm state = new yRm();
			List<NamedValues> rows = new List<NamedValues>();
			string next = null;
			affected = -1;
			do {
				NamedValues settings = new NamedValues();
				CatalogLookups.S(settings, this);
				FS.yt(input, settings, true);
				if (next != null) {
					settings.Uw("rows@next", next);
				}
				OperationContext context = new OperationContext(this, query, settings, state);
				((IOperation)Activator.CreateInstance(type, true)).kZ(context);
				affected = context.RowsAffected;
				rows.AddRange(context.Output);
				next = pages && context.Output.Count > 0 ? context.Output[context.Output.Count - 1].wD("rows@next") : null;
			} while (!FS.iS(next));
			return rows;
		}

		private T Keep<T>(string key, Func<T> read) {
			object value;
			if (!catalogue.TryGetValue(key, out value)) {
				catalogue[key] = value = read();
			}
			return (T)value;
		}

		/// <summary>The data type (DbType) of a type name the column listing gives.</summary>
		internal static int DataType(string typeName) {
			switch ((typeName ?? "").ToLowerInvariant()) {
				case "integer": return (int)DbType.Int32;
				case "long": return (int)DbType.Int64;
				case "double": return (int)DbType.Double;
				case "boolean": return (int)DbType.Boolean;
				case "datetime": return (int)DbType.DateTime;
				case "date": return (int)DbType.Date;
				case "time": return (int)DbType.Time;
				default: return (int)DbType.String;
			}
		}

		/// <summary>A row's values as extra info: each name with its value, and an "other:" name also without that prefix.</summary>
		private static IList<string> ExtraInfo(NamedValues row) {
			List<string> pairs = new List<string>();
			foreach (string name in row.Names()) {
				pairs.Add(name);
				pairs.Add(row.wD(name));
				if (FS.z(name, "other:", true)) {
					pairs.Add(name.Substring("other:".Length));
					pairs.Add(row.wD(name));
				}
			}
			return pairs;
		}
	}

	/// <summary>
	/// The state of the statement a connection runs: R the columns of a batch's results, G the results, T the rows of a
	/// temporary table (name#TEMP) that the statements before put there.
	/// </summary>
	internal sealed class StatementState
	{
		private readonly yRe<ColumnInfo> columns = new yRe<ColumnInfo>();
		private readonly BatchResults results = new BatchResults();
		internal readonly Dictionary<string, TemporaryTableRows> Temporary;

		public StatementState() {
			Temporary = new Dictionary<string, TemporaryTableRows>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>A new statement's state, keeping the temporary tables of the one before.</summary>
		public StatementState(StatementState before) {
			Temporary = before.Temporary;
		}

		public yRe<ColumnInfo> R() {
			return columns;
		}

		public BatchResults G() {
			return results;
		}

		public TemporaryTableRows T(SqlTable table) {
			TemporaryTableRows rows;
			return Temporary.TryGetValue(table.GetName(), out rows) ? rows : null;
		}
	}

	/// <summary>A batch's results: i sets their columns, P adds a row.</summary>
	internal sealed class BatchResults
	{
		internal ColumnInfo[] Columns;
		internal readonly List<AQD> Rows = new List<AQD>();

		public void i(ColumnInfo[] columns) {
			Columns = columns;
		}

		public void P(AQD row) {
			Rows.Add(row);
		}
	}

	/// <summary>The rows of a temporary table: its column names and rows; rt moves to the next row (Value reads it).</summary>
	internal sealed class TemporaryTableRows
	{
		internal readonly List<string> Names = new List<string>();
		internal readonly List<object[]> Rows = new List<object[]>();
		private int position = -1;

		public bool rt() {
			return ++position < Rows.Count;
		}

		internal object Value(int column) {
			return Rows[position][column];
		}
	}

	/// <summary>How a temporary table's columns (v) map to the target table's columns (n: null where the table has none of that name).</summary>
	internal sealed class TemporaryColumnMap
	{
		public readonly string[] v;
		public readonly ColumnInfo[] n;

		public TemporaryColumnMap(TemporaryTableRows rows, SqlParser statement, ProviderDataConnection connection, TableColumns schema, bool ignoreCase) {
			v = rows.Names.ToArray();
			n = new ColumnInfo[v.Length];
			for (int i = 0; i < v.Length; i++) {
				n[i] = schema.d(v[i]) ? schema.J(v[i]) : null;
			}
		}
	}
}
