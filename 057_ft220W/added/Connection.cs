using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System.Data.CData.ActCRM;

namespace ft220W {
	/// <summary>
	/// The base of the public connection (ActCRMConnection): its connection string (ahc), the options set before the
	/// data connection exists (ahd), the data connection itself (ahb, made by Initialize), the log and transform
	/// handlers and the custom logger.
	/// </summary>
	public abstract class kp : DbConnection {
		public delegate void Iy(object sender, string message);

		internal object agz;
		internal SyncTransformEventHandler aha;
		internal SyncTransformEventHandler S;
		internal oXN ahb;
		internal string ahc;
		internal dQh ahd = new dQh();
		internal Iy j;
		private ConnectionState state = ConnectionState.Closed;

		internal abstract oXN DataConnection { get; }

		internal abstract void Initialize();

		internal virtual DbConnectionStringBuilder ConnString {
			get { return new DbConnectionStringBuilder { ConnectionString = ahc }; }
		}

		public override ConnectionState State {
			get { return state; }
		}

		/// <summary>Closes the data connection before the connection string changes.</summary>
		internal void i() {
			if (ahb != null) {
				ahb.Close();
				ahb = null;
			}
			state = ConnectionState.Closed;
		}

		/// <summary>The connection's properties as a table of names and values.</summary>
		internal System.Collections.Hashtable O() {
			System.Collections.Hashtable rc = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (System.Collections.DictionaryEntry entry in ahd) {
				rc[entry.Key] = entry.Value;
			}
			if (ahb != null) {
				foreach (string name in ahb.ListConnectionPropertyNames()) {
					rc[name] = ahb.GetConnectionProperty(name);
				}
			}
			return rc;
		}

		/// <summary>Forgets the options set through SetConnectionProperty.</summary>
		internal void s() {
			ahd.Clear();
		}

		/// <summary>A schema collection of the data connection (GetSchema).</summary>
		internal DataTable k(string collection, string[] restrictions) {
			string catalog = restrictions != null && restrictions.Length > 0 ? restrictions[0] : null;
			string schema = restrictions != null && restrictions.Length > 1 ? restrictions[1] : null;
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable rc = new DataTable(collection);
			if (string.Equals(collection, "Columns", StringComparison.OrdinalIgnoreCase)) {
				rc.Columns.Add("TABLE_NAME");
				rc.Columns.Add("COLUMN_NAME");
				rc.Columns.Add("DATA_TYPE");
				foreach (TableInfo info in DataConnection.GetTables(catalog, schema, table)) {
					foreach (EvdeFen.Sql.ColumnInfo column in DataConnection.GetColumns(catalog, schema, info.GetTableName())) {
						rc.Rows.Add(info.GetTableName(), column.GetColumnName(), column.GetDataTypeName());
					}
				}
				return rc;
			}
			if (string.Equals(collection, "Tables", StringComparison.OrdinalIgnoreCase)) {
				rc.Columns.Add("TABLE_NAME");
				foreach (TableInfo info in DataConnection.GetTables(catalog, schema, table)) {
					rc.Rows.Add(info.GetTableName());
				}
				return rc;
			}
			throw ProviderMessages.D(0, "The requested collection (" + collection + ") is not defined.");
		}

