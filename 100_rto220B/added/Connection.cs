using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Data.CData.Twitter;
using EvdeFen.Sql;

namespace rto220B {
	/// <summary>
	/// The provider's connection: its properties (from a connection string; names ignore case), its options (ProviderRegistry.Y),
	/// its tables (the table scripts, TableScripts: a script with a POST, MERGE or DELETE part is a table, else a view)
	/// and their columns (the scripts' attr elements), its procedures (the .MIROREL scripts) and their parameters
	/// (their input and output elements).
	/// </summary>
	internal class TwitterDataConnection : IDataConnection {
		internal const string Catalog = "CData";
		internal const string Schema = "Twitter";

		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

		public TwitterDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
		}

		public string GetCatalogName() {
			return Catalog;
		}

		public string GetSchemaName() {
			return Schema;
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

		/// <summary>
		/// Whether the connection lets an operation of a kind (insert, ...) run: no property of this connection limits
		/// them, so every kind may run.
		/// </summary>
		public void g(string kind, string operation) {
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(Catalog, null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(Catalog, Schema, null) };
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(string name in Scripts.Names(".RSD")) {
				if(table == null || TextHelpers.vs(name, table)) {
					string script = Scripts.Get(name + ".RSD");
					bool writable = Regex.IsMatch(script, "method=\"(POST|MERGE|DELETE)\"");
					tables.Add(new TableInfo(Catalog, Schema, name, writable ? "TABLE" : "VIEW", null, Scripts.Description(script), false, null));
				}
			}
			return tables.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return Array.FindAll(GetTables(catalog, schema, view), info => info.GetTableType() == "VIEW");
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Scripts.Columns(table, false);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach(string name in Scripts.Names(".MIROREL")) {
				if(procedure == null || TextHelpers.vs(name, procedure)) {
					procedures.Add(new SpInfo(Catalog, Schema, name, "PROCEDURE", Scripts.Description(Scripts.Get(name + ".MIROREL")), null));
				}
			}
			return procedures.ToArray();
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			string script = Scripts.Get(procedure + ".MIROREL");
			if(script == null) {
				return parameters.ToArray();
			}
			foreach(Match element in Regex.Matches(script, "<(input|output)\\s([^>]*?)/>")) {
				Dictionary<string, string> values = Scripts.Values(element.Groups[2].Value);
				bool input = element.Groups[1].Value == "input";
				parameters.Add(new SpParameterInfo(parameters.Count, procedure, Catalog, Schema, procedure, Scripts.Value(values, "name"), input ? 1 : 2, 16, 2000, 0, 0, true,
					TextHelpers.vx(Scripts.Value(values, "required"), false), "string", Scripts.Value(values, "description") ?? Scripts.Value(values, "desc"), null));
			}
			return parameters.ToArray();
		}

		public object GetDbOption(DbOptions option) {
			return ProviderRegistry.Y.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// The table scripts (TableScripts) as the provider reads them: the tables (.RSD) and procedures (.MIROREL) by
	/// title (system scripts, SYS_*, are not listed), a table's columns (its attr elements: name, xs:type, key,
	/// readonly, columnsize, desc, references, default as "info:default", and its other: values as extra info; with
	/// its input elements as pseudo columns, IsPseudoColumn, when asked).
	/// </summary>
	internal static class Scripts {
		private static readonly Regex Attributes = new Regex("([\\w:#@]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s/>]+))");

		public static string Get(string file) {
			return TableScripts.GetDefault().GetScript(file);
		}

		public static List<string> Names(string extension) {
			List<string> names = new List<string>();
			foreach(string key in TableScripts.GetDefault().GetScriptNames()) {
				if(key.EndsWith(extension) && !key.StartsWith("SYS_")) {
					names.Add(Title(Get(key)));
				}
			}
			names.Sort(StringComparer.OrdinalIgnoreCase);
			return names;
		}

		public static string Title(string script) {
			return Regex.Match(script, "<mirorel:info\\s+title=\"([^\"]*)\"").Groups[1].Value;
		}

		public static string Description(string script) {
			Match info = Regex.Match(script, "<mirorel:info\\s+title=\"[^\"]*\"\\s+description=\"([^\"]*)\"");
			return info.Success ? info.Groups[1].Value : null;
		}

		public static ColumnInfo[] Columns(string table, bool withInputs) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			string script = Get(table + ".RSD");
			if(script == null) {
				return columns.ToArray();
			}
			string name = Title(script);
			foreach(Match element in Regex.Matches(script, "<(attr|input)\\s([^>]*?)/>")) {
				bool input = element.Groups[1].Value == "input";
				if(input && !withInputs) {
					continue;
				}
				Dictionary<string, string> values = Values(element.Groups[2].Value);
				List<string> extraInfo = new List<string>();
				foreach(KeyValuePair<string, string> value in values) {
					if(value.Key.StartsWith("other:")) {
						extraInfo.Add(value.Key);
						extraInfo.Add(value.Value);
					}
				}
				if(values.ContainsKey("default")) {
					extraInfo.Add("info:default");
					extraInfo.Add(values["default"]);
				}
				if(input) {
					extraInfo.Add("IsPseudoColumn");
					extraInfo.Add("true");
				}
				int dataType = DataType(Value(values, "xs:type"));
				int size = TextHelpers.vY(Value(values, "columnsize"), dataType == 16 ? 2000 : 0);
				columns.Add(new ColumnInfo(columns.Count, TwitterDataConnection.Catalog, TwitterDataConnection.Schema, name, Value(values, "name"), dataType, size, 0, 0, false, false, false, true,
					TextHelpers.vx(Value(values, "readonly"), false), TextHelpers.vx(Value(values, "key"), false), false, Value(values, "desc") ?? Value(values, "description"), Value(values, "references"), extraInfo));
			}
			return columns.ToArray();
		}

		/// <summary>The System.Data.DbType of a script type (text for any other).</summary>
		private static int DataType(string type) {
			switch((type ?? "").ToLowerInvariant()) {
				case "boolean": case "bool": return 3;
				case "date": return 5;
				case "datetime": return 6;
				case "int": case "integer": return 11;
				case "long": return 12;
				default: return 16;
			}
		}

		internal static Dictionary<string, string> Values(string text) {
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach(Match value in Attributes.Matches(text)) {
				values[value.Groups[1].Value] = value.Groups[2].Success ? value.Groups[2].Value : value.Groups[3].Success ? value.Groups[3].Value : value.Groups[4].Value;
			}
			return values;
		}

		internal static string Value(Dictionary<string, string> values, string name) {
			string value;
			return values.TryGetValue(name, out value) ? value : null;
		}
	}

	/// <summary>
	/// The connection properties the operations read: the access token (e) and its secret (n), the default search
	/// terms (y); R puts the connection's properties into an operation's settings under the names the operations read
	/// (those the settings lack), b the pseudo columns' values into a row template.
	/// </summary>
	internal static class ConnectionProperties {
		private static readonly string[,] Names = {
			{ "OAuthAccessToken", "token" }, { "OAuthAccessTokenSecret", "secret_key" }, { "OAuthClientId", "oauth_client_id" },
			{ "OAuthClientSecret", "oauth_client_secret" }, { "UseAppOnlyAuthentication", "use_app_only_authentication" },
			{ "CallbackURL", "callbackurl" }, { "OAuthVerifier", "verifier" }, { "AuthToken", "authtoken" }, { "AuthKey", "authkey" },
			{ "AuthMode", "authmode" }, { "Timeout", "timeout" }, { "MaxRateLimitDelay", "maxRateLimitDelay" }, { "IsPremiumTwitter", "ispremiumtwitter" },
			{ "StreamPageSize", "streampagesize" }, { "StreamTimeout", "streamtimeout" }, { "StreamReadDuration", "streamreadduration" },
			{ "PseudoColumns", "pseudocolumns" }, { "Verbosity", "verbosity" }, { "Logfile", "logfile" }, { "SSLServerCert", "SSLCert" },
			{ "ProxyServer", "proxy_server" }, { "ProxyPort", "proxy_port" }, { "ProxyUser", "proxy_user" }, { "ProxyPassword", "proxy_password" },
			{ "ProxyAutoDetect", "proxy_auto" }, { "ProxySSLType", "proxy_ssltype" }, { "FirewallServer", "firewall_server" },
			{ "FirewallType", "firewall_type" }, { "FirewallUser", "firewall_user" }, { "FirewallPassword", "firewall_password" },
			{ "FirewallPort", "firewall_port" }, { "UserAgent", "useragent" }
		};

		public static string e(TwitterDataConnection connection) {
			return connection.GetConnectionProperty("OAuthAccessToken");
		}

		public static string n(TwitterDataConnection connection) {
			return connection.GetConnectionProperty("OAuthAccessTokenSecret");
		}

		public static string y(TwitterDataConnection connection) {
			return connection.GetConnectionProperty("SearchTerms");
		}

		public static void R(OperationContext context, NamedValueItem settings) {
			Put((TwitterDataConnection)context.WJ("connection"), settings);
		}

		internal static void Put(TwitterDataConnection connection, NamedValueItem settings) {
			if(connection == null) {
				return;
			}
			for(int i = 0; i < Names.GetLength(0); i++) {
				string value = connection.GetConnectionProperty(Names[i, 0]);
				if(!TextHelpers.lk(value) && TextHelpers.lk(settings.WA(Names[i, 1]))) {
					settings.Jo(Names[i, 1], value);
				}
			}
		}

		/// <summary>Puts the values given for the query table's pseudo columns (its inputs) into a row template.</summary>
		public static void b(NamedValueItem template, OperationContext context) {
			SqlParser query = (SqlParser)context.WJ("query");
			if(query == null || query.IsStoredProcedure()) {
				return;
			}
			foreach(ColumnInfo column in Scripts.Columns(query.GetStatement().GetTableName(), true)) {
				if(TextHelpers.vx(column.GetExtraInfo("IsPseudoColumn"), false)) {
					string value = StatementHelpers.uI(query.GetStatement().GetCriteria(), column.GetColumnName()) ?? context.WD(column.GetColumnName());
					if(!TextHelpers.lk(value)) {
						template.Jo(column.GetColumnName(), value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Statement and metadata helpers: a table's columns with its pseudo columns (a) and as a set (K), the value a
	/// statement gives a column (uF: an INSERT's, uI: a condition's that every row meets through ANDs, = or IN of one
	/// value), whether an operator is in a list of supported ones (uB), a column of a set (O), and the request settings
	/// of the connection (wF).
	/// </summary>
	internal static class StatementHelpers {
		public static ColumnInfo[] a(TwitterDataConnection connection, string catalog, string schema, string table) {
			return Scripts.Columns(table, true);
		}

		public static TableColumns K(OperationContext context, string table) {
			return new TableColumns(a((TwitterDataConnection)context.WJ("connection"), null, null, table));
		}

		public static RequestSettings wF(TwitterDataConnection connection) {
			NamedValueItem settings = new dSO();
			ConnectionProperties.Put(connection, settings);
			return new RequestSettings(settings);
		}

		public static string uF(SqlCollection<SqlColumn> columns, string name) {
			foreach(SqlColumn column in columns) {
				if(TextHelpers.vs(column.GetColumnName(), name) && column.GetValueExpr() != null) {
					return column.GetValueExpr().Evaluate().GetValueAsString(null);
				}
			}
			return null;
		}

		public static string uI(SqlConditionNode criteria, string name) {
			SqlCondition pair = criteria as SqlCondition;
			if(pair != null) {
				return pair.GetLogicOp() != SqlLogicalOperator.And ? null : uI(pair.GetLeft() as SqlConditionNode, name) ?? uI(pair.GetRight() as SqlConditionNode, name);
			}
			SqlCriteria single = criteria as SqlCriteria;
			if(single == null || !(single.GetLeft() is SqlColumn) || !TextHelpers.vs(((SqlColumn)single.GetLeft()).GetColumnName(), name)) {
				return null;
			}
			if(single.GetOperator() == ComparisonType.EQUAL && single.GetRight() != null) {
				return single.GetRight().Evaluate().GetValueAsString(null);
			}
			SqlExpressionList list = single.GetRight() as SqlExpressionList;
			if(single.GetOperator() == ComparisonType.IN && list != null && list.GetExprList().Length == 1) {
				List<string> values = new List<string>();
				foreach(SqlExpression item in list.GetExprList()) {
					values.Add(item.Evaluate().GetValueAsString(""));
				}
				return string.Join(",", values.ToArray());
			}
			return null;
		}

		public static bool uB(string supportedOperators, ComparisonType op) {
			return Array.IndexOf(TextHelpers.TY(supportedOperators ?? "", ","), SqlCriteria.GetOperatorAsString(op)) >= 0;
		}

		public static ColumnInfo O(string column, TableColumns columns) {
			return columns.H(column);
		}
	}

	/// <summary>A table's columns by name (ignoring case): H and HJ give one (an empty column when it has none), hA an extra value.</summary>
	internal sealed class TableColumns {
		private readonly ColumnInfo[] columns;

		public TableColumns(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public ColumnInfo H(string name) {
			return Array.Find(columns, column => TextHelpers.vs(column.GetColumnName(), name)) ?? new ColumnInfo();
		}

		public ColumnInfo HJ(string name) {
			return H(name);
		}

		public string hA(ColumnInfo column, string name) {
			return column == null ? null : column.GetExtraInfo(name);
		}
	}
}
