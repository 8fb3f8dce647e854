using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>The bottom layer of the data-access chain (the engine's ProxyIDataAccess, with no next layer).</summary>
	internal abstract class MongoDataProviderBase : ProxyIDataAccess {
		protected MongoDataProviderBase(IDataConnection connection) : base(connection, null) {
		}

		public override void Connect() {
		}

		/// <summary>The native kind ("Collection", "View", "ArrayObject") of each table whose columns were read.</summary>
		protected readonly Dictionary<string, string> NativeTableTypes = new Dictionary<string, string>();

		/// <summary>Keeps the native kind of the table.</summary>
		protected void W(string catalog, string schema, string table, string column, string nativeTableType) {
			NativeTableTypes[schema + "." + table] = nativeTableType;
		}
	}

	/// <summary>A data connection with the provider's own services (type sizes, write results, sessions).</summary>
	internal interface ExtendedConnection : IDataConnection {
		/// <summary>The provider of column sizes.</summary>
		TypeInfoProvider e();

		/// <summary>Tells the connection about an operation.</summary>
		void l(CommandKind kind, string operation);

		/// <summary>The results of the last writes.</summary>
		ResultInfoStore pN();

		/// <summary>The session's rows of the tables written.</summary>
		SessionScope pf();
	}

	/// <summary>A statement to run: its query, parameters and timeout.</summary>
	internal class MongoStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public MongoStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public string GetUserStatementId() {
			return query == null ? null : query.GetQueryId();
		}

		public int GetTimeout() {
			return timeout;
		}

		public void SetTimeout(int value) {
			timeout = value;
		}

		public void SetQueryPassThrough(bool value) {
			passThrough = value;
		}

		public SQLQuery GetQuery() {
			return query;
		}

		public void SetQuery(SQLQuery value) {
			query = value;
		}

		public QueryParameterCollection GetQueryParameters() {
			return parameters;
		}

		public void SetQueryParameters(QueryParameterCollection value) {
			parameters = value;
		}

		public bool GetQueryPassThrough() {
			return passThrough;
		}

		public void Close() {
		}

		public string[] GetContextVariableNames() {
			return new List<string>(variables.Keys).ToArray();
		}

		public string GetContextVariableValue(string name) {
			string value;
			return variables.TryGetValue(name, out value) ? value : null;
		}

		public void SetContextVariable(string name, string value) {
			variables[name] = value;
		}
	}

	/// <summary>The rows last written to each table, kept by name.</summary>
	internal sealed class ResultInfoStore {
		private readonly Dictionary<string, Document[]> rows = new Dictionary<string, Document[]>();

		/// <summary>Forgets the rows kept under the name.</summary>
		public void yG(string name) {
			rows.Remove(name);
		}

		/// <summary>The rows kept for the table (none when none).</summary>
		public Document[] t(string table) {
			Document[] kept;
			return rows.TryGetValue(table, out kept) ? kept : new Document[0];
		}

		internal void Put(string table, Document[] kept) {
			rows[table] = kept;
		}
	}

	/// <summary>The rows a session inserted, by table.</summary>
	internal sealed class SessionScope {
		private readonly Dictionary<string, ItemList<Document>> inserted = new Dictionary<string, ItemList<Document>>();
		private int count;

		/// <summary>The count of rows the session inserted.</summary>
		public int t() {
			return count;
		}

		/// <summary>Keeps the rows inserted into the table.</summary>
		public void c(SqlTable table, int before, ItemList<Document> rows, int added) {
			inserted[table.GetName()] = rows;
			count = before + added;
		}
	}

	/// <summary>The table scripts (".rsd") a connection has, by name.</summary>
	internal sealed class ChangeTracker {
		private readonly ExtendedConnection connection;

		public ChangeTracker(ExtendedConnection connection, object options) {
			this.connection = connection;
		}

		/// <summary>The path of the script when the connection's Location holds it, else null.</summary>
		public string G(string scriptName) {
			string location = connection.GetConnectionProperty("Location");
			if (StringHelper.fg(location)) {
				return null;
			}
			string path = System.IO.Path.Combine(location, scriptName);
			return System.IO.File.Exists(path) ? path : null;
		}
	}

	/// <summary>Sets the table of a join's columns that name none to the statement's table.</summary>
	internal sealed class SetFieldVisitor : ISqlQueryVisitor {
		private readonly IDataConnection connection;
		private readonly string schema;
		private readonly string table;

		public SetFieldVisitor(IDataConnection connection, string schema, string table) {
			this.connection = connection;
			this.schema = schema;
			this.table = table;
		}

		public void Visit(SqlTable value) {
		}

		public void Visit(SqlStatement statement) {
		}

		public void Visit(SqlColumn column) {
		}

		public void Visit(SqlConditionNode criteria) {
		}

		public void Visit(SqlCommonTableExpression expression) {
		}
	}
}
