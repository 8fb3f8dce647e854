namespace bg220w {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.Text.RegularExpressions;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public command: the reader it gave last (C), its statement parser and its
	/// parameters.
	/// </summary>
	public abstract class Cz : DbCommand {
		internal DbDataReader C;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();
	}

	/// <summary>
	/// The data connection: its properties (names compared ignoring case), the data-access chain it opens (Ie), the
	/// statements it makes (IZ) and the schema that chain gives.
	/// </summary>
	internal class DataConnectionBase : IDataConnection {
		private readonly string provider;
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private IDataAccess access;

		/// <summary>The time options of parameter values (G: they are sent in UTC).</summary>
		internal readonly TimeOptions ayb = new TimeOptions();

		/// <summary>The values of the last row the last statement gave.</summary>
		internal Hashtable LastResult = new Hashtable();

		internal EvdeFen.Sql.Gp.LogEventHandler Logger;

		internal zA SchemaOverride;

		public DataConnectionBase(string provider) {
			this.provider = provider;
		}

		/// <summary>Whether the connection is open.</summary>
		internal bool Q() {
			return access != null;
		}

		internal CommandStatementFactory IZ() {
			return new CommandStatementFactory();
		}

		/// <summary>The top of the data-access chain (null while the connection is closed).</summary>
		internal IDataAccess Ie() {
			return access;
		}

		internal string FZ(DbOptions option, string defaultValue) {
			return DbConfig.Default.GetConfigAsString(option, defaultValue);
		}

		/// <summary>The page size a reader is given (the PageSize property; 0 when it is not set).</summary>
		internal int Qf() {
			return GetConnectionPropertyInt("PageSize", 0);
		}

		/// <summary>Refuses a change (constraint type insert, update or delete) on a Readonly connection.</summary>
		internal void L(string constraintType, string operationName) {
			if (!string.IsNullOrEmpty(constraintType) && TextHelpers.CA(GetConnectionProperty("Readonly"), false)) {
				throw new OperationException("500", "The connection is read-only: {0} ({1}) is not allowed.", operationName, constraintType);
			}
		}

		internal sW Mx() {
			return new sW(this);
		}

		internal void Open() {
			access = SendGridDataAccess.CreateChain(this);
			access.Connect();
		}

		internal void Close() {
			if (access != null) {
				access.Disconnect();
				access = null;
			}
		}

		internal void TestConnection() {
			Chain.TestConnection();
		}

		internal IDataAccess Chain {
			get {
				if (access == null) {
					throw DbExceptionFactory.L(500, "The connection is not open.");
				}
				return access;
			}
		}

		internal int GetConnectionPropertyInt(string name, int defaultValue) {
			return TextHelpers.CS(GetConnectionProperty(name), defaultValue);
		}

		internal void WriteLog(string message) {
			if (Logger != null) {
				Logger(this, message);
			}
		}

		public string GetCatalogName() {
			return "CData";
		}

		/// <summary>The schema: the Schema property, NMC when it is not set.</summary>
		public string GetSchemaName() {
			return TextHelpers.CO(GetConnectionProperty("Schema"), "NMC");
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
			return Chain.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Chain.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Chain.GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Chain.GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Chain.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Chain.GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return DbConfig.Default.GetConfigAsObject(option, null);
		}

		public void RegisterFunction(IFunction function) {
			FunctionManager.add(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}

		public override string ToString() {
			return provider;
		}
	}

	/// <summary>
	/// How parameter date-times are sent: G, in UTC.
	/// </summary>
	internal sealed class TimeOptions {
		internal bool G;
	}

	/// <summary>
	/// The data connection a command's statement is made on before its connection opens.
	/// </summary>
	internal sealed class jC : DataConnectionBase {
		public jC(string provider) : base(provider) {
		}
	}

	/// <summary>
	/// The provider's name.
	/// </summary>
	internal static class XXO {
		public const string X = "SendGrid";
	}

	/// <summary>
	/// Makes the command's statements (a procedure's for CommandType.StoredProcedure).
	/// </summary>
	internal class CommandStatementFactory {
		internal si Fw(DataConnectionBase connection, int commandType, string commandText) {
			if (commandType == (int)CommandType.StoredProcedure) {
				return new ProcedureStatement(connection, commandType, commandText);
			}
			return new si(connection, commandType, commandText);
		}
	}

	/// <summary>
	/// A command's statement: its SQL parsed once (je), run through the data connection's chain (Mw). jT: 2, the
	/// connection is opened to run it; 4, the licence is checked before it runs.
	/// </summary>
	internal class si {
		protected DataConnectionBase db;
		protected readonly int commandType;
		private SqlParser parser;
		private SqlTable parsedTable;
		private IDataStatement statement;
		private int timeout;
		private int behavior;

		internal si(DataConnectionBase db, int commandType, string commandText) {
			this.db = db;
			this.commandType = commandType;
			parser = SqlParser.Parse(commandText ?? "");
			parsedTable = ju();
		}

		internal void E(int seconds) {
			timeout = seconds;
		}

		internal void b(int commandBehavior) {
			behavior = commandBehavior;
		}

		internal int jT() {
			return 2 | 4;
		}

		internal SqlParser je() {
			return parser;
		}

		internal void Ml(SqlParser sqlParser) {
			parser = sqlParser;
		}

		/// <summary>The statement's table (its alias names the reader's table).</summary>
		internal SqlTable op() {
			return parsedTable;
		}

		internal SqlTable ju() {
			return parser.GetFailedParseException() == null && parser.GetStatement() != null ? parser.GetStatement().GetTable() : null;
		}

		internal void m(SqlTable table) {
			parsedTable = table;
		}

		internal DataConnectionBase jd() {
			return db;
		}

		internal void W(DataConnectionBase connection) {
			db = connection;
		}

		/// <summary>A procedure's parameters (statements run as SQL have none).</summary>
		internal virtual object oI() {
			return null;
		}

		/// <summary>Whether the statement changes data (its reader counts one record affected).</summary>
		internal bool oj() {
			return parser.GetStatement() != null && parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT;
		}

		/// <summary>Checks the SQL parsed.</summary>
		internal void jp() {
			if (parser.GetFailedParseException() != null) {
				throw DbExceptionFactory.y(parser.GetFailedParseException());
			}
		}

		/// <summary>The statement's values are read whole, so no stream is kept open.</summary>
		internal void jY() {
		}

		internal virtual IResultSet Mw(QueryParameterCollection parameters) {
			jp();
			IDataAccess chain = db.Chain;
			statement = chain.CreateStatement(new SQLQuery(parser, commandType));
			statement.SetTimeout(timeout);
			return chain.ExecuteQuery(statement, parameters, behavior);
		}

		internal void oF() {
			if (statement != null && db.Q()) {
				db.Chain.CancelQuery(statement);
			}
		}

		internal void jR() {
			if (statement != null) {
				statement.Close();
				statement = null;
			}
		}
	}

	/// <summary>
	/// A procedure's statement: the command text names the procedure (run as EXEC); t gives its parameters.
	/// </summary>
	internal class ProcedureStatement : si {
		private readonly string procedure;

		internal ProcedureStatement(DataConnectionBase db, int commandType, string procedure) : base(db, commandType, "EXEC " + procedure) {
			this.procedure = procedure;
		}

		internal ProcedureParameterList t() {
			return db.Q() ? TV.P(db, procedure) : new ProcedureParameterList(new SpParameterInfo[0]);
		}

		internal override object oI() {
			return t();
		}
	}

	/// <summary>
	/// A list read by position (t).
	/// </summary>
	internal class fG<T> : pKY<T> {
		public fG() {
		}

		public fG(IEnumerable<T> items) : base(items) {
		}

		public T t(int index) {
			return BT(index);
		}
	}

	/// <summary>
	/// A procedure's parameters: jZ as a list, t as an array.
	/// </summary>
	internal class ProcedureParameterList : fG<SpParameterInfo> {
		public ProcedureParameterList(SpParameterInfo[] parameters) : base(parameters) {
		}

		public pKY<SpParameterInfo> jZ() {
			return this;
		}

		public SpParameterInfo[] t() {
			return new List<SpParameterInfo>(this).ToArray();
		}
	}

	/// <summary>
	/// Makes the provider's errors as DbExceptions: P and L with a code and message, G by a code (240: a command
	/// without a connection), y for an error (one that is a DbException stays as it is).
	/// </summary>
	internal static class DbExceptionFactory {
		public static DbException P(int code, string message, Exception inner) {
			return new ProviderCore.ProviderException(message, code, inner);
		}

		public static DbException L(int code, string message) {
			return new ProviderCore.ProviderException(message, code, null);
		}

		public static DbException G(int code) {
			return L(code, code == 240 ? "The command's Connection property has not been set." : "Error " + code + ".");
		}

		public static DbException y(Exception error) {
			return error as DbException ?? new ProviderCore.ProviderException(error.Message, 500, error);
		}
	}

	/// <summary>
	/// The table name a reader gets when the statement names none.
	/// </summary>
	internal static class GB {
		public const string axc = "Table";
	}

	/// <summary>
	/// The schema collection of a procedure's parameters.
	/// </summary>
	internal static class Gs {
		public const string T = "ProcedureParameters";
	}

	/// <summary>
	/// The JSON value kinds of the request bodies (o: a text, I: JSON as it is, B: a number or flag).
	/// </summary>
	internal static class BodyValueKind<T> {
		public static readonly int o = 0;
		public static readonly int I = 1;
		public static readonly int B = 2;
	}

	/// <summary>
	/// The kind the JSON value kinds are made for.
	/// </summary>
	internal sealed class WH {
	}

	/// <summary>
	/// The type and statement helpers of the command and the operations.
	/// </summary>
	internal static class TV {
		public static int Q(CommandBehavior behavior) {
			return (int)behavior;
		}

		public static DbType ff(int dataType) {
			return (DbType)dataType;
		}

		/// <summary>The DbType of a value's type.</summary>
		public static DbType f(Type type) {
			if (type == null) return DbType.Object;
			if (type == typeof(string)) return DbType.String;
			if (type == typeof(int)) return DbType.Int32;
			if (type == typeof(long)) return DbType.Int64;
			if (type == typeof(short)) return DbType.Int16;
			if (type == typeof(byte)) return DbType.Byte;
			if (type == typeof(bool)) return DbType.Boolean;
			if (type == typeof(DateTime) || type == typeof(DateTimeValue)) return DbType.DateTime;
			if (type == typeof(TimeSpan)) return DbType.Time;
			if (type == typeof(decimal)) return DbType.Decimal;
			if (type == typeof(double)) return DbType.Double;
			if (type == typeof(float)) return DbType.Single;
			if (type == typeof(Guid)) return DbType.Guid;
			if (type == typeof(byte[])) return DbType.Binary;
			return DbType.Object;
		}

		/// <summary>A table's columns, from the context's connection.</summary>
		public static TableColumns G(OperationContext context, string tableName) {
			DataConnectionBase connection = (DataConnectionBase)context.Tq("connection");
			return new TableColumns(tableName, connection.GetColumns(null, null, tableName));
		}

		/// <summary>Whether the context has a connection to read the schema through.</summary>
		public static bool fA(OperationContext context) {
			return context.Tq("connection") != null;
		}

		public static string fO(EvdeFen.Sql.StatementType type) {
			return type.ToString();
		}

		/// <summary>The JSON value kind of a data type name (numbers and flags as they are, aggregates as JSON).</summary>
		public static int JL(string dataType, int defaultKind) {
			switch ((dataType ?? "").ToLowerInvariant()) {
				case "integer":
				case "int":
				case "long":
				case "decimal":
				case "double":
				case "float":
				case "number":
				case "boolean":
				case "bool":
					return BodyValueKind<WH>.B;
				case "aggregate":
					return BodyValueKind<WH>.I;
				default:
					return defaultKind;
			}
		}

		public static int JM(int dataType, int defaultKind) {
			return JL(DataTypeNames.Q(dataType), defaultKind);
		}

		/// <summary>A value as the request writes it (a flag in lower case).</summary>
		public static string Kg(string value, string dataType, string style) {
			return string.Equals(dataType, "boolean", StringComparison.OrdinalIgnoreCase) ? value.ToLowerInvariant() : value;
		}

		/// <summary>The value a statement gives a column (null when it names no such column).</summary>
		public static string JT(SqlCollection<SqlColumn> columns, string name) {
			foreach (SqlColumn column in columns) {
				if (TextHelpers.CB(column.GetColumnName(), name)) {
					return column.GetValueExpr() == null ? null : column.GetValueExpr().Evaluate().GetValueAsString(null);
				}
			}
			return null;
		}

		/// <summary>Whether a comparison can go into a request's address.</summary>
		public static bool fm(ComparisonType comparison) {
			switch (comparison) {
				case ComparisonType.EQUAL:
				case ComparisonType.BIGGER:
				case ComparisonType.BIGGER_EQUAL:
				case ComparisonType.SMALLER:
				case ComparisonType.SMALLER_EQUAL:
				case ComparisonType.IN:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Reads a criteria "column op value" (or "column IN (values)") on a column of the table into its nodes;
		/// false when it is none.
		/// </summary>
		public static bool S(SqlCriteria criteria, ComparisonSide columnNode, ComparisonSide valueNode, TableColumns table, ComparisonType comparison, object options) {
			SqlColumn left = criteria.GetLeft() as SqlColumn;
			ColumnInfo column = left == null ? null : table.Find(left.GetColumnName());
			SqlExpression right = criteria.GetRight();
			bool upper = comparison == ComparisonType.SMALLER || comparison == ComparisonType.SMALLER_EQUAL;
			// Only an equality, an IN on the contacts' export (read as its list) and a range on the service's own
			// bounds (other:lturlname/sturlname) go into the address; the rest is applied to the rows.
			if (column == null || right == null || (comparison == ComparisonType.IN ? !TextHelpers.CB(table.Name, "nmccontacts")
				: comparison != ComparisonType.EQUAL && (!fm(comparison) || TextHelpers.oW(column.GetExtraInfo(upper ? "other:sturlname" : "other:lturlname"))))) {
				return false;
			}
			if (comparison == ComparisonType.IN || comparison == ComparisonType.NOT_IN) {
				SqlExpressionList list = right as SqlExpressionList;
				if (list == null) {
					return false;
				}
				List<string> values = new List<string>();
				foreach (SqlExpression item in list.GetExprList()) {
					if (!item.IsEvaluatable()) {
						return false;
					}
					values.Add(item.Evaluate().GetValueAsString(null));
				}
				valueNode.Values = values.ToArray();
				valueNode.Text = values.Count > 0 ? values[0] : null;
			} else {
				if (!right.IsEvaluatable()) {
					return false;
				}
				valueNode.Text = right.Evaluate().GetValueAsString(null);
			}
			columnNode.Text = column.GetColumnName();
			columnNode.Column = column;
			return true;
		}

		/// <summary>
		/// The table path (of the ';'-separated candidates) whose {placeholders} the parameters all fill, the one
		/// that takes most of them; "" when none can be filled.
		/// </summary>
		public static string t(pKY<RequestParameter> parameters, string[] paths, bool strict) {
			string best = null;
			int bestCount = -1;
			foreach (string path in paths) {
				if (path.Trim().Length == 0) {
					continue;
				}
				string filled = path;
				int count = 0;
				bool complete = true;
				foreach (Match placeholder in Regex.Matches(path, "\\{([^}]*)\\}")) {
					RequestParameter parameter = null;
					foreach (RequestParameter candidate in parameters) {
						if (TextHelpers.CB(candidate.t, placeholder.Groups[1].Value)) {
							parameter = candidate;
							break;
						}
					}
					if (parameter == null || parameter.Y == null) {
						complete = false;
						break;
					}
					filled = filled.Replace(placeholder.Value, Uri.EscapeDataString(parameter.Y));
					count++;
				}
				if (complete && count > bestCount) {
					best = filled;
					bestCount = count;
				}
			}
			return best ?? "";
		}

		/// <summary>
		/// The table's aggregate columns (aggregateAttribute: the path of the JSON kept whole): into the map (path to
		/// the column's output name) and into the reader (pathsAttribute, namesAttribute).
		/// </summary>
		public static void j(TableColumns table, NamedValueItem reader, WGf aggregates, string outputAttribute, string aggregateAttribute, string pathsAttribute, string namesAttribute) {
			foreach (ColumnInfo column in table.ju()) {
				string path = column.GetExtraInfo(aggregateAttribute);
				if (!TextHelpers.oW(path)) {
					string name = TextHelpers.CO(column.GetExtraInfo(outputAttribute), column.GetColumnName());
					aggregates.y(path, name);
					reader.nT(pathsAttribute, path);
					reader.nT(namesAttribute, name);
				}
			}
		}

		/// <summary>
		/// The columns marked with the attribute that the statement's criteria give a value (column = value): into
		/// the mirror map (output name to value) and the rows' index.
		/// </summary>
		public static void N(WGf rowIndex, TableColumns table, SqlStatement statement, WGf mirror, string attribute) {
			foreach (ColumnInfo column in table.ju()) {
				if (!TextHelpers.CA(column.GetExtraInfo(attribute), false)) {
					continue;
				}
				string value = CriteriaValue(statement.GetCriteria(), column.GetColumnName());
				if (value == null) {
					continue;
				}
				string name = TextHelpers.CO(column.GetExtraInfo("other:outputname"), column.GetColumnName());
				mirror.y(name, value);
				if (!rowIndex.ContainsKey(name)) {
					int last = -1;
					foreach (object position in rowIndex.Values) {
						last = Math.Max(last, (int)position);
					}
					rowIndex.y(name, last + 1);
				}
			}
		}

		/// <summary>Puts the mirrored values into a row where it has none.</summary>
		public static void KM(WGf rowIndex, WGA values, WGf mirror) {
			WGG names = mirror.qT();
			while (names.qR()) {
				int position = (int)rowIndex.qT(names.qp());
				if (values.qs(position) == null) {
					values.i(position, mirror.qT(names.qp()));
				}
			}
		}

		/// <summary>A procedure's parameters.</summary>
		public static ProcedureParameterList P(DataConnectionBase connection, string procedure) {
			return new ProcedureParameterList(connection.GetProcedureParameters(null, null, procedure));
		}

		internal static string CriteriaValue(SqlExpression criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And ? CriteriaValue(condition.GetLeft(), column) ?? CriteriaValue(condition.GetRight(), column) : null;
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && TextHelpers.CB(comparison.GetResolvedLeftName(), column) && comparison.GetRight() != null && comparison.GetRight().IsEvaluatable()) {
				return comparison.GetRight().Evaluate().GetValueAsString(null);
			}
			return null;
		}
	}
}
