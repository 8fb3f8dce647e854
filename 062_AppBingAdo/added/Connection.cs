namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.Data.Common;

	using EvdeFen.Sql;

	/// <summary>
	/// The data connection the provider's operations and data-access chain work on: the properties of a connection
	/// string (any case; APIKey, APIVersion, Timeout, UserAgent, RTK, ...), an id, and the provider's options
	/// (BingAdoConfig.OptionBuilder). Its tables and columns are those of the data-access chain.
	/// </summary>
	internal class DataConnection : IDataConnection {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly string id = Guid.NewGuid().ToString("N");
		private IDataAccess access;

		public DataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach (string key in builder.Keys) {
				properties[key] = Convert.ToString(builder[key]);
			}
		}

		public string GetConnectionId() {
			return id;
		}

		/// <summary>The data-access chain of the connection (the enhanced one).</summary>
		public IDataAccess GetDataAccess() {
			if (access == null) {
				access = BingAdoConfig.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
			}
			return access;
		}

		public string GetCatalogName() {
			return SchemaHelper.Catalog;
		}

		public string GetSchemaName() {
			return SchemaHelper.Schema;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			properties[name] = value;
		}

		public CatalogInfo[] GetCatalogs() {
			return GetDataAccess().GetCatalogs();
		}

		public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
			return GetDataAccess().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return GetDataAccess().GetTables(catalog, schema, table, null);
		}

		/// <summary>The provider has no views.</summary>
		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return GetDataAccess().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return GetDataAccess().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return GetDataAccess().GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return BingAdoConfig.OptionBuilder.GetConfigAsObject(option);
		}

		/// <summary>The provider registers no functions of its own.</summary>
		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Bing provider registers no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}
}
