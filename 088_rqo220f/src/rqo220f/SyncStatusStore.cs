/*
 * Keeps replication status in a table named EVDEFEN_SYNC_STATUS, with one row per replicate
 * statement and source/destination pair. Create decides where that table lives: on the cache
 * provider's own data access, on a default SQLite file, or through a provider name and connection
 * string taken from the options. Load copies matching rows into memory, and then MoveNext and the
 * Get methods walk through them. Upsert writes one row, updating it if it already exists and
 * inserting it otherwise, and creates the table first if needed. Both Load and Upsert run under
 * one static lock, open a data access for that call only and close it afterwards unless it is the
 * shared one. Rows are matched by either the _id or the ReplicateId column, and both identifiers
 * can be derived from the statement text combined with the source and destination keys.
 */
using System;
using System.IO;
using EvdeFen.Sql;

namespace rqo220f
{
	internal sealed class SyncStatusStore
	{
		/// <summary>
		/// When set, every call uses this data access and never disconnects it. When null,
		/// OpenDataAccess builds a new one from providerName and connectionString.
		/// </summary>
		private IDataAccess sharedDataAccess;

		private string providerName;

		private string connectionString;

		private StatusStoreConnection connection;

		/// <summary>
		/// Rows filled by the latest Load; null until Load has run, which makes MoveNext return
		/// false.
		/// </summary>
		private RecordList<SyncStatusStore.SyncStatusRow> rows;

		/// <summary>
		/// Index into rows of the current row. It starts at -1, so MoveNext must return true before
		/// any getter is used.
		/// </summary>
		private int position;

		/// <summary>
		/// Stays null when the connection has no cache provider. In that case ComputeId hashes an
		/// empty string in its place.
		/// </summary>
		private string sourceKey;

		private string destinationKey;

		private SqlTable statusTable;

		private Gn statusColumns = null;

		/// <summary>
		/// Create always overwrites this initial value with options.G. The value chooses which
		/// column identifies a row, both in lookups and as the Upsert condition.
		/// </summary>
		private string lookupKey = "_id";

		private SyncStatusStore()
		{
			this.position = -1;
		}

		/// <summary>
		/// Static, so Load and Upsert are serialized across every SyncStatusStore instance, not
		/// just within one.
		/// </summary>
		private static object SyncRoot = new object();

		/// <summary>
		/// Picks the storage in three cases. If StringUtil.oC holds for both options.K and
		/// options.bnj, the cache provider is used when CanWriteStatus accepts it, and otherwise a
		/// SQLite file next to the connection. If StringUtil.Kr pairs options.K with options.bni
		/// and options.bnj with options.x, the flag cacheProvider.lu().L chooses between those
		/// option values and the cache provider. Otherwise options.bni or options.x fills in for K
		/// or bnj whenever oC holds for that value.
		/// </summary>
		public static SyncStatusStore Create(StatusStoreConnection connection, ReplicateStatusOptions options)
		{
			SyncStatusStore store = new SyncStatusStore();
			store.connection = connection;
			CacheProviderAccess cacheProvider = connection.CK(false);
			if (StringUtil.oC(options.K) && StringUtil.oC(options.bnj))
			{
				if (cacheProvider != null && SyncStatusStore.CanWriteStatus(cacheProvider))
				{
					store.sharedDataAccess = cacheProvider;
				}
				else
				{
					store.providerName = "Community.CsharpSqlite.SQLiteClient.SqliteConnection";
					store.connectionString = SyncStatusStore.BuildDefaultConnectionString(connection);
				}
			}
			else if (StringUtil.Kr(options.K, options.bni) && StringUtil.Kr(options.bnj, options.x))
			{
				if (cacheProvider.lu().L)
				{
					store.providerName = options.K;
					store.connectionString = options.bnj;
				}
				else
				{
					store.sharedDataAccess = cacheProvider;
				}
			}
			else
			{
				if (StringUtil.oC(options.K))
				{
					store.providerName = options.bni;
				}
				else
				{
					store.providerName = options.K;
				}
				if (StringUtil.oC(options.bnj))
				{
					store.connectionString = options.x;
				}
				else
				{
					store.connectionString = options.bnj;
				}
			}
			// Catalog and schema come from the connection, so the status table sits beside the
			// connection's own data even when a separate store is used.
			string catalog = connection.ve();
			string schema = connection.vO();
			store.sourceKey = SyncStatusStore.BuildSourceKey(connection);
			if (cacheProvider != null)
			{
				store.destinationKey = SyncStatusStore.BuildDestinationKey(connection);
			}
			store.statusTable = new SqlTable(catalog, schema, "EVDEFEN_SYNC_STATUS");
			store.lookupKey = options.G;
			return store;
		}

