namespace App.Sorting {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;

	using EvdeFen.Sql;

	/// <summary>
	/// Makes the command's statements (a stored procedure's for CommandType.StoredProcedure).
	/// </summary>
	internal class StatementFactory {
		public AdoStatement GetPreparedStatement(DataConnection connection, int commandType, string commandText) {
			if (commandType == (int)CommandType.StoredProcedure) {
				return new ProcedureStatement(connection, commandType, commandText);
			}
			return new AdoStatement(connection, commandType, commandText);
		}
	}

	/// <summary>
	/// A command's statement: its SQL parsed once, run through the data connection's data-access chain.
	/// GetRequestState: 2, the connection is opened to run it; 4, the licence is checked before it runs.
	/// </summary>
	internal class AdoStatement {
		protected DataConnection access;
		protected readonly int commandType;
		private SqlParser parser;
		private SqlTable parsedTable;
		private IDataStatement statement;
		private int timeout;
		private int behavior;

		public AdoStatement(DataConnection access, int commandType, string commandText) {
			this.access = access;
			this.commandType = commandType;
			parser = new SqlParser(commandText ?? "");
			parsedTable = parser.GetFailedParseException() == null && parser.GetStatement() != null ? parser.GetStatement().GetTable() : null;
		}

		public void SetTimeout(int timeout) {
			this.timeout = timeout;
		}

		public void SetBehavior(int behavior) {
			this.behavior = behavior;
		}

		public int GetRequestState() {
			return 2 | 4;
		}

		public SqlParser GetSQL2SPParser() {
			return parser;
		}

		public void SetSQL2SPParser(SqlParser parser) {
			this.parser = parser;
		}

		/// <summary>The statement's table (its alias names the reader's table).</summary>
		public SqlTable GetParsedStatement() {
			return parsedTable;
		}

		public SqlTable GetPreparedParsedStatement() {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetTable();
		}

		public void SetParsedStatement(SqlTable table) {
			parsedTable = table;
		}

		public DataConnection GetDataAccess() {
			return access;
		}

		public void SetDataAccess(DataConnection access) {
			this.access = access;
		}

		/// <summary>A stored procedure's own parser (statements run as SQL have none).</summary>
		public object GetSpParser() {
			return null;
		}

		public bool IsExecuteNonQuery() {
			return parser.GetStatement() != null && parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT;
		}

		/// <summary>Checks the SQL parsed.</summary>
		public void PrepareStatement() {
			if (parser.GetFailedParseException() != null) {
				throw ExceptionFactory.P(parser.GetFailedParseException());
			}
		}

		/// <summary>The statement's streams are read as a whole, so there are none to keep open.</summary>
		public void EnsureInputStreamsStaysOpen() {
		}

		public virtual IResultSet ExecuteReader(QueryParameterCollection parameters) {
			PrepareStatement();
			IDataAccess chain = access.Access;
			statement = chain.CreateStatement(new SQLQuery(parser, commandType));
			statement.SetTimeout(timeout);
			return chain.ExecuteQuery(statement, parameters, behavior);
		}

		public void Cancel() {
			if (statement != null && access.IsOpen()) {
				access.Access.CancelQuery(statement);
			}
		}

		public void CleanUpStatement() {
			if (statement != null) {
				statement.Close();
				statement = null;
			}
		}
	}

	/// <summary>
	/// A stored procedure's statement: the command text names the procedure; its parameters come from the data
	/// connection's procedures.
	/// </summary>
	internal class ProcedureStatement : AdoStatement {
		private readonly string procedure;

		public ProcedureStatement(DataConnection access, int commandType, string procedure) : base(access, commandType, "EXEC " + procedure) {
			this.procedure = procedure;
		}

		public ProcedureInfo GetProcedureInfo() {
			ProcedureInfo info = new ProcedureInfo();
			if (access.IsOpen()) {
				foreach (SpParameterInfo parameter in access.GetProcedureParameters(null, null, procedure)) {
					info.Add(parameter);
				}
			}
			return info;
		}

		public override IResultSet ExecuteReader(QueryParameterCollection parameters) {
			if (access.GetProcedures(null, null, procedure).Length == 0) {
				throw ExceptionFactory.Create(500, "The stored procedure " + procedure + " does not exist.");
			}
			return base.ExecuteReader(parameters);
		}
	}

	/// <summary>
	/// A list read by index (Get) with its count (GetCount).
	/// </summary>
	internal class IndexedCollection<T> {
		private readonly List<T> items = new List<T>();

		public void Add(T item) {
			items.Add(item);
		}

		public T Get(int index) {
			return items[index];
		}

		public int GetCount() {
			return items.Count;
		}
	}

	/// <summary>
	/// A stored procedure's parameters.
	/// </summary>
	internal class ProcedureInfo : IndexedCollection<SpParameterInfo> {
		public IndexedCollection<SpParameterInfo> GetParameters() {
			return this;
		}
	}

	/// <summary>
	/// Collects the parameters (@name) a statement names, with their values.
	/// </summary>
	internal static class SqlUtilities {
		public static void CollectParameters(SqlStatement statement, List<QueryParameter> parameters) {
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				parameters.Add(new QueryParameter(parameter.GetParameterName(), parameter.IsEvaluatable() ? parameter.GetParameterValueAsString() : null));
			}
		}
	}

	/// <summary>
	/// The table name a reader gets when the statement was not parsed.
	/// </summary>
	internal static class AliasDefaults {
		public const string DefaultAlias = "Table";
	}

	/// <summary>
	/// The base of a time value sent as a date-time (TimeSpan ticks are added to it).
	/// </summary>
	internal static class TimeSpanOffsets {
		public const long BaseTicks = 0;
	}

	/// <summary>
	/// A large parameter value (a stream or a long text).
	/// </summary>
	internal class LobValue {
		public readonly object Value;

		public LobValue(object value) {
			Value = value;
		}

		public override string ToString() {
			return Convert.ToString(Value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A date-time value with its text form (format mode 0: date and time, 1: date, 2: time).
	/// </summary>
	internal class DateTimeValue {
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private readonly DateTime value;
		private int formatMode;

		public DateTimeValue(DateTime value) {
			this.value = value;
		}

		public void SetFormatMode(int mode) {
			formatMode = mode;
		}

		/// <summary>Now.</summary>
		public static DateTimeValue h() {
			return new DateTimeValue(DateTime.UtcNow);
		}

		/// <summary>A date-time read from text (ISO 8601 or the invariant culture's forms); throws when it is none.</summary>
		public static DateTimeValue e(string text, bool local, bool strict) {
			return new DateTimeValue(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
		}

		/// <summary>The value in seconds since 1970-01-01 UTC.</summary>
		public long rs() {
			return (long)(value.ToUniversalTime() - Epoch).TotalSeconds;
		}

		public override string ToString() {
			switch (formatMode) {
				case 1: return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case 2: return value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
				default: return value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}
	}
}
