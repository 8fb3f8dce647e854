using System;
using System.Collections.Generic;
using System.Data.CData.Shopify;
using System.IO;
using System.Xml.Linq;
using EvdeFen.Sql;

namespace ShopifyConnector {
	/// <summary>
	/// The provider's data connection: its settings are those of ShopifyConnectionStringBuilder (ShopUrl, AuthScheme,
	/// AccessToken, OAuthAccessToken, Schema, Location, IncludeCustomFields, UseBulkApi, MaxPointsPerCall, ...; a name
	/// not among them is read from the connection string as given). Its catalogue goes through its data access
	/// (DataAccessFactory.CreateDataAccess); its options are those of the part's option builders; State holds what
	/// its requests keep between calls.
	/// </summary>
	internal class ConnectionInfo : IDataConnection {
		private readonly ShopifyConnectionStringBuilder settings;
		private readonly Dictionary<string, string> given = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly CatalogConnection catalog = new CatalogConnection();
		private IDataAccess dataAccess;
		internal readonly KeyValueMap<string, object> State = new KeyValueMap<string, object>();

		public ConnectionInfo(string connectionString) {
			settings = new ShopifyConnectionStringBuilder(connectionString);
			ConnectionStringReader reader = new ConnectionStringReader(connectionString);
			ConnectionStringPair pair;
			while ((pair = reader.Next()) != null) {
				given[pair.Key.Replace(" ", "")] = pair.Value;
			}
		}

		/// <summary>The connection's data access: the chain of its layers, made once.</summary>
		public IDataAccess DataAccess() {
			if (dataAccess == null) {
				foreach (string name in (string[])DataAccessFactory.OptionBuilder.GetConfigAsObject(DbOptions.RequiredConnectionProperties)) {
					if (StringUtil.wy(GetConnectionProperty(name))) {
						throw new ApiException("MissingProperty", "The connection property '{0}' is required.", name);
					}
				}
				dataAccess = DataAccessFactory.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
			}
			return dataAccess;
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return "Shopify";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			ItemList<string> names = new ItemList<string>();
			foreach (string keyword in settings.Keys) {
				names.Add(keyword.Replace(" ", ""));
			}
			return names;
		}

