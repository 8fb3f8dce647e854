using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data.CData.Magento;
using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>
	/// A connection to a Magento 2 store: its properties (from a connection string, read by the part's
	/// MagentoConnectionStringBuilder, with its defaults; names match in any case and without their spaces), the
	/// provider's options (MagentoProviderSetup.cty, with the options extension it names), its temporary tables (lU) and the data
	/// access the provider builds on it (MagentoProviderSetup.V), through which it lists its tables, views and columns.
	/// </summary>
	internal class MagentoConnection : IDataConnection
	{
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> names = new List<string>();
		private readonly TempTables temporary = new TempTables();
		private IDataAccess access;
		private OptionsExtensionBase extension;

		public MagentoConnection(string connectionString) {
			MagentoConnectionStringBuilder builder = new MagentoConnectionStringBuilder(connectionString);
			foreach (string key in builder.Keys) {
				object value;
				if (builder.TryGetValue(key, out value)) {
					SetConnectionProperty(key, Convert.ToString(value, CultureInfo.InvariantCulture));
				}
			}
		}

		/// <summary>The provider's data access on this connection.</summary>
		internal IDataAccess DataAccess() {
			if (access == null) {
				access = MagentoProviderSetup.V(this, DataAccessOptions.EnhancedQuery);
			}
			return access;
		}

		private static string Key(string name) {
			return name.Replace(" ", "");
		}

		public string GetCatalogName() {
			return "Magento";
		}

		public string GetSchemaName() {
			return "Magento";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(names);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(Key(name), out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			if (!properties.ContainsKey(Key(name))) {
				names.Add(Key(name));
			}
			properties[Key(name)] = value;
		}

		/// <summary>The property as a flag.</summary>
		public bool Ey(string name, bool fallback) {
			return pq.NA(GetConnectionProperty(name), fallback);
		}

		/// <summary>Refuses an action that changes data (its operations: insert, update, upsert or delete) on a Readonly connection.</summary>
		public void q(string operations, string actionName) {
			if (Ey("Readonly", false) && Array.Exists(pq.dg(operations, ","), o => Array.IndexOf(new[] { "insert", "update", "upsert", "delete" }, o.ToLowerInvariant()) >= 0)) {
				throw new mo("500", "The connection is read-only: [" + actionName + "] changes data.");
			}
		}

		/// <summary>The connection's temporary tables (name#TEMP).</summary>
		public TempTables lU() {
			return temporary;
		}

		public CatalogInfo[] GetCatalogs() {
			return new[] { new CatalogInfo(GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return DataAccess().GetTables(catalog, schema, table, new[] { "TABLE" });
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return DataAccess().GetTables(catalog, schema, view, new[] { "VIEW" });
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return DataAccess().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		/// <summary>The option as the provider's options extension (DbOptions.ProviderOptionsExtensionClass) or its options give it.</summary>
		public object GetDbOption(DbOptions option) {
			if (extension == null && MagentoProviderSetup.cty.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass) is Type) {
				extension = (OptionsExtensionBase)Activator.CreateInstance((Type)MagentoProviderSetup.cty.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass), true);
				extension.Connection = this;
				extension.Initialize();
			}
			return (extension == null ? null : extension.GetConfig(option)) ?? MagentoProviderSetup.cty.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Magento provider takes no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>The temporary tables of a connection: the rows INSERTs into name#TEMP put there; B reads one.</summary>
	internal sealed class TempTables
	{
		internal readonly Dictionary<string, List<NamedValues>> Tables = new Dictionary<string, List<NamedValues>>(StringComparer.OrdinalIgnoreCase);

		public TempRows B(SqlTable table) {
			List<NamedValues> rows;
			if (!Tables.TryGetValue(table.GetName(), out rows)) {
				throw new mo("404", "The temporary table [" + table.GetName() + "] does not exist.");
			}
			return new TempRows(rows);
		}
	}

	/// <summary>Reads a temporary table: tA counts its rows, ts moves on, lU finds a column, lN says it has a value, lF reads it.</summary>
	internal sealed class TempRows
	{
		private readonly List<NamedValues> rows;
		private readonly List<string> names = new List<string>();
		private int position = -1;

		public TempRows(List<NamedValues> rows) {
			this.rows = rows;
			foreach (NamedValues row in rows) {
				foreach (string name in row.Names()) {
					if (!names.Exists(n => pq.Np(n, name))) {
						names.Add(name);
					}
				}
			}
		}

		public int tA() {
			return rows.Count;
		}

		public bool ts() {
			return ++position < rows.Count;
		}

		public int lU(string column) {
			return names.FindIndex(n => pq.Np(n, column));
		}

		public bool lN(int index) {
			return index >= 0 && rows[position].Ab(names[index], 0) != null;
		}

		public string lF(int index) {
			return rows[position].Ab(names[index], 0);
		}
	}
}