		/// <summary>Sets the properties that a configuration statement ("name=value;...") names on the data connection.</summary>
		internal string u(ConfigStatement statement) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = statement.Text };
			foreach (string key in builder.Keys) {
				DataConnection.SetConnectionProperty(key, Convert.ToString(builder[key]));
			}
			return "";
		}

		/// <summary>Makes the data connection, runs the deferred licence check (ActCRMConnection.Y), then opens.</summary>
		public override void Open() {
			if (ahb == null) {
				Initialize();
			}
			ActCRMConnection connection = this as ActCRMConnection;
			if (connection != null) {
				connection.Y();
			}
			ahb.Open();
			state = ConnectionState.Open;
		}

		public override void Close() {
			if (ahb != null) {
				ahb.Close();
			}
			state = ConnectionState.Closed;
		}
	}

	/// <summary>
	/// The data connection as the layers of the data-access chain see it (MetadataProviderBase): its catalog and schema names, its
	/// options, its logger and its extensions by type.
	/// </summary>
	internal interface TQw : IDataConnection {
		bool Np(DbOptions option, bool defaultValue);

		object TX(Type extension);

		void q(string message, int level, string category, string module);
	}

	/// <summary>
	/// The data connection: its properties (case-insensitive names), its options for the SQL engine, the data-access
	/// chain that answers schema calls, the schema definition a caller gives and the log handler.
	/// </summary>
	internal class oXN : TQw {
		private static omz tokenStoreFactory;
		private readonly dQB<string, string> properties = new dQB<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly dQC<string> names = new dQC<string>();
		private readonly string providerName;
		private IDataAccess access;
		private object schemaDefinition;
		private kp.Iy logHandler;
		private int isolationLevel;
		private bool inTransaction;
		private bool open;
		/// <summary>The rows a trial version gives at most (TrialVersionRowsLimit; -1 for no limit).</summary>
		internal int U = -1;

		public oXN(string providerName) {
			this.providerName = providerName;
		}

		/// <summary>The token store factory of every connection (ActCRMConnection.SetTokenStoreFactory).</summary>
		public static void R(omz factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>Takes the options set before the data connection existed.</summary>
		public void m(dQh options) {
			foreach (System.Collections.DictionaryEntry entry in options) {
				SetConnectionProperty((string)entry.Key, Convert.ToString(entry.Value));
			}
		}

		/// <summary>
		/// The data-access chain that runs statements and answers the schema calls: by default the metadata layer
		/// (MetadataLayer) over the layer that runs the part's registered operations (ActDataAccess).
		/// </summary>
		internal virtual IDataAccess Access() {
			if (access == null) {
				access = new MetadataLayer(this, new ActDataAccess(this));
			}
			return access;
		}

		internal void SetAccess(IDataAccess access) {
			this.access = access;
		}

		public bool C() {
			return open;
		}

		/// <summary>Whether the connection works offline (the Offline property): queries then read the cache as they are.</summary>
		public bool Va() {
			return Nd("Offline", false);
		}

		public void Open() {
			open = true;
		}

		public void Close() {
			open = false;
			inTransaction = false;
		}

		public void B(int isolationLevel) {
			this.isolationLevel = isolationLevel;
		}

		public void UC() {
			inTransaction = true;
		}

		/// <summary>Ends the transaction UC began (commit or rollback).</summary>
		internal void EndTransaction() {
			inTransaction = false;
		}

		/// <summary>
		/// Runs a statement (the values of its @name parameters given) through the data-access chain.
		/// </summary>
		internal IResultSet Execute(string sql, QueryParameterCollection parameters) {
			IDataAccess chain = Access();
			SqlParser parser = new SqlParser(sql);
			IDataStatement statement = chain.CreateStatement(new SQLQuery(parser, (int)CommandType.Text));
			return chain.ExecuteQuery(statement, parameters, 0);
		}

		public void j(kp.Iy handler) {
			logHandler = handler;
		}

		/// <summary>The schema definition a caller gives (null clears it).</summary>
		public void k(object definition) {
			schemaDefinition = definition;
		}

		/// <summary>The key that connections with the same settings share (their properties, in order).</summary>
		public string Vj() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(providerName);
			foreach (string name in names) {
				sb.Append(';').Append(name).Append('=').Append(properties.A(name));
			}
			return sb.ToString();
		}

		/// <summary>The Timeout property in seconds (60 when not set).</summary>
		public int VI() {
			return NM("Timeout", 60);
		}

		public int NM(string name, int defaultValue) {
			return oCm.bC(GetConnectionProperty(name), defaultValue);
		}

		public bool Nd(string name, bool defaultValue) {
			return oCm.bH(GetConnectionProperty(name), defaultValue);
		}

		public bool Np(DbOptions option, bool defaultValue) {
			object value = GetDbOption(option);
			return value == null ? defaultValue : oCm.bH(value.ToString(), defaultValue);
		}

		public object TX(Type extension) {
			object chain = Access();
			return chain != null && extension.IsInstanceOfType(chain) ? chain : null;
		}

		/// <summary>Writes a line to the log handler, if one is set.</summary>
		public void q(string message, int level, string category, string module) {
			if (logHandler != null && level <= NM("Verbosity", 1)) {
				logHandler(this, "[" + module + "|" + category + "] " + message);
			}
		}

		/// <summary>The formatter of values written into requests.</summary>
		public ogQ Xc() {
			return ogQ.S;
		}

		/// <summary>The converter of values read back.</summary>
		public ogQ Xb() {
			return ogQ.S;
		}

		/// <summary>The schema of one table, from the data-access chain (null when it has no such table).</summary>
		public osa k(string catalog, string schema, string table, bool views, bool required) {
			EvdeFen.Sql.ColumnInfo[] columns = GetColumns(catalog, schema, table);
			if (columns == null || columns.Length == 0) {
				if (required) {
					throw ProviderMessages.D(0, "Could not find the table: " + table + ".");
				}
				return null;
			}
			return new osa(columns);
		}

		/// <summary>The schemas of the tables a statement names, by table name.</summary>
		public dQB<string, osa> TY(SqlStatement statement) {
			dQB<string, osa> rc = new dQB<string, osa>(StringComparer.OrdinalIgnoreCase);
			string table = statement.GetTableName();
			if (table != null) {
				rc.R(table, k(null, null, table, false, false));
			}
			return rc;
		}

		public string GetCatalogName() {
			return GetConnectionProperty("Catalog") ?? "CData";
		}

		public string GetSchemaName() {
			return GetConnectionProperty("Schema") ?? providerName;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(names);
		}

		public string GetConnectionProperty(string name) {
			return properties.A(name);
		}

		public void SetConnectionProperty(string name, string value) {
			if (!properties.ContainsKey(name)) {
				names.Add(name);
			}
			properties.R(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return Access().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Access().GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return Access().GetTables(catalog, schema, view, new[] { "VIEW" });
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Access().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access().GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return null;
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Act! CRM provider takes no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}
}

namespace ft220W {
	/// <summary>The Act! CRM data connection (ActCRMConnection.Initialize makes it with the provider's name).</summary>
	internal class ActCRMDataConnection : oXN {
		public ActCRMDataConnection(string providerName) : base(providerName) {
		}
	}
}

namespace ft220W {
	/// <summary>A configuration statement (ActCRMConnection.Config): its text, "name=value;...".</summary>
	internal class ConfigStatement {
		public ConfigStatement(string text) {
			Text = text;
		}

		public string Text { get; }
	}
}

namespace ft220W {
	/// <summary>
	/// The pools of connections by connection string (k gives the one set of pools). A pooled entry (olJ) keeps the
	/// settings builder of its connection string (dir); G finds the entry of a connection string, or null.
	/// </summary>
	internal sealed class olI {
		private static readonly olI instance = new olI();
		private readonly dQB<string, olJ> pools = new dQB<string, olJ>();

		public static olI k() {
			return instance;
		}

		public olJ G(string connectionString) {
			lock (pools) {
				return connectionString == null ? null : pools.A(connectionString);
			}
		}

		public void ClearPool(string connectionString) {
			lock (pools) {
				if (connectionString != null) {
					pools.i(connectionString);
				}
			}
		}

		public void ClearAll() {
			lock (pools) {
				pools.Clear();
			}
		}
	}

	/// <summary>A pooled entry: the settings builder of its connection string.</summary>
	internal sealed class olJ {
		public object dir;
	}
}
