using System;
using EvdeFen.Sql;

// Replicate Query
namespace ft220W
{
	internal sealed class ReplicateExecutor : StatementExecutor
	{
		private const int DateTimeType = 6;
		private const int IntegerType = 11;
		private const int StringType = 16;

		/// <summary>
		/// Identity sentinel meaning "this table has no usable time-check column". Compare it only
		/// with ReferenceEquals. Creating another SqlGeneralColumn with a null name would not match
		/// it.
		/// </summary>
		private static SqlGeneralColumn dummyTimeCheckColumn = new SqlGeneralColumn((string)null);
		public static string A = "evdefen_sync_status.db";

		private EvdeFen.Sql.ILogger logger;
		private ReplicationTable[] tables;
		private oCo startDate;
		private oCo endDate;
		private int affectedRows;
		private int deletedRows;
		private TIh statusTable;
		private ps remoteSession;
		private dQB<string, string> sqlInfo;
		private Exception connectError;
		private Tld cacheMap;
		public TCv o;
		public int dre;

		public ReplicateExecutor()
			: this(true)
		{
		}

		public ReplicateExecutor(bool readOnly)
		{
			dia = readOnly;
		}

		public override void qp()
		{
			base.qp();

			try
			{
				ps session = this.Q();

				TCv pcOptions = GetCachePrefOptions(GetSqlInfo(session));

				dQB<string, string> statementOptions = GetCacheOptions(c.GetReplicate().GetOptions());

				this.o = TCv.C(this.d.Xr(), statementOptions, pcOptions);

				// A blank option falls back to a fixed name.
				if (oCm.Ah(this.o.U))
				{
					this.o.U = "evdefen_r_temp";
				}

				this.o.dvl = TzI.o.GetConfigAsBoolean(DbOptions.MergeAlways, false);
			}
			catch (Exception e)
			{
				connectError = e;
			}

			dre = 0;
		}

		protected internal override void qM()
		{
			base.qM();

			// Check permission for replicate.
			if (dia && !this.d.pW(oNJ.F))
			{
				throw oNz.C("ReplicationStatement", "The provider does not allow the \"{0}\" operation.", new object[] { "REPLICATE" });
			}
		}

		protected internal override void qS()
		{
			// An error caught while preparing options in qp is reported here, at execution time.
			if (connectError != null)
			{
				throw connectError;
			}

			logger = this.d.GetLogger();

			// Tables are resolved here rather than in qp so that metadata is read for this
			// execution.
			tables = PopulateTables(c.GetReplicate());

			if (this.o.G)
			{
				if (!this.o.O)
				{
					statusTable = TIh.j(this.d, this.o);
				}
			}
			else
			{
				startDate = null;

				if (!oCm.Ah(this.o.dvo))
				{
					try
					{
						startDate = oCo.O(this.o.dvo);
					}
					catch (Exception ex)
					{
						string s1 = oNz.R("Failed to parse ReplicateStartDate.", Array.Empty<object>());
						string s2 = oNz.R("Error parsing date value [{0}].", new object[] { this.o.dvo });

						throw new Exception(s1 + s2, ex);
					}
				}

				// With no configured end date, the end is the current time taken once here, so
				// every table and slice in this run shares it.
				if (oCm.Ah(this.o.Y))
				{
					endDate = oCo.E();
				}
				else
				{
					try
					{
						endDate = oCo.O(this.o.Y);
					}
					catch (Exception ex)
					{
						string s1 = oNz.R("Failed to parse ReplicateEndDate.", Array.Empty<object>());
						string s2 = oNz.R("Error parsing date value [{0}].", new object[] { this.o.Y });

						throw new Exception(s1 + s2, ex);
					}
				}

				// A SKIP_DELETED clause forces the same skip-delete state that GetCachePrefOptions
				// sets when the provider lacks DELETE.
				if (c.GetCache().IsSkipDeleted())
				{
					this.o.J = true;
					this.o.dvw = "SkipDelete";
				}

				// The status table must exist before any table is cached, because Cache reads
				// history from it. A status table in the old layout is rejected outright.
				if (!this.o.O)
				{
					// Must be available before replicate starts
					statusTable = TIh.j(this.d, this.o);

					if (GetCacheMap().H())
					{
						throw oNz.C("ReplicationStatement", "The status table is the old version. Please run the upgrade statement first.", Array.Empty<object>());
					}
				}
			}
		}

		protected internal override void qV()
		{
			base.qV();

			if (logger != null)
			{
				logger.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[EXEC|Orignl] ", oNa.A("Executing query: [{0}]", new object[] { c.GetOriginal() }), "EXEC", "Orignl");
			}
		}

		/// <summary>
		/// When this.o.G is set, each statement is handed to the cache map and only the row counts
		/// are summed. Otherwise each table is copied under a replication-wide lock plus a
		/// per-cache-table lock.
		/// </summary>
		protected internal override IResultSet qq()
		{
			if (this.o.G)
			{
				int rows_affected = 0;

				foreach (ReplicationTable repInfo in tables)
				{
					IResultSet temp = ReplicateToCache(repInfo.Statement);
					rows_affected += temp.GetRowsAffected();
				}
				return new TIB(this.d, null).j(rows_affected).j();
			}
			else
			{
				// Try to Lock the source tables.
				string cLockName = null;
				affectedRows = 0;
				deletedRows = 0;
				try
				{
					// The replication lock is released in the outer finally even on failure. TIw.G
					// receives null if acquiring the lock threw before cLockName was assigned.
					cLockName = TIw.Q(this, oCo.E());
					TIw.O(cLockName, true);

					foreach (ReplicationTable repInfo in tables)
					{
						// Try to Lock the individual cache table.
						TlQ locker = null;
						try
						{
							// The table lock is released in finally on every path, including the
							// continue for a locked table.
							locker = CreateTableLock(repInfo.GetCacheTable());

							repInfo.Cache(cLockName, base.G());
						}
						catch (Tpz)
						{
							if (logger != null)
							{
								logger.Log(4, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] Warning ", oNa.A("The [{0}] cache table is locked.", new object[] { repInfo.GetCacheTable().GetName() }), "META", "Cache ");
							}
							continue;
						}
						catch (Exception ex)
						{
							if (logger != null)
							{
								logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", oNa.A("Cache failed: {0}", new object[] { oCm.qR(ex) }), "META", "Cache ");
							}

							// When this.o.F is set and more than one table is involved, a failing
							// table is logged and skipped so the others still run. A single-table
							// replication always rethrows.
							if (this.o.F && tables.Length > 1)
							{
								continue;
							}
							else
							{
								throw;
							}
						}
						finally
						{
							ReleaseTableLock(locker);
						}

						// Only reached when the table succeeded, so skipped or failed tables never
						// contribute to the totals.
						affectedRows += repInfo.GetAffectedRowsCount();
						deletedRows += repInfo.GetDeletedRowsCount();
					}

					return new TIB(this.d, null).j(affectedRows).j();
				}
				catch (Exception ex)
				{
					if (logger != null)
					{
						logger.Log(0, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "Replication Failed. Error: " + Tmg.Q(ex), "SQL ", "Transc");
					}

					throw;
				}
				finally
				{
					TIw.G(cLockName);
				}
			}
		}

		protected internal override IResultSet SU(IResultSet result)
		{
			if (logger != null)
			{
				string message = oNa.A("Executed  query: [{0}].  Success: {1} rows deleted {2}  rows inserted/updated ({3} ms).", new object[] { c.GetOriginal(), deletedRows, affectedRows, Tza.E() - h });
				logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", message, "SQL ", "Transc");
			}
			return result;
		}

		public override void qh()
		{
			if (remoteSession != null && remoteSession.wI().N)
			{
				remoteSession.Disconnect();
				remoteSession = null;
			}

			base.qh();
		}