		public string GetConnectionProperty(string name) {
			object value;
			if (name != null && settings.TryGetValue(name.Replace(" ", ""), out value) && value != null) {
				return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			string text;
			return name != null && given.TryGetValue(name.Replace(" ", ""), out text) ? text : null;
		}

		public void SetConnectionProperty(string name, string value) {
			given[name.Replace(" ", "")] = value;
			try {
				settings[name] = value;
			} catch (ArgumentException) {
			}
		}

		public int gY(string name, int defaultValue) {
			return StringUtil.xq(GetConnectionProperty(name), defaultValue);
		}

		public bool gF(string name, bool defaultValue) {
			return StringUtil.xf(GetConnectionProperty(name), defaultValue);
		}

		public bool GetBool(string name, bool defaultValue) {
			return gF(name, defaultValue);
		}

		/// <summary>The connection's temporary tables (#TEMP), which statements fill and read.</summary>
		public CatalogConnection kO() {
			return catalog;
		}

		/// <summary>Notes the operation that runs and its kind (the part keeps no log of them).</summary>
		public void V(string kind, string operation) {
		}

		/// <summary>The folder of the table scripts (Location).</summary>
		internal string Location() {
			return Environment.ExpandEnvironmentVariables(GetConnectionProperty("Location") ?? "");
		}

		public CatalogInfo[] GetCatalogs() {
			return DataAccess().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return DataAccess().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return DataAccess().GetTables(catalog, schema, table, new[] { "TABLE" });
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return DataAccess().GetTables(catalog, schema, view, new[] { "VIEW" });
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return DataAccess().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		/// <summary>The option of the schema's option set (ShopifyProviderOptions), else of DataAccessFactory's.</summary>
		public object GetDbOption(DbOptions option) {
			Type type = DataAccessFactory.OptionBuilder.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass) as Type;
			if (type != null) {
				SchemaOptionsExtensionBase extension = (SchemaOptionsExtensionBase)Activator.CreateInstance(type);
				extension.SetDataConnection(this);
				extension.Initialize();
				object value = extension.GetConfig(option);
				if (value != null) {
					return value;
				}
			}
			return DataAccessFactory.OptionBuilder.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The Shopify provider takes no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>The columns of a table: c (GetColumns) all, f (GetColumn) one by name (any case, null if none), h whether it has one.</summary>
	internal class ColumnSetInfo {
		private readonly ColumnInfo[] columns;

		public ColumnSetInfo(ColumnInfo[] columns) {
			this.columns = columns;
		}

		public ColumnInfo[] c() {
			return columns;
		}

		public ColumnInfo[] GetColumns() {
			return columns;
		}

		public ColumnInfo f(string name) {
			foreach (ColumnInfo column in columns) {
				if (StringUtil.xy(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}

		public ColumnInfo GetColumn(string name) {
			return f(name);
		}

		public bool h(string name, string alias) {
			return f(name) != null || f(alias) != null;
		}
	}

	/// <summary>
	/// The temporary tables of a connection (a name ending in #TEMP): the rows INSERT statements put in them, read by
	/// the statements that name them (n).
	/// </summary>
	internal class CatalogConnection {
		private readonly Dictionary<string, List<DataRecord>> tables = new Dictionary<string, List<DataRecord>>(StringComparer.OrdinalIgnoreCase);

		public void Add(string table, DataRecord row) {
			List<DataRecord> rows;
			if (!tables.TryGetValue(table, out rows)) {
				rows = new List<DataRecord>();
				tables[table] = rows;
			}
			rows.Add(row);
		}

		public TempTableRows n(SqlTable table) {
			List<DataRecord> rows;
			return new TempTableRows(tables.TryGetValue(table.GetName(), out rows) ? rows.ToArray() : new DataRecord[0]);
		}
	}

	/// <summary>The rows of a temporary table.</summary>
	internal class TempTableRows {
		public readonly DataRecord[] Rows;

		public TempTableRows(DataRecord[] rows) {
			Rows = rows;
		}
	}

	/// <summary>Reads the rows of a temporary table (r): the table a value names ("Items#TEMP").</summary>
	internal static class mKv {
		public static DataRecord[] r(CatalogConnection catalog, string value, string column, string childTable, bool a, bool b) {
			return catalog.n(new SqlTable(value.Trim())).Rows;
		}
	}

	/// <summary>The names of the data types (o: the name of a type code, the System.Data.DbType numbers; Code the other way).</summary>
	internal static class miF {
		private static readonly string[] Names = { "", "binary", "tinyint", "boolean", "", "date", "datetime", "decimal", "double", "", "smallint", "integer", "bigint", "object", "", "float", "string", "time", "", "", "", "numeric" };

		public static string o(int type) {
			return type >= 0 && type < Names.Length ? Names[type] : "";
		}

		public static int Code(string name) {
			string type = StringUtil.wf(name) ?? "";
			if (type == "int" || type == "int32") {
				return 11;
			}
			if (type == "long" || type == "int64") {
				return 12;
			}
			if (type == "bool") {
				return 3;
			}
			int index = Array.IndexOf(Names, type);
			return index > 0 ? index : 16;
		}
	}

	/// <summary>The content of a file a value names (m), for an upload.</summary>
	internal static class Tr {
		public static byte[] m(IRequestContext context, string path, int kind) {
			return File.ReadAllBytes(path);
		}
	}

	/// <summary>
	/// A column of a table's definition: its name, type, description and extra information (e); w and m set its
	/// catalog and schema.
	/// </summary>
	internal class MetaFieldDefinition {
		public readonly string Name;
		public readonly string Type;
		public readonly string Label;
		public readonly string Description;
		public readonly List<KeyValuePair<string, string>> Extra = new List<KeyValuePair<string, string>>();
		public string Catalog;
		public string Schema;

		public MetaFieldDefinition(string name, string type, string label, string defaultValue, string description) {
			Name = name;
			Type = type;
			Label = label;
			Description = description;
		}

		public void e(string name, string value) {
			Extra.Add(new KeyValuePair<string, string>(name, value));
		}

		public void w(string catalog) {
			Catalog = catalog;
		}

		public void m(string schema) {
			Schema = schema;
		}

		public string Get(string name) {
			foreach (KeyValuePair<string, string> entry in Extra) {
				if (StringUtil.xy(entry.Key, name)) {
					return entry.Value;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// A table script of the Location folder (table.rsd, XML): the attributes of its "info" element are the table's
	/// information (one in the "other" namespace as other:name), its "attr" elements its columns (name, xs:type, key,
	/// readonly, columnsize, desc and other:* as extra information), and its "set" elements (attr, value) the inputs its
	/// operations get.
	/// </summary>
	internal class TableScript {
		public readonly string Name;
		public readonly List<KeyValuePair<string, string>> Info = new List<KeyValuePair<string, string>>();
		public readonly List<MetaFieldDefinition> Columns = new List<MetaFieldDefinition>();
		public readonly DataRecord Inputs = new DataRecord();

		private TableScript(string name) {
			Name = name;
		}

		public static string PathOf(ConnectionInfo connection, string file) {
			string folder = connection.Location();
			return StringUtil.wy(folder) ? null : Path.Combine(folder, file);
		}

		/// <summary>The script in the file, or null when the Location folder has none.</summary>
		public static TableScript Read(ConnectionInfo connection, string file) {
			string path = PathOf(connection, file);
			if (path == null || !File.Exists(path)) {
				return null;
			}
			TableScript script = new TableScript(Path.GetFileNameWithoutExtension(path));
			foreach (XElement element in XDocument.Load(path).Descendants()) {
				string kind = element.Name.LocalName;
				if (kind == "info") {
					foreach (XAttribute attribute in element.Attributes()) {
						if (!attribute.IsNamespaceDeclaration) {
							script.Info.Add(new KeyValuePair<string, string>(AttributeName(element, attribute), attribute.Value));
						}
					}
				} else if (kind == "attr" && element.Parent != null && element.Parent.Name.LocalName == "info") {
					MetaFieldDefinition column = new MetaFieldDefinition((string)element.Attribute("name"), null, null, null, (string)element.Attribute("desc"));
					foreach (XAttribute attribute in element.Attributes()) {
						if (!attribute.IsNamespaceDeclaration) {
							column.e(AttributeName(element, attribute), attribute.Value);
						}
					}
					script.Columns.Add(column);
				} else if (kind == "set" && element.Attribute("attr") != null) {
					script.Inputs.Add((string)element.Attribute("attr"), (string)element.Attribute("value"));
				}
			}
			return script;
		}

		private static string AttributeName(XElement element, XAttribute attribute) {
			string prefix = attribute.Name.Namespace == XNamespace.None ? null : element.GetPrefixOfNamespace(attribute.Name.Namespace);
			return prefix == "other" ? "other:" + attribute.Name.LocalName : attribute.Name.LocalName;
		}

		/// <summary>Writes a column as a row of a column listing: ColumnName, DataTypeName, IsKey, IsReadOnly, Description, ColumnSize and its extra information.</summary>
		public static void Describe(MetaFieldDefinition column, DataRecord row) {
			row.vr("ColumnName", column.Name);
			row.vr("DataTypeName", column.Type ?? column.Get("type") ?? "string");
			row.vr("IsKey", column.Get("key") ?? "false");
			row.vr("IsReadOnly", column.Get("readonly") ?? "false");
			row.vr("Description", column.Description);
			row.vr("ColumnSize", column.Get("columnsize"));
			foreach (KeyValuePair<string, string> extra in column.Extra) {
				if (extra.Key.StartsWith("other:", StringComparison.OrdinalIgnoreCase) || extra.Key == "namespace" || extra.Key == "value_type") {
					row.vr(extra.Key, extra.Value);
				}
			}
		}

		/// <summary>The names of the scripts of the Location folder.</summary>
		public static List<string> List(ConnectionInfo connection) {
			List<string> files = new List<string>();
			string folder = connection.Location();
			if (!StringUtil.wy(folder) && Directory.Exists(folder)) {
				foreach (string path in Directory.GetFiles(folder, "*.rsd")) {
					files.Add(Path.GetFileName(path));
				}
				files.Sort(StringComparer.OrdinalIgnoreCase);
			}
			return files;
		}
	}

	/// <summary>What the part's operations read from a context, a connection, a statement and a table's columns.</summary>
	internal static class ColumnInfoHelper {
		private static ConnectionInfo Connection(IRequestContext context) {
			return (ConnectionInfo)context.Wr("connection");
		}

		/// <summary>The table's information (an error when it has none and it is required).</summary>
		public static TableInfo K(IRequestContext context, string table, bool required) {
			return X(Connection(context), null, null, table, required, false);
		}

		public static TableInfo X(IDataConnection connection, string catalog, string schema, string table, bool required, bool views) {
			foreach (TableInfo info in connection.GetTables(catalog, schema, table)) {
				if (StringUtil.xy(info.GetTableName(), table)) {
					return info;
				}
			}
			if (required) {
				throw new ApiException("TableNotFound", "The table '{0}' does not exist.", table);
			}
			return null;
		}

		public static ColumnSetInfo Z(IRequestContext context, string table) {
			return eO(Connection(context), table);
		}

		public static ColumnSetInfo eO(IDataConnection connection, string table) {
			return new ColumnSetInfo(connection.GetColumns(null, null, table));
		}

		/// <summary>The column of the set (an error when there is none).</summary>
		public static ColumnInfo ee(string name, ColumnSetInfo columns) {
			ColumnInfo column = columns.f(name);
			if (column == null) {
				throw new ApiException("ColumnNotFound", "The column '{0}' does not exist.", name);
			}
			return column;
		}

		public static object eL(ResultSet store, string key) {
			return store.ME(key);
		}

		public static void L(ResultSet store, string key, object value) {
			store.kW(key, value);
		}

		/// <summary>The store of a bulk read's pages (the query's state store).</summary>
		public static ResultSet QJ(IRequestContext context) {
			return (ResultSet)context.Wr("statestore");
		}

		/// <summary>Whether the tables with custom fields (the metafields of products and variants) are listed.</summary>
		public static bool QW(IRequestContext context) {
			return Connection(context).gF("IncludeCustomFields", false);
		}

		/// <summary>A request with the connection's timeout and proxy.</summary>
		public static HttpRequest QO(ConnectionInfo connection) {
			DataRecord settings = new DataRecord();
			settings.vr("timeout", connection.GetConnectionProperty("Timeout"));
			settings.vr("proxyserver", connection.GetConnectionProperty("ProxyServer"));
			settings.vr("proxyport", connection.GetConnectionProperty("ProxyPort"));
			return new HttpRequest(settings);
		}

		/// <summary>The value the criteria compare the column with "=" (in their AND), or null.</summary>
		public static string eN(SqlConditionNode criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And ? eN(condition.GetLeft(), column) ?? eN(condition.GetRight(), column) : null;
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && StringUtil.xy(comparison.GetResolvedLeftName(), column)
					&& comparison.GetRight() is SqlValueExpression) {
				return ((SqlValueExpression)comparison.GetRight()).GetParameterValueAsString();
			}
			return null;
		}

		/// <summary>The value a statement sets the column to, or null.</summary>
		public static string eb(SqlCollection<SqlColumn> columns, string column) {
			SqlValueExpression value = Set(columns, column);
			return value == null ? null : value.GetParameterValueAsString();
		}

		/// <summary>Whether the statement's column list sets the column to a value (NULL and '' included).</summary>
		public static bool Sets(SqlCollection<SqlColumn> columns, string column) {
			return Set(columns, column) != null;
		}

		/// <summary>The value expression the statement's column list sets the column to, or null.</summary>
		private static SqlValueExpression Set(SqlCollection<SqlColumn> columns, string column) {
			foreach (SqlColumn item in columns) {
				if (StringUtil.xy(item.GetColumnName(), column) && item.GetValueExpr() is SqlValueExpression) {
					return (SqlValueExpression)item.GetValueExpr();
				}
			}
			return null;
		}

		/// <summary>Reads the value of an expression into the parameter.</summary>
		public static object ReadValueExpression(SqlValueExpression expression, FilterParameters parameter) {
			parameter.Value = expression == null ? null : expression.GetParameterValueAsString();
			return parameter;
		}

		/// <summary>
		/// Reads a comparison of a column of the columns with a value (or an IN list of values) into its two sides;
		/// false when it is not one.
		/// </summary>
		public static bool q(SqlCriteria criteria, FilterParameters left, FilterParameters right, ColumnSetInfo columns, ComparisonType comparison, object options) {
			ColumnInfo column = criteria.GetResolvedLeftName() == null ? null : columns.f(criteria.GetResolvedLeftName());
			if (column == null) {
				return false;
			}
			left.Column = column;
			left.Value = column.GetColumnName();
			right.Column = column;
			if (criteria.GetRight() is SqlValueExpression) {
				right.Value = ((SqlValueExpression)criteria.GetRight()).GetParameterValueAsString();
				return ((SqlValueExpression)criteria.GetRight()).IsEvaluatable();
			}
			if (criteria.GetRight() is SqlExpressionList) {
				ItemList<string> values = new ItemList<string>();
				foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
					if (!(item is SqlValueExpression) || !item.IsEvaluatable()) {
						return false;
					}
					values.Add(((SqlValueExpression)item).GetParameterValueAsString());
				}
				right.SetValues(values);
				right.Value = values.Size() > 0 ? values.Get(0) : null;
				return true;
			}
			return false;
		}

		/// <summary>Whether the comparison is among those a column lists (other:supportedoperators, as SQL writes them); "=" when it lists none.</summary>
		public static bool SupportsOperator(string supported, ComparisonType comparison) {
			if (StringUtil.wy(supported)) {
				return comparison == ComparisonType.EQUAL;
			}
			foreach (string op in supported.Split(',')) {
				if (StringUtil.xy(op.Trim(), SqlCriteria.GetOperatorAsString(comparison))) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The {name} parts of a URL replaced by the parameters' values.</summary>
		public static string eU(ItemList<QueryParameter> parameters, string url) {
			foreach (QueryParameter parameter in parameters) {
				url = url.Replace("{" + parameter.GetName() + "}", Uri.EscapeDataString(Convert.ToString(parameter.GetOriginalValue())));
			}
			return url;
		}

		/// <summary>The kind of JSON value of a type name (numbers, booleans, else the default).</summary>
		public static int ey(string typeName, int defaultKind) {
			switch (StringUtil.wf(typeName)) {
				case "integer": case "bigint": case "smallint": case "tinyint": case "decimal": case "double": case "float": case "numeric":
					return JsonFormatter<JsonFormat>.Y;
				case "boolean":
					return JsonFormatter<JsonFormat>.R;
				case "string": case "date": case "datetime": case "time":
					return JsonFormatter<JsonFormat>.Q;
				default:
					return defaultKind;
			}
		}

		public static int ep(int type, int defaultKind) {
			return ey(miF.o(type), defaultKind);
		}

		/// <summary>Maps the column's internal name (the name of its value in a response) to its name.</summary>
		public static void ApplyInternalName(ColumnInfo column, Dictionary2<string, string> names, string key) {
			string internalName = column.GetExtraInfo(key);
			if (!StringUtil.wy(internalName)) {
				names.h(internalName, column.GetColumnName());
			}
		}

		/// <summary>Asks the request for the column's aggregate (its element under the repeat path, as JSON).</summary>
		public static void ApplyAggregate(ColumnInfo column, DataRecord request, string key, string pathsName, string namesName, string repeatPath) {
			string aggregate = column.GetExtraInfo(key);
			if (!StringUtil.wy(aggregate)) {
				string paths = pathsName.TrimEnd('#'), names = namesName.TrimEnd('#');
				int index = request.Wt(paths);
				request.SetAt(paths, (repeatPath ?? "").TrimEnd('/') + "/" + aggregate.TrimStart('/'), index);
				request.SetAt(names, column.GetColumnName(), index);
			}
		}

		/// <summary>Gives each column with an internal name its name in the rows' schema.</summary>
		public static void RenameColumns(StringMap schema, Dictionary2<string, string> names) {
			foreach (KeyValuePair<string, string> name in names) {
				object position = schema.Get(name.Key);
				if (position != null && !schema.ContainsKey(name.Value)) {
					schema.Put(name.Value, position);
				}
			}
		}

		/// <summary>The values the criteria give the columns marked to be mirrored to the output (by name).</summary>
		public static void MirrorToOutput(StringMap schema, ConnectionInfo connection, SqlStatement statement, StringMap values, string key) {
			foreach (ColumnInfo column in connection.GetColumns(null, null, statement.GetTableName())) {
				string value = StringUtil.xf(column.GetExtraInfo(key), false) ? eN(statement.GetCriteria(), column.GetColumnName()) : null;
				if (value != null) {
					values.y(column.GetColumnName(), value);
				}
			}
		}

		public static void CopyMirroredValues(StringMap schema, JsonSerializer values, StringMap mirrored) {
			DataRecord row = new DataRecord(schema);
			row.SetValues(values);
			foreach (KeyValuePair<string, object> value in mirrored) {
				row.vr(value.Key, (string)value.Value);
			}
		}

		/// <summary>Writes the values to the output row and pushes it, when there are any.</summary>
		public static void m(IRequestContext context, Dictionary2<string, EvdeFen.Sql.JsonLiquid.ioo> values, object state) {
			foreach (KeyValuePair<string, EvdeFen.Sql.JsonLiquid.ioo> value in values) {
				context.CH(value.Key, Convert.ToString(value.Value));
			}
			if (values.Count > 0) {
				context.Wx();
			}
		}

		/// <summary>After a DELETE of a temporary table's keys: nothing is kept, the rows it removed are in the rows given.</summary>
		public static void y(ColumnInfo[] keys, CatalogConnection batch, NodeList<DataRecord> rows) {
		}
	}
}
