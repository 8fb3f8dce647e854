/*
 * Serves metadata, query execution and batched writes for one connection, which it reaches through
 * a ConnectionPool under the "_userconnection" key. The constructor registers the connection and
 * takes context from the pool entry. Connect rebuilds context and creates the three batch managers
 * and the caches, so it must run before any batch call. Metadata methods fall back to context.S
 * when no schema is given, fetch a pooled connection, authenticate to the schema and ask a
 * provider object for rows. ExecuteQuery binds parameters, picks a database and connection mode,
 * rewrites criteria and hands the statement to a scripted, shell-command, find or scan executor.
 */
using System;

using EvdeFen.Sql;

namespace MongoSqlBridge
{
    internal class MongoDataProvider : MongoDataProviderBase, IBatchOperationMgr
    {
        private IDataConnection connection;
        private CommandContext context;
        /// <summary>
        /// Key for this connection in pool; every pool lookup, and Disconnect, use it.
        /// </summary>
        private string connectionKey;
        private IBatchOperationMgr insertManager;
        private IBatchOperationMgr updateManager;
        private IBatchOperationMgr deleteManager;
        /// <summary>
        /// Manager that took the most recent AddBatch; the batch query methods delegate to it and
        /// throw while it is null.
        /// </summary>
        private IBatchOperationMgr currentManager;
        private ChangeTracker changeTracker;
        /// <summary>
        /// Caches, per script name, whether changeTracker found a script, so each name is checked
        /// only once; a false answer is cached too.
        /// </summary>
        private StreamMap<string, bool> scriptExists;
        /// <summary>
        /// Holds parsers keyed by original SQL text, which the three-argument AddBatch consults
        /// when a script exists for the table.
        /// </summary>
        private StreamMap<string, SqlParser> parserCache;
        private readonly ConnectionPool pool = new ConnectionPool();
        /// <summary>
        /// Turns on the two criteria rewrites in ExecuteQuery.
        /// </summary>
        private bool enhancedSql = true;

        public MongoDataProvider(IDataConnection dataConnection) : base(dataConnection)
        {
            connection = dataConnection;

            connectionKey = connection.GetConnectionProperty("_userconnection");
            // Stores the connection before the lookup below, so the lookup finds the entry just
            // registered; context stays null when no entry comes back, until Connect sets it.
            pool.G(connectionKey, dataConnection);
            var entry = pool.I(connectionKey);
            if (entry != null)
            {
                context = entry.R;
            }

            // Any failure while reading SupportEnhancedSQL is swallowed, and enhancedSql keeps its
            // initial true.
            try
            {
                enhancedSql = StringHelper.lr(connection.GetConnectionProperty("SupportEnhancedSQL"), true);
            }
            catch (Exception)
            {
            }
        }

        public override CatalogInfo[] GetCatalogs()
        {
            // Requires connection to be an ExtendedConnection; any other type makes the cast throw
            // InvalidCastException.
            var catalogs = ((ExtendedConnection)connection).GetCatalogs();
            return catalogs;
        }

        public override SchemaInfo[] GetSchemas(string catalog)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            // A non-empty BrowsAbleSchemas property fixes the list without asking the server, e.g.
            // "sales,hr" gives two SchemaInfo entries for catalog.
            if (!StringHelper.fg(connection.GetConnectionProperty("BrowsAbleSchemas")))
            {
                var names = StringHelper.rb(connection.GetConnectionProperty("BrowsAbleSchemas"), ",");
                var builder = new SchemaListBuilder();

                foreach (var name in names)
                {
                    builder.r(new EvdeFen.Sql.SchemaInfo(catalog, name, null));
                }

                var schemas = builder.m();
                return schemas;
            }
            else
            {
                var mongoConnection = pool.G(connectionKey);
                try
                {
                    // The server path first authenticates with MessageFactory.V before any schema
                    // is listed.
                    mongoConnection.Authenticate(MessageFactory.V);
                }
                catch (Exception)
                {
                    // If authentication fails, an empty context.S rethrows the error; otherwise
                    // only that one schema is returned.
                    if (StringHelper.fg(context.S))
                    {
                        throw;
                    }

                    SchemaInfo[] fallback = { new EvdeFen.Sql.SchemaInfo(catalog, context.S, null) };
                    return fallback;
                }

                var provider = new ColumnInfoProvider(mongoConnection, catalog);
                var result = provider.d();
                return result;
            }
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
        {
            if (tableTypes == null)
            {
                // A null tableTypes means both kinds are listed.
                string[] defaultTypes = { "TABLE", "VIEW" };
                tableTypes = defaultTypes;
            }

            var collector = new MetadataCollector();
            // Each entry is matched with StringHelper.lH against "TABLE" and "VIEW", and every
            // match adds its rows to the same collector; entries that match neither are skipped.
            foreach (var tableType in tableTypes)
            {
                if (StringHelper.lH("TABLE", tableType))
                {
                    AddTables(catalog, schema, collector);
                }

                if (StringHelper.lH("VIEW", tableType))
                {
                    AddViews(catalog, schema, collector);
                }
            }

            var tables = collector.e();
            return tables;
        }

