using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// The provider's connection: its properties (from a connection string; names ignore case), the runner of the
	/// operations its scripts (ScriptStore) name, and its tables and columns: the scripts' tables (Folders, Sheets,
	/// Spreadsheets, their columns from the scripts), and the sheets the table listing (ListSheetsOperation) finds, whose columns the
	/// sheet's leading rows give (SheetColumnsOperation). pu gives the rows of other tables, wf reads a boolean property, k checks an
	/// operation's kind.
	/// </summary>
	internal class GoogleSheetsConnection : IDataConnection {
		private const string Catalog = "GoogleSheets";
		private static readonly Dictionary<string, Type> Operations = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase) {
			{ "googlesheetsadoListTables", typeof(ListSheetsOperation) },
			{ "googlesheetsadoListColumns", typeof(SheetColumnsOperation) },
			{ "googlesheetsadoListSheets", typeof(ListSpreadsheetsOperation) },
			{ "googlesheetsadoSelect", typeof(SheetSelectOperation) },
			{ "googlesheetsadoInsert", typeof(InsertOperation) },
			{ "googlesheetsadoDelete", typeof(DeleteOperation) },
			{ "googlesheetsadoTestConnection", typeof(TestConnectionOperation) },
			{ "googlesheetsadoExecuteOperation", typeof(ExecuteOperation) }
		};

		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyValueMap<string, ColumnInfo[]> columns = new KeyValueMap<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		private readonly OtherTableRows store;
		private List<TableInfo> tables;

		public GoogleSheetsConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
			store = new OtherTableRows(this);
		}

		/// <summary>
		/// Runs an operation the scripts name with the connection's properties and the input values (the statement and
		/// the state store are handed to it); the rows it writes are in the returned context.
		/// </summary>
		internal jlb Run(string operation, jcx input, SqlParser query, StateStore state) {
			Type type;
			if(!Operations.TryGetValue(operation ?? "", out type)) {
				throw new Tn("500", "The operation [" + operation + "] is not supported.");
			}
			jcx settings = new jcx();
			foreach(KeyValuePair<string, string> property in properties) {
				settings.qK(property.Key, property.Value);
			}
			if(input != null) {
				xa.qs(input, settings, true);
			}
			jlb context = new jlb(settings);
			context.qO("connection", this);
			context.qO("query", query);
			context.qO("StateStore", state ?? new StateStore());
			((IOperation)Activator.CreateInstance(type)).fp(context);
			return context;
		}

		/// <summary>The rows of a table (SELECT *).</summary>
		internal jcx[] Query(string table) {
			SqlParser query = SqlParser.Parse("SELECT * FROM [" + table.Replace("]", "]]") + "]");
			return GoogleSheetsDataAccess.Select(this, query).ToArray(typeof(jcx));
		}

		public string GetCatalogName() {
			return Catalog;
		}

		public string GetSchemaName() {
			return Catalog;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(Catalog, null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(Catalog, Catalog, null) };
		}

		/// <summary>The tables (all, or the one of that name): the scripts' tables, then the sheets.</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			if(tables == null) {
				List<TableInfo> listed = new List<TableInfo>();
				foreach(string name in Scripts.Tables()) {
					listed.Add(new TableInfo(Catalog, Catalog, name, "VIEW", null, null, false, null));
				}
				foreach(jcx row in Run("googlesheetsadoListTables", null, null, null).Rows) {
					List<string> extraInfo = new List<string>();
					foreach(KeyValuePair<string, string> item in row.tw()) {
						if(item.Key.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
							extraInfo.Add(item.Key);
							extraInfo.Add(item.Value);
						}
					}
					listed.Add(new TableInfo(Catalog, Catalog, row.yG("TableName"), row.yG("TableType"), null, null, false, extraInfo));
				}
				tables = listed;
			}
			return tables.FindAll(info => table == null || xa.wp(info.GetTableName(), table)).ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		/// <summary>
		/// A table's columns: a script's from its attributes; a sheet's are Id (its row number, the key) and the
		/// columns of the rows the definition operation (SheetColumnsOperation) gives.
		/// </summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			ColumnInfo[] known = columns.Get(table);
			if(known != null) {
				return known;
			}
			if(Scripts.Tables().Exists(name => xa.wp(name, table))) {
				known = Scripts.Columns(Catalog, table);
			} else {
				jcx input = new jcx();
				input.qK("TableName", table);
				RowList<jcx> rows = Run("googlesheetsadoListColumns", input, null, null).Rows;
				TableInfo info = GetTables(null, null, table.Contains("#") ? table.Substring(0, table.LastIndexOf('#')) : table)[0];
				string range = table.Contains("#") ? table.Substring(table.LastIndexOf('#') + 1) : info.GetExtraInfo("other:Range");
				string headerRow = wf("Header", true) ? (xa.hw(range) ? "1" : new A1Range(range).d().ToString()) : "0";
				List<ColumnInfo> list = new List<ColumnInfo>();
				list.Add(new ColumnInfo(0, Catalog, Catalog, info.GetTableName(), "Id", 11, 0, 0, 0, false, false, false, false, true, true, false, null, null, new List<string> { "other:headerindex", headerRow }));
				foreach(jcx row in rows) {
					list.Add(new ColumnInfo(list.Count, Catalog, Catalog, info.GetTableName(), row.yG("ColumnName"), xa.wS(row.yG("DataType"), 16), 255, 0, 0, false, false, false, true, false, false, false, null, null, null));
				}
				known = list.ToArray();
			}
			columns.Put(table, known);
			return known;
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach(string name in Scripts.Procedures()) {
				if(procedure == null || xa.wp(name, procedure)) {
					procedures.Add(new SpInfo(Catalog, Catalog, name, "PROCEDURE", Scripts.Title(name + ".MIROREL"), null));
				}
			}
			return procedures.ToArray();
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option) {
			return null;
		}

		public void RegisterFunction(IFunction function) {
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}

		/// <summary>The rows of other tables for the statements that read them.</summary>
		public OtherTableRows pu() {
			return store;
		}

		public bool wf(string name, bool defaultValue) {
			return xa.wF(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>
		/// Checks that the connection lets an operation of a kind (insert, update, delete; OperationKinds.f for local files) run:
		/// no property of this connection limits them.
		/// </summary>
		public void k(string kind, string operation) {
		}
	}

	/// <summary>The kinds of operations GoogleSheetsConnection.k checks: f, one that reads or writes a local file.</summary>
	internal static class OperationKinds {
		public const string f = "file";
	}

	/// <summary>
	/// The rows of other tables for a statement: U gives a table's rows (read when they are first asked for), j and F
	/// the rows given with a statement for a table (none are given through this connection), Results the rows a
	/// statement wrote from another table's rows (StatementHelper.l).
	/// </summary>
	internal sealed class OtherTableRows {
		private readonly GoogleSheetsConnection connection;

		public OtherTableRows(GoogleSheetsConnection connection) {
			this.connection = connection;
		}

		public RowList<jcx> Results;

		public SourceTableRows U(SqlTable table) {
			return new SourceTableRows(connection, table.GetName());
		}

		public bool j(string table) {
			return false;
		}

		public jcx[] F(string table) {
			return new jcx[0];
		}
	}

	/// <summary>
	/// Reads the scripts (ScriptStore): the tables (a .RSD that is no system table), the procedures (a .MIROREL), a table's
	/// columns (its attr elements: name, xs:type, key, readonly, desc and the other: values as extra info), and the
	/// operation a script runs for a method with the values it sets (mirorel:set, and those of a mirorel:check whose
	/// input is given).
	/// </summary>
	internal static class Scripts {
		private static readonly Regex Attributes = new Regex("([\\w:#]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)')");

		public static List<string> Tables() {
			List<string> names = new List<string>();
			foreach(string key in ScriptStore.R().d()) {
				if(key.EndsWith(".RSD") && !key.StartsWith("SYS_")) {
					names.Add(Title(key));
				}
			}
			return names;
		}

		public static List<string> Procedures() {
			List<string> names = new List<string>();
			foreach(string key in ScriptStore.R().d()) {
				if(key.EndsWith(".MIROREL") && !key.StartsWith("SYS_")) {
					names.Add(Title(key));
				}
			}
			return names;
		}

		/// <summary>The title of a script (its info element's), or the key's name.</summary>
		public static string Title(string key) {
			string script = ScriptStore.R().Y(key.Contains(".") ? key : key + ".RSD");
			Match info = script == null ? Match.Empty : Regex.Match(script, "<mirorel:info\\s+title=\"([^\"]*)\"");
			return info.Success ? info.Groups[1].Value : key.Substring(0, key.IndexOf('.'));
		}

		public static ColumnInfo[] Columns(string catalog, string table) {
			List<ColumnInfo> list = new List<ColumnInfo>();
			foreach(Match attr in Regex.Matches(ScriptStore.R().Y(table + ".RSD"), "<attr\\s((?:[^>\"]|\"[^\"]*\")*?)/>")) {
				Dictionary<string, string> values = Values(attr.Groups[1].Value);
				List<string> extraInfo = new List<string>();
				foreach(KeyValuePair<string, string> value in values) {
					if(value.Key.StartsWith("other:")) {
						extraInfo.Add(value.Key);
						extraInfo.Add(value.Value);
					}
				}
				string type;
				values.TryGetValue("xs:type", out type);
				int dataType = type == "datetime" ? 6 : type == "boolean" ? 3 : type == "long" ? 12 : type == "integer" ? 11 : 16;
				list.Add(new ColumnInfo(list.Count, catalog, catalog, Title(table), values["name"], dataType, dataType == 16 ? 255 : 0, 0, 0, false, false, false, true, Flag(values, "readonly"), Flag(values, "key"), false, Value(values, "desc"), null, extraInfo));
			}
			return list.ToArray();
		}

		/// <summary>The operation a script runs for the method (GET, POST, MERGE, DELETE; the whole script when it has no part for methods), with the values it sets into the settings.</summary>
		public static string Operation(string key, string method, jcx settings) {
			string script = ScriptStore.R().Y(key);
			if(script == null) {
				return null;
			}
			Match part = Regex.Match(script, "<mirorel:script method=\"" + method + "\">(.*?)</mirorel:script>", RegexOptions.Singleline);
			string body = part.Success ? part.Groups[1].Value : Regex.Match(script, "</mirorel:info>(.*)", RegexOptions.Singleline).Groups[1].Value;
			if(!part.Success && body.Contains("method=")) {
				return null;
			}
			foreach(Match step in Regex.Matches(body, "<mirorel:check attr=\"_input\\.([^\"]*)\">(.*?)</mirorel:check>|<mirorel:set\\s([^>]*?)/>", RegexOptions.Singleline)) {
				if(step.Groups[1].Success) {
					if(!xa.hw(settings.yG(step.Groups[1].Value))) {
						foreach(Match set in Regex.Matches(step.Groups[2].Value, "<mirorel:set\\s([^>]*?)/>")) {
							Set(set.Groups[1].Value, settings);
						}
					}
				} else {
					Set(step.Groups[3].Value, settings);
				}
			}
			Match op = Regex.Match(body, "op=\"([^\"]*)\"");
			return op.Success ? op.Groups[1].Value : null;
		}

		/// <summary>The default values of a script's inputs, for the inputs the settings do not have; a required input without a value is refused.</summary>
		public static void Defaults(string key, jcx settings) {
			foreach(Dictionary<string, string> values in Inputs(key)) {
				string name = Value(values, "name");
				if(values.ContainsKey("default") && name != null && xa.hw(settings.yG(name))) {
					settings.qK(name, values["default"]);
				}
				if(xa.wp(Value(values, "required"), "true") && name != null && xa.hw(settings.yG(name))) {
					throw new Tn("500", "The input [" + name + "] is required.");
				}
			}
		}

		/// <summary>The attributes of each of a script's inputs.</summary>
		public static IEnumerable<Dictionary<string, string>> Inputs(string key) {
			foreach(Match input in Regex.Matches(ScriptStore.R().Y(key) ?? "", "<input\\s([^>]*?)/>")) {
				yield return Values(input.Groups[1].Value);
			}
		}

		private static void Set(string text, jcx settings) {
			Dictionary<string, string> values = Values(text);
			settings.qK(values["attr"], Value(values, "value"));
		}

		private static Dictionary<string, string> Values(string text) {
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach(Match value in Attributes.Matches(text)) {
				values[value.Groups[1].Value] = value.Groups[2].Success ? value.Groups[2].Value : value.Groups[3].Value;
			}
			return values;
		}

		internal static string Value(Dictionary<string, string> values, string name) {
			string value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		private static bool Flag(Dictionary<string, string> values, string name) {
			return xa.wF(Value(values, name), false);
		}
	}
}