		/// <summary>
		/// Creates the remote session lazily and reuses it. It is only connected here when the
		/// first session's wI().N is set; qh disconnects only in that same case.
		/// </summary>
		public ps Q()
		{
			if (remoteSession == null)
			{
				ps session = this.d.Tw(true);
				if (session.wI().N)
				{
					remoteSession = session;
					remoteSession.Connect();
				}
				else
				{
					remoteSession = this.d.Tw(false);
				}
			}

			return remoteSession;
		}

		protected internal IResultSet ExecuteCommandQuery(CacheExecutor hRemote, QueryParameterCollection values)
		{
			return hRemote.ST(values);
		}

		/// <summary>
		/// Writes one history row for a finished slice or a failure. On success, the recorded last
		/// time prefers the slice end date, then the maximum time the cache command reported. Only
		/// if the table has a real time-check column and rows were actually copied does it fall
		/// back to the slice start time. On error, status "E" is written with a null last time, so
		/// the next run does not advance past the failed window.
		/// </summary>
		private void WriteCacheHistory(SqlReplicateStatement statement, int totalRows, int commandRows, oCo startTime, oCo commandEndDate, oCo commandMaxTime, string error, SqlColumn timeCheckColumn)
		{
			oCo lastTime = null;
			string status;
			string message;
			if (oCm.Ah(error))
			{
				if (commandEndDate != null)
				{
					lastTime = commandEndDate;
				}
				if (lastTime == null && commandMaxTime != null)
				{
					lastTime = commandMaxTime;
				}
				if (lastTime == null && !ReferenceEquals(timeCheckColumn, dummyTimeCheckColumn) && commandRows > 0)
				{
					lastTime = startTime;
				}
				status = "S";
				message = "Records affected: " + totalRows;
			}
			else
			{
				status = "E";
				message = error;
			}
			statusTable.X(statement, lastTime, startTime, status, message, totalRows, "");
		}

		/// <summary>
		/// Builds the list of sources. Setup runs on every entry before exclusions are applied,
		/// because column exclusion edits the Columns collection that Setup creates.
		/// </summary>
		private ReplicationTable[] PopulateTables(SqlReplicateStatement @base)
		{
			dQC<ReplicationTable> list = new dQC<ReplicationTable>();
			string cachePrefix = this.o.dvu;

			// If this is 'replicate database', get all tablenames in the source database.
			// Otherwise, use tables that the statement supplies.
			if (@base.IsReplicateAllQuery())
			{
				bool multiCats = TzI.o.GetConfigAsBoolean(DbOptions.SupportsMultipleCatalogs);
				bool multiSchs = TzI.o.GetConfigAsBoolean(DbOptions.SupportsMultipleSchemas);

				// get all tables that are non-vtable
				using (dQl<TableInfo> e = this.d.n((string)null, (string)null, (string)null).P().t())
				{
					while (e.MoveNext())
					{
						TableInfo table = e.Current;
						SqlTable source_table = new SqlTable(multiCats ? table.GetCatalogName() : null, multiSchs ? table.GetSchemaName() : null, table.GetTableName());

						// With a cache prefix, each table is copied through a SELECT * into a
						// cache table named prefix + source name. Without one, the source name is
						// kept.
						if (!oCm.Ah(cachePrefix))
						{
							list.Add(CreateSimpleSourceToCache(source_table, cachePrefix));
						}
						else
						{
							list.Add(new TableSource(this, source_table));
						}
					}
				}

				// get all tables that are vtable
				using (dQl<TableInfo> e = this.d.y((string)null, (string)null, (string)null).P().t())
				{
					while (e.MoveNext())
					{
						TableInfo table = e.Current;
						SqlTable source_table = new SqlTable(multiCats ? table.GetCatalogName() : null, multiSchs ? table.GetSchemaName() : null, table.GetTableName());

						if (!oCm.Ah(cachePrefix))
						{
							list.Add(CreateSimpleSourceToCache(source_table, cachePrefix));
						}
						else
						{
							list.Add(new TableSource(this, source_table));
						}
					}
				}

				// remove tables to be skipped
				string[] skipTablesEntry = TzI.o.GetConfigAsStringArray(DbOptions.ReplicationSkipTables);
				// Skip names are parsed like SQL table names; a part left unspecified matches any
				// value (see FindTable).
				if (skipTablesEntry != null && skipTablesEntry.Length != 0)
				{
					foreach (string potentialTable in skipTablesEntry)
					{
						SqlTable t = Tvh.i(new SqlTokenizer(potentialTable));
						RemoveNamedTable(list, new SqlTable(t.GetCatalog(), t.GetSchema(), t.GetName()));
					}
				}
			}
			else if (@base.GetIncludedTables().Size() > 0)
			{
				// user specified individual sources tables to replicate
				foreach (SqlTable table in @base.GetIncludedTables())
				{
					if (!oCm.Ah(cachePrefix))
					{
						list.Add(CreateSimpleSourceToCache(table, cachePrefix));
					}
					else
					{
						list.Add(new TableSource(this, table));
					}
				}
			}
			else if (@base.GetCacheStatement() != null)
			{
				list.Add(new StatementSource(this, @base.GetTableName(), @base.GetCacheStatement()));
			}
			else if (@base.GetCacheStatement() == null)
			{
				list.Add(new TableSource(this, @base.GetTable()));
			}

			using (dQl<ReplicationTable> e = list.t())
			{
				while (e.MoveNext())
				{
					ReplicationTable r = e.Current;
					r.Setup();
				}
			}

			// get all tables to be excluded
			if (@base.GetExcludedTables().Size() > 0)
			{
				// user asks for specific table to be excluded from replication
				foreach (SqlTable table in @base.GetExcludedTables())
				{
					RemoveNamedTable(list, table);
				}
			}

			// get all columns to be excluded for all tables
			// user asks for specific columns to be excluded from replication
			if (@base.GetExcludedColumns().Size() > 0)
			{
				foreach (SqlColumn column in @base.GetExcludedColumns())
				{
					SqlTable t = column.GetTable();
					// A column exclusion without a table name is an error rather than applying to
					// every table.
					if (t != null && !oCm.Ah(t.GetName()))
					{
						ReplicationTable r = FindTable(list, t);
						if (r != null)
						{
							r.ExcludeColumn(column.GetColumnName());
						}
					}
					else
					{
						// The replicate statement requires a table when only the column name is specified.
						throw oNz.C("ReplicateStatement", "The column '{0}' in the include expression must contain a table name, such as Table1.Column1", new object[] { column.GetColumnName() });
					}
				}
			}

			return list.x();
		}

		private osa GetTableMetadata(SqlTable table)
		{
			return this.d.j(table.GetCatalog(), table.GetSchema(), table.GetName(), true);
		}

		private dQB<string, osa> GetStatementMetadata(SqlStatement statement)
		{
			dQB<string, osa> metadata = new dQB<string, osa>();
			foreach (SqlTable table in SqlUtilities.GetSourceTables(statement))
			{
				metadata.R(table.GetValidName().ToLower(), this.d.j(table.GetCatalog(), table.GetSchema(), table.GetName(), true));
			}
			return metadata;
		}

		/// <summary>
		/// Regular tables are searched first, then virtual tables. Throws when neither contains the
		/// name.
		/// </summary>
		private TableInfo GetTableInfo(SqlTable table)
		{
			TableInfoComparer dmd = this.d.n(table.GetCatalog(), table.GetSchema(), table.GetName());

			if (dmd != null && dmd.v() > 0)
			{
				return ((TEs<TableInfo>)dmd).x(0);
			}

			TableInfoComparer vtables = this.d.y(table.GetCatalog(), table.GetSchema(), table.GetName());
			if (vtables != null && vtables.v() > 0)
			{
				return ((TEs<TableInfo>)vtables).x(0);
			}
			else
			{
				throw oNz.C("ListTables", "A table could not be found that matches {0}.", new object[] { table.GetFullName() });
			}
		}