        private void AddTables(string catalog, string schema, MetadataCollector collector)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            var mongoConnection = pool.G(connectionKey);
            var provider = new ColumnInfoProvider(mongoConnection, catalog);
            // When the schema is still empty after the context fallback, every schema from
            // GetSchemas is listed. A schema that throws is logged and skipped, so the others
            // still appear.
            if (StringHelper.fg(schema))
            {
                var schemas = GetSchemas(catalog);
                foreach (var schemaInfo in schemas)
                {
                    try
                    {
                        AddSchemaTables(mongoConnection, schemaInfo.GetSchemaName(), provider, collector);
                    }
                    catch (Exception ex)
                    {
                        mongoConnection.Log(StringHelper.cj(ex), 1);
                    }
                }
            }
            else
            {
                AddSchemaTables(mongoConnection, schema, provider, collector);
            }
        }

        private static void AddSchemaTables(MongoConnection mongoConnection, string schema, ColumnInfoProviderBase provider, MetadataCollector collector)
        {
            // Used by both the per-schema loop and the single-schema case. An exception from
            // authentication or from uB reaches the caller, and in the loop the caller logs it.
            mongoConnection.Authenticate(schema);
            collector.I(provider.uB(schema));
        }

        /// <summary>
        /// Follows the same steps as AddTables, but uses CatalogProvider and its uw call for each
        /// schema.
        /// </summary>
        private void AddViews(string catalog, string schema, MetadataCollector collector)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            var mongoConnection = pool.G(connectionKey);
            var provider = new CatalogProvider(mongoConnection, catalog);
            if (StringHelper.fg(schema))
            {
                var schemas = GetSchemas(catalog);
                foreach (var schemaInfo in schemas)
                {
                    try
                    {
                        AddSchemaViews(schemaInfo.GetSchemaName(), mongoConnection, provider, collector);
                    }
                    catch (Exception ex)
                    {
                        mongoConnection.Log(StringHelper.cj(ex), 1);
                    }
                }
            }
            else
            {
                AddSchemaViews(schema, mongoConnection, provider, collector);
            }
        }

        private static void AddSchemaViews(string schema, MongoConnection mongoConnection, ColumnInfoProviderBase provider, MetadataCollector collector)
        {
            mongoConnection.Authenticate(schema);
            collector.I(provider.uw(schema));
        }

        public override EvdeFen.Sql.ColumnInfo[] GetColumns(
            string catalog,
            string schema,
            string table,
            string column)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            // After the context fallback an empty schema is an error, because there is no database
            // in which to look for the table.
            if (StringHelper.fg(schema))
            {
                throw ExceptionFactory.y(null, "The Database can't be empty.");
            }

            var mongoConnection = pool.G(connectionKey);
            mongoConnection.Authenticate(schema);

            // ColumnBinder.c classifies the table. The kind picks the provider: views use
            // CatalogProvider, ArrayObject collections use ColumnResolverBasic, and plain
            // collections use CatalogProvider when context.T is set and ColumnInfoProvider
            // otherwise.
            var kind = ColumnBinder.c(connection, schema, table);
            if (kind == CollectionKind.NotFound)
            {
                throw ExceptionFactory.y(null, "The collection or view '{0}' doesn't exist.", table);
            }

            ColumnInfoProviderBase provider;
            if (kind == CollectionKind.View)
            {
                provider = new CatalogProvider(mongoConnection, catalog);
            }
            else if (kind == CollectionKind.ArrayObject)
            {
                provider = new ColumnResolverBasic(mongoConnection, catalog);
            }
            else if (context.T)
            {
                provider = new CatalogProvider(mongoConnection, catalog);
            }
            else
            {
                provider = new ColumnInfoProvider(mongoConnection, catalog);
            }

            var columns = provider.YX(schema, table);

            // Passes W the kind by name: "ArrayObject", "View", or "Collection" for anything else.
            if (kind == CollectionKind.ArrayObject)
            {
                W(catalog, schema, table, column, "ArrayObject");
            }
            else if (kind == CollectionKind.View)
            {
                W(catalog, schema, table, column, "View");
            }
            else
            {
                W(catalog, schema, table, column, "Collection");
            }

            var result = columns;
            return result;
        }

        public override IndexInfo[] GetIndexes(string catalog, string schema, string table)
        {
            // Passes catalog and schema through unchanged, without the null or empty fallbacks the
            // other metadata methods apply.
            var indexes = ParameterLookup.a(((ExtendedConnection)(object)connection), catalog, schema, table);
            return indexes;
        }

        public override EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            var mongoConnection = pool.G(connectionKey);
            mongoConnection.Authenticate(schema);
            var provider = new ColumnInfoProvider(mongoConnection, catalog);
            // procedure is not passed to the provider, so the full list for the schema is
            // returned.
            var procedures = provider.I(schema);
            return procedures;
        }

        public override EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(
            string catalog,
            string schema,
            string procedure)
        {
            if (catalog == null)
            {
                catalog = connection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            var mongoConnection = pool.G(connectionKey);
            mongoConnection.Authenticate(schema);
            var provider = new ColumnInfoProvider(mongoConnection, catalog);
            // Unlike GetProcedures, this passes the procedure name to provider.YD.
            var parameters = provider.YD(schema, procedure);
            return parameters;
        }

        public override EvdeFen.Sql.SpInfo[] GetFunctions(string catalog, string schema, string function)
        {
            // Always returns an empty array, whatever the arguments.
            EvdeFen.Sql.SpInfo[] functions = { };
            return functions;
        }

        public override EvdeFen.Sql.SpParameterInfo[] GetFunctionParameters(
            string catalog,
            string schema,
            string function)
        {
            SpParameterInfo[] parameters = { };
            return parameters;
        }

        public override IDataStatement CreateStatement(SQLQuery query)
        {
            // Only builds the statement; nothing runs until ExecuteQuery.
            IDataStatement statement = new MongoStatement(connection, query);
            return statement;
        }

        public override PreparedResult PrepareQuery(IDataStatement statement)
        {
            // Always returns null.
            PreparedResult result = null;
            return result;
        }

        public override IResultSet ExecuteQuery(
            IDataStatement statement,
            QueryParameterCollection parameters,
            int behavior)
        {
            // Binds parameters, chooses the database and connection, authenticates, then returns
            // from the first path that applies: scripted when settings hold "@scriptinfo", shell
            // command when no table is named, and otherwise find or scan.
            var query = statement.GetQuery();

            var parser = query.GetQuery();
            // table is null for statements that name no table, and such statements later go down
            // the shell-command path.
            var table = parser.GetStatement() != null ? parser.GetStatement().GetTable() : null;

            // Each parameter of the statement takes the value the caller gave under its name; one not given stays
            // unbound and is refused where it would be sent.
            foreach (SqlValueExpression parameter in parser.GetStatement() != null && parameters != null ? parser.GetStatement().GetParameterList() : new SqlCollection<SqlValueExpression>())
            {
                QueryParameter value = ParameterLookup.n(parameters, parameter.GetParameterName());
                if (value != null) parameter.SetParameterValue(value.GetOriginalValue());
            }

            string database;
            // A schema on the table names the database, e.g. a table given as shop.orders uses
            // "shop"; without one, context.S is used.
            if (table != null && table.GetSchema() != null)
            {
                database = table.GetSchema();
            }
            else
            {
                database = context.S;
            }

            MongoConnection mongoConnection = null;
            // DELETE, UPDATE and INSERT get a connection in ConnectionMode.Primary; every other
            // statement type takes the pool's default.
            if (query.GetQuery().GetStatementType() != StatementType.DELETE && query.GetQuery().GetStatementType() != StatementType.UPDATE && !(query.GetQuery().GetStatementType() == StatementType.INSERT))
            {
                mongoConnection = pool.G(connectionKey);
            }
            else
            {
                mongoConnection = pool.G(connectionKey, ConnectionMode.Primary, null);
            }

            // Authentication happens before any rewrite or executor, so every path below runs
            // against the chosen database.
            mongoConnection.Authenticate(database);

            if (enhancedSql)
            {
                // Only statements with criteria are rewritten: NullSafeNotEqualModifier runs
                // first, then NotLikeNullModifier.
                if (query.GetQuery().GetStatement() != null && query.GetQuery().GetStatement().GetCriteria() != null)
                {
                    var criteriaParser = new SqlParser(query.GetQuery().GetStatement());
                    SqlModifier modifier = new NullSafeNotEqualModifier();
                    modifier.Modify(criteriaParser);
                    modifier = new NotLikeNullModifier();
                    modifier.Modify(criteriaParser);
                }
            }

            QueryExecutorBase executor = null;

            // Scripted path: the executor comes from ScriptedQueryExecutor, and a SELECT result is
            // wrapped in ProjectedResultSet using the statement's column list.
            if (query.GetSettings() != null && query.GetSettings().ContainsKey("@scriptinfo") && parser.GetStatement() != null)
            {
                executor = new ScriptedQueryExecutor(connection, mongoConnection, query, parameters).uL();

                if (query.GetQuery().GetStatementType() == StatementType.SELECT)
                {
                    var projected = new ProjectedResultSet(executor.ExecuteQuery(), query.GetQuery().GetStatement().GetColumns());
                    return projected;
                }

                var scriptResult = executor.ExecuteQuery();
                return scriptResult;
            }

            if (query.GetQuery().GetStatementType() == StatementType.SELECT)
            {
                // For a source table, column references are rewritten by BsonPathColumnModifier
                // using ParameterLookup.y for this database and table. A join also has its fields
                // set by SetFieldVisitor.
                if (query.GetQuery().GetSelect().GetTable().IsSourceTable())
                {
                    SqlModifier pathModifier = new BsonPathColumnModifier(ParameterLookup.y(connection, null, database, table.GetName()));
                    pathModifier.Modify(query.GetQuery());
                }

                if (query.GetQuery().GetSelect().IsJoinQuery())
                {
                    query.GetQuery().GetSelect().Accept(new SetFieldVisitor(connection, database, table.GetName()));
                }
            }

            if (table == null)
            {
                // With no table, the original text is parsed as a shell command; a parse failure
                // is rethrown with both the text and the cause.
                var shellParser = new ShellCmdParser(parser.GetOriginal());

                try
                {
                    shellParser.Parse();
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.y("executeQuery", "Unable to parse the shell command, {0}, {1}.", parser.GetOriginal(), StringHelper.cj(ex));
                }

                global::QueryExecutorBase planner;
                // When uT().AK() on the command is above 1, FindExecutor plans it; otherwise
                // CollectionScanExecutor does, with its last flag false.
                if (shellParser.GetCommand().uT().AK() > 1)
                {
                    planner = new FindExecutor(connection, mongoConnection, shellParser.GetCommand(), null);
                }
                else
                {
                    planner = new CollectionScanExecutor(connection, mongoConnection, shellParser.GetCommand(), null, false);
                }

                executor = planner.uL();
                // A null plan is not an error: the query text is logged and an empty result set is
                // returned.
                if (null == executor)
                {
                    mongoConnection.Log(ExceptionFactory.y("The query '{0}' is not supported.", new object[] { parser.GetOriginal() }), 0);
                    var emptyShell = new EmptyResultSet();
                    return emptyShell;
                }

                var shellResult = executor.ExecuteQuery();
                return shellResult;
            }

            var projection = ProjectionSpec.r(table, connection);

            // A non-null ProjectionSpec for the table sends the statement to FindExecutor;
            // otherwise CollectionScanExecutor runs it, with its flag true only when behavior is
            // 16.
            if (projection != null)
            {
                var find = new FindExecutor(connection, mongoConnection, parser.GetStatement(), parameters);
                executor = find.uL();
            }
            else
            {
                var scan = new CollectionScanExecutor(connection, mongoConnection, parser.GetStatement(), parameters, behavior == 16);
                executor = scan.uL();
            }

            // Uses the same log-and-return-empty fallback as the shell path.
            if (executor == null)
            {
                mongoConnection.Log(ExceptionFactory.y("The query '{0}' is not supported.", new object[] { parser.GetOriginal() }), 0);
                var empty = new EmptyResultSet();
                return empty;
            }

            var result = executor.ExecuteQuery();
            return result;
        }

        public override void TestConnection()
        {
            var mongoConnection = pool.G(connectionKey);
            try
            {
                // With an empty context.S no authentication is tried, so the test only fetches a
                // pooled connection. Only NotFoundException is rewrapped with the credentials
                // hint; other exceptions pass through unchanged.
                if (!StringHelper.fg(context.S))
                {
                    mongoConnection.Authenticate(context.S);
                }
            }
            catch (NotFoundException ex)
            {
                throw ExceptionFactory.y("executeQuery", "Test connection failed with error: {0}. This could be caused by incorrect credentials or an invalid Database in the connection settings.", StringHelper.cj(ex));
            }
        }

        public override void Connect()
        {
            // Replaces the context taken in the constructor. base.Connect and changeTracker apply
            // only when connection is an ExtendedConnection.
            context = CommandContext.d(connection);
            context.W();

            var mongoConnection = pool.G(connectionKey);
            if (connection is ExtendedConnection)
            {
                base.Connect();
            }

            // The managers and both caches exist only after Connect, so AddBatch before Connect
            // cannot reach them.
            insertManager = new InsertBatchOperation(connection, mongoConnection);
            updateManager = new BatchOperationManager(connection, mongoConnection);
            deleteManager = new DeleteBatchOperation(connection, mongoConnection);

            if (connection is ExtendedConnection)
            {
                changeTracker = new ChangeTracker(((ExtendedConnection)connection), null);
            }

            scriptExists = new StreamMap<string, bool>();
            parserCache = new StreamMap<string, SqlParser>();
        }

        public override void Disconnect()
        {
            // Hands connectionKey to pool.c; the managers and caches set by Connect are left as
            // they are.
            pool.c(connectionKey);
        }

        public override IDataAccess GetNext()
        {
            // Always returns null.
            IDataAccess next = null;
            return next;
        }

        public void AddBatch(IDataStatement statement, SqlParser parser)
        {
            // Checks insert, then update, then delete, and records the manager used. A parser with
            // none of these leaves currentManager as it was and does not throw.
            if (parser.GetInsert() != null)
            {
                insertManager.AddBatch(statement, parser);
                currentManager = insertManager;
                return;
            }

            if (parser.GetUpdate() != null)
            {
                updateManager.AddBatch(statement, parser);
                currentManager = updateManager;
                return;
            }

            if (parser.GetDelete() != null)
            {
                deleteManager.AddBatch(statement, parser);
                currentManager = deleteManager;
            }
        }

        public void AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters)
        {
            // The script lookup and parser swap happen only while no batch is open, that is, for
            // the first statement after Connect or ClearBatch.
            if (currentManager == null)
            {
                // E.g. for table orders the lookup key is "orders.rsd".
                var scriptName = parser.GetStatement().GetTableName() + ".rsd";
                var hasScript = false;
                if (scriptExists.ContainsKey(scriptName))
                {
                    hasScript = scriptExists.t(scriptName);
                }
                else
                {
                    // changeTracker is set only for ExtendedConnection; otherwise no script is
                    // found.
                    hasScript = changeTracker != null && changeTracker.G(scriptName) != null;
                    scriptExists.r(scriptName, hasScript);
                }

                if (hasScript)
                {
                    // When the table has a script and a parser is cached for the same SQL text,
                    // that cached parser replaces the given one.
                    if (parserCache.ContainsKey(parser.GetOriginal()))
                    {
                        parser = parserCache.t(parser.GetOriginal());
                    }
                }
            }

            if (parser.GetInsert() != null)
            {
                insertManager.AddBatch(statement, parser, parameters);
                currentManager = insertManager;
            }
            else if (parser.GetUpdate() != null)
            {
                updateManager.AddBatch(statement, parser, parameters);
                currentManager = updateManager;
            }
            else if (parser.GetDelete() != null)
            {
                deleteManager.AddBatch(statement, parser, parameters);
                currentManager = deleteManager;
            }

            // Throws only when no manager has been chosen, neither by this call nor by an earlier
            // one.
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }
        }

        public void ClearBatch()
        {
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }

            // Clears the current manager and then forgets it, so the next AddBatch may pick a
            // different kind and repeats the script lookup.
            currentManager.ClearBatch();
            currentManager = null;
        }

        public int[] ExecuteBatch()
        {
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }

            // currentManager stays set, so GetBatchAffectedRows, GetBatchError and GetBatchCount
            // still reach the same manager after execution.
            var results = currentManager.ExecuteBatch();
            return results;
        }

        public int GetBatchAffectedRows(int index)
        {
            // Every batch query shares this guard: calling it before any AddBatch, or after
            // ClearBatch, throws ArgumentException.
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }

            var rows = currentManager.GetBatchAffectedRows(index);
            return rows;
        }

        public Exception GetBatchError(int index)
        {
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }

            var error = currentManager.GetBatchError(index);
            return error;
        }

        public int GetBatchCount()
        {
            if (currentManager == null)
            {
                throw new ArgumentException(ExceptionFactory.y("Invalid batch operation."));
            }

            var count = currentManager.GetBatchCount();
            return count;
        }

        /// <summary>
        /// Accepts every name and value and ignores them.
        /// </summary>
        public void SetContextVariable(string name, string value)
        {
        }
    }
}
