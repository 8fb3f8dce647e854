/*
 * Runs a REPLICATE statement by copying rows from provider tables, views or a given query into
 * cache tables, one ReplicateTarget at a time. Initialize merges settings read from the
 * connection's SYS_SQLINFO rows with the statement's cache options. Prepare turns the statement
 * into targets, parses the start and end dates and creates the status tracker, and
 * ExecuteReplicate locks each target's cache table and calls its Replicate. Each target builds a
 * cache statement, optionally split into successive windows on a key column and preceded by a
 * deleted-rows query, runs it through a CacheCommand and reads back a one-row summary. The command
 * and its targets share Settings, the status tracker, the connection and the start and end dates,
 * so Initialize and Prepare must run before ExecuteReplicate.
 */
using System;
using System.Collections.Generic;

using EvdeFen.Sql;

namespace SuiteCrmConnector
{
	internal sealed class ReplicateCommand : ProviderCommandBase
	{
		private EvdeFen.Sql.ILogger logger;
		/// <summary>
		/// Built once by BuildTargets during Prepare and walked in order by ExecuteReplicate;
		/// exclusions have already been removed and every entry has been Reset.
		/// </summary>
		private ReplicateTarget[] targets;
		/// <summary>
		/// Set only in Prepare's non-bsu branch; stays null when Settings.bsp is blank, which makes
		/// ReplicateWindow fall back to GetMinimumDate.
		/// </summary>
		private DateTimeParser startDate;
		/// <summary>
		/// Upper limit for every window: GetIntervalEnd clamps to it and AdvanceWindow stops once a
		/// window reaches it. Prepare fills it from Settings.N or, when that is blank, from
		/// DateTimeParser.U().
		/// </summary>
		private DateTimeParser endDate;
		/// <summary>
		/// Totals summed from the targets that finished without an exception; LogCompletion reports
		/// both, and only rowsWritten becomes the result count.
		/// </summary>
		private int rowsWritten;
		private int rowsDeleted;
		/// <summary>
		/// Stays null when Settings.X is true, so every status write in this file first checks it
		/// for null.
		/// </summary>
		private ReplicationStatusTracker statusTracker;
		/// <summary>
		/// Filled lazily by GetConnection and shared with each CacheCommand that CreateCommand and
		/// the Prepare*Command methods build.
		/// </summary>
		private CacheDatabaseConnection connection;
		/// <summary>
		/// Cache of the SYS_SQLINFO name/value pairs; it is built at most once per command, even
		/// when the read fails part way.
		/// </summary>
		private LookupTable<string, string> sqlInfo;
		/// <summary>
		/// Holds a failure from Initialize so that it is thrown from Prepare instead of from
		/// Initialize.
		/// </summary>
		private Exception initError;
		private StatusOnlyTable statusDb;
		public ReplicationSettings Settings;
		/// <summary>
		/// Reset to 0 by Initialize; while it stays 0, ShouldReplicate always lets the replication
		/// run.
		/// </summary>
		public int SyncMarker;
		/// <summary>
		/// Chains with true, so Validate performs the provider operation check by default.
		/// </summary>
		public ReplicateCommand()
			: this(true)
		{
		}
		/// <summary>
		/// checkOperation is stored in base.H, and Validate runs its provider check only when that
		/// flag is true.
		/// </summary>
		public ReplicateCommand(bool checkOperation)
		{
			base.H = checkOperation;
		}
		/// <summary>
		/// Only base.Initialize runs outside the try, so any error in building Settings is caught,
		/// kept in initError and rethrown by Prepare.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			try
			{
				// Opens or reuses the cached connection; the SYS_SQLINFO read on the next line
				// runs on it.
				CacheDatabaseConnection connection = GetConnection();
				// Provider-level defaults come from SYS_SQLINFO: PREFERRED_CACHE_OPTIONS and
				// SQL_CAP, see BuildProviderSettings.
				ReplicationSettings providerSettings = BuildProviderSettings(GetSqlInfo(connection));
				// Option names from the statement are lowercased, and the result is null when the
				// statement carries no options.
				LookupTable<string, string> preferredCacheOptions = GetCacheOptions(bdu.GetReplicate().GetOptions());
				this.Settings = ReplicationSettings.q(base.c.Ta(), preferredCacheOptions, providerSettings);
				if (StringUtil.sk(this.Settings.e))
				{
					// Setting a default temp table name here.
					this.Settings.e = "evdefen_r_temp";
				}
				// The value is copied into Settings.w, and ApplyOptions later passes it on to each
				// command as t.X.
				this.Settings.w = OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.MergeAlways, false);
			}
			catch (Exception x)
			{
				this.initError = x;
			}
			// Runs after the try/catch, so SyncMarker is reset even when building Settings failed.
			this.SyncMarker = 0;
		}
		protected internal override void Validate()
		{
			base.Validate();
			// Throws only when base.H is set and base.c.Po(Gs.r) is false, naming REPLICATE in the
			// message.
			if (base.H && !base.c.Po(Gs.r))
			{
				string category = "ReplicationStatement";
				string format = "The provider does not allow the \"{0}\" operation.";
				object[] args = new object[1];
				args[0] = "REPLICATE";
				throw Gy.P(category, format, args);
			}
		}
		protected internal override void Prepare()
		{
			if (this.initError != null)
			{
				throw this.initError;
			}
			// The logger must be set before BuildTargets, because ExcludeTable logs through it
			// while targets are being removed.
			this.logger = base.c.GetLogger();
			this.targets = BuildTargets(bdu.GetReplicate());
			// Two modes. With bsu set only a status tracker is needed and no dates are parsed;
			// otherwise the dates, the skip-delete flags and the status table check are prepared.
			if (this.Settings.bsu)
			{
				if (!this.Settings.X)
				{
					this.statusTracker = ReplicationStatusTracker.H(base.c, this.Settings);
				}
			}
			else
			{
				// Initialize min date
				this.startDate = null;
				// When the setting is blank startDate stays null, so each keyed target's first
				// window starts from GetMinimumDate instead.
				if (!StringUtil.sk(this.Settings.bsp))
				{
					try
					{
						this.startDate = DateTimeParser.x(this.Settings.bsp);
					}
					catch (Exception x)
					{
						string message = Gy.P("Failed to parse ReplicateStartDate.", new object[0]);
						string format = "Error parsing date value [{0}].";
						object[] args = new object[1];
						args[0] = this.Settings.bsp;
						string detail = Gy.P(format, args);
						// The inner parse exception is kept as InnerException, and the text joins
						// the generic message with the offending value.
						throw new Exception(message + detail, x);
					}
				}

				if (!StringUtil.sk(this.Settings.N))
				{
					try
					{
						this.endDate = DateTimeParser.x(this.Settings.N);
					}
					catch (Exception x)
					{
						string message = Gy.P("Failed to parse ReplicateEndDate.", new object[0]);
						string format = "Error parsing date value [{0}].";
						object[] args = new object[1];
						args[0] = this.Settings.N;
						string detail = Gy.P(format, args);
						throw new Exception(message + detail, x);
					}
				}
				else
				{
					this.endDate = DateTimeParser.U();
				}

				// Mirrors BuildProviderSettings: bsr and the SkipDelete marker are exactly what
				// BuildDeletedQuery checks before it builds a deleted-rows query.
				if (bdu.GetCache().IsSkipDeleted())
				{
					this.Settings.bsr = true;
					this.Settings.bta = "SkipDelete";
				}

				if (!this.Settings.X)
				{
					// The tracker is created before GetStatusDb, which reads statusTracker.P()
					// when it builds the StatusOnlyTable.
					this.statusTracker = ReplicationStatusTracker.H(base.c, this.Settings);
					StatusOnlyTable statusDatabase = GetStatusDb();
					// Check whether the status table still has the old structure
					if (statusDatabase.C())
					{
						throw Gy.P("ReplicationStatement", "The status table is the old version. Please run the upgrade statement first.", new object[0]);
					}
				}
			}
		}
		protected internal override void LogQuery()
		{
			base.LogQuery();
			// Prepare assigns the logger, so nothing is logged when this runs before Prepare or
			// when base.c returns no logger.
			if (this.logger != null)
			{
				object[] args = new object[1];
				args[0] = bdu.GetOriginal();
				this.logger.Log(2, "[" + base.c.rv() + "|Q-Id]\t[EXEC|Orignl] ", GA.M("Executing query: [{0}]", args), "EXEC", "Orignl");
			}
		}
		protected internal override EvdeFen.Sql.IResultSet ExecuteReplicate()
		{
			// Status-only mode: no locks, no scope and no data copy. Each target's statement is
			// passed to StatusOnlyTable, and the row counts it returns are summed into the result.
			if (this.Settings.bsu)
			{
				int num = 0;
				foreach (ReplicateTarget target in this.targets)
				{
					EvdeFen.Sql.IResultSet resultSet = ExecuteStatusReplicate(target.Statement);
					num += resultSet.GetRowsAffected();
				}
				return new CTu(base.c, null).M(num).P();
			}
			// Starts as null so the finally can still call CNf.I when CNf.y throws before a scope
			// exists.
			string scope = null;
			this.rowsWritten = 0;
			this.rowsDeleted = 0;
			try
			{
				scope = CNf.y(this, DateTimeParser.U());
				CNf.t(scope, true);
				foreach (ReplicateTarget target in this.targets)
				{
					// Kept null until AcquireLock succeeds, so ReleaseLock in the finally does
					// nothing when the lock was never taken.
					CacheTableLock tableLock = null;
					try
					{
						// A lock held on another run's table throws TableLockedException. That table is skipped
						// with a warning, and the rows it wrote are not counted.
						tableLock = AcquireLock(target.GetTargetTable());
						// L() supplies the parameter collection that each window query copies
						// through ReplicateQuery.BuildParameters.
						target.Replicate(scope, L());
					}
					catch (TableLockedException)
					{
						if (this.logger != null)
						{
							object[] args = new object[1];
							args[0] = target.GetTargetTable().GetName();
							this.logger.Log(4, "[" + base.c.rv() + "|Q-Id]\t[META|Cache ] Warning ", GA.M("The [{0}] cache table is locked.", args), "META", "Cache ");
						}
						continue;
					}
					catch (Exception eX)
					{
						if (this.logger != null)
						{
							object[] args = new object[1];
							args[0] = StringUtil.EX(eX);
							this.logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[META|Cache ] ", GA.M("Cache failed: {0}", args), "META", "Cache ");
						}
						// A failed target is skipped only when Settings.Y is set and there are at
						// least two targets. For example, with three targets and Y true, a failure
						// in the second is logged and the first and third are still copied and
						// counted; a single target always rethrows.
						if (this.Settings.Y && this.targets.Length > 1)
						{
							continue;
						}
						throw;
					}
					finally
					{
						// Runs on success, on a skip and on a rethrow, so no lock outlives its
						// target.
						ReleaseLock(tableLock);
					}
					// Reached only when Replicate returned normally, so skipped or failed targets
					// add nothing to the totals.
					this.rowsWritten += target.GetRowsWritten();
					this.rowsDeleted += target.GetRowsDeleted();
				}
				return new CTu(base.c, null).M(this.rowsWritten).P();
			}
			catch (Exception eX)
			{
				if (this.logger != null)
				{
					this.logger.Log(0, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", "Replication Failed. Error: " + qxy.t(eX), "SQL ", "Transc");
				}
				throw;
			}
			finally
			{
				// The scope opened by CNf.y and CNf.t is handed to CNf.I whether the run succeeded
				// or failed.
				CNf.I(scope);
			}
		}
		protected internal override EvdeFen.Sql.IResultSet LogCompletion(EvdeFen.Sql.IResultSet resultSet)
		{
			if (this.logger != null)
			{
				object[] plist = new object[4];
				plist[0] = bdu.GetOriginal();
				plist[1] = this.rowsDeleted;
				plist[2] = this.rowsWritten;
				// Elapsed time is qvu.I() minus base.d, which the message labels as milliseconds.
				plist[3] = qvu.I() - base.d;
				string message = GA.M("Executed  query: [{0}].  Success: {1} rows deleted {2}  rows inserted/updated ({3} ms).", plist);
				this.logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", message, "SQL ", "Transc");
			}
			return resultSet;
		}
		public override void Release()
		{
			// Disconnects only in the case where GetConnection called Connect, that is when Yl().x
			// is true; a connection from the other branch is left as it is.
			if (this.connection != null && this.connection.Yl().x)
			{
				this.connection.Disconnect();
				this.connection = null;
			}
			base.Release();
		}
		public CacheDatabaseConnection GetConnection()
		{
			// The first object from Oz(true) is kept and connected only when its Yl().x is true;
			// otherwise it is dropped and Oz(false) is cached unconnected.
			if (this.connection == null)
			{
				CacheDatabaseConnection conn = base.c.Oz(true);
				if (conn.Yl().x)
				{
					this.connection = conn;
					this.connection.Connect();
				}
				else
				{
					this.connection = base.c.Oz(false);
				}
			}
			return this.connection;
		}
		protected internal EvdeFen.Sql.IResultSet ExecuteCommand(CacheCommand command, QueryParameterCollection parameters)
		{
			return command.Tu(parameters);
		}
		/// <summary>
		/// Picks the sync time written with a successful window: the window's endValue first, then
		/// the last record time from the summary, then runTime. runTime is used only when the
		/// target has a real key column and the window affected rows. For example, an open-ended
		/// window with no reported last record time, a key column and 5 affected rows records
		/// runTime; the same window with 0 rows records no sync time. An error message turns the
		/// status into E with no sync time.
		/// </summary>
		private void RecordStatus(SqlReplicateStatement statement, int totalRows, int affectedRows, DateTimeParser runTime, DateTimeParser endValue, DateTimeParser lastRecordTime, string errorMessage, SqlColumn keyColumn)
		{
			DateTimeParser syncTime = null;
			string text;
			string text2;
			if (StringUtil.sk(errorMessage))
			{
				if (endValue != null)
				{
					syncTime = endValue;
				}
				if (syncTime == null && lastRecordTime != null)
				{
					syncTime = lastRecordTime;
				}
				if (syncTime == null && !object.ReferenceEquals(keyColumn, NoKeyColumn) && affectedRows > 0)
				{
					syncTime = runTime;
				}
				text = "S";
				// totalRows is the cumulative count that Replicate passes in, not the count of
				// this window alone.
				text2 = "Records affected: " + totalRows;
			}
			else
			{
				text = "E";
				text2 = errorMessage;
			}
			this.statusTracker.V(statement, syncTime, runTime, text, text2, totalRows, "");
		}
		/// <summary>
		/// Builds the target list from one of four sources: all tables and views, an explicit
		/// include list, a cache query, or a single table. Each target is then Reset, and the
		/// excluded tables and columns are removed. Reset must come before column exclusion,
		/// because TableTarget.RemoveColumn works on the column list that Reset builds.
		/// </summary>
		private ReplicateTarget[] BuildTargets(SqlReplicateStatement statement)
		{
			StringList<ReplicateTarget> targetList = new StringList<ReplicateTarget>();
			// A non-blank Settings.W is a prefix: each table becomes a SELECT * StatementTarget
			// whose cache table is prefix plus table name, instead of a TableTarget.
			string text = this.Settings.W;
			if (statement.IsReplicateAllQuery())
			{
				// Catalog and schema names are kept on the new SqlTable only when the matching
				// option is enabled; otherwise they are null.
				bool supportsCatalogs = OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.SupportsMultipleCatalogs);
				bool supportsSchemas = OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.SupportsMultipleSchemas);
				CrM tables = base.c.I(null, null, null);
				StringEnumerator<TableInfo> tableEnum = tables.P().w();
				try
				{
					while (tableEnum.MoveNext())
					{
						TableInfo info = tableEnum.Current;
						SqlTable table = new SqlTable(supportsCatalogs ? info.GetCatalogName() : null, supportsSchemas ? info.GetSchemaName() : null, info.GetTableName());
						if (!StringUtil.sk(text))
						{
							targetList.Add(CreatePrefixedTarget(table, text));
						}
						else
						{
							targetList.Add(new TableTarget(this, table));
						}
					}
				}
				finally
				{
					if (tableEnum != null)
					{
						((IDisposable)tableEnum).Dispose();
					}
				}
				CrM views = base.c.x(null, null, null);
				StringEnumerator<TableInfo> viewEnum = views.P().w();
				try
				{
					while (viewEnum.MoveNext())
					{
						TableInfo info = viewEnum.Current;
						SqlTable table = new SqlTable(supportsCatalogs ? info.GetCatalogName() : null, supportsSchemas ? info.GetSchemaName() : null, info.GetTableName());
						if (!StringUtil.sk(text))
						{
							targetList.Add(CreatePrefixedTarget(table, text));
						}
						else
						{
							targetList.Add(new TableTarget(this, table));
						}
					}
				}
				finally
				{
					if (viewEnum != null)
					{
						((IDisposable)viewEnum).Dispose();
					}
				}
				// Each ReplicationSkipTables entry is parsed by CsT.U into a table name and
				// removed through ExcludeTable; an entry that matches no target only logs a
				// warning.
				string[] configAsStringArray = OperationRegistry.optionBuilder.GetConfigAsStringArray(DbOptions.ReplicationSkipTables);
				if (configAsStringArray != null && configAsStringArray.Length > 0)
				{
					foreach (string text2 in configAsStringArray)
					{
						SqlTable sqlTable = CsT.U(new SqlTokenizer(text2));
						ExcludeTable(targetList, new SqlTable(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName()));
					}
				}
			}
			else if (statement.GetIncludedTables().Size() > 0)
			{
				SqlCollectionEnum<SqlTable> includedEnum = statement.GetIncludedTables().GetEnumerator();
				try
				{
					while (includedEnum.MoveNext())
					{
						SqlTable current = includedEnum.Current;
						if (!StringUtil.sk(text))
						{
							targetList.Add(CreatePrefixedTarget(current, text));
						}
						else
						{
							targetList.Add(new TableTarget(this, current));
						}
					}
				}
				finally
				{
					if (includedEnum != null)
					{
						((IDisposable)includedEnum).Dispose();
					}
				}
			}
			else if (statement.GetCacheStatement() != null)
			{
				// A cache query yields a single StatementTarget whose name comes from the
				// statement's table name.
				targetList.Add(new StatementTarget(this, statement.GetTableName(), statement.GetCacheStatement()));
			}
			else if (statement.GetCacheStatement() == null)
			{
				targetList.Add(new TableTarget(this, statement.GetTable()));
			}
			// Reset loads the column metadata and builds the per-target statements; until it runs,
			// Columns, TargetTable and the select statement are unset.
			StringEnumerator<ReplicateTarget> targetEnum = targetList.w();
			try
			{
				while (targetEnum.MoveNext())
				{
					ReplicateTarget current2 = targetEnum.Current;
					current2.Reset();
				}
			}
			finally
			{
				if (targetEnum != null)
				{
					((IDisposable)targetEnum).Dispose();
				}
			}
			if (statement.GetExcludedTables().Size() > 0)
			{
				SqlCollectionEnum<SqlTable> excludedEnum = statement.GetExcludedTables().GetEnumerator();
				try
				{
					while (excludedEnum.MoveNext())
					{
						SqlTable current3 = excludedEnum.Current;
						ExcludeTable(targetList, current3);
					}
				}
				finally
				{
					if (excludedEnum != null)
					{
						((IDisposable)excludedEnum).Dispose();
					}
				}
			}
			// Each excluded column must name its table so that FindTarget can locate the target. A
			// column whose table matches no target is ignored, and on a StatementTarget
			// RemoveColumn does nothing.
			if (statement.GetExcludedColumns().Size() > 0)
			{
				SqlCollectionEnum<SqlColumn> columnEnum = statement.GetExcludedColumns().GetEnumerator();
				try
				{
					while (columnEnum.MoveNext())
					{
						SqlColumn current4 = columnEnum.Current;
						SqlTable table = current4.GetTable();
						if (table != null && !StringUtil.sk(table.GetName()))
						{
							ReplicateTarget target = FindTarget(targetList, table);
							if (target != null)
							{
								target.RemoveColumn(current4.GetColumnName());
							}
						}
						else
						{
							string category = "ReplicateStatement";
							string format = "The column '{0}' in the include expression must contain a table name, such as Table1.Column1";
							object[] args = new object[1];
							args[0] = current4.GetColumnName();
							throw Gy.P(category, format, args);
						}
					}
				}
				finally
				{
					if (columnEnum != null)
					{
						((IDisposable)columnEnum).Dispose();
					}
				}
			}
			ReplicateTarget[] result = targetList.n();
			return result;
		}
		private ColumnInfoList GetTableColumns(SqlTable table)
		{
			// The trailing true is passed through unchanged to base.c.F; TableTarget.Reset reads
			// its column list from the result.
			return base.c.F(table.GetCatalog(), table.GetSchema(), table.GetName(), true);
		}
		/// <summary>
		/// Keys are the lowercased valid names of the statement's source tables, and
		/// StatementTarget.GetTableSchema looks them up by lowercased table name.
		/// </summary>
		private LookupTable<string, ColumnInfoList> GetSourceTableColumns(SqlStatement statement)
		{
			LookupTable<string, ColumnInfoList> dictionary = new LookupTable<string, ColumnInfoList>();
			SqlCollectionEnum<SqlTable> tableEnum = SqlUtilities.GetSourceTables(statement).GetEnumerator();
			try
			{
				while (tableEnum.MoveNext())
				{
					SqlTable current = tableEnum.Current;
					dictionary.M(current.GetValidName().ToLower(), base.c.F(current.GetCatalog(), current.GetSchema(), current.GetName(), true));
				}
			}
			finally
			{
				if (tableEnum != null)
				{
					((IDisposable)tableEnum).Dispose();
				}
			}
			return dictionary;
		}
		/// <summary>
		/// Searches tables first and then views, and takes the first match of either. When neither
		/// matches it throws, and because BuildDeletedQuery calls it outside Replicate's try, that
		/// exception leaves Replicate without a status record.
		/// </summary>
		private TableInfo FindTableInfo(SqlTable table)
		{
			CrM tables = base.c.I(table.GetCatalog(), table.GetSchema(), table.GetName());
			if (tables != null && tables.C() > 0)
			{
				return tables.J(0);
			}
			CrM views = base.c.x(table.GetCatalog(), table.GetSchema(), table.GetName());
			if (views != null && views.C() > 0)
			{
				return views.J(0);
			}
			string category = "ListTables";
			string format = "A table could not be found that matches {0}.";
			object[] args = new object[1];
			args[0] = table.GetFullName();
			throw Gy.P(category, format, args);
		}
		/// <summary>
		/// Only the first matching target is removed per call, so a table listed twice in the
		/// target list keeps one entry.
		/// </summary>
		private void ExcludeTable(StringList<ReplicateTarget> targetList, SqlTable table)
		{
			ReplicateTarget target = FindTarget(targetList, table);
			if (target != null)
			{
				targetList.Remove(target);
				if (logger != null)
				{
					logger.Log(4, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", "Exclude the table '" + table.GetFullName('[', ']') + "'");
				}
			}
			else if (logger != null)
			{
				logger.Log(2, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] Warning", "Unable to exclude the table '" + table.GetFullName('[', ']') + "'. No such table included in the current Replication.", "SQL ", "Transc");
			}
		}
		/// <summary>
		/// Wraps the source table in SELECT * and replaces the target's Statement with a new
		/// replicate statement naming prefix plus table name. StatementTarget.Reset reads that
		/// statement's table as the cache table. For example, prefix Cache_ and table Accounts give
		/// the cache table Cache_Accounts, with no catalog or schema.
		/// </summary>
		private ReplicateTarget CreatePrefixedTarget(SqlTable table, string prefix)
		{
			SqlQueryStatement sqlQueryStatement = new SqlSelectStatement(new ProviderDialect());
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			sqlCollection.Add(new SqlWildcardColumn());
			sqlQueryStatement.SetTable(table);
			sqlQueryStatement.SetColumns(sqlCollection);
			ReplicateTarget target = new StatementTarget(this, table.GetName(), sqlQueryStatement);
			SqlReplicateStatement sqlReplicateStatement = new SqlReplicateStatement(null);
			SqlTable sqlTable = new SqlTable(prefix + table.GetName());
			sqlReplicateStatement.SetTable(sqlTable);
			sqlReplicateStatement.SetCacheStatement(sqlQueryStatement);
			target.Statement = sqlReplicateStatement;
			return target;
		}
		/// <summary>
		/// Fallback chain for the first window's start: the configured min-date query, then the
		/// configured MIN-style function, then the ReplicationStartDate option. Each step is tried
		/// only when the one before it produced null, and a target without a key column gets null
		/// at once.
		/// </summary>
		private DateTimeParser GetMinimumDate(ReplicateTarget target)
		{
			SqlColumn sqlColumn = target.GetKeyColumn();
			if (object.ReferenceEquals(sqlColumn, NoKeyColumn))
			{
				return null;
			}
			DateTimeParser result = QueryMinDate(target, sqlColumn);
			if (result == null)
			{
				result = QueryMinFunction(target, sqlColumn);
			}
			if (result == null)
			{
				result = GetConfiguredStartDate();
			}
			return result;
		}
		/// <summary>
		/// Unlike Prepare's date parsing, a bad value here is only logged and null is returned, so
		/// replication continues without a start date.
		/// </summary>
		private DateTimeParser GetConfiguredStartDate()
		{
			string configAsString = OperationRegistry.optionBuilder.GetConfigAsString(DbOptions.ReplicationStartDate, null);
			if (StringUtil.sk(configAsString))
			{
				return null;
			}
			DateTimeParser result = null;
			try
			{
				result = DateTimeParser.x(configAsString);
			}
			catch (Exception x)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(x), "SQL ", "Transc");
				}
			}
			return result;
		}
		/// <summary>
		/// Builds a SELECT of the configured function applied to the key column, aliased Min, over
		/// the target statement's table. The first column of the first row is returned; any failure
		/// is logged and gives null, so GetMinimumDate moves on to the next fallback.
		/// </summary>
		private DateTimeParser QueryMinFunction(ReplicateTarget target, SqlColumn keyColumn)
		{
			string configAsString = OperationRegistry.optionBuilder.GetConfigAsString(DbOptions.ReplicationMinFunction, null);
			if (StringUtil.sk(configAsString))
			{
				return null;
			}
			ReplicateEarliestDateQuery command = null;
			EvdeFen.Sql.IResultSet resultSet = null;
			DateTimeParser result = null;
			try
			{
				SqlCollection<SqlExpression> sqlCollection = new SqlCollection<SqlExpression>();
				sqlCollection.Add(new SqlGeneralColumn(keyColumn.GetColumnName()));
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				columns.Add(new SqlFormulaColumn(configAsString, "Min", sqlCollection));
				SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
				sqlSelectStatement.SetTable(target.GetStatement().GetTable());
				sqlSelectStatement.SetColumns(columns);
				SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				sqlBuilder.SetStatement(sqlSelectStatement);
				command = new ReplicateEarliestDateQuery();
				command.r(base.c);
				command.TW(SqlParser.Parse(sqlBuilder.Build()));
				command.M(1);
				command.Initialize();
				// ExecuteCacheQuery logs and rethrows, and the catch below turns that into a null
				// result.
				resultSet = ExecuteCacheQuery(command);
				if (resultSet.Next())
				{
					result = (DateTimeParser)resultSet.GetValue(0, 6);
				}
			}
			catch (Exception x)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(x), "SQL ", "Transc");
				}
			}
			finally
			{
				if (resultSet != null)
				{
					try
					{
						resultSet.Close();
					}
					catch (Exception)
					{
					}
				}
				if (command != null)
				{
					try
					{
						command.Release();
					}
					catch (Exception)
					{
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The ReplicationMinDateQuery option is a template. Values for table (the target's source
		/// table) and time_check_column (the key column) are built with SqlBuilder, and
		/// StringUtil.Mb combines them with the template into the query text. The first value of
		/// the first row is returned; errors are logged and give null.
		/// </summary>
		private DateTimeParser QueryMinDate(ReplicateTarget target, SqlColumn keyColumn)
		{
			string configAsString = OperationRegistry.optionBuilder.GetConfigAsString(DbOptions.ReplicationMinDateQuery, null);
			if (StringUtil.sk(configAsString))
			{
				return null;
			}
			ReplicateEarliestDateQuery command = null;
			EvdeFen.Sql.IResultSet resultSet = null;
			DateTimeParser result = null;
			try
			{
				SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
				sqlCollection.Add(keyColumn);
				ClaimCollection values = new ClaimCollection();
				values.b("table", sqlBuilder.BuildTable(target.GetTable2()));
				values.b("time_check_column", sqlBuilder.BuildColumns(sqlCollection));
				configAsString = StringUtil.Mb(configAsString, values);
				SqlParser parser = SqlParser.Parse(configAsString);
				command = new ReplicateEarliestDateQuery();
				command.r(base.c);
				command.TW(parser);
				command.M(1);
				command.Initialize();
				resultSet = ExecuteCacheQuery(command);
				if (resultSet.Next())
				{
					result = (DateTimeParser)resultSet.GetValue(0, 6);
				}
			}
			catch (Exception x)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(x), "SQL ", "Transc");
				}
			}
			finally
			{
				if (resultSet != null)
				{
					try
					{
						resultSet.Close();
					}
					catch (Exception)
					{
					}
				}
				if (command != null)
				{
					try
					{
						command.Release();
					}
					catch (Exception)
					{
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns false only when SyncMarker is non-zero, neither bsl nor c is set, a
		/// last-modified time exists and DateTimeParser.U().J(lastModifiedTime, 3) is below
		/// SyncMarker. Any exception from that comparison falls through to true, so replication is
		/// not skipped.
		/// </summary>
		private bool ShouldReplicate(DateTimeParser lastModifiedTime)
		{
			if (SyncMarker == 0)
			{
				return true;
			}
			if (Settings.bsl || Settings.c)
			{
				return true;
			}
			if (lastModifiedTime == null)
			{
				return true;
			}
			try
			{
				long num = DateTimeParser.U().J(lastModifiedTime, 3);
				if (num < SyncMarker)
				{
					return false;
				}
			}
			catch (Exception)
			{
			}
			return true;
		}
		/// <summary>
		/// Keyed targets share the single start date parsed in Prepare; targets without a key
		/// column get null and run without windows.
		/// </summary>
		private DateTimeParser GetStartDate(ReplicateTarget target)
		{
			SqlColumn sqlColumn = target.GetKeyColumn();
			if (object.ReferenceEquals(sqlColumn, NoKeyColumn))
			{
				return null;
			}
			return startDate;
		}
		/// <summary>
		/// A non-positive interval or a null start gives null, which leaves the window open-ended.
		/// Otherwise the end is a copy of start moved by g(interval). With endDate set, that end is
		/// returned while end.y(endDate) is negative and endDate is returned from then on, so
		/// windows never pass endDate. Without endDate, the end is compared with DateTimeParser.U()
		/// and null is returned once it reaches that value.
		/// </summary>
		private DateTimeParser GetIntervalEnd(DateTimeParser start, int interval)
		{
			if (interval <= 0 || start == null)
			{
				return null;
			}
			DateTimeParser end = new DateTimeParser(start.MM());
			end.g(interval);
			if (endDate != null)
			{
				if (end.y(endDate) < 0)
				{
					return end;
				}
				return endDate;
			}
			if (end.y(DateTimeParser.U()) < 0)
			{
				return end;
			}
			return null;
		}
		private StatusOnlyTable GetStatusDb()
		{
			// Created once and reused, from statusTracker.P(), so the tracker has to exist before
			// the first call.
			if (statusDb == null)
			{
				statusDb = new StatusOnlyTable(base.c, statusTracker.P(), Settings);
			}
			return statusDb;
		}
		private EvdeFen.Sql.IResultSet ExecuteStatusReplicate(SqlReplicateStatement statement)
		{
			StatusOnlyTable cGl = GetStatusDb();
			// The row count comes from StatusOnlyTable.M, which is given the statement and two
			// values read from the tracker.
			return new CTu(base.c, null).M(cGl.M(statement, statusTracker.F(), statusTracker.M())).P();
		}
		/// <summary>
		/// Shared by the min-date lookups. It logs the query text and elapsed time, forces r(1) on
		/// QueryCommand instances and runs with an empty parameter collection; errors are logged
		/// and rethrown.
		/// </summary>
		private EvdeFen.Sql.IResultSet ExecuteCacheQuery(ProviderCommandBase query)
		{
			try
			{
				if (logger != null)
				{
					object[] args = new object[1];
					args[0] = query.U().GetOriginal();
					logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[META|Cache ] ", GA.M("Executing cache query: [{0}]", args), "META", "Cache ");
				}
				long num = qvu.I();
				if (query is QueryCommand)
				{
					((QueryCommand)query).r(1);
				}
				EvdeFen.Sql.IResultSet result = query.Tu(new QueryParameterCollection());
				if (logger != null)
				{
					object[] args = new object[1];
					args[0] = qvu.I() - num;
					logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", GA.M("Success: ({0} ms)", args), "SQL ", "Transc");
				}
				return result;
			}
			catch (Exception x)
			{
				if (logger != null)
				{
					object[] args = new object[1];
					args[0] = StringUtil.EX(x);
					logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[SQL |Transc] ", GA.M("Error: {0}", args), "SQL ", "Transc");
				}
				throw;
			}
		}
		/// <summary>
		/// Runs one window query and copies the summary row into the ReplicateQuery, where
		/// Replicate and RecordStatus read it. The AffectedRows it returns is what Replicate adds
		/// to rowsWritten. The result set is closed even on failure, with close errors ignored.
		/// </summary>
		private int RunQuery(CacheCommand command, ReplicateQuery query)
		{
			EvdeFen.Sql.IResultSet resultSet = null;
			try
			{
				resultSet = ExecuteCommand(command, query.BuildParameters());
				ReplicateResultReader reader = new ReplicateResultReader(resultSet);
				reader.ReadSummary();
				query.lastRecordTime = reader.LastRecordTime;
				query.AffectedRows = reader.AffectedRows;
				query.ErrorMessage = reader.ErrorMessage;
			}
			catch (Exception x)
			{
				if (logger != null)
				{
					logger.Log(1, "[" + base.c.rv() + "|Q-Id]\t[META|Cache ] ", StringUtil.EX(x), "META", "Cache ");
				}
				throw;
			}
			finally
			{
				if (resultSet != null)
				{
					try
					{
						resultSet.Close();
					}
					catch (Exception)
					{
					}
				}
			}
			return query.AffectedRows;
		}
		/// <summary>
		/// The lock is keyed by the table's full name. The wait time is the ReplicateWaitTime
		/// connection property as read by StringUtil.lJ, with 1200000 as its second argument. A
		/// lock held by another run surfaces as TableLockedException in ExecuteReplicate.
		/// </summary>
		private CacheTableLock AcquireLock(SqlTable table)
		{
			string text = table.GetFullName();
			CacheTableLock cGo = CacheTableLock.o(text, 0);
			int num = StringUtil.lJ(base.c.GetConnectionProperty("ReplicateWaitTime"), 1200000);
			cGo.di(num);
			return cGo;
		}
		private void ReleaseLock(CacheTableLock tableLock)
		{
			if (tableLock != null)
			{
				tableLock.dQ();
			}
		}
		/// <summary>
		/// The connection is attached only when GetConnection has already filled it. The
		/// Prepare*Command methods attach it again anyway.
		/// </summary>
		private CacheCommand CreateCommand()
		{
			CacheCommand command = new CacheCommand(false);
			if (connection != null)
			{
				command.J(connection);
			}
			return command;
		}
		private LookupTable<string, string> GetSqlInfo(CacheDatabaseConnection conn)
		{
			if (sqlInfo == null)
			{
				sqlInfo = new LookupTable<string, string>();
				// SYS_SQLINFO is read only when conn.Yl().U is true; otherwise the map stays empty
				// and BuildProviderSettings returns plain defaults.
				if (conn.Yl().U)
				{
					SqlParser sqlParser = SqlParser.Parse("SELECT [NAME], [VALUE] FROM [SYS_SQLINFO]");
					IDataStatement dataStatement = null;
					EvdeFen.Sql.IResultSet resultSet = null;
					try
					{
						dataStatement = conn.CreateStatement(new SQLQuery(sqlParser, 1));
						resultSet = conn.ExecuteQuery(dataStatement, null, 0);
						while (resultSet.Next())
						{
							string text = (string)resultSet.GetValue(0, 16);
							string text2 = (string)resultSet.GetValue(1, 16);
							// Rows with a null value are skipped, so such a name behaves as if it
							// were missing.
							if (text2 != null)
							{
								sqlInfo.M(text, text2);
							}
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						if (resultSet != null)
						{
							try
							{
								resultSet.Close();
							}
							catch (Exception)
							{
							}
						}
						if (dataStatement != null)
						{
							try
							{
								dataStatement.Close();
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			return sqlInfo;
		}
		/// <summary>
		/// PREFERRED_CACHE_OPTIONS is parsed into an option map that seeds the provider settings. A
		/// SQL_CAP list without DELETE turns on skip-delete. For example, SELECT,INSERT,UPDATE sets
		/// bsr and the SkipDelete marker, so no deleted-rows query is built later.
		/// </summary>
		private static ReplicationSettings BuildProviderSettings(LookupTable<string, string> info)
		{
			ReplicationSettings providerSettings;
			if (info.ContainsKey("PREFERRED_CACHE_OPTIONS"))
			{
				LookupTable<string, string> options = new LookupTable<string, string>();
				string text = info.J("PREFERRED_CACHE_OPTIONS");
				if (!StringUtil.sk(text))
				{
					ReplicationSettings.r(text, options);
				}
				providerSettings = ReplicationSettings.q("", options, null);
			}
			else
			{
				providerSettings = new ReplicationSettings();
			}
			if (info.ContainsKey("SQL_CAP"))
			{
				string text2 = info.J("SQL_CAP");
				if (!StringUtil.sk(text2))
				{
					string[] capabilities = StringUtil.ol(text2, ',');
					if (StringUtil.lW(capabilities, "DELETE") == -1)
					{
						providerSettings.bsr = true;
						providerSettings.bta = "SkipDelete";
					}
				}
			}
			return providerSettings;
		}
		/// <summary>
		/// A target matches when the requested name equals its name and the catalog and schema are
		/// each either absent from the request or equal; an equal full name also matches. For
		/// example, an exclusion of plain Accounts matches a target with catalog and schema set.
		/// The first match in list order wins.
		/// </summary>
		private static ReplicateTarget FindTarget(StringList<ReplicateTarget> targetList, SqlTable table)
		{
			StringEnumerator<ReplicateTarget> targetEnum = targetList.w();
			try
			{
				while (targetEnum.MoveNext())
				{
					ReplicateTarget current = targetEnum.Current;
					SqlTable candidate = current.Table;
					if (((table.GetCatalog() == null || StringUtil.lp(table.GetCatalog(), candidate.GetCatalog())) && (table.GetSchema() == null || StringUtil.lp(table.GetSchema(), candidate.GetSchema())) && StringUtil.lp(table.GetName(), candidate.GetName())) || StringUtil.lp(table.GetFullName(), candidate.GetFullName()))
					{
						return current;
					}
				}
				return null;
			}
			finally
			{
				if (targetEnum != null)
				{
					((IDisposable)targetEnum).Dispose();
				}
			}
		}
		/// <summary>
		/// Returns null for no options, not an empty map. Names are lowercased and each value is
		/// evaluated to a string, with "" passed to GetValueAsString.
		/// </summary>
		private static LookupTable<string, string> GetCacheOptions(SqlCollection<SqlCacheOption> cacheOptions)
		{
			if (cacheOptions == null || cacheOptions.Size() <= 0)
			{
				return null;
			}
			LookupTable<string, string> dictionary = new LookupTable<string, string>();
			SqlCollectionEnum<SqlCacheOption> optionEnum = cacheOptions.GetEnumerator();
			try
			{
				while (optionEnum.MoveNext())
				{
					SqlCacheOption current = optionEnum.Current;
					dictionary.M(current.GetOpName().ToLower(), current.GetOpValue().Evaluate().GetValueAsString(""));
				}
				return dictionary;
			}
			finally
			{
				if (optionEnum != null)
				{
					((IDisposable)optionEnum).Dispose();
				}
			}
		}
		/// <summary>
		/// Sentinel for "no key column", always compared by reference. Because keyColumn null means
		/// "not yet resolved", storing this sentinel keeps GetKeyColumn from repeating the lookup.
		/// </summary>
		private static SqlGeneralColumn NoKeyColumn = new SqlGeneralColumn((string)null);
		public static string StatusDbFile = "evdefen_sync_status.db";
		/// <summary>
		/// Base for one unit of replication. Subclasses supply the source statement, tables, column
		/// schema and key column, and this class runs the window loop, builds the cache and
		/// deleted-rows statements and fills the command options.
		/// </summary>
		internal abstract class ReplicateTarget
		{
			public SqlTable Table;
			/// <summary>
			/// Used as the status key and as the source of column definitions; TableTarget and
			/// CreatePrefixedTarget replace the default set by the constructor.
			/// </summary>
			public SqlReplicateStatement Statement;
			protected SqlTable ReplicaTable;
			/// <summary>
			/// Cache-side table named in the generated cache statements and locked by
			/// ExecuteReplicate; set during Reset.
			/// </summary>
			protected SqlTable TargetTable;
			protected SqlCollection<SqlColumn> Columns;
			protected ReplicateCommand Owner;
			protected EvdeFen.Sql.ILogger logger;
			protected ReplicationSettings settings;
			protected int rowsWritten;
			protected int rowsDeleted;
			/// <summary>
			/// Null until GetKeyColumn first resolves it; Reset clears it so the next call resolves
			/// against fresh metadata.
			/// </summary>
			protected SqlColumn keyColumn;
			public abstract void RemoveColumn(string columnName);
			public abstract SqlTable GetTable2();
			public abstract SqlStatement GetStatement();
			public abstract SqlTable GetTargetTable();
			public abstract SqlColumn GetKeyColumn();
			protected abstract ColumnInfoList GetTableSchema(SqlTable table);
			protected ReplicateTarget(ReplicateCommand owner, SqlTable table)
			{
				this.Owner = owner;
				Table = table;
				logger = this.Owner.c.GetLogger();
				settings = this.Owner.Settings;
				// Defaults to the owner's replicate statement, so a target that does not replace
				// it shares the status entry of the whole statement.
				Statement = owner.U().GetReplicate();
			}
			public int GetRowsWritten()
			{
				int result = rowsWritten;
				return result;
			}
			public int GetRowsDeleted()
			{
				int result = rowsDeleted;
				return result;
			}
			/// <summary>
			/// Subclasses call this last in their own Reset, after rebuilding columns and tables.
			/// </summary>
			public virtual void Reset()
			{
				rowsWritten = 0;
				rowsDeleted = 0;
				keyColumn = null;
			}
			/// <summary>
			/// Steps: read the last status, decide through ShouldReplicate whether to skip, then
			/// loop over windows. In each window an optional deleted-rows query runs before the
			/// copy query, and the status is recorded after each window. Returns the cumulative
			/// rows written, or 0 when skipped.
			/// </summary>
			public int Replicate(string scope, QueryParameterCollection parameters)
			{
				DateTimeParser runTime = DateTimeParser.U();
				rowsWritten = 0;
				rowsDeleted = 0;
				DateTimeParser lastModifiedTime = null;
				DateTimeParser lastRecordTime = null;
				bool hasStatus = false;
				// Status is looked up only with a tracker and neither bsl nor c set; hasStatus
				// then decides whether deleted-rows queries are built at all.
				if (this.Owner.statusTracker != null && !settings.bsl && !settings.c)
				{
					this.Owner.statusTracker.V(Statement);
					if (this.Owner.statusTracker.C())
					{
						hasStatus = true;
						lastModifiedTime = this.Owner.statusTracker.U();
						lastRecordTime = this.Owner.statusTracker.r();
					}
				}
				if (!this.Owner.ShouldReplicate(lastModifiedTime))
				{
					if (logger != null)
					{
						logger.Log(2, "[" + this.Owner.c.rv() + "|Q-Id]\t[META|Cache ] ", "LastModifiedTime, '" + ((lastRecordTime == null) ? "" : lastModifiedTime.ToString()) + "' is within Cache Tolerance. Skipping Replicate command.", "META", "Cache ");
					}
					return 0;
				}
				bool isFollowUp = false;
				ReplicateWindow window = new ReplicateWindow(this, lastRecordTime);
				CacheCommand command = this.Owner.CreateCommand();
				// Null when the source statement has no columns; the loop then never runs, and the
				// command is still released.
				ReplicateQuery query = BuildCacheQuery(window, parameters);
				ReplicateQuery deleteQuery = null;
				if (hasStatus)
				{
					deleteQuery = BuildDeletedQuery(window);
				}
				try
				{
					while (query != null)
					{
						// The deleted-rows pass for a window runs before its copy; with bsn set,
						// its failures are ignored and the copy continues.
						if (deleteQuery != null)
						{
							try
							{
								PrepareDeleteCommand(command, scope, deleteQuery);
								this.Owner.RunQuery(command, deleteQuery);
							}
							catch (Exception)
							{
								if (!settings.bsn)
								{
									throw;
								}
							}
						}
						PrepareCacheCommand(command, scope, query);
						// Windows after the first clear the low bit of the j, R and k flags and
						// set n. What those bits mean is defined by CacheCommandOptions; they are only cleared
						// here, never set back.
						if (isFollowUp)
						{
							if (!command.l.L)
							{
								command.l.j &= -2;
							}
							command.l.R &= -2;
							command.l.k &= -2;
							command.l.n = true;
						}
						// AffectedRows from the summary row is added, so rowsWritten grows across
						// windows.
						rowsWritten += this.Owner.RunQuery(command, query);
						// An error reported in the summary row is raised here, so the catch below
						// records an E status for this window.
						if (!StringUtil.sk(query.ErrorMessage))
						{
							throw new Exception(query.ErrorMessage);
						}
						// Status is written after every window, so when a later window fails, the
						// sync time of earlier windows is already stored.
						if (this.Owner.statusTracker != null)
						{
							this.Owner.RecordStatus(Statement, rowsWritten, query.AffectedRows, runTime, query.endValue, query.lastRecordTime, query.ErrorMessage, keyColumn);
						}
						// With no windowing, endValue is null and AdvanceWindow returns false, so
						// exactly one query runs.
						if (!window.AdvanceWindow())
						{
							break;
						}
						query = BuildCacheQuery(window, parameters);
						if (hasStatus)
						{
							deleteQuery = BuildDeletedQuery(window);
						}
						// Each later window gets its own run time for RecordStatus.
						runTime = DateTimeParser.U();
						isFollowUp = true;
					}
				}
				catch (Exception ex)
				{
					// Records the failure against the window that was running, keeping the rows
					// counted so far, and then rethrows.
					if (query != null && this.Owner.statusTracker != null)
					{
						query.ErrorMessage = StringUtil.EX(ex);
						this.Owner.RecordStatus(Statement, rowsWritten, query.AffectedRows, runTime, query.endValue, query.lastRecordTime, query.ErrorMessage, keyColumn);
					}
					throw;
				}
				finally
				{
					try
					{
						command.Release();
					}
					catch (Exception)
					{
					}
				}
				return rowsWritten;
			}
			/// <summary>
			/// Drops the catalog and schema unless the SupportsMultipleCatalogs and
			/// SupportsMultipleSchemas options are on; both default to false here.
			/// </summary>
			protected SqlTable StripUnsupportedParts(SqlTable table)
			{
				string text = null;
				string text2 = null;
				if (OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.SupportsMultipleCatalogs, false))
				{
					text = table.GetCatalog();
				}
				if (OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.SupportsMultipleSchemas, false))
				{
					text2 = table.GetSchema();
				}
				return new SqlTable(text, text2, table.GetName());
			}
			/// <summary>
			/// Upper case wins when both bsq and h are set. A plain column keeps its real name and
			/// gets the cased name as alias. For example, accountName with bsq becomes accountName
			/// with alias ACCOUNTNAME. Formula and constant columns change only when they already
			/// have an alias, and wildcards and other column types are returned unchanged.
			/// </summary>
			protected SqlColumn ApplyNameCase(SqlColumn col)
			{
				bool upper = settings.bsq;
				bool lower = settings.h;
				if (!upper && !lower)
				{
					return col;
				}
				if (col is SqlGeneralColumn && !(col is SqlWildcardColumn))
				{
					string text = col.GetColumnName();
					if (col.HasAlias())
					{
						text = col.GetAlias();
					}
					text = ApplyCase(text, upper, lower);
					return new SqlGeneralColumn(col.GetTable(), col.GetColumnName(), text, col.GetValueExpr(), true);
				}
				if (col is SqlFormulaColumn)
				{
					SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)col;
					if (sqlFormulaColumn.HasAlias())
					{
						string text2 = ApplyCase(col.GetAlias(), upper, lower);
						return new SqlFormulaColumn(sqlFormulaColumn.GetColumnName(), text2, sqlFormulaColumn.GetParameters(), true, sqlFormulaColumn.GetOverClause());
					}
				}
				else if (col is SqlConstantColumn)
				{
					SqlConstantColumn sqlConstantColumn = (SqlConstantColumn)col;
					if (sqlConstantColumn.HasAlias())
					{
						string text3 = ApplyCase(col.GetAlias(), upper, lower);
						return new SqlConstantColumn(text3, (SqlValueExpression)sqlConstantColumn.GetExpr());
					}
				}
				return col;
			}
			protected SqlTable ApplyNameCaseToTable(SqlTable table)
			{
				bool upper = settings.bsq;
				bool lower = settings.h;
				if (!upper && !lower)
				{
					return table;
				}
				string catalog = ApplyCase(table.GetCatalog(), upper, lower);
				string schema = ApplyCase(table.GetSchema(), upper, lower);
				string name = ApplyCase(table.GetName(), upper, lower);
				return new SqlTable(catalog, schema, name);
			}
			/// <summary>
			/// Windowing is off when settings.i is set or there is no key column, and always on for
			/// selects over several tables. On a first run, with no last record time, a table named
			/// in IgnoreIntervalsOnInitialReplicate turns it off; names are compared in lower case.
			/// For example, listing accounts makes the first copy of Accounts a single query, and
			/// later runs use windows.
			/// </summary>
			private bool UseIntervals(DateTimeParser lastRecordTime)
			{
				if (settings.i)
				{
					return false;
				}
				SqlColumn sqlColumn = GetKeyColumn();
				if (object.ReferenceEquals(sqlColumn, NoKeyColumn))
				{
					return false;
				}
				SqlStatement sqlStatement = GetStatement();
				if (sqlStatement is SqlSelectStatement)
				{
					if (((SqlSelectStatement)sqlStatement).GetTables().Size() > 1)
					{
						return true;
					}
				}
				if (lastRecordTime == null)
				{
					SqlTable table = sqlStatement.GetTable();
					string text = table.GetName().ToLower();
					string[] configAsStringArray = OperationRegistry.optionBuilder.GetConfigAsStringArray(DbOptions.IgnoreIntervalsOnInitialReplicate);
					if (configAsStringArray != null)
					{
						foreach (string text2 in configAsStringArray)
						{
							if (text2.ToLower().Equals(text))
							{
								return false;
							}
						}
					}
				}
				return true;
			}
			private ReplicateQuery BuildCacheQuery(ReplicateWindow window, QueryParameterCollection parameters)
			{
				if (GetStatement().GetColumns().Size() == 0)
				{
					return null;
				}
				SqlCacheStatement sqlCacheStatement = new SqlCacheStatement(null);
				sqlCacheStatement.SetTable(GetTargetTable());
				// The target's statement is cloned so that the window conditions added below never
				// accumulate on it from one window to the next.
				SqlStatement sqlStatement = (SqlStatement)GetStatement().Clone();
				SqlColumn sqlColumn = GetKeyColumn();
				if (!object.ReferenceEquals(sqlColumn, NoKeyColumn))
				{
					// Throws when the user's own WHERE clause uses the key column, since the
					// window adds its own bounds on that column.
					CheckCriteria(GetStatement().GetCriteria(), sqlColumn.GetColumnName());
					if (window.startValue != null)
					{
						// The start bound is added only when a start exists, and the end bound
						// only together with a start; BuildParameters binds @replparam1 and
						// @replparam2 under the same conditions.
						sqlStatement.AddCondition(new SqlCriteria(sqlColumn, window.startComparison, new SqlValueExpression("@replparam1")));
						if (window.endValue != null)
						{
							sqlStatement.AddCondition(new SqlCriteria(sqlColumn, window.endComparison, new SqlValueExpression("@replparam2")));
						}
					}
				}
				sqlCacheStatement.SetCacheStatement(sqlStatement);
				SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				sqlBuilder.SetStatement(sqlCacheStatement);
				SqlParser sqlParser = SqlParser.Parse(sqlBuilder.Build());
				return new ReplicateQuery(sqlParser, window.startValue, window.endValue, parameters);
			}
			/// <summary>
			/// Returns null, meaning no deleted-rows pass, in any of these cases: the
			/// ReplicationSupportDeleted option is off, the window has no start, skip-delete, bsl
			/// or c is set, there is no key column, the target has no single source table, or the
			/// table's SupportGetDeleted extra info is false (StringUtil.lM gets true as its second
			/// argument).
			/// </summary>
			private ReplicateQuery BuildDeletedQuery(ReplicateWindow window)
			{
				if (!OperationRegistry.optionBuilder.GetConfigAsBoolean(DbOptions.ReplicationSupportDeleted, false))
				{
					return null;
				}
				if (window.startValue == null)
				{
					return null;
				}
				if (settings.bsr || StringUtil.lp(settings.bta, "SkipDelete") || settings.bsl || settings.c)
				{
					if ((settings.bsr || StringUtil.lp(settings.bta, "SkipDelete")) && logger != null)
					{
						logger.Log(2, "[" + this.Owner.c.rv() + "|Q-Id]\t[META|Cache ] ", "The GetDeleted is skipped because the user specifies SKIP_DELETED or the destination provider doesn't support delete operation at all.", "META", "Cache ");
					}
					return null;
				}
				SqlColumn sqlColumn = GetKeyColumn();
				if (object.ReferenceEquals(sqlColumn, NoKeyColumn))
				{
					return null;
				}
				SqlTable sqlTable = GetTable2();
				if (sqlTable == null)
				{
					return null;
				}
				TableInfo tableInfo = this.Owner.FindTableInfo(sqlTable);
				if (tableInfo != null && !StringUtil.lM(tableInfo.GetExtraInfo("SupportGetDeleted"), true))
				{
					return null;
				}
				// The alias is dropped and a bare catalog/schema/name table is used in the
				// deleted-rows statement.
				if (sqlTable.HasAlias())
				{
					sqlTable = new SqlTable(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
				}
				SqlGetDeletedStatement sqlGetDeletedStatement = new SqlGetDeletedStatement(null);
				sqlGetDeletedStatement.SetTable(sqlTable);
				sqlGetDeletedStatement.SetCriteria(new SqlCriteria(sqlColumn, window.startComparison, new SqlValueExpression("@replparam1")));
				if (window.endValue != null)
				{
					sqlGetDeletedStatement.AddCondition(new SqlCriteria(sqlColumn, window.endComparison, new SqlValueExpression("@replparam2")));
				}
				SqlCacheStatement sqlCacheStatement = new SqlCacheStatement(null);
				sqlCacheStatement.SetTable(GetTargetTable());
				sqlCacheStatement.SetCacheStatement(sqlGetDeletedStatement);
				SqlParser sqlParser = SqlParser.Parse(SqlBuilder.CreateBuilder().Build(sqlCacheStatement));
				// Passes null parameters, so only the window bounds are bound for this query.
				return new ReplicateQuery(sqlParser, window.startValue, window.endValue, null);
			}
			/// <summary>
			/// Options are rebuilt for every window. Order matters: ApplyOptions clears t.P, so the
			/// scope is assigned afterwards. n is forced off for bsl or c, and i is true only when
			/// the window has an upper bound.
			/// </summary>
			private void PrepareCacheCommand(CacheCommand command, string scope, ReplicateQuery query)
			{
				if (query != null)
				{
					((ProviderCommandBase)command).r(this.Owner.c);
					command.TW(query.command);
					command.M(Statement.GetColumnDefinitions());
					command.M(1);
					command.o(this.Owner.c.rJ());
					command.J(this.Owner.connection);
					CacheCommandOptions chT = new CacheCommandOptions();
					ApplyOptions(chT);
					if (settings.bsl || settings.c)
					{
						chT.n = false;
					}
					chT.P = scope;
					chT.i = query.endValue != null;
					command.l = chT;
					command.Initialize();
				}
			}
			/// <summary>
			/// Same setup as PrepareCacheCommand but without column definitions; j is set to 4 over
			/// ApplyOptions' 3, and i is always true.
			/// </summary>
			private void PrepareDeleteCommand(CacheCommand command, string scope, ReplicateQuery query)
			{
				if (query != null)
				{
					((ProviderCommandBase)command).r(this.Owner.c);
					command.TW(query.command);
					command.M(1);
					command.o(this.Owner.c.rJ());
					command.J(this.Owner.connection);
					CacheCommandOptions chT = new CacheCommandOptions();
					ApplyOptions(chT);
					chT.j = 4;
					chT.P = scope;
					chT.i = true;
					command.l = chT;
					command.Initialize();
				}
			}
			/// <summary>
			/// Walks AND/OR trees and NOT wrappers recursively and checks both sides of every
			/// comparison; other expression types are not inspected.
			/// </summary>
			private void CheckCriteria(SqlExpression expression, string columnName)
			{
				if (expression != null)
				{
					if (expression is SqlCondition)
					{
						SqlCondition sqlCondition = (SqlCondition)expression;
						CheckCriteria(sqlCondition.GetLeft(), columnName);
						CheckCriteria(sqlCondition.GetRight(), columnName);
					}
					else if (expression is SqlConditionNot)
					{
						SqlConditionNot sqlConditionNot = (SqlConditionNot)expression;
						CheckCriteria(sqlConditionNot.GetCondition(), columnName);
					}
					else if (expression is SqlCriteria)
					{
						SqlCriteria sqlCriteria = (SqlCriteria)expression;
						this.CheckCriteriaColumn(sqlCriteria.GetLeft(), columnName);
						this.CheckCriteriaColumn(sqlCriteria.GetRight(), columnName);
					}
				}
			}
			private void CheckCriteriaColumn(SqlExpression expression, string columnName)
			{
				if (expression != null && expression is SqlColumn && StringUtil.lp(((SqlColumn)expression).GetColumnName(), columnName))
				{
					string category = "ReplicationException";
					string format = "The column [{0}] is not allowed in the WHERE clause of a replication";
					object[] args = new object[1];
					args[0] = columnName;
					throw Gy.P(category, format, args);
				}
			}
			/// <summary>
			/// R is 59 whenever bsl is set, 58 when D is set without bsl, and 0 otherwise. k
			/// collects bits: 1 for c without bsl, 2 for K, 4 for bsm. For example, c and K set
			/// without bsl give k 3, and D set without bsl gives R 58. q is 1 for upper case, 2 for
			/// lower case and 0 otherwise.
			/// </summary>
			private void ApplyOptions(CacheCommandOptions t)
			{
				ReplicationSettings chr = settings;
				t.j = 3;
				if (chr.D && chr.bsl)
				{
					t.R = 59;
				}
				else if (chr.D && !chr.bsl)
				{
					t.R = 58;
				}
				else if (!chr.D && chr.bsl)
				{
					t.R = 59;
				}
				else
				{
					t.R = 0;
				}
				t.k = 0;
				if (chr.c && !chr.bsl)
				{
					t.k |= 1;
				}
				if (chr.K)
				{
					t.k |= 2;
				}
				if (chr.bsm)
				{
					t.k |= 4;
				}
				if (chr.bsq)
				{
					t.q = 1;
				}
				else if (chr.h)
				{
					t.q = 2;
				}
				else
				{
					t.q = 0;
				}
				if (chr.bsx != null)
				{
					for (int i = 0; i < chr.bsx.Length; i++)
					{
						// Any entry in bsx equal to DATA_TRUNCATE, as compared by StringUtil.lp,
						// sets bit 1 of a.
						if (StringUtil.lp(chr.bsx[i], "DATA_TRUNCATE"))
						{
							t.a |= 1;
						}
					}
				}
				t.m = chr.R ? 0 : 1;
				t.U = chr.bsh;
				t.brs = false;
				t.F = chr.O;
				t.o = chr.v;
				t.g = true;
				t.n = true;
				t.bru = chr.bsw;
				t.e = chr.bsi;
				// The key column's name is passed only for real key columns; the sentinel becomes
				// null.
				t.D = object.ReferenceEquals(GetKeyColumn(), NoKeyColumn) ? null : GetKeyColumn().GetColumnName();
				t.W = chr.bss;
				// Cleared here; the Prepare*Command methods assign the scope after this method
				// returns.
				t.P = null;
				t.brt = !chr.g;
				t.O = chr.e;
				t.X = chr.w;
				t.y = chr.bsy;
				t.brv = chr.bsz;
				t.C = chr.bsv;
				t.N = chr.bta;
				t.L = chr.btb;
			}
			private string ApplyCase(string name, bool upper, bool lower)
			{
				string text = name;
				string result;
				// When StringUtil.sk(name) is true the name is returned unchanged, so a missing
				// catalog or schema stays as it is.
				if (StringUtil.sk(name))
				{
					result = name;
				}
				else if (upper)
				{
					result = text.ToUpper();
				}
				else if (lower)
				{
					result = text.ToLower();
				}
				else
				{
					result = text;
				}
				return result;
			}
			/// <summary>
			/// Tracks one key-column range. The first range uses the last recorded time with an
			/// exclusive lower bound; when that time is missing, the range uses the start date or
			/// the minimum date with an inclusive bound. When UseIntervals is false both bounds
			/// stay null, and the query runs unbounded.
			/// </summary>
			private sealed class ReplicateWindow
			{
				private ReplicateTarget target;
				public DateTimeParser startValue;
				public DateTimeParser endValue;
				public ComparisonType startComparison;
				public ComparisonType endComparison;
				public ReplicateWindow(ReplicateTarget target, DateTimeParser lastRecordTime)
				{
					this.target = target;
					startComparison = ComparisonType.BIGGER;
					endComparison = ComparisonType.SMALLER_EQUAL;
					if (target.UseIntervals(lastRecordTime))
					{
						startValue = lastRecordTime;
						if (startValue == null)
						{
							startComparison = ComparisonType.BIGGER_EQUAL;
							startValue = target.Owner.GetStartDate(target);
						}
						if (startValue == null)
						{
							startValue = target.Owner.GetMinimumDate(target);
						}
						if (startValue != null)
						{
							// The interval length comes from settings.U(); GetIntervalEnd returns
							// null for a non-positive interval, which leaves the first window
							// open-ended.
							endValue = target.Owner.GetIntervalEnd(startValue, target.settings.U());
						}
					}
				}
				/// <summary>
				/// Returns false when the current window had no end or has reached endDate.
				/// Otherwise the window slides: the old end becomes an exclusive start, so a
				/// boundary row is not copied twice. For example, the windows run [S, S+i], then
				/// (S+i, S+2i], and so on until the end is clamped to endDate, after which the next
				/// call stops.
				/// </summary>
				public bool AdvanceWindow()
				{
					if (endValue == null)
					{
						return false;
					}
					if (target.Owner.endDate != null)
					{
						if (endValue.y(target.Owner.endDate) >= 0)
						{
							return false;
						}
					}
					startValue = endValue;
					if (startValue != null)
					{
						startComparison = ComparisonType.BIGGER;
						endValue = target.Owner.GetIntervalEnd(startValue, target.settings.U());
					}
					return true;
				}
			}
		}
		/// <summary>
		/// Replicates a whole provider table or view. It gets a replicate statement of its own that
		/// carries the owner's options and column definitions, and its select lists every
		/// non-pseudo column.
		/// </summary>
		internal sealed class TableTarget : ReplicateCommand.ReplicateTarget
		{
			private ColumnInfoList tableColumns;
			private SqlSelectStatement selectStatement;
			public TableTarget(ReplicateCommand owner, SqlTable table)
				: base(owner, table)
			{
				Statement = new SqlReplicateStatement(null);
				Statement.SetTable(table);
				Statement.SetOptions(owner.U().GetReplicate().GetOptions());
				Statement.SetColumnDefinitions(owner.U().GetReplicate().GetColumnDefinitions());
			}
			public override void Reset()
			{
				// Column metadata is reloaded on every Reset, and GetTableSchema returns this list
				// for key lookup.
				tableColumns = this.Owner.GetTableColumns(Table);
				ReplicaTable = StripUnsupportedParts(Table);
				this.Columns = new SqlCollection<SqlColumn>();
				ColumnInfo[] columnInfos = tableColumns.o();
				foreach (ColumnInfo columnInfo in columnInfos)
				{
					if (!StringUtil.lM(columnInfo.GetExtraInfo("IsPseudoColumn"), false))
					{
						// Pseudo columns, flagged by IsPseudoColumn, are left out. Each remaining
						// column is qualified with the stripped table and gets name casing
						// applied.
						this.Columns.Add(ApplyNameCase(new SqlGeneralColumn(StripUnsupportedParts(Table), columnInfo.GetColumnName())));
					}
				}
				selectStatement = new SqlSelectStatement(null);
				selectStatement.SetTable(ReplicaTable);
				selectStatement.SetColumns(this.Columns);
				// The cache table carries only the source table's name, cased per settings, and no
				// catalog or schema.
				TargetTable = ApplyNameCaseToTable(new SqlTable(Table.GetName()));
				base.Reset();
			}
			/// <summary>
			/// Removes the first column with that name; an unknown name is ignored.
			/// </summary>
			public override void RemoveColumn(string columnName)
			{
				SqlColumn sqlColumn = FindColumn(columnName);
				if (sqlColumn != null)
				{
					this.Columns.Remove(sqlColumn);
				}
			}
			public override SqlTable GetTable2()
			{
				SqlTable result = ReplicaTable;
				return result;
			}
			public override SqlStatement GetStatement()
			{
				SqlStatement result = selectStatement;
				return result;
			}
			public override SqlTable GetTargetTable()
			{
				SqlTable result = TargetTable;
				return result;
			}
			/// <summary>
			/// Takes the first candidate from ConnectionHelper.Yb that exists in the table's column
			/// list, and stores NoKeyColumn when none does; the result is cached until the next
			/// Reset.
			/// </summary>
			public override SqlColumn GetKeyColumn()
			{
				if (keyColumn == null)
				{
					string[] keyNames = ConnectionHelper.Yb(this.Owner.c, Table, this.Owner.logger);
					ColumnInfoList schema = GetTableSchema(null);
					foreach (string keyName in keyNames)
					{
						if (schema.L(keyName))
						{
							keyColumn = new SqlGeneralColumn(keyName);
							break;
						}
					}
					if (keyColumn == null)
					{
						keyColumn = NoKeyColumn;
					}
				}
				return keyColumn;
			}
			protected override ColumnInfoList GetTableSchema(SqlTable table)
			{
				return tableColumns;
			}
			/// <summary>
			/// Compares against the real column name rather than the cased alias, so exclusions
			/// still match after ApplyNameCase.
			/// </summary>
			private SqlColumn FindColumn(string columnName)
			{
				SqlCollectionEnum<SqlColumn> columnEnum = this.Columns.GetEnumerator();
				try
				{
					while (columnEnum.MoveNext())
					{
						SqlColumn current = columnEnum.Current;
						if (StringUtil.lp(columnName, current.GetColumnName()))
						{
							return current;
						}
					}
					return null;
				}
				finally
				{
					if (columnEnum != null)
					{
						((IDisposable)columnEnum).Dispose();
					}
				}
			}
		}
		/// <summary>
		/// Replicates the result of a given query. Its column list is cloned from the query, and
		/// its cache table is the name of its replicate statement's table.
		/// </summary>
		internal sealed class StatementTarget : ReplicateCommand.ReplicateTarget
		{
			private SqlStatement cacheStatement;
			private LookupTable<string, ColumnInfoList> tableSchemas;
			public StatementTarget(ReplicateCommand owner, string tableName, SqlStatement statement)
				: base(owner, new SqlTable(tableName))
			{
				cacheStatement = statement;
			}
			public override void Reset()
			{
				// Loads the schema of each source table, keyed by lowercased name, for
				// GetKeyColumn.
				tableSchemas = this.Owner.GetSourceTableColumns(cacheStatement);
				this.Columns = new SqlCollection<SqlColumn>();
				SqlCollectionEnum<SqlColumn> columnEnum = cacheStatement.GetColumns().GetEnumerator();
				try
				{
					while (columnEnum.MoveNext())
					{
						SqlColumn current = columnEnum.Current;
						this.Columns.Add(ApplyNameCase((SqlColumn)current.Clone()));
					}
				}
				finally
				{
					if (columnEnum != null)
					{
						((IDisposable)columnEnum).Dispose();
					}
				}
				TargetTable = ApplyNameCaseToTable(Statement.GetTable());
				base.Reset();
			}
			public override void RemoveColumn(string columnName)
			{
			}
			/// <summary>
			/// Returns null for selects over more than one table, which makes BuildDeletedQuery
			/// skip the deleted-rows pass for joins.
			/// </summary>
			public override SqlTable GetTable2()
			{
				if (cacheStatement is SqlSelectStatement)
				{
					SqlCollection<SqlTable> tables = ((SqlSelectStatement)cacheStatement).GetTables();
					if (tables.Size() > 1)
					{
						return null;
					}
				}
				return cacheStatement.GetTable();
			}
			public override SqlStatement GetStatement()
			{
				SqlStatement result = cacheStatement;
				return result;
			}
			public override SqlTable GetTargetTable()
			{
				SqlTable result = TargetTable;
				return result;
			}
			/// <summary>
			/// For each source table, the first key candidate present in that table's schema
			/// decides the key. A pseudo column is named directly, qualified by its table when
			/// several tables are joined. Otherwise the query's resolved output column is used, or
			/// the schema name when a wildcard covers that table. The outer loop visits every
			/// table, so a later table's key replaces an earlier one.
			/// </summary>
			public override SqlColumn GetKeyColumn()
			{
				if (keyColumn == null)
				{
					SqlStatement statement = GetStatement();
					SqlCollection<SqlTable> sqlCollection;
					if (statement is SqlSelectStatement)
					{
						sqlCollection = ((SqlSelectStatement)statement).GetTables();
					}
					else
					{
						sqlCollection = new SqlCollection<SqlTable>();
						sqlCollection.Add(statement.GetTable());
					}
					SqlCollectionEnum<SqlTable> tableEnum = sqlCollection.GetEnumerator();
					try
					{
						while (tableEnum.MoveNext())
						{
							SqlTable current = tableEnum.Current;
							string[] keyNames = ConnectionHelper.Yb(this.Owner.c, current, logger);
							ColumnInfoList schema = GetTableSchema(current);
							foreach (string keyName in keyNames)
							{
								if (!schema.L(keyName))
								{
									continue;
								}
								bool isPseudoColumn = false;
								try
								{
									isPseudoColumn = StringUtil.lM(schema.Of(keyName, "IsPseudoColumn"), false);
								}
								catch (Exception x)
								{
									if (logger != null)
									{
										logger.Log(2, "[" + this.Owner.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(x));
									}
								}
								if (isPseudoColumn)
								{
									try
									{
										string columnName = schema.S(keyName);
										keyColumn = new SqlGeneralColumn((sqlCollection.Size() > 1) ? current : null, columnName);
									}
									catch (ConnectorException ex)
									{
										if (logger != null)
										{
											logger.Log(2, "[" + this.Owner.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(ex));
										}
									}
								}
								else
								{
									SqlColumn resolvedColumn = statement.GetResolvedColumn(current.GetAlias(), keyName);
									if (resolvedColumn != null)
									{
										keyColumn = new SqlGeneralColumn(resolvedColumn.GetColumnName());
									}
									else if (IncludesAllColumnsOf(statement, current))
									{
										try
										{
											string columnName = schema.S(keyName);
											keyColumn = new SqlGeneralColumn((sqlCollection.Size() > 1) ? current : null, columnName);
										}
										catch (ConnectorException ex)
										{
											if (logger != null)
											{
												logger.Log(2, "[" + this.Owner.c.rv() + "|Q-Id]\t[SQL |Transc] ", StringUtil.EX(ex));
											}
										}
									}
								}
								// Stops at the first key candidate present in the schema, even
								// when no column could be resolved from it.
								break;
							}
						}
					}
					finally
					{
						if (tableEnum != null)
						{
							((IDisposable)tableEnum).Dispose();
						}
					}
					if (keyColumn == null)
					{
						keyColumn = NoKeyColumn;
					}
				}
				return keyColumn;
			}
			/// <summary>
			/// Returns null when the table is not among the query's source tables.
			/// </summary>
			protected override ColumnInfoList GetTableSchema(SqlTable table)
			{
				string key = table.GetName().ToLower();
				if (tableSchemas.ContainsKey(key))
				{
					return tableSchemas.J(key);
				}
				return null;
			}
			/// <summary>
			/// An unqualified * covers every table. A qualified T.* covers the table it resolves
			/// to, compared by name.
			/// </summary>
			private bool IncludesAllColumnsOf(SqlStatement statement, SqlTable table)
			{
				SqlCollectionEnum<SqlColumn> columnEnum = statement.GetColumns().GetEnumerator();
				try
				{
					while (columnEnum.MoveNext())
					{
						SqlColumn current = columnEnum.Current;
						if (current is SqlWildcardColumn)
						{
							SqlTable columnTable = current.GetTable();
							if (columnTable == null)
							{
								return true;
							}
							SqlTable resolvedTable = statement.GetResolvedTable(columnTable.GetName());
							if (StringUtil.lp(resolvedTable.GetName(), table.GetName()))
							{
								return true;
							}
						}
					}
				}
				finally
				{
					if (columnEnum != null)
					{
						((IDisposable)columnEnum).Dispose();
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Carries one window's parsed statement and bounds, plus the summary values that RunQuery
		/// fills in after it has run.
		/// </summary>
		internal sealed class ReplicateQuery
		{
			public readonly SqlParser command;
			public readonly DateTimeParser startValue;
			public readonly DateTimeParser endValue;
			public DateTimeParser lastRecordTime;
			public int AffectedRows;
			public string ErrorMessage;
			public QueryParameterCollection parameters;
			public ReplicateQuery(SqlParser command, DateTimeParser startValue, DateTimeParser endValue, QueryParameterCollection parameters)
			{
				this.command = command;
				this.startValue = startValue;
				this.endValue = endValue;
				lastRecordTime = null;
				AffectedRows = 0;
				ErrorMessage = null;
				this.parameters = parameters;
			}
			/// <summary>
			/// Copies the caller's parameters, then appends replparam1 and replparam2 under the
			/// same conditions that BuildCacheQuery adds their placeholders, so parameters and
			/// placeholders always match.
			/// </summary>
			public QueryParameterCollection BuildParameters()
			{
				QueryParameterCollection result = new QueryParameterCollection();
				if (parameters != null)
				{
					SqlCollectionEnum<QueryParameter> parameterEnum = parameters.GetEnumerator();
					try
					{
						while (parameterEnum.MoveNext())
						{
							QueryParameter current = parameterEnum.Current;
							result.Add(current);
						}
					}
					finally
					{
						if (parameterEnum != null)
						{
							((IDisposable)parameterEnum).Dispose();
						}
					}
				}
				if (startValue != null)
				{
					result.Add(new QueryParameter("replparam1", 6, startValue));
					if (endValue != null)
					{
						result.Add(new QueryParameter("replparam2", 6, endValue));
					}
				}
				return result;
			}
		}
		internal sealed class ReplicateResultReader
		{
			public DateTimeParser LastRecordTime;
			public int AffectedRows;
			public string ErrorMessage;
			private EvdeFen.Sql.IResultSet resultSet;
			public ReplicateResultReader(EvdeFen.Sql.IResultSet resultSet)
			{
				this.resultSet = resultSet;
			}
			/// <summary>
			/// Only the first row is read, and columns are found by name. A missing
			/// LAST_RECORD_MAX_TIME or AFFECTED_ROWS column, or a null in it, leaves the default
			/// null or 0, and a missing LAST_ERROR_MESSAGE leaves ErrorMessage null.
			/// </summary>
			public void ReadSummary()
			{
				if (resultSet.Next())
				{
					ColumnInfoList columns = new ColumnInfoList(resultSet.GetMetadata());
					int num = columns.E("LAST_RECORD_MAX_TIME", null);
					if (num > -1)
					{
						object value = resultSet.GetValue(num, 6);
						if (value != null)
						{
							LastRecordTime = (DateTimeParser)value;
						}
					}
					num = columns.E("AFFECTED_ROWS", null);
					if (num > -1)
					{
						object value = resultSet.GetValue(num, 11);
						if (value != null)
						{
							AffectedRows = (int)value;
						}
					}
					num = columns.E("LAST_ERROR_MESSAGE", null);
					if (num > -1)
					{
						ErrorMessage = (string)resultSet.GetValue(num, 16);
					}
				}
			}
		}
	}
}