		private void RemoveNamedTable(dQC<ReplicationTable> list, SqlTable excludeTable)
		{
			ReplicationTable r = FindTable(list, excludeTable);
			if (r != null)
			{
				list.Remove(r);

				if (logger != null)
				{
					logger.Log(4, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", "Exclude the table '" + excludeTable.GetFullName('[', ']') + "'");
				}
			}
			else
			{
				if (logger != null)
				{
					logger.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] Warning", "Unable to exclude the table '" + excludeTable.GetFullName('[', ']') + "'. No such table included in the current Replication.", "SQL ", "Transc");
				}
			}
		}

		/// <summary>
		/// The generated replicate statement replaces the one copied from the parent in the
		/// constructor. Its cache table name is the prefix followed by the source table name only;
		/// catalog and schema are dropped.
		/// </summary>
		private ReplicationTable CreateSimpleSourceToCache(SqlTable sourceTable, string cacheTablePrefix)
		{
			SqlQueryStatement selectStatement = new SqlSelectStatement(new oza());
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			columns.Add(new SqlWildcardColumn());

			selectStatement.SetTable(sourceTable);
			selectStatement.SetColumns(columns);

			StatementSource repInfo = new StatementSource(this, sourceTable.GetName(), selectStatement);
			SqlReplicateStatement replicateStatement = new SqlReplicateStatement(null);
			SqlTable cacheTable = new SqlTable(cacheTablePrefix + sourceTable.GetName());
			replicateStatement.SetTable(cacheTable);
			replicateStatement.SetCacheStatement(selectStatement);
			repInfo.Statement = replicateStatement;
			return repInfo;
		}

		/// <summary>
		/// Probes in order: the configured query, then the configured MIN function, then the
		/// ReplicationStartDate property. Each probe returns null on failure after logging, so the
		/// next one is tried.
		/// </summary>
		private oCo GetLastModifiedTime(ReplicationTable repInfo)
		{
			SqlColumn lastModifiedTimeColumn = repInfo.GetTimeCheckColumn();
			if (ReferenceEquals(lastModifiedTimeColumn, dummyTimeCheckColumn))
			{
				return null;
			}

			// get last modified time from the user-specified query
			oCo lastModifiedTime = GetLastModifiedTimeFromQuery(repInfo, lastModifiedTimeColumn);

			// attempt to get last modified time from a function
			if (lastModifiedTime == null)
			{
				lastModifiedTime = GetLastModifiedTimeFromFunction(repInfo, lastModifiedTimeColumn);
			}

			// attempt to get last modified time from the user-specified property
			if (lastModifiedTime == null)
			{
				lastModifiedTime = GetLastModifiedTimeFromProperty();
			}

			return lastModifiedTime;
		}

