namespace SquareConnector {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml;

	using EvdeFen.Sql;

	using StatementType = EvdeFen.Sql.StatementType;

	/// <summary>
	/// A table of the provider as its script (ScriptRegistry) defines it: its columns (j finds one, Y walks them), the
	/// settings its script sets (XPath, XPathSingle, XPathForInsert, SubRepeatElement, catalogObjectName) and the
	/// operation it runs for each statement kind (GET, POST, MERGE, DELETE).
	/// </summary>
	internal class TableMetadata {
		public readonly TableInfo Info;
		public readonly ColumnInfo[] Columns;
		public readonly ResultRow Settings;
		private readonly Dictionary<string, string> operations;

		public TableMetadata(TableInfo info, ColumnInfo[] columns, ResultRow settings, Dictionary<string, string> operations) {
			Info = info;
			Columns = columns;
			Settings = settings;
			this.operations = operations;
		}

		public string Name {
			get { return Info.GetTableName(); }
		}

		public ColumnInfo j(string column) {
			return Columns.FirstOrDefault(info => KeywordRegistry.vX(info.GetColumnName(), column));
		}

		public IEnumerable<ColumnInfo> Y() {
			return Columns;
		}

		/// <summary>The operation the table's script calls for the statement kind (null when it has none).</summary>
		public string Operation(StatementType type) {
			string method = type == StatementType.SELECT ? "GET" : type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
			string operation;
			return method != null && operations.TryGetValue(method, out operation) ? operation : null;
		}
	}

	/// <summary>
	/// A stored procedure of the provider as its script defines it: its parameters (inputs, then outputs), the settings
	/// its script sets (operationName) and the operation it calls.
	/// </summary>
	internal class ProcedureMetadata {
		public readonly SpInfo Info;
		public readonly SpParameterInfo[] Parameters;
		public readonly ResultRow Settings;
		public readonly string Operation;

		public ProcedureMetadata(SpInfo info, SpParameterInfo[] parameters, ResultRow settings, string operation) {
			Info = info;
			Parameters = parameters;
			Settings = settings;
			Operation = operation;
		}
	}

	/// <summary>
	/// The tables (".RSD" scripts) and procedures (".MIROREL" scripts) of a script group (the connection's Schema: v1
	/// or v2), read once from ScriptRegistry. A script's operation "squareadoX" is the operation registered as
	/// "MELMETRO.SQUAREADOOPS.X".
	/// </summary>
	internal class ScriptCatalog {
		public const string Catalog = "CData";
		private static readonly Dictionary<string, ScriptCatalog> catalogs = new Dictionary<string, ScriptCatalog>(StringComparer.OrdinalIgnoreCase);

		public readonly List<TableMetadata> Tables = new List<TableMetadata>();
		public readonly List<ProcedureMetadata> Procedures = new List<ProcedureMetadata>();

		private ScriptCatalog(string group) {
			ScriptRegistry registry = ScriptRegistry.GetRegistry(group);
			foreach (string name in registry.GetScriptNames().OrderBy(item => item, StringComparer.Ordinal)) {
				XmlElement script = Parse(registry.GetScript(name));
				if (name.EndsWith(".RSD", StringComparison.Ordinal)) {
					Tables.Add(ReadTable(script));
				} else {
					Procedures.Add(ReadProcedure(script));
				}
			}
		}

		/// <summary>The scripts of the connection's schema (Schema: v1 when not set).</summary>
		public static ScriptCatalog Of(IDataConnection connection) {
			string group = KeywordRegistry.vC(connection.GetConnectionProperty("Schema"), "v1");
			lock (catalogs) {
				ScriptCatalog catalog;
				if (!catalogs.TryGetValue(group, out catalog)) {
					catalog = new ScriptCatalog(group);
					catalogs[group] = catalog;
				}
				return catalog;
			}
		}

		public TableMetadata Table(string name) {
			return Tables.FirstOrDefault(table => KeywordRegistry.vX(table.Name, name));
		}

		public ProcedureMetadata Procedure(string name) {
			return Procedures.FirstOrDefault(procedure => KeywordRegistry.vX(procedure.Info.GetProcedureName(), name));
		}

