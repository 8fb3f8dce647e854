using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>The connection a result set reads its table's columns from.</summary>
	internal interface IY : IDataConnection {
	}

	/// <summary>The options of a result set (none are set by the part).</summary>
	internal interface ph {
	}

	/// <summary>
	/// The YouTube data connection: the connection string's properties, the tables, views and procedures of the part's
	/// scripts (ResourceRegistry; a table with only a GET method is a view, the system tables are SystemTableDataAccess's), the
	/// provider's options (ProviderRegistry.f) and its data-access chain (VC, ProviderRegistry.v; enhanced unless SupportEnhancedSQL is false).
	/// </summary>
	internal class YouTubeDataConnection : IY {
		public const string Catalog = "EvdeFen";
		public const string Schema = "YouTube";
		private static Dictionary<string, Script> scripts;
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly FunctionTable functions = new FunctionTable();
		private IDataAccess chain;

		public YouTubeDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string key in builder.Keys) {
				properties.Put(key, Convert.ToString(builder[key]));
			}
		}

		/// <summary>The scripts by upper-case name (table scripts by their title, procedures by theirs).</summary>
		private static Dictionary<string, Script> Scripts() {
			lock(typeof(YouTubeDataConnection)) {
				if(scripts == null) {
					Dictionary<string, Script> read = new Dictionary<string, Script>(StringComparer.OrdinalIgnoreCase);
					ResourceRegistry registry = ResourceRegistry.GetDefault();
					foreach(string name in registry.GetResourceNames()) {
						Script script = new Script(registry.GetResource(name), name.Substring(0, name.IndexOf('.')), name.EndsWith(".RSD", StringComparison.OrdinalIgnoreCase));
						if(!script.IsHidden) {
							read[script.Name] = script;
						}
					}
					scripts = read;
				}
				return scripts;
			}
		}

		/// <summary>The script of a table or procedure; null when the part has none.</summary>
		public Script Script(string name) {
			Script script;
			return name != null && Scripts().TryGetValue(name, out script) ? script : null;
		}

		public IDataAccess VC() {
			if(chain == null) {
				chain = ProviderRegistry.v(this, TextHelpers.Ey(GetConnectionProperty("SupportEnhancedSQL"), true) ? DataAccessOptions.EnhancedQuery : DataAccessOptions.None);
			}
			return chain;
		}

		public string GetCatalogName() { return Catalog; }
		public string GetSchemaName() { return Schema; }

		public ASI<string> ListConnectionPropertyNames() {
			ASI<string> names = new ASI<string>();
			foreach(string name in properties.Keys) {
				names.Add(name);
			}
			return names;
		}

		ItemList<string> IDataConnection.ListConnectionPropertyNames() {
			return ListConnectionPropertyNames();
		}

		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }

		/// <summary>A property read as a bool (its default when not set).</summary>
		public bool AQ(string name, bool defaultValue) { return TextHelpers.Ey(GetConnectionProperty(name), defaultValue); }

		/// <summary>A property read as an int (its default when not set).</summary>
		public int L(string name, int defaultValue) { return TextHelpers.Es(GetConnectionProperty(name), defaultValue); }

		/// <summary>The input of an operation: the connection's properties.</summary>
		public NamedValueRow Input() {
			NamedValueRow input = EmptyRowFactory.M();
			foreach(KeyValuePair<string, string> property in properties) {
				input.mK(property.Key, property.Value);
			}
			return input;
		}

		public CatalogInfo[] GetCatalogs() { return i(); }
		public CatalogInfo[] i() { return new CatalogInfo[] { new CatalogInfo(Catalog, null) }; }
		public SchemaInfo[] GetSchemas(string catalog) { return f(catalog); }

		public SchemaInfo[] f(string catalog) {
			return catalog == null || TextHelpers.ED(catalog, Catalog) ? new SchemaInfo[] { new SchemaInfo(Catalog, Schema, null) } : new SchemaInfo[0];
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) { return B(catalog, schema, table, new string[] { "TABLE" }, null).u(); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return k(catalog, schema, view).u(); }

		/// <summary>The tables and views of the given types (all when types is null) whose name is table (all when null).</summary>
		public Vm B(string catalog, string schema, string table, string[] types, xn options) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(Script script in Scripts().Values) {
				string type = script.Operations.G() == 1 && script.Operations.v("GET") != null ? "VIEW" : "TABLE";
				if(script.IsTable && (table == null || TextHelpers.ED(table, script.Name)) && (types == null || Array.Exists(types, t => TextHelpers.ED(t, type)))) {
					tables.Add(new TableInfo(Catalog, Schema, script.Name, type, null, script.Description, false, null));
				}
			}
			Vm list = new Vm(tables);
			if(options == null || options.M) {
				list.o();
			}
			return list;
		}

		public Vm a(string catalog, string schema, string table, string[] types, xn options) { return B(catalog, schema, table, types, options); }
		public Vm k(string catalog, string schema, string view) { return B(catalog, schema, view, new string[] { "VIEW" }, null); }
		public Vm W(string catalog, string schema, string table, bool hidden) { return B(catalog, schema, table, null, null); }

		/// <summary>A table's columns (its inputs are pseudo columns); a system table's are SystemTableDataAccess's. An unknown table has none.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			if(table != null && table.StartsWith("sys_", StringComparison.OrdinalIgnoreCase)) {
				return new SystemTableDataAccess(this).GetColumns(catalog, schema, table);
			}
			Script script = Script(table);
			return script == null ? new ColumnInfo[0] : script.Columns.ToArray();
		}

		public TableColumns R(string catalog, string schema, string table) { return new TableColumns(GetColumns(catalog, schema, table)); }
		public ColumnInfo[] a(string catalog, string schema, string table, xo options) { return GetColumns(catalog, schema, table); }

		/// <summary>The procedures: all when procedure is null.</summary>
		public ProcedureInfoList q(string catalog, string schema, string procedure, bool functions) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach(Script script in Scripts().Values) {
				if(!script.IsTable && (procedure == null || TextHelpers.ED(procedure, script.Name))) {
					procedures.Add(new SpInfo(Catalog, Schema, script.Name, "PROCEDURE", script.Description, null));
				}
			}
			return new ProcedureInfoList(procedures);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return q(catalog, schema, procedure, false).u(); }

		/// <summary>A procedure's inputs as its parameters (1: input).</summary>
		public ProcedureParameterInfoList s(string catalog, string schema, string procedure) {
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			foreach(SpInfo info in q(catalog, schema, procedure, false)) {
				foreach(ColumnInfo column in Script(info.GetProcedureName()).Columns) {
					parameters.Add(new SpParameterInfo(column.GetOrdinal(), info.GetProcedureName(), Catalog, Schema, info.GetProcedureName(), column.GetColumnName(), 1, column.GetDataType(), column.GetColumnSize(), 0, 0, true,
						TextHelpers.Ey(column.GetExtraInfo("required"), false), ColumnDescriptions.n(column.GetDataType()), column.GetDescription(), null));
				}
			}
			return new ProcedureParameterInfoList(parameters);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return s(catalog, schema, procedure).u(); }

		/// <summary>The tables have no indexes.</summary>
		public IndexInfoList o(string catalog, string schema, string table) { return new IndexInfoList(new IndexInfo[0]); }

		/// <summary>
		/// The foreign keys of the columns that reference another table's column (references="Table.Column"): those of
		/// table (keyType 1, imported) or those that reference table (2, exported).
		/// </summary>
		public ForeignKeyInfo[] L(string catalog, string schema, string table, int keyType) {
			List<ForeignKeyInfo> keys = new List<ForeignKeyInfo>();
			foreach(Script script in Scripts().Values) {
				foreach(ColumnInfo column in script.Columns) {
					string[] target = TextHelpers.P(column.GetReference(), true, ".", false);
					if(target == null || target.Length != 2) {
						continue;
					}
					if((keyType == 1 && TextHelpers.ED(script.Name, table)) || (keyType == 2 && TextHelpers.ED(target[0], table))) {
						keys.Add(new ForeignKeyInfo(1, Catalog, Schema, target[0], target[1], Catalog, Schema, script.Name, column.GetColumnName(), null,
							string.Format("FK_{0}_{1}_REF_{2}_{3}", script.Name, column.GetColumnName(), target[0], target[1]), 7, null));
					}
				}
			}
			return keys.ToArray();
		}

		public object GetDbOption(DbOptions option) { return ProviderRegistry.f.GetConfigAsObject(option); }
		public DbOption SM() { return new DbOption(ProviderRegistry.f); }
		public bool AT(DbOptions option, bool defaultValue) { return ProviderRegistry.f.GetConfigAsBoolean(option, defaultValue); }
		public string AI(DbOptions option, string defaultValue) { return ProviderRegistry.f.GetConfigAsString(option, defaultValue); }
		public string c(DbOptions option) { return ProviderRegistry.f.GetConfigAsString(option, ""); }
		public object nn(DbOptions option) { return ProviderRegistry.f.GetConfigAsObject(option); }

		/// <summary>Whether the provider has a SQL capability (none are set).</summary>
		public bool nI(string capability) {
			return Array.Exists(ProviderRegistry.f.GetConfigAsStringArray(DbOptions.CustomizedCapabilities), c => TextHelpers.ED(c, capability));
		}

		/// <summary>The source's own data types (none beyond the engine's).</summary>
		public IDataTypeExtension ML() { return null; }

		/// <summary>A warning of a listing (its text and level), written to the trace.</summary>
		public void AJ(string message, int level) {
			System.Diagnostics.Trace.WriteLine(message, "YouTube");
		}

		/// <summary>The result of the last INSERT, UPDATE or DELETE: the part's tables take none, so there is none.</summary>
		public LastWriteResult Vm() { return null; }

		/// <summary>The store of kept results (LastResultInfo): none is kept.</summary>
		public pI a() { return new pI(); }

		/// <summary>The connection of the replication store: the part keeps none.</summary>
		public object WM() { return null; }

		public void RegisterFunction(IFunction function) { functions.Register(function); }
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return functions; }
		public ILogger GetLogger() { return null; }
	}

	/// <summary>The functions registered on a connection, by name (ignoring case); none is server-side.</summary>
	internal sealed class FunctionTable : IFunctionResolver {
		private readonly KeyValueMap<string, IFunction> functions = new KeyValueMap<string, IFunction>(StringComparer.OrdinalIgnoreCase);

		public IFunction ResolveFunction(SqlFormulaColumn formula) { return functions.Get(formula.GetColumnName()); }
		public IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior) { return functions.Get(name); }
		public void Register(IFunction function) { functions.Put(function.GetName(), function); }
		public bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula) { return false; }
	}
}