		/// <summary>
		/// A date that fails to parse is logged and treated as absent.
		/// </summary>
		private oCo GetLastModifiedTimeFromProperty()
		{
			string strLastModifiedTime = TzI.o.GetConfigAsString(DbOptions.ReplicationStartDate, (string)null);
			if (oCm.Ah(strLastModifiedTime))
			{
				return null;
			}

			oCo lastModifiedTime = null;
			try
			{
				lastModifiedTime = oCo.O(strLastModifiedTime);
			}
			catch (Exception ex)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(ex), "SQL ", "Transc");
				}
			}
			return lastModifiedTime;
		}

		private oCo GetLastModifiedTimeFromFunction(ReplicationTable repInfo, SqlColumn lastModifiedTimeColumn)
		{
			string lastModifiedTimeFunction = TzI.o.GetConfigAsString(DbOptions.ReplicationMinFunction, (string)null);
			if (oCm.Ah(lastModifiedTimeFunction))
			{
				return null;
			}
			QueryExecutor hRemote = null;
			IResultSet rs = null;
			oCo lastModifiedTime = null;
			try
			{
				SqlCollection<SqlExpression> parameters = new SqlCollection<SqlExpression>();
				parameters.Add(new SqlGeneralColumn(lastModifiedTimeColumn.GetColumnName()));

				// SELECT MIN(column)
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				columns.Add(new SqlFormulaColumn(lastModifiedTimeFunction, "Min", parameters));

				SqlSelectStatement getStatement = new SqlSelectStatement(null);
				getStatement.SetTable(repInfo.GetSourceStatement().GetTable());
				getStatement.SetColumns(columns);
				SqlBuilder builder = SqlBuilder.CreateBuilder();
				builder.SetStatement(getStatement);

				// SELECT MIN(column) from table
				hRemote = new QueryExecutor();
				hRemote.i(this.d);
				hRemote.SN(SqlParser.Parse(builder.Build()));
				hRemote.m(1);
				hRemote.qp();

				// Execute the query, get the time.
				rs = Cache(hRemote);
				if (rs.Next())
				{
					lastModifiedTime = (oCo)rs.GetValue(0, DateTimeType);
				}
			}
			catch (Exception ex)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(ex), "SQL ", "Transc");
				}
			}
			finally
			{
				if (rs != null)
				{
					try
					{
						rs.Close();
					}
					catch (Exception)
					{
					}
				}
				if (hRemote != null)
				{
					try
					{
						hRemote.qh();
					}
					catch (Exception)
					{
					}
				}
			}
			return lastModifiedTime;
		}

		private oCo GetLastModifiedTimeFromQuery(ReplicationTable repInfo, SqlColumn lastModifiedTimeColumn)
		{
			string lastModifiedTimeQuery = TzI.o.GetConfigAsString(DbOptions.ReplicationMinDateQuery, (string)null);
			if (oCm.Ah(lastModifiedTimeQuery))
			{
				return null;
			}

			QueryExecutor hRemote = null;
			IResultSet rs = null;
			oCo lastModifiedTime = null;
			try
			{
				SqlBuilder builder = SqlBuilder.CreateBuilder();

				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				columns.Add(lastModifiedTimeColumn);

				dQh values = new dQh();
				values.i("table", builder.BuildTable(repInfo.GetSourceTable()));
				values.i("time_check_column", builder.BuildColumns(columns));
				// The placeholders "table" and "time_check_column" in the configured query are
				// replaced with built SQL before parsing.
				lastModifiedTimeQuery = oCm.Iz(lastModifiedTimeQuery, values);

				SqlParser parser = SqlParser.Parse(lastModifiedTimeQuery);

				// get the minimum time value
				hRemote = new QueryExecutor();
				hRemote.i(this.d);
				hRemote.SN(parser);
				hRemote.m(1);
				hRemote.qp();

				// Execute the query, get the time.
				rs = Cache(hRemote);
				if (rs.Next())
				{
					lastModifiedTime = (oCo)rs.GetValue(0, DateTimeType);
				}
			}
			catch (Exception ex)
			{
				if (logger != null)
				{
					logger.Log(2, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(ex), "SQL ", "Transc");
				}
			}
			finally
			{
				if (rs != null)
				{
					try
					{
						rs.Close();
					}
					catch (Exception)
					{
					}
				}
				if (hRemote != null)
				{
					try
					{
						hRemote.qh();
					}
					catch (Exception)
					{
					}
				}
			}
			return lastModifiedTime;
		}

		/// <summary>
		/// Decides whether a table is copied this run. dre is a tolerance compared against the time
		/// since the last replication; zero disables the check. When this.o.u or this.o.dvr is set,
		/// or there is no recorded time, the table is always copied. Any failure while comparing
		/// times also falls through to copying, so an error never silently skips a table.
		/// </summary>
		private bool IsUpdatedAfterLastReplicated(oCo lastModifiedTime)
		{
			if (dre == 0)
			{
				return true;
			}
			if (this.o.u || this.o.dvr)
			{
				return true;
			}

			if (lastModifiedTime == null)
			{
				return true;
			}

			try
			{
				// The table is skipped only when the elapsed time from lastModifiedTime to now, in
				// the unit selected by 3, is below dre.
				if (oCo.E().C(lastModifiedTime, 3) < dre)
				{
					return false;
				}
			}
			catch (Exception)
			{
			}
			return true;
		}

		private oCo GetStartDate(ReplicationTable repInfo)
		{
			if (ReferenceEquals(repInfo.GetTimeCheckColumn(), dummyTimeCheckColumn))
			{
				return null;
			}
			return startDate;
		}

		/// <summary>
		/// Returns start + interval, or null to mean "no upper bound". With an endDate, the result
		/// is the earlier of the two. For example, start 10:00, interval 60, endDate 10:30 gives
		/// 10:30. Without an endDate, the result is null once start + interval is no longer before
		/// the current time, so the final slice reaches up to now. A non-positive interval or a
		/// null start always gives null.
		/// </summary>
		private oCo GetIntervalEnd(oCo start, int interval)
		{
			if (interval > 0 && start != null)
			{
				oCo end = new oCo(start.vS());
				end.R(interval);
				if (endDate != null)
				{
					if (end.x(endDate) < 0)
					{
						return end;
					}
					return endDate;
				}
				if (end.x(oCo.E()) < 0)
				{
					return end;
				}
			}
			return null;
		}

		private Tld GetCacheMap()
		{
			if (cacheMap == null)
			{
				cacheMap = new Tld(this.d, statusTable.G(), this.o);
			}
			return cacheMap;
		}

		private IResultSet ReplicateToCache(SqlReplicateStatement statement)
		{
			Tld map = GetCacheMap();
			return new TIB(this.d, null).j(map.Q(statement, statusTable.F(), statusTable.y())).j();
		}

		private IResultSet Cache(StatementExecutor hRemote)
		{
			try
			{
				if (logger != null)
				{
					logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", oNa.A("Executing cache query: [{0}]", new object[] { hRemote.P().GetOriginal() }), "META", "Cache ");
				}
				long start_time = Tza.E();

				if (hRemote is TUv)
				{
					((TUv)hRemote).j(1);
				}

				IResultSet result_set = hRemote.ST(new QueryParameterCollection());

				if (logger != null)
				{
					logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oNa.A("Success: ({0} ms)", new object[] { Tza.E() - start_time }), "SQL ", "Transc");
				}

				return result_set;
			}
			catch (Exception ex)
			{
				if (logger != null)
				{
					logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oNa.A("Error: {0}", new object[] { oCm.qR(ex) }), "SQL ", "Transc");
				}
				throw;
			}
		}

		private int ReplicateFromTempToCache(CacheExecutor hRemote, REPCommand command)
		{
			IResultSet rsModified = null;
			try
			{
				rsModified = ExecuteCommandQuery(hRemote, command.SetParameters());
				REPStatus status = new REPStatus(rsModified);
				status.Read();

				command.lastModifiedTime = status.lastModifiedTime;
				command.affectedRows = status.affectedRows;
				command.statusMessage = status.statusMessage;
			}
			catch (Exception ex)
			{
				if (logger != null)
				{
					logger.Log(1, "[" + this.d.Uz() + "|Q-Id]\t[META|Cache ] ", oCm.qR(ex), "META", "Cache ");
				}
				throw;
			}
			finally
			{
				if (rsModified != null)
				{
					try
					{
						rsModified.Close();
					}
					catch (Exception)
					{
					}
				}
			}
			return command.affectedRows;
		}

		private TlQ CreateTableLock(SqlTable table)
		{
			TlQ locker = TlQ.v(table.GetFullName(), 0);
			// The wait defaults to 1200000 (20 minutes, if the unit is milliseconds) when
			// ReplicateWaitTime is unset or invalid.
			int timeout = oCm.bC(this.d.GetConnectionProperty("ReplicateWaitTime"), 1200000);
			locker.pK(timeout);
			return locker;
		}

		private void ReleaseTableLock(TlQ locker)
		{
			if (locker != null)
			{
				locker.er();
			}
		}

		private CacheExecutor CreateCacheSession()
		{
			CacheExecutor sessCache = new CacheExecutor(false);
			if (remoteSession != null)
			{
				sessCache.i((IDataAccess)remoteSession);
			}
			return sessCache;
		}

		/// <summary>
		/// Read once and memoised. Any query failure leaves the map empty, and the class then falls
		/// back to default options.
		/// </summary>
		private dQB<string, string> GetSqlInfo(ps r)
		{
			if (sqlInfo == null)
			{
				sqlInfo = new dQB<string, string>();

				if (r.wI().G)
				{
					SqlParser parser = SqlParser.Parse("SELECT [NAME], [VALUE] FROM [SYS_SQLINFO]");

					IDataStatement statement = null;
					IResultSet results = null;
					try
					{
						statement = r.CreateStatement(new SQLQuery(parser, 1));
						results = r.ExecuteQuery(statement, null, 0);

						while (results.Next())
						{
							string name = (string)results.GetValue(0, StringType);
							string value = (string)results.GetValue(1, StringType);
							if (value != null)
							{
								sqlInfo.R(name, value);
							}
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						if (results != null)
						{
							try
							{
								results.Close();
							}
							catch (Exception)
							{
							}
						}
						if (statement != null)
						{
							try
							{
								statement.Close();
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

		private static TCv GetCachePrefOptions(dQB<string, string> options)
		{
			TCv cacheOptions;
			if (options.ContainsKey((object)"PREFERRED_CACHE_OPTIONS"))
			{
				dQB<string, string> values = new dQB<string, string>();
				string v = options.A("PREFERRED_CACHE_OPTIONS");
				if (!oCm.Ah(v))
				{
					TCv.j(v, values);
				}
				cacheOptions = TCv.C("", values, null);
			}
			else
			{
				cacheOptions = new TCv();
			}

			if (options.ContainsKey((object)"SQL_CAP"))
			{
				string sql_cap = options.A("SQL_CAP");
				// A SQL_CAP list that lacks DELETE forces skip-delete, since deletions could not
				// be mirrored.
				if (!oCm.Ah(sql_cap) && oCm.VC(oCm.Vq(sql_cap, ','), "DELETE") == -1)
				{
					cacheOptions.J = true;
					cacheOptions.dvw = "SkipDelete";
				}
			}

			return cacheOptions;
		}

		/// <summary>
		/// A null catalog or schema in the search table acts as a wildcard, so "t" matches any
		/// catalog.schema.t. Only the first match is returned, so one exclusion removes one entry.
		/// </summary>
		private static ReplicationTable FindTable(dQC<ReplicationTable> tables, SqlTable excludeTable)
		{
			using (dQl<ReplicationTable> e = tables.t())
			{
				while (e.MoveNext())
				{
					ReplicationTable r = e.Current;
					SqlTable table = r.SourceTable;
					if (excludeTable.GetCatalog() == null || oCm.VU(excludeTable.GetCatalog(), table.GetCatalog()))
					{
						if (excludeTable.GetSchema() == null || oCm.VU(excludeTable.GetSchema(), table.GetSchema()))
						{
							if (oCm.VU(excludeTable.GetName(), table.GetName()))
							{
								return r;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Option names are lower-cased for lookup. A later duplicate replaces an earlier one, and
		/// no options gives null rather than an empty map.
		/// </summary>
		private static dQB<string, string> GetCacheOptions(SqlCollection<SqlCacheOption> options)
		{
			if (options != null && options.Size() > 0)
			{
				dQB<string, string> values = new dQB<string, string>();
				foreach (SqlCacheOption option in options)
				{
					values.R(option.GetOpName().ToLower(), option.GetOpValue().Evaluate().GetValueAsString(""));
				}
				return values;
			}
			return null;
		}

		private abstract class ReplicationTable
		{
			public SqlTable SourceTable;                  // the source table/query
			public SqlReplicateStatement Statement;       // the replicate query
			protected SqlTable QualifiedTable;            // the source table as queried
			protected SqlTable CacheTable;                // the cache table for the above source
			protected SqlCollection<SqlColumn> Columns;   // source table columns
			protected ReplicateExecutor parent;
			protected EvdeFen.Sql.ILogger logger;
			protected TCv settings;
			protected int total_modified_count;
			protected int total_deleted_count;
			protected SqlColumn TimeCheckColumn;

			public abstract void ExcludeColumn(string columnName);
			public abstract SqlTable GetSourceTable();
			public abstract SqlStatement GetSourceStatement();
			public abstract SqlTable GetCacheTable();
			public abstract SqlColumn GetTimeCheckColumn();
			protected abstract osa Pick(SqlTable table);

			protected ReplicationTable(ReplicateExecutor parent, SqlTable sourceTable)
			{
				this.parent = parent;
				this.SourceTable = sourceTable;
				this.logger = this.parent.d.GetLogger();
				this.settings = this.parent.o;
				Statement = parent.P().GetReplicate();
			}

			public int GetAffectedRowsCount()
			{
				return total_modified_count;
			}

			public int GetDeletedRowsCount()
			{
				return total_deleted_count;
			}

			public virtual void Setup()
			{
				total_modified_count = 0;
				total_deleted_count = 0;
				TimeCheckColumn = null;
			}

			/// <returns>Total number of rows affected</returns>
			public int Cache(string cLockName, QueryParameterCollection values)
			{
				// start timing
				oCo currentTime = oCo.E();

				// cleanup
				total_modified_count = 0;
				total_deleted_count = 0;

				oCo lastModifiedTime = null;
				oCo lastMaxTime = null;
				bool isSchemaReplicated = false;

				// History is only read when the status table exists and neither this.o.u nor
				// this.o.dvr is set. Otherwise lastModifiedTime and lastMaxTime stay null and the
				// copy is not incremental.
				if (parent.statusTable != null && !settings.u && !settings.dvr)
				{
					parent.statusTable.v(Statement);
					if (parent.statusTable.R())
					{
						// Deletion mirroring is only built for a table with an earlier recorded
						// replication, because there is nothing to delete from on the first copy.
						isSchemaReplicated = true;
						lastModifiedTime = parent.statusTable.u();
						lastMaxTime = parent.statusTable.Q();
					}
				}

				if (!parent.IsUpdatedAfterLastReplicated(lastModifiedTime))
				{
					if (logger != null)
					{
						logger.Log(2, "[" + parent.d.Uz() + "|Q-Id]\t[META|Cache ] ", "LastModifiedTime, '" + (lastModifiedTime == null ? "" : lastModifiedTime.ToString()) + "' is within Cache Tolerance. Skipping Replicate command.", "META", "Cache ");
					}
					return 0;
				}

				bool isTableReplicatedBefore = false;

				// build the time window
				TimeWindow window = new TimeWindow(this, lastMaxTime);

				// build query
				CacheExecutor hRemote = parent.CreateCacheSession();

				// build the query objects
				REPCommand cacheCommand = BuildScript(window, values);

				// build the query objects to process deleted rows, if any
				REPCommand deleteCommand = null;
				if (isSchemaReplicated)
				{
					deleteCommand = BuildDeleteCommand(window);
				}

				// attempt to replicate
				try
				{
					while (cacheCommand != null)
					{
						// process deleted rows
						if (deleteCommand != null)
						{
							try
							{
								PrepareDeleteCommand(hRemote, cLockName, deleteCommand);
								parent.ReplicateFromTempToCache(hRemote, deleteCommand);
							}
							catch (Exception)
							{
								// When this.o.dvm is set, a failure while mirroring deletions is
								// swallowed and the row copy for the same slice still runs.
								if (!settings.dvm)
								{
									throw;
								}
							}
						}

						PrepareCacheCommand(hRemote, cLockName, cacheCommand);
						// From the second slice on, bit 1 is cleared in several context flag
						// fields and duu is set. This keeps follow-up slices from repeating the
						// first-slice setup on a cache table that was just populated. The Y bit is
						// kept when hRemote.I.x is set.
						if (isTableReplicatedBefore)
						{
							if (!hRemote.I.x)
							{
								hRemote.I.Y &= ~1;
							}
							hRemote.I.dur &= ~1;
							hRemote.I.O &= ~1;
							hRemote.I.duu = true;
						}

						// replicate the current table
						total_modified_count += parent.ReplicateFromTempToCache(hRemote, cacheCommand);

						// The cache command can report an error through its result row instead of
						// throwing. Converting it to an exception routes it through the catch
						// below, so it is written to history as status "E".
						if (!oCm.Ah(cacheCommand.statusMessage))
						{
							throw new Exception(cacheCommand.statusMessage);
						}

						if (parent.statusTable != null)
						{
							parent.WriteCacheHistory(Statement, total_modified_count, cacheCommand.affectedRows, currentTime, cacheCommand.EndDate, cacheCommand.lastModifiedTime, cacheCommand.statusMessage, TimeCheckColumn);
						}

						// prepare for the next command; also, break if we don't have next command.
						if (!window.NextTime())
						{
							break;
						}

						// for the next iteration
						cacheCommand = BuildScript(window, values);
						if (isSchemaReplicated)
						{
							deleteCommand = BuildDeleteCommand(window);
						}
						// Each slice's history row gets its own start time.
						currentTime = oCo.E();
						isTableReplicatedBefore = true;
					}
				}
				catch (Exception e)
				{
					// save error message to the table
					if (cacheCommand != null && parent.statusTable != null)
					{
						cacheCommand.statusMessage = oCm.qR(e);
						parent.WriteCacheHistory(Statement, total_modified_count, cacheCommand.affectedRows, currentTime, cacheCommand.EndDate, cacheCommand.lastModifiedTime, cacheCommand.statusMessage, TimeCheckColumn);
					}

					throw;
				}
				finally
				{
					try
					{
						// The cache session is always closed, but errors from closing are ignored
						// so they cannot mask the replication exception being rethrown.
						hRemote.qh();
					}
					catch (Exception)
					{
					}
				}

				return total_modified_count;
			}

			protected SqlTable QualifyTable(SqlTable table)
			{
				string catalog = null;
				string schema = null;
				if (TzI.o.GetConfigAsBoolean(DbOptions.SupportsMultipleCatalogs, false))
				{
					catalog = table.GetCatalog();
				}
				if (TzI.o.GetConfigAsBoolean(DbOptions.SupportsMultipleSchemas, false))
				{
					schema = table.GetSchema();
				}
				return new SqlTable(catalog, schema, table.GetName());
			}

			protected SqlColumn ToCaseSensitive(SqlColumn column)
			{
				bool toUpper = settings.a;
				bool toLower = settings.T;

				if (toUpper || toLower)
				{
					if (column is SqlGeneralColumn && !(column is SqlWildcardColumn))
					{
						string name = column.GetColumnName();
						if (column.HasAlias())
						{
							name = column.GetAlias();
						}
						name = ReplaceCase(name, toUpper, toLower);
						column = new SqlGeneralColumn(column.GetTable(), column.GetColumnName(), name, column.GetValueExpr(), true);
					}
					else if (column is SqlFormulaColumn)
					{
						SqlFormulaColumn fc = (SqlFormulaColumn)column;
						if (fc.HasAlias())
						{
							string name = ReplaceCase(column.GetAlias(), toUpper, toLower);
							column = new SqlFormulaColumn(fc.GetColumnName(), name, fc.GetParameters(), true, fc.GetOverClause());
						}
					}
					else if (column is SqlConstantColumn)
					{
						SqlConstantColumn cc = (SqlConstantColumn)column;
						if (cc.HasAlias())
						{
							column = new SqlConstantColumn(ReplaceCase(column.GetAlias(), toUpper, toLower), (SqlValueExpression)cc.GetExpr());
						}
					}
				}

				return column;
			}

			protected SqlTable ToCaseSensitive(SqlTable table)
			{
				bool toUpper = settings.a;
				bool toLower = settings.T;

				if (toUpper || toLower)
				{
					string catalog = ReplaceCase(table.GetCatalog(), toUpper, toLower);
					string schema = ReplaceCase(table.GetSchema(), toUpper, toLower);
					string name = ReplaceCase(table.GetName(), toUpper, toLower);

					return new SqlTable(catalog, schema, name);
				}

				return table;
			}

			/// <summary>
			/// Time slicing is off when this.o.V is set or there is no time-check column. A
			/// multi-table select always uses slicing. On a first run (no lastMaxTime), a table
			/// named in IgnoreIntervalsOnInitialReplicate is copied whole instead; the name match
			/// ignores case.
			/// </summary>
			private bool UseTimeWindow(oCo lastMaxTime)
			{
				if (settings.V)
				{
					return false;
				}
				if (ReferenceEquals(this.GetTimeCheckColumn(), dummyTimeCheckColumn))
				{
					return false;
				}

				SqlStatement statement = GetSourceStatement();
				if (statement is SqlSelectStatement && ((SqlSelectStatement)statement).GetTables().Size() > 1)
				{
					return true;
				}

				if (lastMaxTime == null)
				{
					string tableName = statement.GetTable().GetName().ToLower();
					string[] ignoredTables = TzI.o.GetConfigAsStringArray(DbOptions.IgnoreIntervalsOnInitialReplicate);
					if (ignoredTables != null)
					{
						foreach (string ignoredTable in ignoredTables)
						{
							if (ignoredTable.ToLower().Equals(tableName))
							{
								return false;
							}
						}
					}
				}
				return true;
			}

			private REPCommand BuildScript(TimeWindow window, QueryParameterCollection values)
			{
				// A source left with no columns, for example after every column was excluded,
				// produces no command, and Cache then does nothing for it.
				if (GetSourceStatement().GetColumns().Size() == 0)
				{
					return null;
				}

				// build replication query
				SqlCacheStatement cacheStatement = new SqlCacheStatement(null);
				cacheStatement.SetTable(GetCacheTable());

				// restrict the selection to the current time window
				SqlStatement selectStatement = (SqlStatement)GetSourceStatement().Clone();

				SqlColumn timeColumn = GetTimeCheckColumn();
				if (!ReferenceEquals(timeColumn, dummyTimeCheckColumn))
				{
					// Rejects a user WHERE clause that already references the time-check column,
					// since the window conditions added below would otherwise conflict with it.
					CheckCriteria(GetSourceStatement().GetCriteria(), timeColumn.GetColumnName());

					if (window.Start != null)
					{
						// Parameters are only added when Start exists, and the end parameter only
						// when End also exists. REPCommand.SetParameters binds replparam1 and
						// replparam2 under the same conditions, so the two must stay in step.
						selectStatement.AddCondition(new SqlCriteria(timeColumn, window.StartComparison, new SqlValueExpression("@replparam1")));
						if (window.End != null)
						{
							selectStatement.AddCondition(new SqlCriteria(timeColumn, window.EndComparison, new SqlValueExpression("@replparam2")));
						}
					}
				}

				cacheStatement.SetCacheStatement(selectStatement);

				SqlBuilder builder = SqlBuilder.CreateBuilder();

				builder.SetStatement(cacheStatement);

				return new REPCommand(SqlParser.Parse(builder.Build()), window.Start, window.End, values);
			}

			/// <summary>
			/// Returns null (no deletion mirroring) in each of these cases: the driver option is
			/// off, the window has no start, deletes are skipped, the copy is not incremental,
			/// there is no time column, the source is a multi-table query (null source table), or
			/// the table's metadata says SupportGetDeleted is false.
			/// </summary>
			private REPCommand BuildDeleteCommand(TimeWindow window)
			{
				if (!TzI.o.GetConfigAsBoolean(DbOptions.ReplicationSupportDeleted, false))
				{
					return null;
				}
				if (window.Start == null)
				{
					return null;
				}
				if (settings.J || oCm.VU(settings.dvw, "SkipDelete") || settings.u || settings.dvr)
				{
					if (settings.J || oCm.VU(settings.dvw, "SkipDelete"))
					{
						if (logger != null)
						{
							logger.Log(2, "[" + parent.d.Uz() + "|Q-Id]\t[META|Cache ] ", "The GetDeleted is skipped because the user specifies SKIP_DELETED or the destination provider doesn't support delete operation at all.", "META", "Cache ");
						}
					}
					return null;
				}

				SqlColumn column = GetTimeCheckColumn();

				// the table does not have a valid time column
				if (ReferenceEquals(column, dummyTimeCheckColumn))
				{
					return null;
				}

				SqlTable sourceStatement = GetSourceTable();
				if (sourceStatement == null)
				{
					return null;
				}

				TableInfo table_info = parent.GetTableInfo(sourceStatement);
				if (table_info != null && !oCm.bH(table_info.GetExtraInfo("SupportGetDeleted"), true))
				{
					return null;
				}

				if (sourceStatement.HasAlias())
				{
					// The alias is dropped because the get-deleted statement names the table
					// directly.
					sourceStatement = new SqlTable(sourceStatement.GetCatalog(), sourceStatement.GetSchema(), sourceStatement.GetName());
				}

				SqlGetDeletedStatement getDeleted = new SqlGetDeletedStatement(null);
				getDeleted.SetTable(sourceStatement);
				getDeleted.SetCriteria(new SqlCriteria(column, window.StartComparison, new SqlValueExpression("@replparam1")));
				if (window.End != null)
				{
					getDeleted.AddCondition(new SqlCriteria(column, window.EndComparison, new SqlValueExpression("@replparam2")));
				}
				SqlCacheStatement cacheStatement = new SqlCacheStatement(null);
				cacheStatement.SetTable(GetCacheTable());
				cacheStatement.SetCacheStatement(getDeleted);

				// replicate out deleted scripts
				SqlBuilder builder = SqlBuilder.CreateBuilder();

				return new REPCommand(SqlParser.Parse(builder.Build((SqlStatement)cacheStatement)), window.Start, window.End, null);
			}

			private void PrepareCacheCommand(CacheExecutor hRemote, string cLockName, REPCommand command)
			{
				if (command == null)
				{
					return;
				}

				((StatementExecutor)hRemote).i(parent.d);
				hRemote.SN(command.Params);
				hRemote.Q(Statement.GetColumnDefinitions());
				hRemote.m(1);
				hRemote.D(parent.d.bj());
				hRemote.i((IDataAccess)parent.remoteSession);

				// setup cache context
				TCB context = new TCB();
				Prepare(context);
				// The context duu flag that Prepare sets to true is turned off again when this.o.u
				// or this.o.dvr is set.
				if (settings.u || settings.dvr)
				{
					context.duu = false;
				}
				context.M = cLockName;
				// W is set only for a bounded slice, that is, when the command has an end date.
				context.W = command.EndDate != null;

				hRemote.I = context;
				hRemote.qp();
			}

			private void PrepareDeleteCommand(CacheExecutor hRemote, string cLockName, REPCommand command)
			{
				if (command == null)
				{
					return;
				}

				((StatementExecutor)hRemote).i(parent.d);
				hRemote.SN(command.Params);
				hRemote.m(1);
				hRemote.D(parent.d.bj());
				hRemote.i((IDataAccess)parent.remoteSession);

				// setup cache context
				TCB context = new TCB();
				Prepare(context);
				// Deletion commands override the context mode set in Prepare (3) with 4, and
				// always set W.
				context.Y = 4;
				context.M = cLockName;
				context.W = true;

				hRemote.I = context;
				hRemote.qp();
			}

			private void CheckCriteria(SqlExpression expression, string columnName)
			{
				if (expression == null)
				{
					return;
				}

				if (expression is SqlCondition)
				{
					SqlCondition condition = (SqlCondition)expression;
					CheckCriteria(condition.GetLeft(), columnName);
					CheckCriteria(condition.GetRight(), columnName);
				}
				else if (expression is SqlConditionNot)
				{
					SqlConditionNot conditionNot = (SqlConditionNot)expression;
					CheckCriteria(conditionNot.GetCondition(), columnName);
				}
				else if (expression is SqlCriteria)
				{
					SqlCriteria criteria = (SqlCriteria)expression;
					CheckCriteriaOperand(criteria.GetLeft(), columnName);
					CheckCriteriaOperand(criteria.GetRight(), columnName);
				}
			}

			private void CheckCriteriaOperand(SqlExpression expression, string columnName)
			{
				if (expression is SqlColumn && oCm.VU(((SqlColumn)expression).GetColumnName(), columnName))
				{
					throw oNz.C("ReplicationException", "The column [{0}] is not allowed in the WHERE clause of a replication", new object[] { columnName });
				}
			}

			/// <summary>
			/// Setup a context for cache operation.
			/// </summary>
			private void Prepare(TCB context)
			{
				TCv settings = this.settings;

				context.Y = 3;

				// dur is 59 whenever this.o.u is set, whatever this.o.dvg is. It is 58 for
				// this.o.dvg alone and 0 when neither is set.
				if (settings.dvg && settings.u)
				{
					context.dur = 59;
				}
				else if (settings.dvg && !settings.u)
				{
					context.dur = 58;
				}
				else if (!settings.dvg && settings.u)
				{
					context.dur = 59;
				}
				else
				{
					context.dur = 0;
				}

				context.O = 0;
				if (settings.dvr && !settings.u)
				{
					context.O |= 1;
				}
				if (settings.r)
				{
					context.O |= 2;
				}
				if (settings.B)
				{
					context.O |= 4;
				}

				// Upper case wins if both case options are set, matching ReplaceCase.
				if (settings.a)
				{
					context.dus = 1;
				}
				else if (settings.T)
				{
					context.dus = 2;
				}
				else
				{
					context.dus = 0;
				}

				if (settings.dvt != null)
				{
					for (int i = 0; i < settings.dvt.Length; i++)
					{
						if (oCm.VU(settings.dvt[i], "DATA_TRUNCATE"))
						{
							context.P |= 1;
						}
					}
				}

				context.E = settings.q ? 0 : 1;
				context.f = settings.dvh;
				context.U = false;
				context.H = settings.dvk;
				context.s = settings.dvj;
				context.V = true;
				context.duu = true;
				context.I = settings.dvs;
				context.N = settings.dvi;
				// A null column name is passed to the context when the table has no time-check
				// column.
				context.v = ReferenceEquals(GetTimeCheckColumn(), dummyTimeCheckColumn) ? null : GetTimeCheckColumn().GetColumnName();
				context.K = settings.dvp;
				context.M = null;
				context.dut = !settings.d;
				context.duv = settings.U;
				context.duw = settings.dvl;
				context.g = settings.f;
				context.p = settings.dvv;
				context.D = settings.x;
				context.y = settings.dvw;
				context.x = settings.dvx;
			}

			private string ReplaceCase(string name, bool toUpper, bool toLower)
			{
				string str = name;

				if (oCm.Ah(name))
				{
					return name;
				}

				if (toUpper)
				{
					return str.ToUpper();
				}
				else if (toLower)
				{
					return str.ToLower();
				}

				return str;
			}

			private sealed class TimeWindow
			{
				private ReplicationTable owner;
				public oCo Start;
				public oCo End;
				public ComparisonType StartComparison;
				public ComparisonType EndComparison;

				/// <summary>
				/// Picks the first window for one table. The start is chosen in this order: the
				/// last maximum time from the status table (exclusive, BIGGER), then the configured
				/// start date (inclusive, BIGGER_EQUAL), then a probed last-modified time. The end
				/// is one interval past the start and is capped as in GetIntervalEnd. If
				/// UseTimeWindow returns false, Start and End stay null, so BuildScript adds no
				/// time criteria and the whole source is copied in one pass.
				/// </summary>
				public TimeWindow(ReplicationTable owner, oCo lastMaxTime)
				{
					this.owner = owner;
					StartComparison = ComparisonType.BIGGER;
					EndComparison = ComparisonType.SMALLER_EQUAL;
					if (owner.UseTimeWindow(lastMaxTime))
					{
						Start = lastMaxTime;
						if (Start == null)
						{
							// Switch to inclusive only when no previous maximum exists, so the
							// very first run does not drop rows stamped exactly at the start date.
							// Later windows go back to BIGGER so a boundary row is not copied
							// twice.
							StartComparison = ComparisonType.BIGGER_EQUAL;
							Start = owner.parent.GetStartDate(owner);
						}
						if (Start == null)
						{
							// Only reached when there is no previous maximum and no configured
							// start date. The result may still be null, which leaves the window
							// open-ended.
							Start = owner.parent.GetLastModifiedTime(owner);
						}
						if (Start != null)
						{
							End = owner.parent.GetIntervalEnd(Start, owner.settings.y());
						}
					}
				}

				/// <summary>
				/// Moves the window forward by one interval. The old End becomes the new exclusive
				/// Start, so consecutive windows cover (a,b], (b,c], and so on without gaps or
				/// overlap. Returns false, which ends the loop in Cache, when the window was
				/// open-ended or has reached the configured end date.
				/// </summary>
				public bool NextTime()
				{
					if (End == null)
					{
						return false;
					}
					// An End equal to or past endDate means the last slice has already been
					// processed.
					if (owner.parent.endDate != null && End.x(owner.parent.endDate) >= 0)
					{
						return false;
					}
					Start = End;
					StartComparison = ComparisonType.BIGGER;
					End = owner.parent.GetIntervalEnd(Start, owner.settings.y());
					return true;
				}
			}
		}

		private sealed class TableSource : ReplicationTable
		{
			private osa info;
			private SqlSelectStatement selectStatement;

			public TableSource(ReplicateExecutor parent, SqlTable sourceTable)
				: base(parent, sourceTable)
			{
				Statement = new SqlReplicateStatement(null);
				Statement.SetTable(sourceTable);
				Statement.SetOptions(parent.P().GetReplicate().GetOptions());
				Statement.SetColumnDefinitions(parent.P().GetReplicate().GetColumnDefinitions());
			}

			// building src to cache tables
			public override void Setup()
			{
				// cache the most up-to-date table column information
				info = parent.GetTableMetadata(SourceTable);
				QualifiedTable = QualifyTable(SourceTable);

				Columns = new SqlCollection<SqlColumn>();
				foreach (ColumnInfo r in info.i())
				{
					// Pseudo columns are left out of the copied column list.
					if (!oCm.bH(r.GetExtraInfo("IsPseudoColumn"), false))
					{
						Columns.Add(ToCaseSensitive(new SqlGeneralColumn(QualifyTable(SourceTable), r.GetColumnName())));
					}
				}

				selectStatement = new SqlSelectStatement(null);
				selectStatement.SetTable(QualifiedTable);
				selectStatement.SetColumns(Columns);

				CacheTable = ToCaseSensitive(new SqlTable(SourceTable.GetName()));

				base.Setup();
			}

			public override void ExcludeColumn(string columnName)
			{
				SqlColumn column = FindColumn(columnName);
				if (column != null)
				{
					Columns.Remove(column);
				}
			}

			public override SqlTable GetSourceTable()
			{
				return QualifiedTable;
			}

			public override SqlStatement GetSourceStatement()
			{
				return selectStatement;
			}

			public override SqlTable GetCacheTable()
			{
				return CacheTable;
			}

			/// <summary>
			/// Uses the first candidate column from oYo.E that exists in the table; otherwise the
			/// sentinel. The result is cached, and Setup resets it to null.
			/// </summary>
			public override SqlColumn GetTimeCheckColumn()
			{
				if (TimeCheckColumn == null)
				{
					string[] time_check_column_list = oYo.E((IDataConnection)parent.d, SourceTable, parent.logger);
					osa desc = Pick(null);

					foreach (string one_of_time_check_columns in time_check_column_list)
					{
						if (desc.W(one_of_time_check_columns))
						{
							TimeCheckColumn = new SqlGeneralColumn(one_of_time_check_columns);
							break;
						}
					}

					if (TimeCheckColumn == null)
					{
						TimeCheckColumn = dummyTimeCheckColumn;
					}
				}
				return TimeCheckColumn;
			}

			protected override osa Pick(SqlTable table)
			{
				return info;
			}

			private SqlColumn FindColumn(string columnName)
			{
				foreach (SqlColumn column in Columns)
				{
					if (oCm.VU(columnName, column.GetColumnName()))
					{
						return column;
					}
				}
				return null;
			}
		}

		private sealed class StatementSource : ReplicationTable
		{
			private SqlStatement cacheStatement;
			private dQB<string, osa> metadata;

			internal StatementSource(ReplicateExecutor parent, string table, SqlStatement cacheStatement) : base(parent, new SqlTable(table))
			{
				this.cacheStatement = cacheStatement;
			}

			public override void Setup()
			{
				this.metadata = parent.GetStatementMetadata(cacheStatement);

				Columns = new SqlCollection<SqlColumn>();
				foreach (SqlColumn column in cacheStatement.GetColumns())
				{
					Columns.Add(ToCaseSensitive((SqlColumn)column.Clone()));
				}

				CacheTable = ToCaseSensitive(Statement.GetTable());

				base.Setup();
			}

			/// <summary>
			/// Column exclusion has no effect on query-based sources.
			/// </summary>
			public override void ExcludeColumn(string columnName)
			{
			}

			/// <summary>
			/// A multi-table query has no single source table, which disables deletion mirroring.
			/// </summary>
			public override SqlTable GetSourceTable()
			{
				if (cacheStatement is SqlSelectStatement && ((SqlSelectStatement)cacheStatement).GetTables().Size() > 1)
				{
					return null;
				}
				return cacheStatement.GetTable();
			}

			public override SqlStatement GetSourceStatement()
			{
				return cacheStatement;
			}

			public override SqlTable GetCacheTable()
			{
				return CacheTable;
			}

			/// <summary>
			/// Tries each source table in turn; for every table the candidate loop stops at the
			/// first candidate the table has, even when no column was assigned. Order of
			/// preference: a pseudo column, then a select-list column resolving to the candidate
			/// (using its output name), then the raw column if a matching wildcard is selected. The
			/// column is qualified with its table only when the query has several tables.
			/// </summary>
			public override SqlColumn GetTimeCheckColumn()
			{
				if (TimeCheckColumn == null)
				{
					SqlCollection<SqlTable> tables;
					SqlStatement sourceStatement = GetSourceStatement();
					if (sourceStatement is SqlSelectStatement)
					{
						tables = ((SqlSelectStatement)sourceStatement).GetTables();
					}
					else
					{
						tables = new SqlCollection<SqlTable>();
						tables.Add(sourceStatement.GetTable());
					}

					foreach (SqlTable table in tables)
					{
						string[] time_check_column_list = oYo.E((IDataConnection)parent.d, table, logger);

						osa info = Pick(table);
						foreach (string one_of_time_check_columns in time_check_column_list)
						{
							if (info.W(one_of_time_check_columns))
							{
								bool is_pseudo_column = false;
								try
								{
									is_pseudo_column = oCm.bH(info.wr(one_of_time_check_columns, "IsPseudoColumn"), false);
								}
								catch (Exception e)
								{
									if (logger != null)
									{
										logger.Log(2, "[" + parent.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(e));
									}
								}
								if (is_pseudo_column)
								{
									try
									{
										string column_name = info.P(one_of_time_check_columns);
										TimeCheckColumn = new SqlGeneralColumn((tables.Size() > 1) ? table : null, column_name);
										break;
									}
									catch (ENT e)
									{
										if (logger != null)
										{
											logger.Log(2, "[" + parent.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(e));
										}
										break;
									}
								}

								// use the alias value if there is a column associated with the time check column
								SqlColumn matched_column = sourceStatement.GetResolvedColumn(table.GetAlias(), one_of_time_check_columns);
								if (matched_column != null)
								{
									TimeCheckColumn = new SqlGeneralColumn(matched_column.GetColumnName());
									break;
								}

								// wildcard check
								if (!CheckWildCard(sourceStatement, table))
								{
									break;
								}

								try
								{
									string column_name = info.P(one_of_time_check_columns);
									TimeCheckColumn = new SqlGeneralColumn((tables.Size() > 1) ? table : null, column_name);
									break;
								}
								catch (ENT e)
								{
									if (logger != null)
									{
										logger.Log(2, "[" + parent.d.Uz() + "|Q-Id]\t[SQL |Transc] ", oCm.qR(e));
									}
									break;
								}
							}
						}
					}

					if (TimeCheckColumn == null)
					{
						TimeCheckColumn = dummyTimeCheckColumn;
					}
				}

				return TimeCheckColumn;
			}

			protected override osa Pick(SqlTable table)
			{
				string tableName = table.GetName().ToLower();
				if (this.metadata.ContainsKey((object)tableName))
				{
					return this.metadata.A(tableName);
				}
				return null;
			}

			/// <summary>
			/// True if the select list contains an unqualified * or a * qualified by the required
			/// table.
			/// </summary>
			private bool CheckWildCard(SqlStatement aliasResolvedSelectStatement, SqlTable requiredTable)
			{
				foreach (SqlColumn column in aliasResolvedSelectStatement.GetColumns())
				{
					if (column is SqlWildcardColumn)
					{
						SqlTable sourceTable = column.GetTable();
						if (sourceTable == null)
						{ // unqualified wildcard is included
							return true;
						}
						if (oCm.VU(aliasResolvedSelectStatement.GetResolvedTable(sourceTable.GetName()).GetName(), requiredTable.GetName()))
						{ // qualified wildcard is included
							return true;
						}
					}
				}
				return false;
			}
		}

		private sealed class REPCommand
		{
			public readonly SqlParser Params;
			public readonly oCo LastReplicatedTime;
			public readonly oCo EndDate;
			public oCo lastModifiedTime;

			public int affectedRows;

			public string statusMessage;
			public QueryParameterCollection QueryParameters;

			public REPCommand(SqlParser query, oCo lastReplicatedTime, oCo endDate, QueryParameterCollection queryParameters)
			{
				this.Params = query;
				this.LastReplicatedTime = lastReplicatedTime;
				EndDate = endDate;

				this.lastModifiedTime = null;
				this.affectedRows = 0;
				statusMessage = null;
				QueryParameters = queryParameters;
			}

			public QueryParameterCollection SetParameters()
			{
				QueryParameterCollection parameters = new QueryParameterCollection();

				if (QueryParameters != null)
				{
					foreach (QueryParameter arg in QueryParameters)
					{
						parameters.Add(arg);
					}
				}

				if (LastReplicatedTime != null)
				{
					parameters.Add(new QueryParameter("replparam1", DateTimeType, LastReplicatedTime));
					if (EndDate != null)
					{
						parameters.Add(new QueryParameter("replparam2", DateTimeType, EndDate));
					}
				}

				return parameters;
			}
		}

		private sealed class REPStatus
		{
			public oCo lastModifiedTime;
			public int affectedRows;
			public string statusMessage;
			private IResultSet results;

			public REPStatus(IResultSet result_set)
			{
				this.results = result_set;
			}

			/// <summary>
			/// Reads only the first status row; each column is optional and missing ones keep their
			/// defaults.
			/// </summary>
			public void Read()
			{
				if (results.Next())
				{
					osa metadata = new osa(results.GetMetadata());
					int time_col_id = metadata.y("LAST_RECORD_MAX_TIME", null);
					if (time_col_id > -1)
					{
						object time = results.GetValue(time_col_id, DateTimeType);
						if (time != null)
						{
							lastModifiedTime = (oCo)time;
						}
					}
					time_col_id = metadata.y("AFFECTED_ROWS", null);
					if (time_col_id > -1)
					{
						object rows_affected = results.GetValue(time_col_id, IntegerType);
						if (rows_affected != null)
						{
							affectedRows = (int)rows_affected;
						}
					}
					time_col_id = metadata.y("LAST_ERROR_MESSAGE", null);
					if (time_col_id > -1)
					{
						statusMessage = (string)results.GetValue(time_col_id, StringType);
					}
				}
			}
		}
	}
}
