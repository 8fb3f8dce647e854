namespace Couchbase.Provider {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using EvdeFen.Sql;

	/// <summary>An output column of a translated query: its table W (given when it is qualified), its name v, its type Y.</summary>
	internal sealed class ColumnEntry {
		public readonly string W;
		public readonly string v;
		public readonly int Y;

		public ColumnEntry(bool isQualified, string table, string name, int type) {
			W = table;
			v = name;
			Y = type;
		}
	}

	/// <summary>
	/// A table's columns in order: e adds one (e(name) gives a column's type), w the count, g the column at a position,
	/// c its name, a all of them, U whether a name is a column, m the column of a name (an unknown name is an error).
	/// </summary>
	internal sealed class TableInfo2 {
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

		public TableInfo2() {
		}

		public TableInfo2(IEnumerable<ColumnInfo> columns) {
			this.columns.AddRange(columns);
		}

		public void e(ColumnInfo column) {
			columns.Add(column);
		}

		public int e(string name) {
			return m(name).GetDataType();
		}

		public int w() {
			return columns.Count;
		}

		public ColumnInfo g(int index) {
			return columns[index];
		}

		public string c(int index) {
			return columns[index].GetColumnName();
		}

		public ColumnInfo[] a() {
			return columns.ToArray();
		}

		public bool U(string name) {
			return columns.Exists(c => StringUtils.nY(c.GetColumnName(), name));
		}

		public ColumnInfo m(string name) {
			ColumnInfo column = columns.Find(c => StringUtils.nY(c.GetColumnName(), name));
			if (column == null) {
				throw new CouchbaseException("Couchbase", "The column [" + name + "] could not be found");
			}
			return column;
		}
	}

	/// <summary>Type names to System.Data.DbType numbers (X) and back (NameOf).</summary>
	internal static class TypeCodeMapper {
		public static int X(string name) {
			string type = (name ?? "").Trim().ToLowerInvariant();
			int paren = type.IndexOf('(');
			if (paren >= 0) {
				type = type.Substring(0, paren).Trim();
			}
			switch (type) {
				case "bool": case "boolean": case "bit": return 3;
				case "byte": case "tinyint": return 2;
				case "short": case "smallint": return 10;
				case "int": case "integer": return 11;
				case "long": case "bigint": return 12;
				case "float": case "real": return 15;
				case "double": return 8;
				case "decimal": case "numeric": return 7;
				case "number": return 21;
				case "date": return 5;
				case "datetime": case "timestamp": return 6;
				case "time": return 17;
				case "binary": case "varbinary": return 1;
				case "uuid": case "guid": return 9;
				default: return 16;
			}
		}

		public static string NameOf(int code) {
			switch (code) {
				case 3: return "bool";
				case 2: return "byte";
				case 10: return "short";
				case 11: return "int";
				case 12: return "long";
				case 15: return "float";
				case 8: return "double";
				case 7: case 21: return "decimal";
				case 5: return "date";
				case 6: return "datetime";
				case 17: return "time";
				case 1: return "binary";
				default: return "string";
			}
		}
	}

	/// <summary>The result types of the service's functions (System.Data.DbType numbers; -99 the type of the arguments).</summary>
	internal static class FunctionType {
		public const int STRING = 16;
		public const int NUMERIC = 12;
		public const int SCALAR = 8;
		public const int BOOLEAN = 3;
		public const int DATE = 5;
		public const int AGGREGATE = 13;
		public const int OTHER = 9;
		public const int GENERAL = -99;
	}

	/// <summary>The kinds of change an operation makes (what a read-only connection refuses).</summary>
	internal static class ExecutionMode {
		public const string e = "ddl";
		public const string l = "delete";
		public const string q = "insert";
		public const string V = "schema";
	}

	internal enum FieldKind {
		Raw
	}

	internal static class Constants<T> {
		public static readonly T ahg = default(T);
	}

	/// <summary>F: whether a command behavior asks for the schema only.</summary>
	internal static class ModeConverter {
		public static bool F(int behavior) {
			return (behavior & (int)System.Data.CommandBehavior.SchemaOnly) != 0;
		}
	}

	/// <summary>The value types of an insert's values: k reads one ("" when unknown), e sets one.</summary>
	internal sealed class SettingsReader {
		private readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string k(string name) {
			string type;
			return types.TryGetValue(name, out type) ? type : "";
		}

		public void e(string name, string type) {
			types[name] = type;
		}
	}

	/// <summary>
	/// How the rows of a temporary table feed a statement: for each target column (y its name, u its column), the
	/// position t of its source column in the rows.
	/// </summary>
	internal sealed class ChildTableSpec {
		public readonly int[] t;
		public readonly ColumnInfo[] u;
		public readonly string[] y;

		public ChildTableSpec(IRowSource rows, SqlCollection<SqlColumn> sourceColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection, bool byName) {
			int count = targetColumns.Size();
			t = new int[count];
			u = new ColumnInfo[count];
			y = new string[count];
			ColumnInfo[] tableColumns = table == null || connection == null ? null : connection.GetColumns(connection.GetCatalogName(), connection.GetSchemaName(), table.GetName());
			for (int i = 0; i < count; i++) {
				y[i] = targetColumns.Get(i).GetColumnName();
				t[i] = i < sourceColumns.Size() ? rows.EM(sourceColumns.Get(i).GetColumnName()) : -1;
				if (tableColumns != null) {
					u[i] = Array.Find(tableColumns, c => StringUtils.nY(c.GetColumnName(), y[i]));
				}
			}
		}
	}

	/// <summary>
	/// Rows read one at a time: xK moves to the next, EG a value, Eu whether it is set, EM the position of a column (-1
	/// when none), xR the count.
	/// </summary>
	internal interface IRowSource {
		bool xK();

		string EG(int column);

		bool Eu(int column);

		int EM(string name);

		int xR();
	}

	/// <summary>The session's temporary tables (#name), and the results of a batch that ran from one (bbp).</summary>
	internal sealed class ResultTarget {
		public static readonly string bbp = "#BatchResults";

		private sealed class Rows : IRowSource {
			private readonly List<string> columns;
			private readonly List<object[]> rows;
			private int position = -1;

			public Rows(List<string> columns, List<object[]> rows) {
				this.columns = columns;
				this.rows = rows;
			}

			public bool xK() {
				position++;
				return position < rows.Count;
			}

			public string EG(int column) {
				object value = column < 0 || column >= rows[position].Length ? null : rows[position][column];
				return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
			}

			public bool Eu(int column) {
				return column >= 0 && column < rows[position].Length && rows[position][column] != null;
			}

			public int EM(string name) {
				return columns.FindIndex(c => StringUtils.nY(c, name));
			}

			public int xR() {
				return rows.Count;
			}
		}

		private readonly Dictionary<string, List<string>> columns = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, List<object[]>> tables = new Dictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Adds a row to a temporary table (its columns are the first row's).</summary>
		public void Insert(string table, IList<string> names, object[] values) {
			if (!tables.ContainsKey(table)) {
				columns[table] = new List<string>(names);
				tables[table] = new List<object[]>();
			}
			List<string> known = columns[table];
			object[] row = new object[known.Count];
			for (int i = 0; i < names.Count; i++) {
				int position = known.FindIndex(c => StringUtils.nY(c, names[i]));
				if (position < 0) {
					known.Add(names[i]);
					Array.Resize(ref row, known.Count);
					position = known.Count - 1;
				}
				row[position] = values[i];
			}
			tables[table].Add(row);
		}

		public IRowSource B(SqlTable table) {
			List<object[]> rows;
			if (!tables.TryGetValue(table.GetName(), out rows)) {
				throw new CouchbaseException("Couchbase", "The temporary table [" + table.GetName() + "] does not exist");
			}
			return new Rows(columns[table.GetName()], rows);
		}

		/// <summary>Drops a temporary table.</summary>
		public void i(SqlTable table) {
			tables.Remove(table.GetName());
			columns.Remove(table.GetName());
		}

		/// <summary>Adds a row of results to the table of that name.</summary>
		public void c(string table, ResultRowValues row) {
			if (!tables.ContainsKey(table)) {
				columns[table] = new List<string> { "Success", "Code", "Message", "Detail", "Count", "Key" };
				tables[table] = new List<object[]>();
			}
			tables[table].Add(row.ToArray(typeof(object)));
		}

		/// <summary>The rows of a table, which is then dropped (empty when there is none).</summary>
		internal List<object[]> Take(string table, out List<string> names) {
			List<object[]> rows;
			if (!tables.TryGetValue(table, out rows)) {
				names = new List<string>();
				return new List<object[]>();
			}
			names = columns[table];
			tables.Remove(table);
			columns.Remove(table);
			return rows;
		}
	}

	/// <summary>A data connection with a session of temporary tables (Eu).</summary>
	internal interface DataSession {
		ResultTarget Eu();
	}

	/// <summary>The tables (xW) and their columns (Hn) a connection knows, by name ignoring case.</summary>
	internal sealed class MetadataCatalog {
		private readonly KeyedDictionary<string, TableInfo> tables = new KeyedDictionary<string, TableInfo>();
		private readonly KeyedDictionary<string, ColumnInfo[]> columns = new KeyedDictionary<string, ColumnInfo[]>();

		internal bool Listed;

		public void xW(TableInfo table) {
			tables.L(table.GetTableName().ToLowerInvariant(), table);
		}

		public void Hn(SqlTable table, ColumnInfo[] tableColumns) {
			columns.L(table.GetName().ToLowerInvariant(), tableColumns);
		}

		internal TableInfo[] Tables() {
			return tables.Values.ToArray();
		}

		internal ColumnInfo[] Columns(string table) {
			return columns.L(table.ToLowerInvariant());
		}

		internal void Clear() {
			tables.Clear();
			columns.Clear();
			Listed = false;
		}
	}

	/// <summary>The size, precision and scale of a column of a type (C), from those a CREATE TABLE gives.</summary>
	internal sealed class DataTypeMapper {
		public ResultDataType C(int type, string length, string precision, string scale, bool isKey) {
			ResultDataType result = new ResultDataType();
			result.ColumnSize = StringUtils.ns(length, type == 16 ? (isKey ? 255 : 2000) : 0);
			result.Precision = StringUtils.ns(precision, 0);
			result.Scale = StringUtils.ns(scale, 0);
			return result;
		}
	}

	/// <summary>A function the service runs: its name, result type and argument counts (max -1: no limit).</summary>
	internal sealed class SchemaEntry : IFunction {
		private readonly string name;
		private readonly int returnType;
		private readonly int minArgs;
		private readonly int maxArgs;

		public SchemaEntry(string name, int returnType, int minArgs, int maxArgs) {
			this.name = name;
			this.returnType = returnType;
			this.minArgs = minArgs;
			this.maxArgs = maxArgs;
		}

		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) {
			throw new CouchbaseException("Couchbase", "The function " + name + " runs on the server only");
		}

		public IFunctionArg Prepare(IFunctionArg[] args) {
			return null;
		}

		public string GetName() {
			return name;
		}

		public int GetReturnDataType() {
			return returnType;
		}

		public int GetMaxArgs() {
			return maxArgs;
		}

		public int GetMinArgs() {
			return minArgs;
		}

		public bool IsServerSideFunction() {
			return true;
		}

		public bool IsAggregateFunction() {
			return false;
		}

		public bool IsPreEvaluatable() {
			return false;
		}
	}

	/// <summary>The functions the provider knows (the service's, B; and those the application registers).</summary>
	internal static class FunctionRegistry {
		private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

		public static void B(IFunction function) {
			lock (functions) {
				functions[function.GetName()] = function;
			}
		}

		public static void Register(IFunction function) {
			B(function);
		}

		public static IFunction Find(string name) {
			IFunction function;
			lock (functions) {
				return name != null && functions.TryGetValue(name, out function) ? function : null;
			}
		}
	}

	/// <summary>Finds a formula's function among those the provider knows.</summary>
	internal sealed class FunctionResolver : IFunctionResolver {
		public IFunction ResolveFunction(SqlFormulaColumn formula) {
			return FunctionRegistry.Find(formula.GetColumnName());
		}

		public IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior) {
			return FunctionRegistry.Find(name);
		}

		public void Register(IFunction function) {
			FunctionRegistry.Register(function);
		}

		public bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula) {
			IFunction function = FunctionRegistry.Find(formula.GetColumnName());
			return function != null && function.IsServerSideFunction();
		}
	}

	/// <summary>
	/// What a connection can do and holds: Apply copies the connection's request settings (timeout, proxy) into an
	/// operation's options, GetConnectionKey names the connection, q finds a table (an unknown one is an error), rv and
	/// rY tell whether a listing asks for tables (TableType TABLE) and views (VIEW).
	/// </summary>
	internal static class ConnectionCapabilities {
		private static readonly string[] RequestSettings = { "Timeout", "Verbosity", "ProxyServer", "ProxyPort", "ProxyUser", "ProxyPassword", "ProxyAutoDetect", "ProxyAuthScheme", "SSLServerCert", "SSLClientCert", "SSLClientCertType", "SSLClientCertPassword", "SSLClientCertSubject", "Logfile" };

		public static void Apply(QueryOptions options, IDataConnection connection) {
			foreach (string name in RequestSettings) {
				if (options.MI(name) == null) {
					options.Set(name, connection.GetConnectionProperty(name));
				}
			}
		}

		public static string GetConnectionKey(QueryConnection context, QueryOptions options) {
			object connection = context.GetObject("connection");
			return connection == null ? "" : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(connection).ToString(CultureInfo.InvariantCulture);
		}

		public static TableInfo q(IDataConnection connection, string catalog, string schema, string table, bool ignoreCase, bool required) {
			foreach (TableInfo info in connection.GetTables(catalog, schema, table)) {
				if (ignoreCase ? StringUtils.nY(info.GetTableName(), table) : info.GetTableName() == table) {
					return info;
				}
			}
			if (required) {
				throw new CouchbaseException("Couchbase", "A table could not be found with the name [" + table + "]");
			}
			return null;
		}

		public static TableInfo q(QueryConnection context, string table, bool required) {
			IDataConnection connection = (IDataConnection)context.QA("connection");
			return q(connection, connection.GetCatalogName(), connection.GetSchemaName(), table, true, required);
		}

		public static bool rv(QueryConnection context) {
			return AsksFor(context, "TABLE");
		}

		public static bool rY(QueryConnection context) {
			return AsksFor(context, "VIEW");
		}

		private static bool AsksFor(QueryConnection context, string type) {
			string types = context.Qu("TableType");
			return StringUtils.Oj(types) || types.Split(',').Any(t => StringUtils.nY(t.Trim(), type));
		}
	}

	/// <summary>A dotted name of up to three parts (catalog, schema, name), read from a tokenizer.</summary>
	internal sealed class QualifiedName {
		private readonly string[] parts;

		public QualifiedName(string[] parts) {
			this.parts = parts;
		}

		/// <summary>The parts: catalog, schema and name (null where not given); more when more names were given.</summary>
		public string[] GetParts() {
			return parts;
		}

		public string GetCatalog() {
			return parts.Length == 3 ? parts[0] : null;
		}

		public string GetSchema() {
			return parts.Length == 3 ? parts[1] : null;
		}

		public string GetName() {
			return parts[parts.Length - 1];
		}
	}

	internal static class SqlTableReader {
		public static QualifiedName ReadTable(SqlTokenizer tokenizer) {
			List<string> names = new List<string>();
			while (true) {
				SqlToken token = tokenizer.NextToken();
				if (token == null) {
					break;
				}
				if (token.Value == ".") {
					continue;
				}
				names.Add(token.Value);
			}
			if (names.Count == 0) {
				throw new CouchbaseException("Couchbase", "A name was expected");
			}
			if (names.Count > 3) {
				return new QualifiedName(names.ToArray());
			}
			string[] parts = new string[3];
			names.CopyTo(parts, 3 - names.Count);
			return new QualifiedName(parts);
		}
	}

	/// <summary>
	/// The writer of a table's schema file: the table's options (BuildOptions), its columns (GetAttributes, from the
	/// operation's ColumnNames#, ColumnDataTypes#, ... inputs: V the count, B a column's fields), written by EC into
	/// Location/TableName.rsd.
	/// </summary>
	internal abstract class TableOptionsBase {
		protected internal QueryConnection bez;

		protected internal abstract string BuildOptions();

		protected internal abstract string GetAttributes();

		protected internal abstract string GetHeader();

		protected internal abstract string GetFooter(string name);

		protected internal int V() {
			int count = 0;
			while (bez.Qu("ColumnNames#" + (count + 1)) != null) {
				count++;
			}
			return count;
		}

		/// <summary>A column's name, type, size, scale, key flag, null flag and default.</summary>
		protected internal string[] B(int index) {
			int n = index + 1;
			return new[] { bez.Qu("ColumnNames#" + n), bez.Qu("ColumnDataTypes#" + n), bez.Qu("ColumnSizes#" + n), bez.Qu("ColumnScales#" + n), bez.Qu("ColumnIsKeys#" + n), bez.Qu("ColumnIsNulls#" + n), bez.Qu("ColumnDefaults#" + n) };
		}

		public void EC(QueryConnection connection) {
			string table = connection.Qu("TableName");
			string location = StringUtils.DefaultIfEmpty(connection.Qu("Location"), connection.GetOptions().MI("location"));
			if (StringUtils.Oj(location)) {
				throw new CouchbaseException("Couchbase", "The schema file of " + table + " needs a Location");
			}
			string script = GetHeader()
				+ "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">\n"
				+ "  <api:info title=\"" + System.Security.SecurityElement.Escape(table) + "\" " + BuildOptions() + ">\n"
				+ GetAttributes()
				+ "  </api:info>\n"
				+ "  <api:push op=\"couchbaseadoExecuteRequest\" input=\"_input\" />\n"
				+ "</api:script>\n"
				+ GetFooter(table);
			System.IO.Directory.CreateDirectory(location);
			System.IO.File.WriteAllText(System.IO.Path.Combine(location, table + ".rsd"), script);
			connection.TQ("AffectedTables", "1");
			connection.Qz();
		}
	}

	/// <summary>The base of the session's transaction state.</summary>
	internal abstract class TransactionManagerBase {
	}

	/// <summary>The base of the tables of the provider's connection properties.</summary>
	internal abstract class PropertyCatalogBase {
	}

	/// <summary>The base of the columns the provider adds to bulk results.</summary>
	internal abstract class ColumnsBase {
	}

	/// <summary>The base of the provider's own capabilities (the bulk operations of a table).</summary>
	internal abstract class CapabilitiesBase {
	}

	/// <summary>
	/// The provider's query evaluation (DbOptions.QueryEvaluation): whether the service runs a query whole
	/// (EvaluateQuery, for a SELECT; other statements run as they are).
	/// </summary>
	internal abstract class QueryProviderBase : IQueryEvaluation {
		private IDataConnection connection;

		protected internal abstract IQueryEvaluationResult EvaluateQuery(SqlQueryStatement statement);

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
			return statement == null ? new EvaluationResult(ResultInfo.Complete, null) : EvaluateQuery(statement);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new EvaluationResult(ResultInfo.Complete, null);
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}
	}

	/// <summary>The part's names for calls on its own classes.</summary>
	internal static class ProviderExtensions {
		/// <summary>Refuses an operation that changes the source when the connection is read-only (Readonly).</summary>
		public static void a(this CouchbaseContext context, string operation, string mode) {
			if (StringUtils.nR(context.Connection.GetConnectionProperty("Readonly"), false)) {
				throw new CouchbaseException("Couchbase", operation + " is not allowed: the connection is read-only");
			}
		}

		/// <summary>The result type of the function for these arguments.</summary>
		public static int e(this ErrorCodeSelector selector, SqlCollection<SqlExpression> arguments) {
			return selector.ResolveCode(arguments);
		}

		public static TableEntry Get(this CacheTableMap map, string key) {
			return map.GetEntry(key);
		}

		public static ItemList<SqlTable> N(this SqlCacheAnalyzer analyzer) {
			return analyzer.GetFamilyTables();
		}

		public static bool J(this SqlCacheAnalyzer analyzer, SqlTable table) {
			return analyzer.IsInRootFamily(table);
		}

		public static string U(this SqlCacheAnalyzer analyzer) {
			return analyzer.GetRootFamily();
		}

		public static string X(this SqlCacheAnalyzer analyzer) {
			return analyzer.GetRootKey();
		}

		/// <summary>An option with several values (a list of names).</summary>
		public static DbOptionBuilder Config(this DbOptionBuilder builder, DbOptions option, params string[] values) {
			return builder.Config(option, (object)values);
		}
	}
}

namespace EvdeFen.Sql {
	using System;

	/// <summary>
	/// Table and function names of the engine's conventions the part reads: #name a temporary table, name#CACHE a
	/// cached copy, the functions whose value is the current time.
	/// </summary>
	internal static class SqlUtilities {
		private static readonly string[] TimeValueFunctions = { "GETDATE", "GETUTCDATE", "SYSDATETIME", "SYSUTCDATETIME", "CURRENT_DATE", "CURRENT_TIMESTAMP", "CURRENT_TIME", "NOW" };

		public static bool IsTempTable(string name) {
			return name != null && name.StartsWith("#");
		}

		public static bool IsCacheTable(string name) {
			return name != null && name.EndsWith("#CACHE", StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsTimeValueFunction(string name) {
			return name != null && Array.Exists(TimeValueFunctions, f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>Named by the part's files (aliases); no file uses them.</summary>
	internal sealed class SqlBoolean {
	}

	internal sealed class SqlNullValue {
	}

	internal sealed class SqlStatementOffsetLimit {
	}
}