		public void Load(SqlReplicateStatement statement)
		{
			// Clearing the rows and resetting the cursor first means a failed load leaves no rows
			// from an earlier call.
			this.rows = new RecordList<SyncStatusStore.SyncStatusRow>();
			this.position = -1;
			IResultSet iresultSet = null;
			object syncRoot = SyncStatusStore.SyncRoot;
			lock (syncRoot)
			{
				IDataAccess dataAccess = null;
				try
				{
					dataAccess = this.OpenDataAccess();
					// With create set to false, a missing table is not created, and rows simply
					// stays empty.
					if (this.EnsureStatusTable(dataAccess, false))
					{
						string id = null;
						string replicateId = null;
						if (statement != null)
						{
							replicateId = SyncStatusStore.ComputeReplicateId(statement);
							id = SyncStatusStore.ComputeId(statement, replicateId, this.sourceKey, this.destinationKey);
							// With a statement, the lookup uses whichever identifier lookupKey
							// names. Without a statement, every row for this source and
							// destination key pair is loaded.
							if (StringUtil.Kr(this.lookupKey, "ReplicateId"))
							{
								iresultSet = this.SelectById(dataAccess, replicateId);
							}
							else
							{
								iresultSet = this.SelectById(dataAccess, id);
							}
						}
						else
						{
							iresultSet = this.SelectBySourceAndDestination(dataAccess, this.sourceKey, this.destinationKey);
						}
						Gn columns = new Gn(iresultSet.GetMetadata());
						// Columns are located by name, and any column the table lacks is skipped.
						// A table with fewer columns therefore still loads, and the missing fields
						// keep their defaults (null, or 0 for AffectedRows).
						int replicateIdIndex = columns.Y("ReplicateId", null);
						int sourceIndex = columns.Y("Source", null);
						int destinationIndex = columns.Y("Destination", null);
						int queryIndex = columns.Y("Query", null);
						int lastModTimeIndex = columns.Y("LastModTime", null);
						int lastRunTimeIndex = columns.Y("LastRunTime", null);
						int infoIndex = columns.Y("Info", null);
						int statusIndex = columns.Y("Status", null);
						int affectedRowsIndex = columns.Y("AffectedRows", null);
						int otherIndex = columns.Y("Other", null);
						while (iresultSet.Next())
						{
							SyncStatusStore.SyncStatusRow row = new SyncStatusStore.SyncStatusRow();
							if (lastModTimeIndex > -1)
							{
								// The type codes match those used when the table is created: 6 for
								// the timestamp columns, 11 for AffectedRows and 16 for the text
								// columns.
								object value = iresultSet.GetValue(lastModTimeIndex, 6);
								if (value != null)
								{
									row.LastModTime = (nt)value;
								}
							}
							if (lastRunTimeIndex > -1)
							{
								object value2 = iresultSet.GetValue(lastRunTimeIndex, 6);
								if (value2 != null)
								{
									row.LastRunTime = (nt)value2;
								}
							}
							if (affectedRowsIndex > -1)
							{
								object value3 = iresultSet.GetValue(affectedRowsIndex, 11);
								if (value3 != null)
								{
									row.AffectedRows = (int)value3;
								}
							}
							if (infoIndex > -1)
							{
								row.Info = (string)iresultSet.GetValue(infoIndex, 16);
							}
							if (statusIndex > -1)
							{
								row.Status = (string)iresultSet.GetValue(statusIndex, 16);
							}
							if (replicateIdIndex > -1)
							{
								row.ReplicateId = (string)iresultSet.GetValue(replicateIdIndex, 16);
							}
							if (queryIndex > -1)
							{
								row.Query = (string)iresultSet.GetValue(queryIndex, 16);
							}
							if (sourceIndex > -1)
							{
								row.Source = (string)iresultSet.GetValue(sourceIndex, 16);
							}
							if (destinationIndex > -1)
							{
								row.Destination = (string)iresultSet.GetValue(destinationIndex, 16);
							}
							if (otherIndex > -1)
							{
								row.Other = (string)iresultSet.GetValue(otherIndex, 16);
							}
							this.rows.Add(row);
						}
					}
				}
				catch (Exception ex)
				{
					// Load failures are logged and swallowed, unlike Upsert. Rows read before the
					// error stay in the list.
					if (this.connection != null && this.connection.GetLogger() != null)
					{
						this.connection.GetLogger().Log(2, "[" + this.connection.D() + "|Q-Id]\t[{2}|{3}]", " Loading Sync status DataContext for '{0}' query has failed. Error:{1}", new string[]
						{
							SyncStatusStore.BuildQueryText(statement),
							StringUtil.RT(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
				}
				finally
				{
					if (iresultSet != null)
					{
						// Errors while closing are ignored, so CloseDataAccess still runs and the
						// lock is released normally.
						try
						{
							iresultSet.Close();
						}
						catch (Exception)
						{
						}
					}
					this.CloseDataAccess(dataAccess);
				}
			}
		}

		public bool MoveNext()
		{
			bool result;
			if (this.rows == null)
			{
				result = false;
			}
			else if (this.position + 1 < this.rows.ws())
			{
				this.position++;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public nt GetLastModTime()
		{
			// Each getter reads the row at the current position, so it is only meaningful after
			// MoveNext has returned true.
			return this.rows.qu(this.position).LastModTime;
		}

		public nt GetLastRunTime()
		{
			return this.rows.qu(this.position).LastRunTime;
		}

		public string GetStatus()
		{
			return this.rows.qu(this.position).Status;
		}

		public string GetInfo()
		{
			return this.rows.qu(this.position).Info;
		}

		public int GetAffectedRows()
		{
			return this.rows.qu(this.position).AffectedRows;
		}

		public string GetQuery()
		{
			return this.rows.qu(this.position).Query;
		}

		public string GetSource()
		{
			return this.rows.qu(this.position).Source;
		}

		public string GetDestination()
		{
			return this.rows.qu(this.position).Destination;
		}

		public string GetOther()
		{
			return this.rows.qu(this.position).Other;
		}

		public string GetReplicateId()
		{
			return this.rows.qu(this.position).ReplicateId;
		}

		public void Upsert(SqlReplicateStatement statement, nt lastModTime, nt lastRunTime, string status, string info, int affectedRows, string other)
		{
			object syncRoot = SyncStatusStore.SyncRoot;
			lock (syncRoot)
			{
				IDataAccess dataAccess = null;
				try
				{
					dataAccess = this.OpenDataAccess();
					// Unlike Load, passes create = true, so the first write creates the status
					// table if it is missing.
					this.EnsureStatusTable(dataAccess, true);
					SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
					QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
					SqlStatement sqlStatement = null;
					SqlConditionNode sqlConditionNode = null;
					// A clone with its cache options cleared gives the text stored in the Query
					// column, so options such as _id or ReplicateId never appear in it.
					SqlReplicateStatement sqlReplicateStatement = (SqlReplicateStatement)statement.Clone();
					sqlReplicateStatement.SetOptions(new SqlCollection<SqlCacheOption>());
					string id = null;
					string replicateId = null;
					if (statement != null)
					{
						replicateId = SyncStatusStore.ComputeReplicateId(statement);
						id = SyncStatusStore.ComputeId(statement, replicateId, this.sourceKey, this.destinationKey);
					}
					// The value of the column named by lookupKey decides between update and
					// insert, and in the update it also becomes the WHERE condition.
					string lookupValue = StringUtil.Kr(this.lookupKey, "ReplicateId") ? replicateId : id;
					if (this.RowExists(dataAccess, lookupValue))
					{
						sqlStatement = new SqlUpdateStatement(null);
						((SqlUpdateStatement)sqlStatement).SetTable(this.statusTable);
						// LastModTime is only written when given, so an update with null keeps the
						// stored value.
						if (lastModTime != null)
						{
							SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "LastModTime", 6, lastModTime);
						}
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "LastRunTime", 6, lastRunTime);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Status", 16, status);
						// Info is cut to 4000 characters to fit the VARCHAR(4000) column the table
						// is created with.
						if (info.Length > 4000)
						{
							info = info.Substring(0, 4000);
						}
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Info", 16, info);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "AffectedRows", 11, affectedRows);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Other", 16, other);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Query", 16, SyncStatusStore.ShortenQuery(SyncStatusStore.BuildQueryText(sqlReplicateStatement)));
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Source", 16, this.sourceKey);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Destination", 16, this.destinationKey);
						// The lookup column is used as the condition and is not rewritten, while
						// the other identifier column is refreshed. Example with lookupKey _id and
						// a LastModTime: the ten SET values take parameters p_0 to p_9
						// (ReplicateId last), and the condition becomes cp_10.
						if (StringUtil.Kr(this.lookupKey, "ReplicateId"))
						{
							SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "_id", 16, id);
							sqlConditionNode = SyncStatusStore.AddCondition(sqlConditionNode, queryParameterCollection, "ReplicateId", 16, lookupValue);
						}
						else
						{
							SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "ReplicateId", 16, replicateId);
							sqlConditionNode = SyncStatusStore.AddCondition(sqlConditionNode, queryParameterCollection, "_id", 16, lookupValue);
						}
					}
					else
					{
						// The insert sets both identifier columns and uses no condition, because
						// sqlConditionNode stays null on this path.
						sqlStatement = new SqlInsertStatement(null);
						((SqlInsertStatement)sqlStatement).SetTable(this.statusTable);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "_id", 16, id);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "ReplicateId", 16, replicateId);
						if (lastModTime != null)
						{
							SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "LastModTime", 6, lastModTime);
						}
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "LastRunTime", 6, lastRunTime);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Status", 16, status);
						if (info.Length > 4000)
						{
							info = info.Substring(0, 4000);
						}
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Info", 16, info);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Source", 16, this.sourceKey);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Destination", 16, this.destinationKey);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Query", 16, SyncStatusStore.ShortenQuery(SyncStatusStore.BuildQueryText(sqlReplicateStatement)));
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "AffectedRows", 11, affectedRows);
						SyncStatusStore.AddColumnParameter(sqlCollection, queryParameterCollection, "Other", 16, other);
					}
					sqlStatement.SetColumns(sqlCollection);
					sqlStatement.SetCriteria(sqlConditionNode);
					SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
					sqlBuilder.SetStatement(sqlStatement);
					IDataStatement dataStatement = null;
					IResultSet resultSet = null;
					try
					{
						// The built SQL text is parsed again into a query, and the named
						// parameters are bound when it is executed.
						dataStatement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sqlBuilder.Build()), 1));
						resultSet = dataAccess.ExecuteQuery(dataStatement, queryParameterCollection, 0);
					}
					finally
					{
						if (resultSet != null)
						{
							resultSet.Close();
						}
						if (dataStatement != null)
						{
							dataStatement.Close();
						}
					}
				}
				catch (Exception ex)
				{
					// The failure is logged and then rethrown, so callers of Upsert see write
					// errors.
					if (this.connection != null && this.connection.GetLogger() != null)
					{
						this.connection.GetLogger().Log(2, "[" + this.connection.D() + "|Q-Id]\t[{2}|{3}]", " Upserting Sync status DataContext for '{0}' query has failed. Error:{1}", new string[]
						{
							SyncStatusStore.BuildQueryText(statement),
							StringUtil.RT(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
				finally
				{
					this.CloseDataAccess(dataAccess);
				}
			}
		}

		/// <summary>
		/// A data access built here is connected and owned by the caller, who must hand it to
		/// CloseDataAccess. The shared one is returned as it is.
		/// </summary>
		public IDataAccess OpenDataAccess()
		{
			IDataAccess result;
			if (this.sharedDataAccess == null)
			{
				NameMap properties = new NameMap();
				properties.J("providername", this.providerName);
				properties.J("connectionstring", this.connectionString);
				// The value of connection.D() is passed as the user connection id, and the same
				// value tags every log line in this class.
				properties.J("userconnectionid", this.connection.D());
				IDataAccess dataAccess = new lA(this.connection).CC(this.providerName, properties);
				dataAccess.Connect();
				result = dataAccess;
			}
			else
			{
				result = this.sharedDataAccess;
			}
			return result;
		}

		public void CloseDataAccess(IDataAccess dataAccess)
		{
			// Only data access that OpenDataAccess created is disconnected. Disconnect errors are
			// logged and not thrown.
			if (this.sharedDataAccess != dataAccess)
			{
				try
				{
					if (dataAccess != null)
					{
						dataAccess.Disconnect();
					}
				}
				catch (Exception ex)
				{
					if (this.connection != null && this.connection.GetLogger() != null)
					{
						this.connection.GetLogger().Log(2, "[" + this.connection.D() + "|Q-Id]\t[{1}|{2}]", " Closing Sync status DataContext has failed. Error: {0}", new string[]
						{
							StringUtil.RT(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
				}
			}
		}

		public string GetSourceKey()
		{
			return this.sourceKey;
		}

		public string GetDestinationKey()
		{
			return this.destinationKey;
		}

		private bool EnsureStatusTable(IDataAccess dataAccess, bool create)
		{
			bool result;
			// The column list is cached. Once it is non-empty, the method returns true without
			// querying the store again.
			if (this.statusColumns == null || this.statusColumns.D() == 0)
			{
				try
				{
					ColumnInfo[] columns = dataAccess.GetColumns(this.statusTable.GetCatalog(), this.statusTable.GetSchema(), this.statusTable.GetName());
					this.statusColumns = new Gn(columns);
					result = (this.statusColumns.D() > 0);
				}
				catch (Exception ex)
				{
					// Any error while reading the column list is treated as the table being
					// absent.
					bool exists = false;
					if (this.connection != null && this.connection.GetLogger() != null)
					{
						this.connection.GetLogger().Log(2, "[" + this.connection.D() + "|Q-Id]\t[{1}|{2}]", "Reading from EVDEFEN_STATUS_TABLE failed. Error:{0}", new string[]
						{
							StringUtil.RT(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					result = exists;
				}
				if (create && !result)
				{
					// The CREATE TABLE text is always built with the SQLite builder, whichever
					// store is in use.
					SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder("Sqlite");
					string query = string.Concat(new string[]
					{
						"CREATE TABLE ",
						sqlBuilder.BuildTable(this.statusTable),
						" ([_id] VARCHAR(255), [ReplicateId] VARCHAR(255), [Source] VARCHAR(4000), [Destination] VARCHAR(4000), [Query] VARCHAR(4000), [LastModTime] TIMESTAMP,",
						"[LastRunTime] TIMESTAMP, [Status] VARCHAR(1), [Info] VARCHAR(4000), [AffectedRows] INTEGER,[Other] VARCHAR(4000))"
					});
					IDataStatement dataStatement = null;
					IResultSet resultSet = null;
					try
					{
						dataStatement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(query), 1));
						resultSet = dataAccess.ExecuteQuery(dataStatement, null, 0);
						// The cache is filled by hand with the same schema the table was just
						// created with, so later calls skip the column lookup.
						this.statusColumns = new Gn();
						this.statusColumns.X(new ColumnInfo("_id", 16, 255));
						this.statusColumns.X(new ColumnInfo("ReplicateId", 16, 255));
						this.statusColumns.X(new ColumnInfo("Source", 16, 4000));
						this.statusColumns.X(new ColumnInfo("Destination", 16, 4000));
						this.statusColumns.X(new ColumnInfo("Query", 16, 4000));
						this.statusColumns.X(new ColumnInfo("LastModTime", 6, 19));
						this.statusColumns.X(new ColumnInfo("LastRunTime", 6, 19));
						this.statusColumns.X(new ColumnInfo("Status", 16, 1));
						this.statusColumns.X(new ColumnInfo("Info", 16, 4000));
						this.statusColumns.X(new ColumnInfo("AffectedRows", 11, 10));
						this.statusColumns.X(new ColumnInfo("Other", 16, 4000));
						result = true;
					}
					catch (Exception ex2)
					{
						if (this.connection != null && this.connection.GetLogger() != null)
						{
							this.connection.GetLogger().Log(2, "[" + this.connection.D() + "|Q-Id]\t[{1}|{2}]", " Creating EVDEFEN_STATUS_TABLE failed. Error:{0}", new string[]
							{
								StringUtil.RT(ex2),
								"SQL ",
								"Transc"
							}, "SQL ", "Transc");
						}
						throw;
					}
					finally
					{
						if (resultSet != null)
						{
							resultSet.Close();
						}
						if (dataStatement != null)
						{
							dataStatement.Close();
						}
					}
				}
			}
			else
			{
				result = true;
			}
			return result;
		}

		private bool RowExists(IDataAccess dataAccess, string key)
		{
			IResultSet resultSet = null;
			bool result;
			try
			{
				// Any exception from the select counts as no existing row, which makes Upsert
				// insert.
				resultSet = this.SelectById(dataAccess, key);
				result = resultSet.Next();
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
			return result;
		}

		private IResultSet SelectById(IDataAccess dataAccess, string key)
		{
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			sqlCollection.Add(new SqlWildcardColumn());
			SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
			sqlSelectStatement.SetTable(this.statusTable);
			sqlSelectStatement.SetColumns(sqlCollection);
			// When StringUtil.oC holds for the key, no condition is set and every row of the table
			// is returned. The same happens if lookupKey names neither _id nor ReplicateId.
			if (!StringUtil.oC(key))
			{
				SqlConditionNode sqlConditionNode = null;
				if (StringUtil.Kr(this.lookupKey, "_id"))
				{
					sqlConditionNode = SyncStatusStore.AddCondition(null, queryParameterCollection, "_id", 16, key);
				}
				else if (StringUtil.Kr(this.lookupKey, "ReplicateId"))
				{
					sqlConditionNode = SyncStatusStore.AddCondition(null, queryParameterCollection, "ReplicateId", 16, key);
				}
				sqlSelectStatement.SetCriteria(sqlConditionNode);
			}
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlSelectStatement);
			SQLQuery query = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()), 1);
			return dataAccess.ExecuteQuery(dataAccess.CreateStatement(query), queryParameterCollection, 0);
		}

		private IResultSet SelectBySourceAndDestination(IDataAccess dataAccess, string source, string destination)
		{
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			sqlCollection.Add(new SqlWildcardColumn());
			SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
			sqlSelectStatement.SetTable(this.statusTable);
			sqlSelectStatement.SetColumns(sqlCollection);
			// Each key adds its own equality condition only when StringUtil.oC does not hold for
			// it. If neither does, the whole table is selected.
			if (!StringUtil.oC(source))
			{
				SqlConditionNode sourceCondition = SyncStatusStore.AddCondition(null, queryParameterCollection, "Source", 16, source);
				sqlSelectStatement.AddCondition(sourceCondition);
			}
			if (!StringUtil.oC(destination))
			{
				SqlConditionNode destinationCondition = SyncStatusStore.AddCondition(null, queryParameterCollection, "Destination", 16, destination);
				sqlSelectStatement.AddCondition(destinationCondition);
			}
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlSelectStatement);
			SQLQuery query = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()), 1);
			return dataAccess.ExecuteQuery(dataAccess.CreateStatement(query), queryParameterCollection, 0);
		}

		/// <summary>
		/// Returns null for a null statement. Otherwise the statement is rendered with the SQLite
		/// build options, which are also used when deriving ReplicateId, so stored and derived text
		/// agree.
		/// </summary>
		public static string BuildQueryText(SqlReplicateStatement statement)
		{
			string result;
			if (statement != null)
			{
				SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				sqlBuilder.SetBuildOptions(RebuildOptions.SQLite);
				result = sqlBuilder.Build(statement);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static string FindIdOption(SqlCollection<SqlCacheOption> options)
		{
			string result;
			if (options != null)
			{
				// Only the first option whose name StringUtil.Kr matches against _id counts, and
				// its value is evaluated to a string.
				foreach (SqlCacheOption current in options)
				{
					if (StringUtil.Kr(current.GetOpName(), "_id"))
					{
						result = current.GetOpValue().Evaluate().GetValueAsString(null);
						return result;
					}
				}
			}
			result = null;
			return result;
		}

		public static string ComputeId(SqlReplicateStatement statement, string replicateId, string source, string destination)
		{
			string id = SyncStatusStore.FindIdOption(statement.GetOptions());
			// An explicit _id option always wins. Otherwise replicateId, source and destination
			// are hashed, with null source or destination treated as empty.
			return id ?? SyncStatusStore.HashKey((replicateId == null) ? SyncStatusStore.ComputeReplicateId(statement) : replicateId, source, destination);
		}

		public static string HashKey(string replicateId, string source, string destination)
		{
			// The three parts are joined without a separator, then passed through StringUtil.RR,
			// Md5Hash.IH and StringUtil.Ey.
			string text = StringUtil.RR(replicateId + ((source == null) ? "" : source) + ((destination == null) ? "" : destination));
			return StringUtil.Ey(Md5Hash.IH(text));
		}

		public static string FindReplicateIdOption(SqlCollection<SqlCacheOption> options)
		{
			string result;
			if (options != null)
			{
				// Only the first option whose name matches ReplicateId counts. ComputeReplicateId
				// uses it in place of a derived value.
				foreach (SqlCacheOption current in options)
				{
					if (StringUtil.Kr(current.GetOpName(), "ReplicateId"))
					{
						result = current.GetOpValue().Evaluate().GetValueAsString(null);
						return result;
					}
				}
			}
			result = null;
			return result;
		}

		public static string ComputeReplicateId(SqlReplicateStatement statement)
		{
			string replicateId = null;
			string result;
			if (statement == null)
			{
				result = replicateId;
			}
			else
			{
				replicateId = SyncStatusStore.FindReplicateIdOption(statement.GetOptions());
				if (replicateId == null)
				{
					// Options are cleared on a clone before building the text, so the derived id
					// depends only on the statement body and the caller's statement is not
					// modified.
					SqlReplicateStatement sqlReplicateStatement = (SqlReplicateStatement)statement.Clone();
					sqlReplicateStatement.SetOptions(new SqlCollection<SqlCacheOption>());
					SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
					sqlBuilder.SetBuildOptions(RebuildOptions.SQLite);
					result = StringUtil.Ey(Md5Hash.IH(StringUtil.RR(sqlBuilder.Build(sqlReplicateStatement))));
				}
				else
				{
					result = replicateId;
				}
			}
			return result;
		}

		public static string ShortenQuery(string query)
		{
			string result;
			// Text longer than 4000 characters is replaced by the prefix "MD5:" plus the result of
			// StringUtil.RR, Md5Hash.IH and StringUtil.Ey. This keeps it within the VARCHAR(4000)
			// Query column.
			if (!StringUtil.oC(query) && query.Length > 4000)
			{
				result = "MD5:" + StringUtil.Ey(Md5Hash.IH(StringUtil.RR(query)));
			}
			else
			{
				result = query;
			}
			return result;
		}

		public static string BuildSourceKey(lt connection)
		{
			// Property names come from the configuration value DbOptions.KeyProperties. Each name
			// is lower-cased and mapped to the connection's value for that property, passed
			// through StringUtil.Kl with "".
			string[] keyProperties = XeD.w.GetConfigAsStringArray(DbOptions.KeyProperties);
			NameMap values = new NameMap();
			if (keyProperties != null)
			{
				string[] array = keyProperties;
				for (int i = 0; i < array.Length; i++)
				{
					string property = array[i];
					values.J(property.ToLower(), StringUtil.Kl(connection.GetConnectionProperty(property), ""));
				}
			}
			return SyncStatusStore.JoinKeyProperties(keyProperties, values);
		}

		public static string BuildDestinationKey(lt connection)
		{
			// Key names come from the cache provider's info (cacheInfo.r) and values from
			// cacheProvider.lp(). A null name list gives a null destination key.
			CacheProviderAccess cacheProvider = connection.CK(false);
			li cacheInfo = cacheProvider.lu();
			string[] keyProperties = cacheInfo.r;
			string result;
			if (keyProperties == null)
			{
				result = null;
			}
			else
			{
				NameMap values = cacheProvider.lp();
				result = SyncStatusStore.JoinKeyProperties(keyProperties, values);
			}
			return result;
		}

		/// <summary>
		/// Returns null for null or empty keys. Only keys that are found, lower-cased, in values go
		/// into the result.
		/// </summary>
		private static string JoinKeyProperties(string[] keys, NameMap values)
		{
			string result;
			string joined;
			if (keys != null && keys.Length != 0)
			{
				keys = StringUtil.RE(keys);
				GA builder = new GA();
				string[] array = keys;
				for (int i = 0; i < array.Length; i++)
				{
					string key = array[i];
					string lowerKey = key.ToLower();
					if (values.ContainsKey(lowerKey))
					{
						string value = (string)values.T(lowerKey);
						builder.J(lowerKey, value);
					}
				}
				joined = builder.T();
				// Joined text longer than 4000 characters is replaced by the decimal text of its
				// string hash code, so it fits the 4000-character Source and Destination columns.
				if (joined.Length > 4000)
				{
					result = string.Concat(joined.GetHashCode());
				}
				else
				{
					result = joined;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		private static string BuildDefaultConnectionString(StatusStoreConnection connection)
		{
			// When the path is a directory, a file name is appended, and the result is prefixed
			// for the SQLite provider chosen in Create.
			string path = connection.Cy().G();
			if (Directory.Exists(path))
			{
				path = path + XtA.T() + vfQ.c;
			}
			path = "data source=file:" + path;
			return path;
		}

		private static bool CanWriteStatus(CacheProviderAccess cacheProvider)
		{
			li cacheInfo = cacheProvider.lu();
			// A null cacheInfo.J accepts the provider. Otherwise StringUtil.KY must give a value
			// above -1 for each of INSERT, UPDATE, DELETE and CREATE.
			bool canModify = cacheInfo.J == null || (StringUtil.KY(cacheInfo.J, "INSERT") > -1 && StringUtil.KY(cacheInfo.J, "UPDATE") > -1 && StringUtil.KY(cacheInfo.J, "DELETE") > -1);
			return canModify && (cacheInfo.J == null || StringUtil.KY(cacheInfo.J, "CREATE") > -1);
		}

		private static void AddColumnParameter(SqlCollection<SqlColumn> columns, QueryParameterCollection parameters, string column, int dataType, object value)
		{
			// The placeholder index is the parameter count before the add. Columns therefore get
			// @p_0, @p_1 and so on in the order they are added, each paired with its value and
			// type code.
			string name = "p_" + parameters.Size();
			columns.Add(new SqlGeneralColumn(column, new SqlValueExpression("@" + name)));
			parameters.Add(new QueryParameter(name, dataType, value));
		}

		private static SqlConditionNode AddCondition(SqlConditionNode condition, QueryParameterCollection parameters, string column, int dataType, object value)
		{
			// Conditions share the parameter collection with the columns but use the cp_ prefix.
			// The first call makes a single equality, and each later call ANDs another equality
			// onto it.
			string name = "cp_" + parameters.Size();
			parameters.Add(new QueryParameter(name, dataType, value));
			SqlConditionNode result;
			if (condition == null)
			{
				result = new SqlCriteria(new SqlGeneralColumn(column), ComparisonType.EQUAL, new SqlValueExpression("@" + name));
			}
			else
			{
				result = new SqlCondition(condition, SqlLogicalOperator.And, new SqlCriteria(new SqlGeneralColumn(column), ComparisonType.EQUAL, new SqlValueExpression("@" + name)));
			}
			return result;
		}

		/// <summary>
		/// In-memory copy of one status row filled by Load. Fields whose column is missing from the
		/// table keep their defaults.
		/// </summary>
		internal sealed class SyncStatusRow
		{
			public string Source;

			public string Destination;

			public string Query;

			public string Other;

			public string ReplicateId;

			public nt LastModTime;

			public nt LastRunTime;

			public string Status;

			public string Info;

			public int AffectedRows;
		}
	}
}