		/// <summary>The scripts write the xs: and other: prefixes without declaring them; they are declared here.</summary>
		private static XmlElement Parse(string text) {
			NameTable names = new NameTable();
			XmlNamespaceManager namespaces = new XmlNamespaceManager(names);
			namespaces.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			namespaces.AddNamespace("other", "urn:other");
			XmlParserContext context = new XmlParserContext(names, namespaces, null, XmlSpace.None);
			XmlDocument document = new XmlDocument(names);
			using (XmlReader reader = XmlReader.Create(new StringReader(text), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }, context)) {
				document.Load(reader);
			}
			return document.DocumentElement;
		}

		private static XmlElement Info(XmlElement script) {
			return script.ChildNodes.OfType<XmlElement>().First(element => element.LocalName == "info");
		}

		private static string Attribute(XmlElement element, params string[] names) {
			foreach (string name in names) {
				if (element.HasAttribute(name)) {
					return element.GetAttribute(name);
				}
			}
			return null;
		}

		/// <summary>An element's attributes as extra information (name, value, ...).</summary>
		private static List<string> Extra(XmlElement element) {
			List<string> extra = new List<string>();
			foreach (XmlAttribute attribute in element.Attributes) {
				extra.Add(attribute.Name);
				extra.Add(attribute.Value);
			}
			return extra;
		}

		/// <summary>The values the script sets (mirorel:set attr value), outside its info.</summary>
		private static ResultRow Settings(XmlElement script) {
			ResultRow settings = new ResultRow();
			foreach (XmlElement set in script.ChildNodes.OfType<XmlElement>().Where(element => element.LocalName == "set")) {
				settings.Bm(set.GetAttribute("attr"), set.GetAttribute("value"));
			}
			return settings;
		}

		private static string OperationKey(XmlElement call) {
			string operation = call == null ? null : call.GetAttribute("op");
			return operation != null && operation.StartsWith("squareado", StringComparison.Ordinal) ? "MELMETRO.SQUAREADOOPS." + operation.Substring("squareado".Length).ToUpperInvariant() : operation;
		}

		private static XmlElement Call(XmlElement element) {
			return element.ChildNodes.OfType<XmlElement>().FirstOrDefault(child => child.LocalName == "call");
		}

		private static TableMetadata ReadTable(XmlElement script) {
			XmlElement info = Info(script);
			string table = info.GetAttribute("title");
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (XmlElement attr in info.ChildNodes.OfType<XmlElement>().Where(element => element.LocalName == "attr" || element.LocalName == "input")) {
				int dataType = (int)TypeMapper.FromScriptType(Attribute(attr, "xs:type"));
				int size;
				if (!int.TryParse(Attribute(attr, "xs:columnsize", "columnsize"), out size)) {
					size = dataType == (int)System.Data.DbType.String ? 2000 : 0;
				}
				bool key = KeywordRegistry.vh(attr.GetAttribute("key"), false);
				columns.Add(new ColumnInfo(columns.Count, Catalog, ConnectionConstants.N, table, attr.GetAttribute("name"), dataType, size, 0, 0,
					false, true, false, !key, KeywordRegistry.vh(attr.GetAttribute("readonly"), false), key, false,
					Attribute(attr, "desc", "description"), Attribute(attr, "references"), Extra(attr)));
			}
			Dictionary<string, string> operations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (XmlElement method in script.ChildNodes.OfType<XmlElement>().Where(element => element.LocalName == "script")) {
				operations[method.GetAttribute("method")] = OperationKey(Call(method));
			}
			if (Call(script) != null) {
				operations["GET"] = OperationKey(Call(script));
			}
			TableInfo tableInfo = new TableInfo(Catalog, ConnectionConstants.N, table, "TABLE", null, Attribute(info, "description", "desc"),
				KeywordRegistry.vh(Attribute(info, "other:isinternal"), false), Extra(info));
			return new TableMetadata(tableInfo, columns.ToArray(), Settings(script), operations);
		}

