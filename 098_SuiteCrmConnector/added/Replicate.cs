using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Threading;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// A CACHE statement: the rows of a statement (GetCacheStatement) copied into a table of the cache database
	/// (GetTable); IsSkipDeleted: rows deleted at the source are not looked for (the SkipDeleted option sets that). Written as "CACHE table statement".
	/// </summary>
	internal class SqlCacheStatement : SqlStatement {
		private SqlStatement cached;

		public SqlCacheStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.CACHE;
		}

		public SqlStatement GetCacheStatement() {
			return cached;
		}

		public void SetCacheStatement(SqlStatement statement) {
			cached = statement;
		}

		/// <summary>The statement's own skip-deleted mark: the CACHE form the dialect reads has none.</summary>
		public bool IsSkipDeleted() {
			return false;
		}

		public override string ToString() {
			return "CACHE " + SqlBuilder.CreateBuilder().BuildTable(GetTable()) + (cached == null ? "" : " " + cached);
		}
	}

	/// <summary>
	/// A REPLICATE statement: a table (or the statement whose rows it copies) into the cache table of its name, with its
	/// options; REPLICATE ALL copies every table, included and excluded tables and columns narrow it.
	/// </summary>
	internal sealed class SqlReplicateStatement : SqlCacheStatement {
		private readonly SqlCollection<SqlTable> included = new SqlCollection<SqlTable>();
		private readonly SqlCollection<SqlTable> excluded = new SqlCollection<SqlTable>();
		private readonly SqlCollection<SqlColumn> excludedColumns = new SqlCollection<SqlColumn>();
		private SqlCollection<SqlCacheOption> options = new SqlCollection<SqlCacheOption>();
		private SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
		private bool all;

		public SqlReplicateStatement(Dialect dialect) : base(dialect) {
		}

		public bool IsReplicateAllQuery() { return all; }
		public void SetReplicateAll(bool value) { all = value; }
		public SqlCollection<SqlTable> GetIncludedTables() { return included; }
		public SqlCollection<SqlTable> GetExcludedTables() { return excluded; }
		public SqlCollection<SqlColumn> GetExcludedColumns() { return excludedColumns; }
		public SqlCollection<SqlCacheOption> GetOptions() { return options; }
		public void SetOptions(SqlCollection<SqlCacheOption> value) { options = value ?? new SqlCollection<SqlCacheOption>(); }
		public SqlCollection<SqlColumnDefinition> GetColumnDefinitions() { return definitions; }
		public void SetColumnDefinitions(SqlCollection<SqlColumnDefinition> value) { definitions = value ?? new SqlCollection<SqlColumnDefinition>(); }

		public override string ToString() {
			return "REPLICATE " + (all ? "ALL" : SqlBuilder.CreateBuilder().BuildTable(GetTable())) + (GetCacheStatement() == null ? "" : " " + GetCacheStatement());
		}
	}

	/// <summary>A GETDELETED statement: the keys of a table's rows deleted at the source that its criteria name.</summary>
	internal sealed class SqlGetDeletedStatement : SqlStatement {
		public SqlGetDeletedStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.GETDELETED;
		}

		public override string ToString() {
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			return "GETDELETED FROM " + builder.BuildTable(GetTable()) + (GetCriteria() == null ? "" : " WHERE " + builder.BuildCondition(GetCriteria()));
		}
	}

	/// <summary>An option of a REPLICATE statement: its name and value.</summary>
	internal sealed class SqlCacheOption {
		private readonly string name;
		private readonly SqlExpression value;

		public SqlCacheOption(string name, SqlExpression value) {
			this.name = name;
			this.value = value;
		}

		public string GetOpName() { return name; }
		public SqlExpression GetOpValue() { return value; }
	}

	/// <summary>The statements of a parser: its REPLICATE (GetReplicate) and CACHE (GetCache) statement, else null.</summary>
	internal static class ParserStatements {
		public static SqlReplicateStatement GetReplicate(this SqlParser parser) {
			return parser.GetStatement() as SqlReplicateStatement;
		}

		public static SqlCacheStatement GetCache(this SqlParser parser) {
			return parser.GetStatement() as SqlCacheStatement;
		}
	}

	/// <summary>The tables a statement reads from (its tables that are neither sub-queries nor functions).</summary>
	internal static class SqlUtilities {
		public static SqlCollection<SqlTable> GetSourceTables(SqlStatement statement) {
			SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
			foreach(SqlTable table in statement.GetTables()) {
				if(table.IsSourceTable()) {
					tables.Add(table);
				}
			}
			return tables;
		}
	}

	/// <summary>
	/// The provider's dialect: the statements of its own the engine does not read, "REPLICATE table [statement]",
	/// "CACHE table statement" and "GETDELETED FROM table [WHERE ...]" (Parse; null for any other).
	/// </summary>
	internal sealed class ProviderDialect : Dialect {
		public override SqlStatement Parse(SqlTokenizer tokenizer) {
			SqlToken first = tokenizer.LookaheadToken2();
			if(first == null) {
				return null;
			}
			if(first.Is("REPLICATE") || first.Is("CACHE")) {
				tokenizer.NextToken();
				SqlCacheStatement statement = first.Is("CACHE") ? new SqlCacheStatement(this) : new SqlReplicateStatement(this);
				statement.SetTable(CsT.U(tokenizer));
				if(tokenizer.HasMoreTokens()) {
					string rest = tokenizer.GetText().Substring(tokenizer.LookaheadToken2().Position);
					statement.SetCacheStatement(Parse(new SqlTokenizer(rest)) ?? SqlParser.Parse(rest).GetStatement());
				}
				return statement;
			}
			if(first.Is("GETDELETED")) {
				tokenizer.NextToken();
				SqlStatement select = SqlParser.Parse("SELECT * " + tokenizer.GetText().Substring(tokenizer.LookaheadToken2().Position)).GetStatement();
				SqlGetDeletedStatement deleted = new SqlGetDeletedStatement(this);
				deleted.SetTable(select.GetTable());
				deleted.SetCriteria(select.GetCriteria());
				return deleted;
			}
			return null;
		}

		/// <summary>The statement of a text: the dialect's own, else the engine's.</summary>
		internal static SqlParser Read(string text) {
			SqlStatement own = null;
			try {
				own = new ProviderDialect().Parse(new SqlTokenizer(text));
			} catch(SqlParseException) {
			}
			return own == null ? SqlParser.Parse(text) : new SqlParser(text, own, own.GetStatementType());
		}
	}

	/// <summary>
	/// A command of the provider's own: it runs (Tu) its statement (bdu, set by TW) with the parameters on the data
	/// connection (c, set by r): Validate, Prepare, LogQuery, then ExecuteReplicate (d is when it started), whose result
	/// LogCompletion gives back. H: whether it checks that the provider allows it.
	/// </summary>
	internal abstract class ProviderCommandBase {
		protected internal bool H;
		protected internal SuiteCrmDataConnection c;
		protected internal long d;
		protected internal SqlParser bdu;
		protected internal int CommandType;
		private QueryParameterCollection parameters = new QueryParameterCollection();

		public virtual void Initialize() {
		}

		protected internal virtual void Validate() {
		}

		protected internal virtual void Prepare() {
		}

		protected internal virtual void LogQuery() {
		}

		protected internal abstract IResultSet ExecuteReplicate();

		protected internal virtual IResultSet LogCompletion(IResultSet resultSet) {
			return resultSet;
		}

		public virtual void Release() {
		}

		public void r(SuiteCrmDataConnection connection) { c = connection; }
		public void TW(SqlParser parser) { bdu = parser; }
		public SqlParser U() { return bdu; }
		public void M(int commandType) { CommandType = commandType; }
		public QueryParameterCollection L() { return parameters; }

		public IResultSet Tu(QueryParameterCollection values) {
			parameters = values ?? new QueryParameterCollection();
			Validate();
			Prepare();
			LogQuery();
			d = qvu.I();
			return LogCompletion(ExecuteReplicate());
		}
	}

	/// <summary>A query command: its statement run on the data connection (r: how its rows are read, 1 at once).</summary>
	internal class QueryCommand : ProviderCommandBase {
		protected int fetch;

		public void r(int mode) {
			fetch = mode;
		}

		protected internal override IResultSet ExecuteReplicate() {
			return c.Execute(bdu, L());
		}
	}

	/// <summary>A query of the REPLICATE command (the earliest date of a table).</summary>
	internal sealed class ReplicateEarliestDateQuery : QueryCommand {
	}

	/// <summary>
	/// The CACHE command of a replication (its options l): the rows of the cached statement, read on the data
	/// connection, written into the cache table on the cache connection (J): the table is made when it is missing (its
	/// columns those of the rows, typed by the statement's column definitions (M) where they name them), emptied first
	/// when l asks (R or k odd), each row replacing the row of the same key (or, in delete mode j 4, only deleted).
	/// Its result: LAST_RECORD_MAX_TIME (the latest value of the time column l.D), AFFECTED_ROWS, LAST_ERROR_MESSAGE.
	/// </summary>
	internal sealed class CacheCommand : ProviderCommandBase {
		public CacheCommandOptions l = new CacheCommandOptions();
		private CacheDatabaseConnection cache;
		private int timeout;
		private SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();

		public CacheCommand(bool checkOperation) {
			H = checkOperation;
		}

		public void J(CacheDatabaseConnection connection) { cache = connection; }
		public void o(int seconds) { timeout = seconds; }
		public void M(SqlCollection<SqlColumnDefinition> columnDefinitions) { definitions = columnDefinitions ?? definitions; }

		protected internal override IResultSet ExecuteReplicate() {
			SqlCacheStatement statement = bdu.GetCache() ?? ProviderDialect.Read(bdu.GetOriginal()).GetCache();
			string table = CacheDatabaseConnection.Quote(statement.GetTable().GetName());
			IResultSet rows = c.Execute(new SqlParser(statement.GetCacheStatement()), L());
			ColumnInfo[] columns = rows.GetMetadata();
			cache.EnsureTable(table, columns, definitions, timeout);
			if((l.R & 1) != 0 || (l.k & 1) != 0) {
				cache.Run("DELETE FROM " + table, null, timeout);
			}
			int[] keys = Enumerable.Range(0, columns.Length).Where(i => columns[i].GetIsKey()).ToArray();
			int time = l.D == null ? -1 : Array.FindIndex(columns, col => StringUtil.lp(col.GetColumnName(), l.D));
			int affected = 0;
			DateTimeParser latest = null;
			while(rows.Next()) {
				object[] values = Enumerable.Range(0, columns.Length).Select(i => rows.GetValue(i)).ToArray();
				if(keys.Length > 0) {
					cache.Run("DELETE FROM " + table + " WHERE " + string.Join(" AND ", keys.Select(i => CacheDatabaseConnection.Quote(columns[i].GetColumnName()) + " = @p" + i)), keys.ToDictionary(i => "@p" + i, i => values[i]), timeout);
				}
				if(l.j != 4) {
					cache.Run("INSERT INTO " + table + " (" + string.Join(", ", columns.Select(col => CacheDatabaseConnection.Quote(col.GetColumnName()))) + ") VALUES ("
						+ string.Join(", ", columns.Select((col, i) => "@p" + i)) + ")", Enumerable.Range(0, columns.Length).ToDictionary(i => "@p" + i, i => values[i]), timeout);
				}
				affected++;
				DateTimeParser at = time < 0 ? null : values[time] as DateTimeParser;
				if(at != null && (latest == null || at.y(latest) > 0)) {
					latest = at;
				}
			}
			return new ValueRows(new[] { new ColumnInfo("LAST_RECORD_MAX_TIME", 6, 0), new ColumnInfo("AFFECTED_ROWS", 11, 0), new ColumnInfo("LAST_ERROR_MESSAGE", 16, 0) },
				new object[] { latest, affected, null }, -1);
		}
	}

	/// <summary>Rows of values as they are (one row here), or a count of affected rows.</summary>
	internal sealed class ValueRows : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly object[][] rows;
		private readonly int affected;
		private int position = -1;

		public ValueRows(ColumnInfo[] columns, object[] row, int affected) {
			this.columns = columns;
			rows = row == null ? new object[0][] : new[] { row };
			this.affected = affected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }
		public bool Absolute(int row) { position = Math.Max(-1, Math.Min(row, rows.Length)); return position >= 0 && position < rows.Length; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return rows[position][colIndex]; }
		public object GetValue(int colIndex, int dataType) { return rows[position][colIndex]; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>Whether a cache connection stays open for the command's run (x) and whether its database answers SYS_SQLINFO (U).</summary>
	internal sealed class CacheConnectionOptions {
		public bool x;
		public bool U;
	}

	/// <summary>
	/// The connection to the cache database: the ADO.NET provider the CacheProvider property names (its invariant
	/// name; "System.Data.Odbc:FireBird" names the provider before the colon), opened with the CacheConnection
	/// property. Statements of the engine run on it as their SQL text (ExecuteQuery); Run and Read take SQL with
	/// parameters.
	/// </summary>
	internal sealed class CacheDatabaseConnection : ProxyIDataAccess {
		private readonly IDataConnection source;
		private readonly CacheConnectionOptions options = new CacheConnectionOptions();
		private DbConnection connection;

		public CacheDatabaseConnection(IDataConnection source, bool keepOpen) : base(source, null) {
			this.source = source;
			options.x = keepOpen;
		}

		public CacheConnectionOptions Yl() {
			return options;
		}

		/// <summary>A name in double quotes.</summary>
		internal static string Quote(string name) {
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		public override void Connect() {
			if(connection != null) {
				return;
			}
			string provider = source.GetConnectionProperty("CacheProvider");
			if(StringUtil.sk(provider)) {
				throw new ConnectorException("", "The connection property [CacheProvider] is required to use a cache database.");
			}
			DbConnection opened = DbProviderFactories.GetFactory(provider.Split(':')[0]).CreateConnection();
			opened.ConnectionString = source.GetConnectionProperty("CacheConnection");
			opened.Open();
			connection = opened;
		}

		public override void Disconnect() {
			if(connection != null) {
				connection.Dispose();
				connection = null;
			}
		}

		private DbCommand Command(string sql, IDictionary<string, object> parameters, int timeout) {
			Connect();
			DbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			command.CommandTimeout = timeout;
			if(parameters != null) {
				foreach(KeyValuePair<string, object> value in parameters) {
					DbParameter parameter = command.CreateParameter();
					parameter.ParameterName = value.Key;
					parameter.Value = value.Value is DateTimeParser ? ((DateTimeParser)value.Value).Value : value.Value ?? DBNull.Value;
					command.Parameters.Add(parameter);
				}
			}
			return command;
		}

		/// <summary>Runs a statement (the connection is closed after it unless it stays open).</summary>
		internal int Run(string sql, IDictionary<string, object> parameters, int timeout) {
			try {
				using(DbCommand command = Command(sql, parameters, timeout)) {
					return command.ExecuteNonQuery();
				}
			} finally {
				Done();
			}
		}

		internal List<object[]> Read(string sql, IDictionary<string, object> parameters, int timeout) {
			string[] names;
			return Read(sql, parameters, timeout, out names);
		}

		/// <summary>The rows of a query and the names of its columns.</summary>
		internal List<object[]> Read(string sql, IDictionary<string, object> parameters, int timeout, out string[] names) {
			List<object[]> rows = new List<object[]>();
			try {
				using(DbCommand command = Command(sql, parameters, timeout)) {
					using(DbDataReader reader = command.ExecuteReader()) {
						names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
						while(reader.Read()) {
							object[] row = new object[reader.FieldCount];
							reader.GetValues(row);
							rows.Add(row.Select(v => v == DBNull.Value ? null : v).ToArray());
						}
					}
				}
			} finally {
				Done();
			}
			return rows;
		}

		private void Done() {
			if(!options.x) {
				Disconnect();
			}
		}

		/// <summary>Makes a table when the database has none of its name.</summary>
		internal void EnsureTable(string table, ColumnInfo[] columns, SqlCollection<SqlColumnDefinition> definitions, int timeout) {
			try {
				Read("SELECT COUNT(*) FROM " + table, null, timeout);
				return;
			} catch(DbException) {
			}
			Run("CREATE TABLE " + table + " (" + string.Join(", ", columns.Select(column => Quote(column.GetColumnName()) + " " + TypeOf(column, definitions))) + ")", null, timeout);
		}

		private static string TypeOf(ColumnInfo column, SqlCollection<SqlColumnDefinition> definitions) {
			foreach(SqlColumnDefinition definition in definitions) {
				if(StringUtil.lp(definition.GetColumnName(), column.GetColumnName()) && definition.DataType != null) {
					return definition.DataType + (StringUtil.sk(definition.ColumnSize) ? "" : "(" + definition.ColumnSize + ")");
				}
			}
			switch(column.GetDataType()) {
				case 3: return "BOOLEAN";
				case 5: return "DATE";
				case 6: return "TIMESTAMP";
				case 7: return "DECIMAL(38,10)";
				case 8: return "DOUBLE PRECISION";
				case 11: return "INTEGER";
				case 12: return "BIGINT";
				default: return "VARCHAR(" + (column.GetColumnSize() > 0 ? column.GetColumnSize() : 2000).ToString(CultureInfo.InvariantCulture) + ")";
			}
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new CacheStatement(source, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			List<object[]> rows = Read(statement.GetQuery().GetQuery().GetStatement().ToString(), null, 0);
			int width = rows.Count == 0 ? 0 : rows[0].Length;
			return new ObjectRows(Enumerable.Range(0, width).Select(i => new ColumnInfo("C" + i, 16, 0)).ToArray(), rows);
		}

		/// <summary>A statement on the cache connection.</summary>
		private sealed class CacheStatement : IDataStatement {
			private readonly IDataConnection connection;
			private SQLQuery query;
			private QueryParameterCollection parameters;
			private int timeout;

			public CacheStatement(IDataConnection connection, SQLQuery query) {
				this.connection = connection;
				this.query = query;
			}

			public IDataConnection GetConnection() { return connection; }
			public string GetUserStatementId() { return null; }
			public int GetTimeout() { return timeout; }
			public void SetTimeout(int timeout) { this.timeout = timeout; }
			public void SetQueryPassThrough(bool passThrough) { }
			public SQLQuery GetQuery() { return query; }
			public void SetQuery(SQLQuery query) { this.query = query; }
			public QueryParameterCollection GetQueryParameters() { return parameters; }
			public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
			public bool GetQueryPassThrough() { return true; }
			public void Close() { }
			public string[] GetContextVariableNames() { return new string[0]; }
			public string GetContextVariableValue(string variableName) { return null; }
			public void SetContextVariable(string variableName, string variableValue) { }
		}

		/// <summary>Rows the cache database gave.</summary>
		private sealed class ObjectRows : IResultSet {
			private readonly ColumnInfo[] columns;
			private readonly List<object[]> rows;
			private int position = -1;

			public ObjectRows(ColumnInfo[] columns, List<object[]> rows) {
				this.columns = columns;
				this.rows = rows;
			}

			public bool Previous() { return Absolute(position - 1); }
			public bool Next() { return Absolute(position + 1); }
			public bool Absolute(int row) { position = Math.Max(-1, Math.Min(row, rows.Count)); return position >= 0 && position < rows.Count; }
			public void Close() { }
			public ColumnInfo[] GetMetadata() { return columns; }
			public object GetValue(int colIndex) { return rows[position][colIndex]; }
			public object GetValue(int colIndex, int dataType) { return dataType == 16 ? StringUtil.on(rows[position][colIndex]) : rows[position][colIndex]; }
			public int GetColumnCount() { return columns.Length; }
			public int GetRowsAffected() { return -1; }
			public void AddNextPageWatcher(INextPageWatcher watcher) { }
		}
	}

	/// <summary>
	/// The settings of a replication, from its options (names without case): TempTableName (e), ReplicateStartDate
	/// (bsp), ReplicateEndDate (N), ReplicateInterval with ReplicateIntervalUnit (U: minutes, hours or days), Prefix
	/// (W), SkipDeleted (bsr, bta "SkipDelete"), ContinueOnError (Y), DropTable (bsl: the cache table is emptied and
	/// every row copied), TruncateTableData (c: the same, keeping the table), IgnoreIntervals (i), NoStatus (X: no
	/// status is read or written), UpdateStatusOnly (bsu), IgnoreDeleteErrors (bsn), UpperCaseIdentifiers (bsq),
	/// LowerCaseIdentifiers (h); w is the provider's MergeAlways. The other fields are handed to the cache command
	/// as they are.
	/// </summary>
	internal sealed class ReplicationSettings {
		public string e;
		public bool w;
		public bool bsu;
		public bool X;
		public string bsp;
		public string N;
		public bool bsr;
		public string bta;
		public bool Y;
		public bool bsl;
		public bool c;
		public string W;
		public bool bsn;
		public bool i;
		public bool bsq;
		public bool h;
		public bool D;
		public bool K;
		public bool bsm;
		public string[] bsx;
		public bool R;
		public int bsh;
		public string O;
		public string v;
		public bool bsw;
		public bool bsi;
		public string bss;
		public bool g;
		public bool bsy;
		public bool bsz;
		public string bsv;
		public bool btb;
		private int interval;
		private string unit;

		/// <summary>The interval of the windows, in minutes (0: none).</summary>
		public int U() {
			int minutes = StringUtil.lp(unit, "hours") ? 60 : StringUtil.lp(unit, "days") ? 1440 : 1;
			return interval * minutes;
		}

		/// <summary>Reads "name=value" pairs (separated by ";" or ","; a name alone is "true") into options.</summary>
		public static void r(string text, LookupTable<string, string> options) {
			foreach(string pair in text.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = pair.Split(new[] { '=' }, 2);
				options.M(parts[0].Trim().ToLowerInvariant(), parts.Length > 1 ? parts[1].Trim() : "true");
			}
		}

		/// <summary>The settings of a text of options and a map of options, over the settings given (when any).</summary>
		public static ReplicationSettings q(string text, LookupTable<string, string> options, ReplicationSettings settings) {
			ReplicationSettings result = settings == null ? new ReplicationSettings() : (ReplicationSettings)settings.MemberwiseClone();
			LookupTable<string, string> all = new LookupTable<string, string>();
			if(!StringUtil.sk(text)) {
				r(text, all);
			}
			if(options != null) {
				foreach(KeyValuePair<string, string> option in options) {
					all.M(option.Key.ToLowerInvariant(), option.Value);
				}
			}
			foreach(KeyValuePair<string, string> option in all) {
				result.Set(option.Key, option.Value);
			}
			return result;
		}

		private void Set(string name, string value) {
			bool flag = StringUtil.lM(value, true);
			switch(name) {
				case "temptablename": e = value; break;
				case "replicatestartdate": bsp = value; break;
				case "replicateenddate": N = value; break;
				case "replicateinterval": interval = StringUtil.lJ(value, 0); break;
				case "replicateintervalunit": unit = value; break;
				case "prefix": W = value; break;
				case "skipdeleted": bsr = flag; bta = flag ? "SkipDelete" : bta; break;
				case "continueonerror": Y = flag; break;
				case "droptable": bsl = flag; break;
				case "truncatetabledata": c = flag; break;
				case "ignoreintervals": i = flag; break;
				case "nostatus": X = flag; break;
				case "updatestatusonly": bsu = flag; break;
				case "ignoredeleteerrors": bsn = flag; break;
				case "uppercaseidentifiers": bsq = flag; break;
				case "lowercaseidentifiers": h = flag; break;
			}
		}
	}

	/// <summary>
	/// The options of a CACHE command: j its mode (3 copy, 4 delete), R and k (odd: the cache table is emptied
	/// first), D the time column, P the run's scope, i whether the window has an end, the others as the settings give
	/// them.
	/// </summary>
	internal sealed class CacheCommandOptions {
		public int j;
		public int R;
		public int k;
		public bool n;
		public bool L;
		public int a;
		public int q;
		public int m;
		public int U;
		public bool brs;
		public string F;
		public string o;
		public bool g;
		public bool bru;
		public bool e;
		public string D;
		public string W;
		public string P;
		public bool brt;
		public string O;
		public bool X;
		public bool y;
		public bool brv;
		public string C;
		public string N;
		public bool i;
	}

	/// <summary>
	/// The status of the replications, one row per cache table in the table "evdefen_sync_status" of the cache
	/// database: when it last ran (U), the time of its last record (r), its outcome and message. H makes the tracker
	/// (and the table), V(statement) reads a table's status (C: one was found), V(statement, ...) writes it; P is the
	/// status table's name, F and M the times a status-only run records (now).
	/// </summary>
	internal sealed class ReplicationStatusTracker {
		internal const string Table = "evdefen_sync_status";
		private readonly CacheDatabaseConnection cache;
		private bool found;
		private DateTimeParser lastModified;
		private DateTimeParser lastRecord;

		private ReplicationStatusTracker(CacheDatabaseConnection cache) {
			this.cache = cache;
		}

		public static ReplicationStatusTracker H(SuiteCrmDataConnection connection, ReplicationSettings settings) {
			ReplicationStatusTracker tracker = new ReplicationStatusTracker(connection.Oz(false));
			tracker.cache.EnsureTable(CacheDatabaseConnection.Quote(Table), new[] { new ColumnInfo("TableName", 16, 255), new ColumnInfo("LastModifiedTime", 6, 0), new ColumnInfo("LastRecordTime", 6, 0),
				new ColumnInfo("Status", 16, 10), new ColumnInfo("Message", 16, 2000), new ColumnInfo("TotalRows", 11, 0) }, new SqlCollection<SqlColumnDefinition>(), 0);
			return tracker;
		}

		public void V(SqlStatement statement) {
			List<object[]> rows = cache.Read("SELECT \"LastModifiedTime\", \"LastRecordTime\" FROM " + CacheDatabaseConnection.Quote(Table) + " WHERE \"TableName\" = @t", new Dictionary<string, object> { { "@t", statement.GetTableName() } }, 0);
			found = rows.Count > 0;
			lastModified = found ? Time(rows[0][0]) : null;
			lastRecord = found ? Time(rows[0][1]) : null;
		}

		private static DateTimeParser Time(object value) {
			return value == null ? null : value is DateTime ? new DateTimeParser((DateTime)value) : DateTimeParser.x(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public bool C() { return found; }
		public DateTimeParser U() { return lastModified; }
		public DateTimeParser r() { return lastRecord; }
		public string P() { return Table; }
		public DateTimeParser F() { return DateTimeParser.U(); }
		public DateTimeParser M() { return DateTimeParser.U(); }

		public void V(SqlStatement statement, DateTimeParser syncTime, DateTimeParser runTime, string status, string message, int totalRows, string extra) {
			cache.Run("DELETE FROM " + CacheDatabaseConnection.Quote(Table) + " WHERE \"TableName\" = @t", new Dictionary<string, object> { { "@t", statement.GetTableName() } }, 0);
			cache.Run("INSERT INTO " + CacheDatabaseConnection.Quote(Table) + " (\"TableName\", \"LastModifiedTime\", \"LastRecordTime\", \"Status\", \"Message\", \"TotalRows\") VALUES (@t, @m, @r, @s, @x, @n)",
				new Dictionary<string, object> { { "@t", statement.GetTableName() }, { "@m", runTime }, { "@r", syncTime }, { "@s", status }, { "@x", message }, { "@n", totalRows } }, 0);
		}
	}

	/// <summary>
	/// The status table of a status-only replication: M sets a table's times (its record time and run time) and gives
	/// the rows it changed; C says whether the table is of an older layout (the tracker writes one layout only, so
	/// it is not).
	/// </summary>
	internal sealed class StatusOnlyTable {
		private readonly SuiteCrmDataConnection connection;
		private readonly string table;

		public StatusOnlyTable(SuiteCrmDataConnection connection, string table, ReplicationSettings settings) {
			this.connection = connection;
			this.table = table;
		}

		public bool C() {
			return false;
		}

		public int M(SqlReplicateStatement statement, DateTimeParser syncTime, DateTimeParser runTime) {
			return connection.Oz(false).Run("UPDATE " + CacheDatabaseConnection.Quote(table) + " SET \"LastRecordTime\" = @r, \"LastModifiedTime\" = @m WHERE \"TableName\" = @t",
				new Dictionary<string, object> { { "@r", syncTime }, { "@m", runTime }, { "@t", statement.GetTableName() } }, 0);
		}
	}

	/// <summary>The result of a command that writes: M sets its count of rows, P gives it.</summary>
	internal sealed class CTu {
		private int rows;

		public CTu(SuiteCrmDataConnection connection, object statement) {
		}

		public CTu M(int count) {
			rows = count;
			return this;
		}

		public IResultSet P() {
			return new ValueRows(new ColumnInfo[0], null, rows);
		}
	}

	/// <summary>The scopes of the running replications: y opens one (its id), t marks it started, I closes it.</summary>
	internal static class CNf {
		private static readonly Dictionary<string, bool> scopes = new Dictionary<string, bool>();

		public static string y(object owner, DateTimeParser start) {
			string scope = StringUtil.k();
			lock(scopes) {
				scopes[scope] = false;
			}
			return scope;
		}

		public static void t(string scope, bool started) {
			lock(scopes) {
				scopes[scope] = started;
			}
		}

		public static void I(string scope) {
			if(scope != null) {
				lock(scopes) {
					scopes.Remove(scope);
				}
			}
		}
	}

	/// <summary>
	/// The lock of a cache table in this process (o gives the lock of a name): di takes it, waiting at most that many
	/// milliseconds (else TableLockedException: the table is locked), dQ gives it back.
	/// </summary>
	internal sealed class CacheTableLock {
		private static readonly Dictionary<string, SemaphoreSlim> locks = new Dictionary<string, SemaphoreSlim>(StringComparer.OrdinalIgnoreCase);
		private readonly string name;
		private readonly SemaphoreSlim semaphore;
		private bool held;

		private CacheTableLock(string name, SemaphoreSlim semaphore) {
			this.name = name;
			this.semaphore = semaphore;
		}

		public static CacheTableLock o(string name, int state) {
			lock(locks) {
				SemaphoreSlim semaphore;
				if(!locks.TryGetValue(name, out semaphore)) {
					semaphore = new SemaphoreSlim(1, 1);
					locks[name] = semaphore;
				}
				return new CacheTableLock(name, semaphore);
			}
		}

		public void di(int wait) {
			if(!semaphore.Wait(wait)) {
				throw new TableLockedException("The cache table [" + name + "] is locked.");
			}
			held = true;
		}

		public void dQ() {
			if(held) {
				held = false;
				semaphore.Release();
			}
		}
	}

	/// <summary>The operations a provider may allow (r: REPLICATE).</summary>
	internal static class Gs {
		public const int r = 1;
	}

	/// <summary>The data connection as the REPLICATE command runs on it.</summary>
	internal sealed partial class SuiteCrmDataConnection {
		/// <summary>The connection's replication options (its CacheOptions property).</summary>
		internal string Ta() {
			return GetConnectionProperty("CacheOptions") ?? "";
		}

		/// <summary>Whether the provider allows an operation (it allows replication).</summary>
		internal bool Po(int operation) {
			return operation == Gs.r;
		}

		/// <summary>The connection's id in log lines.</summary>
		internal string rv() {
			return GetHashCode().ToString("x8", CultureInfo.InvariantCulture);
		}

		/// <summary>A connection to the cache database (kept open by the command when keepOpen).</summary>
		internal CacheDatabaseConnection Oz(bool keepOpen) {
			return new CacheDatabaseConnection(this, keepOpen);
		}

		internal CrM I(string catalog, string schema, string table) {
			return new CrM(GetTables(catalog, schema, table));
		}

		internal CrM x(string catalog, string schema, string view) {
			return new CrM(GetViews(catalog, schema, view));
		}

		internal ColumnInfoList F(string catalog, string schema, string table, bool all) {
			return new ColumnInfoList(GetColumns(catalog, schema, table));
		}

		/// <summary>The timeout of the cache commands in seconds (the Timeout property, 0: none).</summary>
		internal int rJ() {
			return StringUtil.lJ(GetConnectionProperty("Timeout"), 0);
		}
	}
}
