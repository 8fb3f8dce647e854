namespace EvdeFen.Sql {
	/// <summary>
	/// A layer of a provider's data-access chain: every call goes on to the next layer, and a subclass overrides the
	/// calls it changes (a provider builds its chain from these, each layer made with the connection and the layer
	/// below it). The bottom layer has no next one and overrides what it answers.
	/// </summary>
	public class ProxyIDataAccess : IDataAccess {
		protected internal IDataAccess next;
		protected internal IDataConnection _connObj;

		public ProxyIDataAccess(IDataConnection connection, IDataAccess next) {
			_connObj = connection;
			this.next = next;
		}

		public virtual IDataAccess GetNext() {
			return next;
		}

		public virtual int GetIsolationLevel() {
			return next.GetIsolationLevel();
		}

		public virtual bool GetAutoCommit() {
			return next.GetAutoCommit();
		}

		public virtual CatalogInfo[] GetCatalogs() {
			return next.GetCatalogs();
		}

		public virtual SchemaInfo[] GetSchemas(string catalog) {
			return next.GetSchemas(catalog);
		}

		public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return next.GetTables(catalog, schema, table, types);
		}

		public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return next.GetColumns(catalog, schema, table, column);
		}

		public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return next.GetPrimaryKeys(catalog, schema, table);
		}

		public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return next.GetForeignKeys(catalog, schema, table, keyType);
		}

		public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return next.GetIndexes(catalog, schema, table);
		}

		public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return next.GetProcedures(catalog, schema, procedure);
		}

		public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return next.GetProcedureParameters(catalog, schema, procedure);
		}

		public virtual SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return next.GetFunctions(catalog, schema, function);
		}

		public virtual SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return next.GetFunctionParameters(catalog, schema, function);
		}

		public virtual IDataStatement CreateStatement(SQLQuery query) {
			return next.CreateStatement(query);
		}

		public virtual PreparedResult PrepareQuery(IDataStatement statement) {
			return next.PrepareQuery(statement);
		}

		public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			return next.ExecuteQuery(statement, commandParameters, behavior);
		}

		public virtual void TestConnection() {
			next.TestConnection();
		}

		public virtual void Connect() {
			next.Connect();
		}

		public virtual void Disconnect() {
			next.Disconnect();
		}

		public virtual void Reset() {
			next.Reset();
		}

		public virtual void SetAutoCommit(bool commitOption) {
			next.SetAutoCommit(commitOption);
		}

		public virtual void BeginTransaction() {
			next.BeginTransaction();
		}

		public virtual void CommitTransaction() {
			next.CommitTransaction();
		}

		public virtual void RollbackTransaction() {
			next.RollbackTransaction();
		}

		public virtual void SetIsolationLevel(int level) {
			next.SetIsolationLevel(level);
		}

		public virtual void CancelQuery(IDataStatement statement) {
			next.CancelQuery(statement);
		}

		/// <summary>The provider's options (the next layer's, when it is a proxy layer; else none).</summary>
		public virtual DbOption GetDbOption() {
			return next is ProxyIDataAccess ? ((ProxyIDataAccess)next).GetDbOption() : null;
		}

		/// <summary>A table's columns (all of them: the four-part call with no column).</summary>
		public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return GetColumns(catalog, schema, table, null);
		}

		/// <summary>Runs a query: as a statement of this layer's chain (CreateStatement) with the given parameters.</summary>
		public virtual IResultSet ExecuteQuery(SQLQuery query, QueryParameterCollection commandParameters, int behavior) {
			return ExecuteQuery(CreateStatement(query), commandParameters, behavior);
		}
	}
}
