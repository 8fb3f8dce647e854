using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>The features an operation asks the connection's licence for.</summary>
	internal enum xV {
		T,
		bdc
	}

	/// <summary>
	/// The provider's connection: its properties (the connection string's), the tables its table discovery (DiscoverTablesOperation)
	/// found (kept until MV clears them), the in-memory result tables of a run (Md) and the state store of its
	/// operations (rn); it has no logger. G(feature, operation) is the licence check an operation runs first.
	/// </summary>
	internal class rg : IDataConnection {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, TableInfo> tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		private readonly ResultTables results = new ResultTables();
		private readonly ConnectionStateStore stateStore = new ConnectionStateStore();
		private readonly xx culture = new xx();
		private readonly string id = Guid.NewGuid().ToString("N");
		private vR licence;

		public rg(string connectionString, vR licence) {
			this.licence = licence;
			foreach(string pair in Vn.KY(connectionString, true, ";")) {
				int eq = pair.IndexOf('=');
				if(eq > 0) {
					properties[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
				}
			}
		}

		/// <summary>Refuses the operation unless the licence grants it.</summary>
		public void G(xV feature, string operation) {
			if(licence == null || !licence.Grants(feature)) {
				throw new MIRORELException("", "The operation " + operation + " is not licensed.");
			}
		}

		public string GetCatalogName() { return "CData"; }
		public string GetSchemaName() { return "REST"; }

		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) { properties[name] = value; }

		/// <summary>A boolean connection property.</summary>
		public bool IO(string name, bool defaultValue) { return Vn.Oc(GetConnectionProperty(name), defaultValue); }

		/// <summary>Where the schema files are (Location).</summary>
		public string ry() { return GetConnectionProperty("Location"); }

		/// <summary>The connection's id (for per-connection cache keys).</summary>
		public string S() { return id; }

		public ResultTables Md() { return results; }
		public ConnectionStateStore rn() { return stateStore; }
		public xx Mf() { return culture; }
		public nJ L() { return new nJ(); }

		/// <summary>Whether type names are the native ones.</summary>
		public bool rW() { return IO("UseNativeTypeNames", false); }

		/// <summary>Forgets the tables and columns read so far.</summary>
		public void MV() {
			tables.Clear();
			columns.Clear();
		}

		/// <summary>Keeps a table the discovery found, with its columns.</summary>
		public void Register(TableInfo table, ColumnInfo[] tableColumns) {
			tables[table.GetTableName()] = table;
			columns[table.GetTableName()] = tableColumns;
		}

		/// <summary>Runs the table discovery (DiscoverTablesOperation) on the connection's properties; each table it gives is kept, its other:* outputs as extra info.</summary>
		private void Discover() {
			MIRORELItem input = new MIRORELItem();
			foreach(KeyValuePair<string, string> property in properties) input.SetAttr(property.Key, property.Value);
			MIRORELContext context = new MIRORELContext(input);
			context.SetObject("connection", this);
			new DiscoverTablesOperation().Exec(context);
			foreach(MIRORELItem item in context.Rows) {
				List<string> extra = new List<string>();
				foreach(string name in item.ListAttrs("other:*")) extra.AddRange(new[] { name, item.GetAttr(name) });
				Register(new TableInfo(GetCatalogName(), GetSchemaName(), item.GetAttr("tablename"), item.GetAttr("TableType"), null, null, false, extra), new ColumnInfo[0]);
			}
		}

		/// <summary>The connection's logger: none is given to it.</summary>
		public ILogger GetLogger() { return null; }

		/// <summary>Logs a message at a level under a module: there is no logger to take it.</summary>
		public void n(string message, int level, string module, string subModule) {
		}

		public CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) }; }
		public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) }; }

		public TableInfo[] GetTables(string catalog, string schema, string table) { return E(catalog, schema, table).y(); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			ColumnInfo[] found;
			return table != null && columns.TryGetValue(table, out found) ? found : new ColumnInfo[0];
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
		public object GetDbOption(DbOptions option) { return null; }
		public void RegisterFunction(IFunction function) { }
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }

		/// <summary>The tables (all, or the one named); while none is known, the table discovery (DiscoverTablesOperation) looks for them first.</summary>
		public Ogx E(string catalog, string schema, string table) {
			if(tables.Count == 0) {
				Discover();
			}
			Ogx list = new Ogx();
			foreach(TableInfo info in tables.Values) {
				if(table == null || Vn.OQ(info.GetTableName(), table)) list.Add(info);
			}
			return list;
		}

		/// <summary>The columns of the table named.</summary>
		public TableColumnList i(string catalog, string schema, string table) {
			return new TableColumnList(GetColumns(catalog, schema, table));
		}

		public ColumnInfo[] Q(string catalog, string schema, string table, QL options) {
			if(table != null) return GetColumns(catalog, schema, table);
			List<ColumnInfo> all = new List<ColumnInfo>();
			foreach(ColumnInfo[] list in columns.Values) all.AddRange(list);
			return all.ToArray();
		}

		/// <summary>The key columns of the tables.</summary>
		public PrimaryKeyInfo[] C(string catalog, string schema, string table, QQ options) {
			List<PrimaryKeyInfo> keys = new List<PrimaryKeyInfo>();
			foreach(ColumnInfo column in Q(catalog, schema, table, null)) {
				if(column.GetIsKey()) {
					keys.Add(new PrimaryKeyInfo(keys.Count + 1, "PK_" + column.GetTableName(), column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(), null));
				}
			}
			return keys.ToArray();
		}

		/// <summary>The indexes: one primary, unique index per key column.</summary>
		public IndexInfo[] T(string catalog, string schema, string table, QB options) {
			List<IndexInfo> indexes = new List<IndexInfo>();
			foreach(PrimaryKeyInfo key in C(catalog, schema, table, null)) {
				indexes.Add(new IndexInfo(key.GetCatalogName(), key.GetSchemaName(), key.GetTableName(), key.GetKeyName(), key.GetColumnName(), true, true, IndexInfo.INDEX_TYPE_OTHER, "A", key.GetKeySeq(), null));
			}
			return indexes.ToArray();
		}

		/// <summary>The foreign keys the columns' references name ("table.column").</summary>
		public ForeignKeyInfo[] X(string catalog, string schema, string table, int direction) {
			List<ForeignKeyInfo> keys = new List<ForeignKeyInfo>();
			foreach(ColumnInfo column in Q(catalog, schema, direction == 1 ? table : null, null)) {
				string reference = column.GetReference();
				int dot = reference == null ? -1 : reference.LastIndexOf('.');
				if(dot <= 0) continue;
				string pkTable = reference.Substring(0, dot);
				if(direction != 1 && table != null && !Vn.OQ(pkTable, table)) continue;
				keys.Add(new ForeignKeyInfo(1, column.GetCatalogName(), column.GetSchemaName(), pkTable, reference.Substring(dot + 1),
					column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(), "PK_" + pkTable, "FK_" + column.GetTableName() + "_" + column.GetColumnName(), ForeignKeyInfo.DEFERRABILITY_NOTDEFERRABLE, null));
			}
			return keys.ToArray();
		}

		/// <summary>The provider has no stored procedures with parameters.</summary>
		public SpParameterInfo[] G(string catalog, string schema, string procedure, Qx options) { return new SpParameterInfo[0]; }
	}

	/// <summary>
	/// What the licence grants. Its check reads a licence the part has no file for: nothing is granted, so no key,
	/// date or setting passes.
	/// </summary>
	internal sealed class vR {
		public bool Grants(xV feature) { return false; }
	}

	/// <summary>A list of tables: L says whether one is there, k gives it.</summary>
	internal sealed class Ogx : ItemList<TableInfo> {
		public bool L(string name) { return k(name) != null; }

		public TableInfo k(string name) {
			foreach(TableInfo table in this) if(Vn.OQ(table.GetTableName(), name)) return table;
			return null;
		}

		public TableInfo[] y() { return ToArray(typeof(TableInfo)); }
	}

	/// <summary>What a column listing reads: x/r/g/E flags, H with the API-call column.</summary>
	internal sealed class QL { public bool x; public bool r; public bool g; public bool E; public bool H; }
	/// <summary>What an index listing reads.</summary>
	internal sealed class QB { public bool M; public bool Q; public bool e; public bool b; }
	/// <summary>What a primary-key listing reads.</summary>
	internal sealed class QQ { public bool c; }
	/// <summary>What a procedure-parameter listing reads.</summary>
	internal sealed class Qx { public bool J; public bool y; public bool i; public bool n; }

	/// <summary>Type facts: the display size of a type.</summary>
	internal sealed class nJ {
		public int IH(int dataType, int columnSize, bool isKey) {
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Int32: return 11;
				case System.Data.DbType.Int64: return 20;
				case System.Data.DbType.Boolean: return 5;
				case System.Data.DbType.DateTime: return 23;
				case System.Data.DbType.Date: return 10;
				case System.Data.DbType.Double: return 24;
				default: return columnSize;
			}
		}
	}

	/// <summary>The culture the connection formats values in: Ln finds one by name, LB sets it.</summary>
	internal sealed class xx {
		private CultureInfo culture = CultureInfo.InvariantCulture;

		public static CultureInfo Ln(string name) { return CultureInfo.GetCultureInfo(name); }
		public void LB(CultureInfo value) { culture = value; }
		public CultureInfo Get() { return culture; }
	}

	/// <summary>An error's message (with its inner errors' messages).</summary>
	internal static class ErrorMessages {
		public static string P(Exception ex) {
			string message = ex.Message;
			for(Exception inner = ex.InnerException; inner != null; inner = inner.InnerException) {
				if(!message.Contains(inner.Message)) message += " " + inner.Message;
			}
			return message;
		}
	}

	/// <summary>An error of the provider's SQL layer.</summary>
	internal class SqlLayerException : Exception {
		public SqlLayerException(string message) : base(message) { }
		public SqlLayerException(Exception inner) : base(inner.Message, inner) { }
	}

	/// <summary>An error a schema read reports as it is (rethrown, not logged).</summary>
	internal class SchemaReadException : Exception {
		public SchemaReadException(string message) : base(message) { }
	}
}
