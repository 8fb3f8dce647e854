/*
 * Turns SQL statements into Redis commands and gives the SQL layer metadata, query execution and
 * raw command execution over a Redis session. RedisUpdateStatement builds SAdd, LSet or HSet
 * commands from an UPDATE's columns, chosen by the key's type code, and RedisDirectStatement
 * queues a Del for the key. RedisDataAccess reads the connection properties into a
 * ConnectionSettings2 once per session. It creates and connects the RedisClusterSession on first
 * use, and every query, metadata call and command then reaches Redis through that session. The
 * settings object is shared state: ExecuteQuery writes QueryTimeout into it and may add a table
 * definition for the length of one query. The batch methods rely on a session having connected
 * through GetSession first, because that is the only place the batch manager is created.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using EvdeFen.Sql;

namespace App.ProviderMetadata {
/// <summary>
/// Builds the Redis commands for an UPDATE. Each column of the parsed update becomes at most one
/// command on the target key, and the key's type code decides the command kind.
/// </summary>
internal sealed class RedisUpdateStatement : RedisStatementBase {
    /// <summary>
    /// Taken from the parser once in the constructor. Every Add/Set helper reads its columns from
    /// here, so the parser must already hold an UPDATE when this class is constructed.
    /// </summary>
    private EvdeFen.Sql.SqlUpdateStatement updateStatement;
    protected internal RedisUpdateStatement(EvdeFen.Sql.SqlParser parser, SqlContext context, ConnectionSettings2 settings) : base(parser, context, settings) {
        this.updateStatement = this.Parser.GetUpdate();
    }
    /// <summary>
    /// Always returns 0 for updates, whatever the statement says.
    /// </summary>
    internal override int GetLimit() {
        int limit = 0;
        return limit;
    }
    /// <summary>
    /// Dispatches on the Redis type code: 1 goes to set members, 3 to list items and 2 to hash
    /// fields. Codes 4 and 5 are rejected, with their type name in the message. Any other code,
    /// including one for a key that was not found, falls through to the "does not exist" error.
    /// </summary>
    internal override void ApplyOperation(int type, string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group) {
        // Types 4 and 5 are rejected before the supported cases are tried, so no command is queued
        // for them.
        if (type == 4 || type == 5) {
            throw new RedisCommandException("CoreException", ConnectionStringParser.jc("The operation is not supported for type '{0}'.", new string[] {
                QueryUtil.ToRedisTypeName(type)
            }));
        }
        if (type == 1) {
            this.AddSetMembers(key, parameters, group);
            return;
        }
        if (type == 3) {
            this.SetListItems(key, parameters, group);
            return;
        }
        if (type == 2) {
            this.SetHashFields(key, parameters, group);
            return;
        }
        // Reached for every code other than 1 to 5, so this is also the error raised when the key
        // has no type.
        throw new RedisCommandException("CoreException", ConnectionStringParser.jc("The Key '{0}' does not exist.", new string[] {
            key
        }));
    }
    /// <summary>
    /// Returns true only when the comparison is negated, and false otherwise. The type argument
    /// plays no part in the result.
    /// </summary>
    internal override bool IsValidFor(int type, ComparisonFilter filter) {
        bool result;
        bool negated = filter.IsNegated;
        if (negated == false) {
            result = false;
        } else {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Walks the filter tree and rejects it as soon as any non-negated comparison appears. Groups
    /// need every child to pass and logical filters need both sides to pass. Any other filter kind
    /// counts as supported, so an empty group also returns true.
    /// </summary>
    internal override bool IsSupported(RowFilter filter) {
        if (filter is ComparisonFilter) {
            ComparisonFilter comparison = (ComparisonFilter) filter;
            if (comparison.IsNegated == false) {
                return false;
            }
        } else {
            // Recursion here is depth-first and stops at the first child that fails, so later
            // children are never visited.
            if (filter is FilterGroup) {
                FilterGroup filterGroup = (FilterGroup) filter;
                int index = 0;
                while (index < filterGroup.Filters.kC()) {
                    if (!(this.IsSupported(filterGroup.Filters.jj(index)))) {
                        return false;
                    }
                    index++;
                }
            } else {
                if (filter is LogicalFilter) {
                    LogicalFilter logical = (LogicalFilter) filter;
                    if (!(this.IsSupported(logical.Left))) {
                        return false;
                    }
                    if (!(this.IsSupported(logical.Right))) {
                        return false;
                    }
                }
            }
        }
        // Reached by negated comparisons, by groups and logical filters whose children all passed,
        // and by filter types none of the branches above handle.
        return true;
    }
    /// <summary>
    /// Adds one SAdd per column whose lower-cased name begins with "valueindex". Columns
    /// "ValueIndex1" and "valueindex2" with values "a" and "b" give SAdd key a and SAdd key b, as
    /// two separate commands.
    /// </summary>
    private void AddSetMembers(string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group) {
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = this.updateStatement.GetColumns();
        int index = 0;
        while (index < columns.Size()) {
            // ToLower makes the prefix match case-insensitive. The number after the prefix is not
            // read for sets, so its order has no effect on the result.
            if (columns.Get(index).GetColumnName().ToLower().StartsWith("valueindex")) {
                string value = QueryUtil.GetColumnValue(columns.Get(index), parameters);
                // A column whose value is null is skipped, so it queues no command instead of
                // adding an empty member.
                if (value != null) {
                    group.AddCommand(RedisCommand.CommandKind.SAdd, new string[] {
                        key, value
                    });
                }
            }
            index++;
        }
    }
    /// <summary>
    /// Turns each "valueindexN" column into an LSet at a zero-based list position. The SQL column
    /// index is treated as one-based: the number taken from the name has one subtracted, so
    /// "ValueIndex3" targets position 2.
    /// </summary>
    private void SetListItems(string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group) {
        string prefix = "valueindex";
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = this.updateStatement.GetColumns();
        int index = 0;
        while (index < columns.Size()) {
            // The name is lower-cased before the prefix test, so the text passed to StringHelper.H
            // is also lower case.
            string position = columns.Get(index).GetColumnName().ToLower();
            if (position.StartsWith(prefix)) {
                position = StringHelper.H(position, prefix.Length);
                // int.Parse throws a FormatException when the text after the prefix is not an
                // integer, so a column such as "valueindexA" ends the whole update with that
                // exception. A suffix of 0 gives position "-1".
                position = ("" + (int.Parse(position) - 1));
                string value = QueryUtil.GetColumnValue(columns.Get(index), parameters);
                // Both the position check and a non-null value are needed before an LSet is
                // queued, and the command carries the key, the position and then the value.
                if (!(ConnectionStringParser.yt(position)) && value != null) {
                    group.AddCommand(RedisCommand.CommandKind.LSet, new string[] {
                        key, position, value
                    });
                }
            }
            index++;
        }
    }
    /// <summary>
    /// Gives every column of the update its own HSet on the key. No prefix filter is applied, so
    /// each column name is used as a hash field.
    /// </summary>
    private void SetHashFields(string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group) {
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = this.updateStatement.GetColumns();
        int index = 0;
        while (index < columns.Size()) {
            // The name is used as written, with no lower-casing, so the hash field keeps the case
            // the SQL statement gave it.
            string field = columns.Get(index).GetColumnName();
            string value = QueryUtil.GetColumnValue(columns.Get(index), parameters);
            // A column is skipped when its field name fails the check or its value is null. In
            // both cases no HSet is queued for it.
            if (!(ConnectionStringParser.yt(field)) && value != null) {
                group.AddCommand(RedisCommand.CommandKind.HSet, new string[] {
                    key, field, value
                });
            }
            index++;
        }
    }
}
/// <summary>
/// Always queues one Del for the key, whatever the type code or parameters. The filter rules match
/// RedisUpdateStatement, so only negated comparisons are accepted at the leaves.
/// </summary>
internal sealed class RedisDirectStatement : RedisStatementBase {
    protected internal RedisDirectStatement(EvdeFen.Sql.SqlParser parser, SqlContext context, ConnectionSettings2 settings) : base(parser, context, settings) {
    }
    internal override int GetLimit() {
        int limit = 0;
        return limit;
    }
    internal override void ApplyOperation(int type, string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group) {
        group.AddCommand(RedisCommand.CommandKind.Del, new string[] {
            key
        });
    }
    /// <summary>
    /// Same rule as the update statement: the result is true only when the comparison is negated.
    /// </summary>
    internal override bool IsValidFor(int type, ComparisonFilter filter) {
        bool result;
        bool negated = filter.IsNegated;
        if (negated == false) {
            result = false;
        } else {
            result = true;
        }
        return result;
    }
    internal override bool IsSupported(RowFilter filter) {
        if (filter is ComparisonFilter) {
            ComparisonFilter comparison = (ComparisonFilter) filter;
            if (comparison.IsNegated == false) {
                return false;
            }
        } else {
            if (filter is FilterGroup) {
                FilterGroup filterGroup = (FilterGroup) filter;
                int index = 0;
                while (index < filterGroup.Filters.kC()) {
                    if (!(this.IsSupported(filterGroup.Filters.jj(index)))) {
                        return false;
                    }
                    index++;
                }
            } else {
                if (filter is LogicalFilter) {
                    LogicalFilter logical = (LogicalFilter) filter;
                    if (!(this.IsSupported(logical.Left))) {
                        return false;
                    }
                    if (!(this.IsSupported(logical.Right))) {
                        return false;
                    }
                }
            }
        }
        return true;
    }
}
/// <summary>
/// Holds every connection option as a public field. BuildSettings fills it once per session, and
/// the session, ExecuteQuery and ExecuteCommand read and sometimes change it afterwards.
/// </summary>
internal class ConnectionSettings2 {
    public string Server;
    public int Port;
    public string User;
    public string Password;
    public string AuthScheme;
    public int LogicalDatabase;
    public int RowScanDepth;
    public int TableScanDepth;
    public string IgnoreTypes;
    /// <summary>
    /// An empty array here is what a "*" entry in ignoretypeerrors produces. Otherwise each slot
    /// holds the code DataTypeNames.K gives for the type name at the same position.
    /// </summary>
    public int[] IgnoreTypeErrors;
    public string[] TablePatterns;
    public string PatternSeparator;
    public bool UseTablePatterns;
    public bool UseSsl;
    public int SslClientCertType;
    public string SslClientCert;
    public string SslClientCertPassword;
    public string SslClientCertSubject;
    public string SslServerCert;
    public bool UseSsh;
    public string SshAuthMode;
    public string SshServer;
    public int SshPort;
    public string SshUser;
    public string SshPassword;
    public string SshServerFingerPrint;
    public int SshClientCertType;
    public string SshClientCert;
    public string SshClientCertPassword;
    public string SshClientCertSubject;
    public string LogFile;
    public int Verbosity;
    public string MaxLogFileSize;
    public string FirewallServer;
    public int FirewallPort;
    public string FirewallUser;
    public string FirewallPassword;
    /// <summary>
    /// Starts null, and nothing here assigns it.
    /// </summary>
    public GroupMap<string, TableDefinition> TableCache = null;
    public bool EnableCluster;
    public bool UseIScan;
    public bool UseGetShardCount;
    public int DefaultColumnSize;
    /// <summary>
    /// Stored in milliseconds once BuildSettings has run. ExecuteQuery can overwrite it from the
    /// statement's timeout, and the change lasts for every later call on the same session.
    /// </summary>
    public long QueryTimeout;
    /// <summary>
    /// Keyed by table name. ExecuteQuery looks names up in upper case and adds or removes temporary
    /// entries during one query, so this map changes at run time.
    /// </summary>
    public GroupMap<string, TableDefinition> DefinedTables = new GroupMap<string, TableDefinition>();
    /// <summary>
    /// These initial values are replaced by BuildSettings. FirewallType, ParallelMode, MaxPageSize
    /// and EnableSelect are all read from properties there.
    /// </summary>
    public string FirewallType = "";
    public bool ParallelMode = false;
    public int MaxPageSize = 5;
    public bool EnableSelect = true;
    public ConnectionSettings2() {
    }
}
/// <summary>
/// Pairs a table name as the user wrote it with the key pattern that selects its Redis keys.
/// </summary>
internal class TableDefinition {
    public string Name;
    public string KeyPattern;
    public TableDefinition(string name, string keyPattern) {
        this.Name = name;
        this.KeyPattern = keyPattern;
    }
}
internal partial class RedisDataAccess : EvdeFen.Sql.IDataAccess, EvdeFen.Sql.IBatchOperationMgr, EvdeFen.Sql.IQueryEvaluation, IErrorHandler {
    /// <summary>
    /// Stays null until GetSession connects a session. Every batch method dereferences it, so it
    /// needs Connect or another session-using call to have run first.
    /// </summary>
    private RedisBatchOperationManager batchManager = null;
    private EvdeFen.Sql.IDataConnection connection = null;
    /// <summary>
    /// Created lazily by GetSession. Disconnect sets it back to null, which makes the next call
    /// rebuild the settings from the connection properties.
    /// </summary>
    private RedisClusterSession session = null;
    public RedisDataAccess(EvdeFen.Sql.IDataConnection connection) {
        this.connection = connection;
    }
    public EvdeFen.Sql.IQueryEvaluationResult CanExecute(EvdeFen.Sql.SQLQuery query) {
        // A fresh evaluator is made on each call from the type the shared option builder names, and is
        // bound to this connection before use.
        EvdeFen.Sql.IQueryEvaluation evaluation = (EvdeFen.Sql.IQueryEvaluation) Activator.CreateInstance((Type) DataAccessRegistry.optionBuilder.GetConfigAsObject(EvdeFen.Sql.DbOptions.QueryEvaluation));
        evaluation.SetConnection(this.connection);
        EvdeFen.Sql.IQueryEvaluationResult result = evaluation.CanExecute(query);
        return result;
    }
    /// <summary>
    /// Unlike CanExecute, the configured value itself is cast to the evaluator and bound to this
    /// connection, rather than being instantiated. Whatever object the option holds is therefore
    /// reused and rebound on every call.
    /// </summary>
    public EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery query) {
        EvdeFen.Sql.IQueryEvaluation evaluation = (EvdeFen.Sql.IQueryEvaluation) DataAccessRegistry.optionBuilder.GetConfigAsObject(EvdeFen.Sql.DbOptions.QueryEvaluation);
        evaluation.SetConnection(this.connection);
        EvdeFen.Sql.IQueryEvaluationResult result = evaluation.CanExecuteCUD(query);
        return result;
    }
    public EvdeFen.Sql.IDataConnection GetConnection() {
        EvdeFen.Sql.IDataConnection current = this.connection;
        return current;
    }
    public void SetConnection(EvdeFen.Sql.IDataConnection connection) {
        this.connection = connection;
    }
    /// <summary>
    /// Transactions are not modelled: auto-commit always reports true, and the begin, commit,
    /// rollback and isolation setters below do nothing.
    /// </summary>
    public bool GetAutoCommit() {
        bool autoCommit = true;
        return autoCommit;
    }
    public void SetAutoCommit(bool autoCommit) {
    }
    public void BeginTransaction() {
    }
    public void CommitTransaction() {
    }
    public void RollbackTransaction() {
    }
    public int GetIsolationLevel() {
        int level = 0;
        return level;
    }
    public void SetIsolationLevel(int level) {
    }
    public void Reset() {
    }
    /// <summary>
    /// Always gives the single catalog "EvdeFen". GetSchemas likewise gives only the "Redis"
    /// schema, whatever catalog is passed in.
    /// </summary>
    public EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
        EvdeFen.Sql.CatalogInfo[] catalogs = EvdeFen.Sql.CatalogInfo.Build(new string[] {
            "EvdeFen"
        });
        return catalogs;
    }
    public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
        EvdeFen.Sql.SchemaInfo[] schemas = new EvdeFen.Sql.SchemaInfo[] {
            new EvdeFen.Sql.SchemaInfo("EvdeFen", "Redis", null)
        };
        return schemas;
    }
    /// <summary>
    /// Lists tables as TABLE entries in this order: the defined tables, then the fixed "Keys"
    /// table, then every name ScanKeys returns. The table name filter argument is never applied.
    /// Requests for other table types get an empty array without connecting.
    /// </summary>
    public EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
        if (!(tableTypes == null || ConnectionStringParser.R(tableTypes, "TABLE", true))) {
            return new EvdeFen.Sql.TableInfo[0];
        }
        RedisClusterSession redisSession = this.GetSession();
        GroupMap<string, TableDefinition> definedTables = redisSession.GetSettings().DefinedTables;
        // The lock is taken on the session object, so table listing calls on the same session run
        // one at a time. ExecuteQuery changes DefinedTables without taking this lock.
        lock (redisSession) {
            // The catalog and schema arguments are overwritten, so every table is listed under
            // EvdeFen.Redis.
            catalog = "EvdeFen";
            schema = "Redis";
            ItemList<EvdeFen.Sql.TableInfo> tables = new ItemList<EvdeFen.Sql.TableInfo>();
            if (definedTables.rL() > 0) {
                KeyEnumerator keys = definedTables.ri();
                while (keys.Or()) {
                    string tableKey = (string) keys.Ow();
                    TableDefinition definition = definedTables.J(tableKey);
                    tables.Add(new EvdeFen.Sql.TableInfo(catalog, schema, definition.Name, "TABLE", null, null, false, null));
                }
            }
            // "Keys" is always added, even when no tables are defined and the scan finds nothing.
            tables.Add(new EvdeFen.Sql.TableInfo(catalog, schema, "Keys", "TABLE", null, null, false, null));
            string[] keyTables = redisSession.ScanKeys();
            int index = 0;
            while (index < keyTables.Length) {
                tables.Add(new EvdeFen.Sql.TableInfo(catalog, schema, keyTables[index], "TABLE", null, null, false, null));
                index++;
            }
            return tables.R();
        }
    }
    public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
        RedisClusterSession redisSession = this.GetSession();
        EvdeFen.Sql.ColumnInfo[] columns = redisSession.GetColumns(table);
        return columns;
    }
    public EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
        // Primary keys are reported as null, not as an empty array, while foreign keys below give
        // an empty array.
        EvdeFen.Sql.PrimaryKeyInfo[] keys = null;
        return keys;
    }
    public EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int direction) {
        EvdeFen.Sql.ForeignKeyInfo[] keys = new EvdeFen.Sql.ForeignKeyInfo[0];
        return keys;
    }
    public EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog, string schema, string table) {
        // The connection is cast to IRedisConnection, so a connection of another type throws
        // InvalidCastException here.
        EvdeFen.Sql.IndexInfo[] indexes = ConnectionParams.b((IRedisConnection) this.connection, catalog, schema, table);
        return indexes;
    }
    /// <summary>
    /// Only one procedure, "Flush", is published, and GetProcedureParameters reports it with no
    /// parameters.
    /// </summary>
    public EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
        EvdeFen.Sql.SpInfo[] procedures = new EvdeFen.Sql.SpInfo[] {
            new EvdeFen.Sql.SpInfo("EvdeFen", "Redis", "Flush", "", "", null)
        };
        return procedures;
    }
    public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
        EvdeFen.Sql.SpParameterInfo[] parameters = new EvdeFen.Sql.SpParameterInfo[0];
        return parameters;
    }
    public EvdeFen.Sql.IDataStatement CreateStatement(EvdeFen.Sql.SQLQuery query) {
        EvdeFen.Sql.IDataStatement statement = new RedisStatement(this.connection, query);
        return statement;
    }
    /// <summary>
    /// No preparation is done: the result is always null and GetNext below likewise returns null.
    /// </summary>
    public EvdeFen.Sql.PreparedResult PrepareQuery(EvdeFen.Sql.IDataStatement statement) {
        EvdeFen.Sql.PreparedResult result = null;
        return result;
    }
    /// <summary>
    /// Runs one SQL query. It rejects bulk statements, applies the statement timeout to the session
    /// and checks the table's key pattern from the schema against DefinedTables. It then builds a
    /// result set, with ResultSetBuilder in ParallelMode and QueryExecutor otherwise.
    /// </summary>
    public EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int maxRows) {
        EvdeFen.Sql.SQLQuery query = statement.GetQuery();
        // The check runs before the timeout is applied or any table is looked up, so a rejected
        // statement leaves the session settings unchanged.
        if (ConnectionParams.Px(query.GetQuery().GetStatement())) {
            throw new RedisCommandException("CoreException", ConnectionStringParser.jc("The bulk operations '{0}' isn't supported.", new string[] {
                query.GetQuery().GetOriginal()
            }));
        }
        // The timeout is multiplied by 1000 and written into the shared settings. A 30 becomes
        // 30000, and that value then applies to every later call on this session.
        int timeout = statement.GetTimeout();
        if (timeout > 0) {
            this.GetSession().GetSettings().QueryTimeout = (timeout * 1000);
        }
        bool temporaryTable = false;
        EvdeFen.Sql.TableInfo tableInfo = null;
        string tableName = query.GetQuery().GetStatement().GetTableName();
        RedisClusterSession redisSession = this.GetSession();
        ConnectionSettings2 settings = redisSession.GetSettings();
        // Schema lookup happens only when ConnectionParams.Y returns false for this query and
        // connection.
        if (!(ConnectionParams.Y(query, (IRedisConnection) this.connection))) {
            // Any exception from the lookup is swallowed and leaves tableInfo null. The query then
            // runs with no key-pattern check and no temporary definition.
            try {
                tableInfo = ConnectionParams.N(this.connection, "EvdeFen", "Redis", tableName, false, false);
            } catch (System.Exception) {
            }
            if (tableInfo != null) {
                // The schema's key pattern sits in the table's extra info under
                // "other:keypattern", and DefinedTables is matched against the upper-cased table
                // name.
                string keyPattern = tableInfo.GetExtraInfo("other:keypattern");
                if (!(ConnectionStringParser.yt(keyPattern))) {
                    if (redisSession.GetSettings().DefinedTables.ContainsKey(tableName.ToUpper())) {
                        TableDefinition definition = redisSession.GetSettings().DefinedTables.J(tableName.ToUpper());
                        // The pattern is compared with an ordinal, case-sensitive Equals, so
                        // "user:*" and "User:*" count as a conflict and stop the query before it
                        // runs.
                        if (!(keyPattern.Equals(definition.KeyPattern))) {
                            throw new RedisCommandException("CoreException", ConnectionStringParser.jc("The Table '{0}' has conflicting key patterns '{1}' and '{2}' between schema files and Defined Tables.", new string[] {
                                tableName, keyPattern, definition.KeyPattern
                            }));
                        }
                    } else {
                        // A pattern that only the schema knows is added under the upper-cased name
                        // for this one query. For "users" with pattern "user:*", a "USERS" entry
                        // exists until the finally block removes it.
                        temporaryTable = true;
                        GroupMap<string, TableDefinition> definedTables = redisSession.GetSettings().DefinedTables;
                        definedTables.x(tableName.ToUpper(), new TableDefinition(tableName, keyPattern));
                    }
                }
            }
        }
        EvdeFen.Sql.IResultSet resultSet;
        try {
            // The SQL context is built from the connection's column list for the table, with null
            // catalog and schema.
            SqlContext context = new SqlContext(this.connection.GetColumns(null, null, tableName));
            if (settings.ParallelMode) {
                ResultSetBuilder builder = new ResultSetBuilder(redisSession, context, query.GetQuery(), parameters, this.connection);
                resultSet = builder.GetResultSet();
            } else {
                QueryExecutor executor = new QueryExecutor(redisSession, context, query.GetQuery(), parameters, this.connection);
                resultSet = executor.Execute();
            }
        } finally {
            // Removal runs even when the executor throws, so a temporary entry never outlives its
            // query. An entry that came from the DefineTables property is never removed, because
            // temporaryTable stays false for it.
            if (temporaryTable) {
                redisSession.GetSettings().DefinedTables.t(tableName.ToUpper());
            }
        }
        return resultSet;
    }
    /// <summary>
    /// Sends the command with deadline -1 to every node of the cluster when EnableCluster is set,
    /// and only to the main node otherwise. The replies are not read.
    /// </summary>
    private void FlushAll(string command, RedisClusterSession redisSession) {
        if (redisSession.GetSettings().EnableCluster) {
            string[] nodeNames = redisSession.GetNodeNames();
            int index = 0;
            while (index < nodeNames.Length) {
                RedisConnection node = redisSession.GetNode(nodeNames[index]);
                QueryRunner runner = new QueryRunner(new ProtocolCommand(- 1, command, redisSession.GetSettings()), node);
                runner.CreateQueryContext();
                index++;
            }
        } else {
            RedisConnection node = redisSession.GetMainNode();
            QueryRunner runner = new QueryRunner(new ProtocolCommand(- 1, command, redisSession.GetSettings()), node);
            runner.CreateQueryContext();
        }
    }
    public ItemList<object> ExecuteCommand(string command) {
        RedisClusterSession redisSession = this.GetSession();
        // The deadline stays -1 when QueryTimeout is not positive. Otherwise it is Clock.l() plus
        // the timeout in milliseconds, and each ProtocolCommand built below shares it.
        long deadline = -1;
        if (redisSession.GetSettings().QueryTimeout > 0) {
            deadline = Clock.l() + redisSession.GetSettings().QueryTimeout;
        }
        // A single FLUSHDB command, in any case, goes only to FlushAll and returns an empty list.
        string single = command.Trim().TrimEnd(';').Trim();
        if (single.IndexOf(';') < 0 && single.StartsWith("FLUSHDB", StringComparison.OrdinalIgnoreCase)) {
            this.FlushAll(command, redisSession);
            return new ItemList<object>();
        }
        // Commands are first sent one by one to the main node. Each one that raises a
        // RedirectionException is queued against the node FindNode resolves, and it runs only
        // after all the others have had their first attempt.
        ItemList<object> results = new ItemList<object>();
        ItemList<QueryRunner> redirected = new ItemList<QueryRunner>();
        // The command list is whatever Bd returns for the ';' separator, so "get a; get b" is sent
        // as separate commands.
        string[] commands = ConnectionStringParser.Bd(command, true, ";");
        int index = 0;
        while (index < commands.Length) {
            ProtocolCommand protocolCommand = new ProtocolCommand(deadline, commands[index], redisSession.GetSettings());
            QueryRunner runner = new QueryRunner(protocolCommand, redisSession.GetMainNode());
            ReadBuffer buffer = runner.CreateQueryContext();
            try {
                results.s(runner.ParseCommands(buffer));
            } catch (RedirectionException redirection) {
                RedisConnection node = redisSession.FindNode(redirection.ParseRedirection());
                redirected.Add(new QueryRunner(new ProtocolCommand(deadline, commands[index], redisSession.GetSettings()), node));
            }
            index++;
        }
        // This second pass runs the redirected commands on their target nodes. An exception here
        // is not caught either.
        index = 0;
        while (index < redirected.kC()) {
            QueryRunner runner = redirected.jj(index);
            results.s(runner.ParseCommands(runner.CreateQueryContext()));
            index++;
        }
        return results;
    }
    /// <summary>
    /// Reads up to batchSize commands from one column of the reader. It returns false only when the
    /// reader had no rows. A command error gives a null result and its message at the same index.
    /// Redirected commands are run on the named node at once, so results and errors stay aligned.
    /// </summary>
    public bool ExecuteQueryBatch(ResultReader reader, int column, int batchSize, ItemList<ItemList<object>> results, ItemList<string> errors) {
        RedisClusterSession redisSession = this.GetSession();
        long deadline = -1;
        if (redisSession.GetSettings().QueryTimeout > 0) {
            deadline = Clock.l() + redisSession.GetSettings().QueryTimeout;
        }
        int count = 0;
        bool hasRows = false;
        ItemList<string> commands = new ItemList<string>();
        // A batchSize of 0 or less reads nothing and returns false. All commands are read before
        // any is sent, and a failure while reading ends the whole batch as a RedisCommandException
        // that wraps the original error.
        while (count < batchSize && reader.UN()) {
            hasRows = true;
            try {
                string command = reader.iX(column);
                commands.Add(command);
            } catch (System.Exception error) {
                throw new RedisCommandException("CoreException", ConnectionStringParser.Rb(error), error);
            }
            count++;
        }
        QueryRunner runner = null;
        ItemList<QueryRunner> redirected = new ItemList<QueryRunner>();
        int index = 0;
        // For every command, exactly one entry is added to results and one to errors, so index i
        // in both lists describes command i.
        while (index < commands.kC()) {
            runner = new QueryRunner(new ProtocolCommand(deadline, commands.jj(index), redisSession.GetSettings()), redisSession.GetMainNode());
            ReadBuffer buffer = runner.CreateQueryContext();
            try {
                results.Add(runner.ParseCommands(buffer));
                errors.Add(null);
            } catch (RedirectionException redirection) {
                RedisConnection node = redisSession.FindNode(redirection.ParseRedirection());
                QueryRunner redirect = new QueryRunner(new ProtocolCommand(deadline, commands.jj(index), redisSession.GetSettings()), node);
                results.Add(redirect.ParseCommands(redirect.CreateQueryContext()));
                errors.Add(null);
            } catch (RedisCommandException error) {
                results.Add(null);
                errors.Add(ConnectionStringParser.Rb(error));
            }
            index++;
        }
        index = 0;
        while (index < redirected.kC()) {
            runner = redirected.jj(index);
            results.Add(runner.ParseCommands(runner.CreateQueryContext()));
            index++;
        }
        // The result reports whether any row was read, not whether every command succeeded.
        bool result = hasRows;
        return result;
    }
    public string GetProperty(string name) {
        string value = this.connection.GetConnectionProperty(name);
        return value;
    }
    public void TestConnection() {
        try {
            // Sends "info server;" and casts its first reply to string. An empty reply list or a
            // non-string reply throws, and the catch below turns that into a failed test.
            string info = (string) this.ExecuteCommand("info server;").jj(0);
            string version = null;
            if (!(ConnectionStringParser.yt(info))) {
                string[] lines = StringHelper.t(info, "\r\n");
                string[] candidates = lines;
                int index = 0;
                while (index < candidates.Length) {
                    string line = candidates[index];
                    // The whole matching line is kept, so the log shows the "redis_version" line
                    // just as the server sent it.
                    if (line.StartsWith("redis_version")) {
                        version = line;
                        break;
                    }
                    index++;
                }
            }
            if (ConnectionStringParser.yt(version)) {
                throw new System.Exception("Check version failed.");
            }
            this.Log(3, "Connection tested successfully, " + version);
        } catch (System.Exception error) {
            throw new System.Exception("Test connection failed, error: " + ConnectionStringParser.Rb(error));
        }
    }
    public void Connect() {
        this.GetSession();
    }
    /// <summary>
    /// Dropping the session means the next GetSession reads all the connection properties again
    /// through BuildSettings.
    /// </summary>
    public void Disconnect() {
        if (this.session != null) {
            this.session.Disconnect();
            this.session = null;
        }
    }
    public EvdeFen.Sql.IDataAccess GetNext() {
        EvdeFen.Sql.IDataAccess next = null;
        return next;
    }
    public void CancelQuery(EvdeFen.Sql.IDataStatement statement) {
    }
    /// <summary>
    /// Each batch call forwards to the manager that the last connect created, so it needs a session
    /// to have connected first.
    /// </summary>
    public void AddBatch(EvdeFen.Sql.SqlParser parser) {
        this.batchManager.AddBatch(parser);
    }
    public void AddBatch(EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.QueryParameterCollection parameters) {
        this.batchManager.AddBatch(parser, parameters);
    }
    public void ClearBatch() {
        this.batchManager.ClearBatch();
    }
    public int[] ExecuteBatch() {
        int[] affected = this.batchManager.ExecuteBatch();
        return affected;
    }
    public int GetBatchAffectedRows(int index) {
        int affected = this.batchManager.GetBatchAffectedRows(index);
        return affected;
    }
    public System.Exception GetBatchError(int index) {
        System.Exception error = this.batchManager.GetBatchError(index);
        return error;
    }
    public int GetBatchCount() {
        int count = this.batchManager.GetBatchCount();
        return count;
    }
    /// <summary>
    /// Creates the session once per RedisDataAccess and reconnects it whenever it reports that it
    /// is not connected. Every connect replaces the batch manager.
    /// </summary>
    private RedisClusterSession GetSession() {
        if (this.session == null) {
            this.session = new RedisClusterSession(this.connection, this.BuildSettings());
        }
        // This runs after both a fresh creation and a dropped connection, so the batch manager is
        // set up again in either case.
        if (!(this.session.IsConnected())) {
            this.session.Connect();
            this.InitBatchManager(this.session);
        }
        RedisClusterSession current = this.session;
        return current;
    }
    /// <summary>
    /// Reads every connection property into a new ConnectionSettings2. The values are fixed for the
    /// life of the session, except QueryTimeout and DefinedTables, which ExecuteQuery changes.
    /// </summary>
    private ConnectionSettings2 BuildSettings() {
        ConnectionSettings2 settings = new ConnectionSettings2();
        settings.Server = this.connection.GetConnectionProperty("server");
        settings.Port = ConnectionStringParser.G(this.connection.GetConnectionProperty("port"), 6379);
        settings.User = this.connection.GetConnectionProperty("user");
        settings.Password = this.connection.GetConnectionProperty("password");
        settings.AuthScheme = this.connection.GetConnectionProperty("authscheme");
        // The password rule is checked right after the auth properties are read, so a failure here
        // stops the build before any other property is read.
        if (ConnectionStringParser.Yr("PASSWORD", settings.AuthScheme) && ConnectionStringParser.yt(settings.Password)) {
            throw new RedisCommandException("CoreException", "The connection property 'Password' is required if the connection property 'Authscheme' set as Password");
        }
        settings.LogFile = this.connection.GetConnectionProperty("Logfile");
        settings.Verbosity = ConnectionStringParser.G(this.connection.GetConnectionProperty("Verbosity"), 0);
        settings.MaxLogFileSize = this.connection.GetConnectionProperty("maxlogfilesize");
        settings.LogicalDatabase = ConnectionStringParser.G(this.connection.GetConnectionProperty("logicaldatabase"), 0);
        settings.RowScanDepth = ConnectionStringParser.G(this.connection.GetConnectionProperty("RowScanDepth"), 50);
        settings.TableScanDepth = ConnectionStringParser.G(this.connection.GetConnectionProperty("tablescandepth"), - 1);
        settings.DefaultColumnSize = ConnectionStringParser.G(this.connection.GetConnectionProperty("defaultcolumnsize"), 2000);
        // When no table pattern is given, UseTablePatterns is false and a single pattern is formed
        // from the separator. With the ":" fallback that pattern is "*:*".
        string tablePattern = this.connection.GetConnectionProperty("tablepattern");
        settings.PatternSeparator = this.connection.GetConnectionProperty("patternseparator");
        if (ConnectionStringParser.yt(settings.PatternSeparator)) {
            settings.PatternSeparator = ":";
        }
        if (ConnectionStringParser.yt(tablePattern)) {
            settings.UseTablePatterns = false;
            settings.TablePatterns = new string[] {
                "*" + settings.PatternSeparator + "*"
            };
        } else {
            settings.UseTablePatterns = true;
            settings.TablePatterns = ConnectionStringParser.Bd(tablePattern, true, ",");
        }
        // Each comma-separated entry in DefineTables is split at "=" and kept only when YT gives
        // exactly two parts. The first part becomes the table name and the second the key pattern.
        string defineTables = this.connection.GetConnectionProperty("DefineTables");
        if (!(ConnectionStringParser.yt(defineTables))) {
            string[] definitions = ConnectionStringParser.Bd(defineTables, true, ",");
            int index = 0;
            while (index < definitions.Length) {
                string[] parts = ConnectionStringParser.YT(definitions[index], "=");
                if (parts.Length == 2) {
                    GroupMap<string, TableDefinition> tables = settings.DefinedTables;
                    tables.x(ConnectionStringParser.ys(parts[0]), new TableDefinition(parts[0], parts[1]));
                }
                index++;
            }
        }
        string ignoreTypeErrors = this.connection.GetConnectionProperty("ignoretypeerrors");
        if (!(ConnectionStringParser.yt(ignoreTypeErrors))) {
            // The array is sized to the number of entries, and each slot is filled in turn.
            string[] typeNames = ConnectionStringParser.YI(ignoreTypeErrors, '\u002C');
            settings.IgnoreTypeErrors = new int[typeNames.Length];
            int position = 0;
            while (position < typeNames.Length) {
                string typeName = typeNames[position];
                // A "*" anywhere replaces the array with an empty one and stops, so the codes of
                // any entries before it are discarded. "string,*" gives an empty array.
                if (typeName.Equals("*")) {
                    settings.IgnoreTypeErrors = new int[0];
                    break;
                }
                settings.IgnoreTypeErrors[position] = DataTypeNames.K(typeName);
                position++;
            }
        }
        settings.IgnoreTypes = this.connection.GetConnectionProperty("ignoretypes");
        settings.FirewallType = this.connection.GetConnectionProperty("FirewallType");
        settings.FirewallServer = this.connection.GetConnectionProperty("FirewallServer");
        settings.FirewallPort = ConnectionStringParser.G(this.connection.GetConnectionProperty("FirewallPort"), 0);
        settings.FirewallUser = this.connection.GetConnectionProperty("FirewallUser");
        settings.FirewallPassword = this.connection.GetConnectionProperty("FirewallPassword");
        settings.UseSsl = ConnectionStringParser.YY(this.connection.GetConnectionProperty("UseSSL"), false);
        settings.SslServerCert = this.connection.GetConnectionProperty("SSLServerCert");
        settings.SslClientCert = this.connection.GetConnectionProperty("SSLClientCert");
        settings.SslClientCertSubject = this.connection.GetConnectionProperty("SSLClientCertSubject");
        settings.SslClientCertPassword = this.connection.GetConnectionProperty("SSLClientCertPassword");
        settings.SslClientCertType = ConnectionStringParser.Rg(this.connection.GetConnectionProperty("SSLClientCertType"));
        settings.ParallelMode = ConnectionStringParser.YY(this.connection.GetConnectionProperty("ParallelMode"), false);
        settings.MaxPageSize = ConnectionStringParser.G(this.connection.GetConnectionProperty("MaxPageSize"), 5);
        settings.EnableCluster = ConnectionStringParser.YY(this.connection.GetConnectionProperty("enablecluster"), false);
        settings.UseIScan = ConnectionStringParser.YY(this.connection.GetConnectionProperty("UseIScan"), false);
        settings.UseGetShardCount = ConnectionStringParser.YY(this.connection.GetConnectionProperty("UseGetShardCount"), false);
        settings.UseSsh = ConnectionStringParser.YY(this.connection.GetConnectionProperty("UseSSH"), false);
        settings.SshAuthMode = this.connection.GetConnectionProperty("SSHAuthMode");
        settings.SshUser = this.connection.GetConnectionProperty("SSHUser");
        settings.SshPassword = this.connection.GetConnectionProperty("SSHPassword");
        settings.SshServer = this.connection.GetConnectionProperty("SSHServer");
        settings.SshPort = ConnectionStringParser.G(this.connection.GetConnectionProperty("SSHPort"), 22);
        settings.SshServerFingerPrint = this.connection.GetConnectionProperty("SSHServerFingerPrint");
        settings.SshClientCert = this.connection.GetConnectionProperty("SSHClientCert");
        settings.SshClientCertType = ConnectionStringParser.Rg(this.connection.GetConnectionProperty("SSHClientCertType"));
        settings.SshClientCertSubject = this.connection.GetConnectionProperty("SSHClientCertSubject");
        settings.SshClientCertPassword = this.connection.GetConnectionProperty("SSHClientCertPassword");
        // The property is read in seconds and stored in milliseconds: 30 becomes 30000. Zero or
        // negative values are left as they are, and ExecuteCommand then uses no deadline.
        settings.QueryTimeout = ConnectionStringParser.G(this.connection.GetConnectionProperty("querytimeout"), - 1);
        if (settings.QueryTimeout > 0) {
            settings.QueryTimeout *= 1000;
        }
        settings.EnableSelect = ConnectionStringParser.YY(this.connection.GetConnectionProperty("enableselect"), true);
        ConnectionSettings2 result = settings;
        return result;
    }
    /// <summary>
    /// Messages are passed on only when the connection is an IRedisConnection. For any other
    /// connection they are dropped.
    /// </summary>
    private void Log(int level, string message) {
        if (this.connection != null && this.connection is IRedisConnection) {
            IRedisConnection redisConnection = (IRedisConnection) this.connection;
            redisConnection.Lg(message, level);
        }
    }
    /// <summary>
    /// A new manager replaces the earlier one, so batches added before a reconnect through
    /// GetSession are no longer reachable through this object.
    /// </summary>
    private void InitBatchManager(RedisClusterSession redisSession) {
        this.batchManager = new RedisBatchOperationManager(redisSession, this.connection);
    }
    /// <summary>
    /// Recovers only from a RedisCommandException, and only when the session reports that it is
    /// disconnected. It returns true when the reconnect succeeds and false when it throws or when
    /// nothing was tried.
    /// </summary>
    public bool TryRecover(System.Exception error) {
        if (error is RedisCommandException) {
            if (this.session.IsConnected() == false) {
                this.session.Disconnect();
                try {
                    this.session.Connect();
                    return true;
                } catch (System.Exception) {
                    return false;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Errors passed here are ignored.
    /// </summary>
    public void NotifyError(System.Exception error) {
    }
}
}
