namespace System.Data.CData.JSON {
	using System.Collections.Generic;
	using System.Data.Common;

	using EvdeFen.Sql;
	using djo250e;

	/// <summary>
	/// A connection of the JSON provider: its connection string's properties, and the data access that JsonProviderSetup.i builds
	/// over it. Open runs the licence check (xyK), which no key passes.
	/// </summary>
	public class JSONConnection : DbConnection, ID {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		private IDataAccess dataAccess;

		public JSONConnection() {
		}

		public JSONConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		public override string ConnectionString {
			get { return connectionString; }
			set {
				connectionString = value ?? "";
				properties.Clear();
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
				foreach (string key in builder.Keys) {
					properties[key.Replace(" ", "")] = Convert.ToString(builder[key]);
				}
			}
		}

		public override string Database { get { return GetCatalogName(); } }
		public override string DataSource { get { return ProductInfo.DataSourceName; } }
		public override string ServerVersion { get { return ProductInfo.Version; } }
		public override ConnectionState State { get { return state; } }

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("The JSON provider has one catalog.");
		}

		/// <summary>Opens after the licence check (the runtime key is the RTK property).</summary>
		public override void Open() {
			xyK.Check(typeof(JSONConnection), GetConnectionProperty("RTK"));
			OpenData();
		}

		/// <summary>Builds the data access over this connection (the part's chain, JsonProviderSetup.i).</summary>
		internal void OpenData() {
			dataAccess = JsonProviderSetup.i(this, DataAccessOptions.None);
			dataAccess.Connect();
			state = ConnectionState.Open;
		}

		public override void Close() {
			if (dataAccess != null) {
				dataAccess.Disconnect();
			}
			dataAccess = null;
			state = ConnectionState.Closed;
		}

		internal IDataAccess DataAccess {
			get {
				if (dataAccess == null) {
					throw new InvalidOperationException("The connection is not open.");
				}
				return dataAccess;
			}
		}

		/// <summary>Runs a statement through the data access, its parameters given by name.</summary>
		internal IResultSet ExecuteQuery(string sql, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = new SqlParser(sql);
			IDataAccess access = DataAccess;
			return access.ExecuteQuery(access.CreateStatement(new SQLQuery(parser, 0)), parameters, behavior);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("The JSON provider has no transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			return new JSONCommand { Connection = this };
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return "JSON";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return name != null && properties.TryGetValue(name.Replace(" ", ""), out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			properties[name.Replace(" ", "")] = value;
		}

		public CatalogInfo[] GetCatalogs() {
			return DataAccess.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return DataAccess.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return DataAccess.GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return DataAccess.GetTables(catalog, schema, view, new[] { "VIEW" });
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return DataAccess.GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return DataAccess.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return DataAccess.GetProcedureParameters(catalog, schema, procedure);
		}

		/// <summary>The provider's option, as JsonProviderSetup's option builder holds it (as text).</summary>
		public object GetDbOption(DbOptions option) {
			return JsonProviderSetup.j.GetConfigAsString(option, null);
		}

		public void RegisterFunction(IFunction function) {
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}

		/// <summary>The table of errors that the queries record: none is kept.</summary>
		jyL ID.Dj() {
			return null;
		}

		/// <summary>A numeric property, or its default.</summary>
		int ID.Em(string name, int defaultValue) {
			return TextUtil.aS(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>The location of the schema files (Location).</summary>
		string ID.ox() {
			return GetConnectionProperty("Location");
		}

		/// <summary>A procedure's columns: the provider keeps none of its own.</summary>
		jLB ID.O(string catalog, string schema, string procedure) {
			return null;
		}

		dynamic ID.t(object p0, object p1) {
			return null;
		}
	}
}