		private static ProcedureMetadata ReadProcedure(XmlElement script) {
			XmlElement info = Info(script);
			string procedure = info.GetAttribute("title");
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			foreach (string kind in new[] { "input", "output" }) {
				foreach (XmlElement parameter in info.ChildNodes.OfType<XmlElement>().Where(element => element.LocalName == kind)) {
					parameters.Add(new SpParameterInfo(parameters.Count, procedure, Catalog, ConnectionConstants.N, procedure, parameter.GetAttribute("name"),
						kind == "input" ? (int)ParameterDirection.Input : (int)ParameterDirection.Output, (int)TypeMapper.FromScriptType(Attribute(parameter, "xs:type")),
						0, 0, 0, true, KeywordRegistry.vh(parameter.GetAttribute("required"), false), Attribute(parameter, "xs:type"),
						Attribute(parameter, "desc", "description"), Extra(parameter)));
				}
			}
			SpInfo spInfo = new SpInfo(Catalog, ConnectionConstants.N, procedure, "PROCEDURE", Attribute(info, "description", "desc"), Extra(info));
			return new ProcedureMetadata(spInfo, parameters.ToArray(), Settings(script), OperationKey(Call(script)));
		}
	}

	/// <summary>
	/// Reads the provider's tables, types and statements: P finds a table, W and f a procedure's parameters; oa, oc and
	/// aa build a request's path and query; i, oq read values of a statement; ok gives the JSON kind of a data type.
	/// </summary>
	internal static class TypeMapper {
		public static TableMetadata P(IDataConnection connection, string table) {
			TableMetadata found = ScriptCatalog.Of(connection).Table(table);
			if (found == null) {
				throw ErrorFactory.s("500", "The table {0} does not exist.", table);
			}
			return found;
		}

		public static ProcedureMetadata Procedure(IDataConnection connection, string procedure) {
			ProcedureMetadata found = ScriptCatalog.Of(connection).Procedure(procedure);
			if (found == null) {
				throw ErrorFactory.s("500", "The stored procedure {0} does not exist.", procedure);
			}
			return found;
		}

		public static SpParameterInfo[] W(RequestContext context, string procedure) {
			return Procedure((IDataConnection)context.Hy("connection"), procedure).Parameters;
		}

		public static ParamInfoSet f(RequestContext context, string procedure) {
			return new ParamInfoSet(W(context, procedure));
		}

		/// <summary>The log of the context's connection.</summary>
		public static ILogger aQ(RequestContext context) {
			return ((IDataConnection)context.Hy("connection")).GetLogger();
		}

		/// <summary>
		/// The path of the paths whose {names} the values all fill, with the most of them; the values it takes are
		/// marked as used.
		/// </summary>
		public static string oa(ResultList<QueryParameter2> values, string[] paths) {
			string best = null;
			int bestCount = -1;
			List<string> missing = null;
			foreach (string path in paths) {
				MatchCollection names = Regex.Matches(path, "\\{([^}]+)\\}");
				List<string> absent = names.Cast<Match>().Select(match => match.Groups[1].Value).Where(name => Find(values, name) == null).ToList();
				if (absent.Count > 0) {
					missing = missing ?? absent;
				} else if (names.Count > bestCount) {
					best = path;
					bestCount = names.Count;
				}
			}
			if (best == null) {
				throw ErrorFactory.s("500", "A value for {0} is required to build the request.", string.Join(", ", missing.ToArray()));
			}
			return Regex.Replace(best, "\\{([^}]+)\\}", match => {
				QueryParameter2 value = Find(values, match.Groups[1].Value);
				value.Used = true;
				return Uri.EscapeDataString(value.L ?? "");
			});
		}

		/// <summary>The path, its {names} filled from the values.</summary>
		public static string oc(ResultList<QueryParameter2> values, string path) {
			return oa(values, new[] { path });
		}

		/// <summary>The query string of the values no path took ("" when there are none).</summary>
		public static string aa(ResultList<QueryParameter2> values) {
			string[] pairs = values.Fy().Where(value => !value.Used).Select(value => Uri.EscapeDataString(value.v) + "=" + Uri.EscapeDataString(value.L ?? "")).ToArray();
			return pairs.Length == 0 ? "" : "?" + string.Join("&", pairs);
		}

		private static QueryParameter2 Find(ResultList<QueryParameter2> values, string name) {
			return values.Fy().FirstOrDefault(value => KeywordRegistry.vX(value.v, name));
		}

		/// <summary>The comparison's name as the columns' other:supportedOperators list it (EQUAL, BIGGER, ...).</summary>
		public static string av(ComparisonType comparison) {
			return comparison.ToString();
		}

		/// <summary>Hands the expression's value (a bound parameter's value) to the sink as text.</summary>
		public static void i(SqlValueExpression expression, IValueSink sink) {
			sink.Put(expression.IsParameter() ? expression.GetParameterValueAsString() : expression.GetValue().GetValueAsString(null));
		}

		/// <summary>The value the criteria compare the column with (column = value), or null.</summary>
		public static string oq(SqlConditionNode criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return oq(condition.GetLeft(), column) ?? oq(condition.GetRight(), column);
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && KeywordRegistry.vX(comparison.GetResolvedLeftName(), column) && comparison.GetRight() is SqlValueExpression) {
				ExpressionValue value = new ExpressionValue();
				i((SqlValueExpression)comparison.GetRight(), value);
				return value.nX();
			}
			return null;
		}

		/// <summary>The JSON kind of a data type (FieldTypes): number, boolean, or defaultKind.</summary>
		public static int ok(int dataType, int defaultKind) {
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean:
					return FieldTypes<FieldType>.x;
				case System.Data.DbType.Int16:
				case System.Data.DbType.Int32:
				case System.Data.DbType.Int64:
				case System.Data.DbType.Decimal:
				case System.Data.DbType.Double:
					return FieldTypes<FieldType>.K;
				default:
					return defaultKind;
			}
		}

		/// <summary>A script's type (xs:type) as a data type.</summary>
		public static System.Data.DbType FromScriptType(string type) {
			switch ((type ?? "").ToLowerInvariant()) {
				case "boolean": return System.Data.DbType.Boolean;
				case "integer": case "int": return System.Data.DbType.Int32;
				case "int64": case "long": return System.Data.DbType.Int64;
				case "datetime": return System.Data.DbType.DateTime;
				case "date": return System.Data.DbType.Date;
				case "decimal": return System.Data.DbType.Decimal;
				case "double": return System.Data.DbType.Double;
				default: return System.Data.DbType.String;
			}
		}

		/// <summary>A text value of the service as the column's data type (null stays null).</summary>
		public static object ConvertValue(string value, int dataType) {
			if (value == null) {
				return null;
			}
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: return bool.Parse(value);
				case System.Data.DbType.Int32: return int.Parse(value, CultureInfo.InvariantCulture);
				case System.Data.DbType.Int64: return long.Parse(value, CultureInfo.InvariantCulture);
				case System.Data.DbType.Decimal: return decimal.Parse(value, CultureInfo.InvariantCulture);
				case System.Data.DbType.Double: return double.Parse(value, CultureInfo.InvariantCulture);
				case System.Data.DbType.DateTime:
				case System.Data.DbType.Date:
					return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				default: return value;
			}
		}

		public static Type ToClrType(int dataType) {
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: return typeof(bool);
				case System.Data.DbType.Int32: return typeof(int);
				case System.Data.DbType.Int64: return typeof(long);
				case System.Data.DbType.Decimal: return typeof(decimal);
				case System.Data.DbType.Double: return typeof(double);
				case System.Data.DbType.DateTime:
				case System.Data.DbType.Date:
					return typeof(DateTime);
				default: return typeof(string);
			}
		}

		public static System.Data.DbType ToDbType(Type type) {
			if (type == null || type == typeof(string)) return System.Data.DbType.String;
			if (type == typeof(int)) return System.Data.DbType.Int32;
			if (type == typeof(long)) return System.Data.DbType.Int64;
			if (type == typeof(short)) return System.Data.DbType.Int16;
			if (type == typeof(bool)) return System.Data.DbType.Boolean;
			if (type == typeof(DateTime) || type == typeof(DateTimeValue)) return System.Data.DbType.DateTime;
			if (type == typeof(decimal)) return System.Data.DbType.Decimal;
			if (type == typeof(double)) return System.Data.DbType.Double;
			if (type == typeof(float)) return System.Data.DbType.Single;
			if (type == typeof(byte[]) || type == typeof(StreamValue)) return System.Data.DbType.Binary;
			if (type == typeof(Guid)) return System.Data.DbType.Guid;
			return System.Data.DbType.Object;
		}

		public static System.Data.DbType T(Type type) {
			return ToDbType(type);
		}

		public static System.Data.DbType FromSqlType(int dataType) {
			return (System.Data.DbType)dataType;
		}

		public static int MapBehavior(CommandBehavior behavior) {
			return (int)behavior;
		}

		/// <summary>
		/// The key of a statement kind in StatementCache, whose paths are numbered as the provider's framework numbers
		/// the kinds (1 SELECT, 3 DELETE, 4 INSERT, 6 UPDATE), not as the engine's StatementType does.
		/// </summary>
		public static StatementType StatementCacheKey(StatementType type) {
			switch (type) {
				case StatementType.SELECT: return (StatementType)1;
				case StatementType.DELETE: return (StatementType)3;
				case StatementType.INSERT: return (StatementType)4;
				case StatementType.UPDATE: return (StatementType)6;
				default: return type;
			}
		}
	}
}
