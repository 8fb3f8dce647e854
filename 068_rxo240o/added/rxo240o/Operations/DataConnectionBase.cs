using System;
using System.Collections.Generic;
using System.Threading;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// The data connection of part 068 that its operations run on: the connection settings (GetConnectionProperty,
	/// Jg for a flag, JU for a number), the cache of objects kept between operations (Jd(): the file manager of the
	/// connection's workbooks), its id (JL), and the catalog the SQL engine asks
	/// for (GetSchemas, GetTables, GetColumns), which its subclass reads by running the schema, table and column
	/// listing operations on the files (Run runs an operation on the connection).
	/// </summary>
	internal abstract class DataConnectionBase : IDataConnection {
		private static int lastId;

		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> propertyNames = new List<string>();
		private readonly ConnectionObjectCache cache = new ConnectionObjectCache();
		private readonly TempTableStore tempStore = new TempTableStore();
		private readonly string id = "Connection" + Interlocked.Increment(ref lastId);
		private readonly ILogger logger;

		protected DataConnectionBase(IEnumerable<KeyValuePair<string, string>> settings, ILogger logger) {
			if(settings != null) {
				foreach(KeyValuePair<string, string> setting in settings) {
					SetConnectionProperty(setting.Key, setting.Value);
				}
			}
			this.logger = logger;
		}

		public string GetCatalogName() {
			return "Excel";
		}

		public string GetSchemaName() {
			return GetConnectionProperty("Schema");
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(propertyNames);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return name != null && properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			if(!properties.ContainsKey(name)) {
				propertyNames.Add(name);
			}
			properties[name] = value;
		}

		/// <summary>The setting as a flag: "true"/"false" in any case, else dflt.</summary>
		public bool Jg(string name, bool dflt) {
			string value = GetConnectionProperty(name);
			bool flag;
			return value != null && bool.TryParse(value.Trim(), out flag) ? flag : dflt;
		}

		/// <summary>The setting as a whole number, else dflt.</summary>
		public int JU(string name, int dflt) {
			string value = GetConnectionProperty(name);
			int number;
			return value != null && int.TryParse(value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : dflt;
		}

		/// <summary>The id of this connection (a key of its cached objects).</summary>
		public string JL() {
			return id;
		}

		/// <summary>The cache of objects this connection keeps between operations.</summary>
		public ConnectionObjectCache Jd() {
			return cache;
		}

		/// <summary>The connection's store of temporary tables (TempTableStore).</summary>
		public TempTableStore NM() {
			return tempStore;
		}

		/// <summary>Logs a step the connection takes.</summary>
		public void G(StatusMessageKind kind, string message) {
			if(logger != null) {
				logger.Log(3, ExcelLogModule.wf, "{0}: {1}", kind, message);
			}
		}

		public ILogger GetLogger() {
			return logger;
		}

		/// <summary>Releases the cached objects (closes the workbooks the connection opened).</summary>
		public void Close() {
			cache.w();
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		/// <summary>The files of the connection, one schema each (the schema listing operation).</summary>
		public abstract SchemaInfo[] GetSchemas(string catalog);

		/// <summary>The sheets, named ranges and defined tables of the files (of the schema's file when one is given).</summary>
		public abstract TableInfo[] GetTables(string catalog, string schema, string table);

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		/// <summary>The columns of a sheet, as the column listing operation reads them from its header row and cells.</summary>
		public abstract ColumnInfo[] GetColumns(string catalog, string schema, string table);

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option) {
			return null;
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Excel connection has no functions of its own.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		/// <summary>Runs an operation on this connection (the parsed query, when given, beside it) and gives the records it emits.</summary>
		internal List<OperationRecord> Run(IOperation operation, OperationRecord input, SqlParser query) {
			List<OperationRecord> rows = new List<OperationRecord>();
			OperationContext context = new OperationContext(input, rows.Add);
			context.fQ("connection", this);
			context.fQ("query", query);
			// The sheet readers keep their cursors under the id of the run that opened them.
			context.fQ("queryid", Guid.NewGuid().ToString("N"));
			context.Run(operation);
			return rows;
		}

	}
}
