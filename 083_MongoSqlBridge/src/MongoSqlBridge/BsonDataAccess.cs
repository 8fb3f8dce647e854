/*
 * Implements IDataAccess for MongoDB on top of a connection pool keyed by the connection's
 * "_userconnection" property. The constructor stores that key, hands the connection to the pool
 * and may take a CommandContext from the pool entry; Connect builds a new context. The context's S
 * value is the default database for schema lookups, table and column listing, query execution and
 * the connection test. Each metadata and query path gets the pooled connection by the same key and
 * calls its a method with the database before the work that depends on it. Keys, foreign keys,
 * procedures and functions always come back empty, and the transaction members do nothing.
 */
using System;

using EvdeFen.Sql;

namespace MongoSqlBridge
{
    /// <summary>
    /// MongoDB driver implementation of the <c>IDataAccess</c> interface.
    /// </summary>
    internal class BsonDataAccess : IDataAccess
    {
        /// <summary>
        /// The connection given to the constructor; it supplies the catalog name and connection
        /// properties, and is cast to ExtendedConnection for catalogs and indexes.
        /// </summary>
        private IDataConnection dataConnection;
        /// <summary>
        /// Source of S, the default database name; null until the constructor finds a pool entry or
        /// Connect runs, so methods reading context.S need one of those first.
        /// </summary>
        private CommandContext context;
        /// <summary>
        /// Read once from the "_userconnection" property; every pool call in this class uses this
        /// key, so instances with the same value share pool entries.
        /// </summary>
        private String connectionKey;
        private readonly ConnectionPool connections = new ConnectionPool();

        public static RebuildOptions IdentifierOptions = new RebuildOptions("\"{0}\"", "@{0}", true, false, false, false, false);

        public BsonDataAccess(IDataConnection connection)
        {
            dataConnection = connection;

            connectionKey = dataConnection.GetConnectionProperty("_userconnection");

            connections.G(connectionKey, connection);

            PooledConnection entry = connections.I(connectionKey);

            if (entry != null)
            {
                this.context = entry.R;
            }
        }

        #region Catalogs

        public CatalogInfo[] GetCatalogs()
        {
            // The cast requires the data connection to be an ExtendedConnection; any other type
            // throws InvalidCastException here.
            CatalogInfo[] catalogs = ((ExtendedConnection)dataConnection).GetCatalogs();
            return catalogs;
        }


        public SchemaInfo[] GetSchemas(String catalog)
        {

            // Only null falls back to the connection's catalog name; an empty string is passed
            // through unchanged.
            if (catalog == null)
            {
                catalog = dataConnection.GetCatalogName();
            }

            Connection connection = connections.G(connectionKey);

            try
            {
                // If this call throws and StringHelper.fg returns false for context.S, the method
                // answers with that single schema instead of failing; otherwise the original
                // exception is rethrown with its stack trace.
                connection.a(MessageFactory.V);
            }
            catch (Exception)
            {
                if (!StringHelper.fg(context.S))
                {
                    return new SchemaInfo[1] { new SchemaInfo(catalog, context.S, null) };
                }

                throw;
            }

            // Reached only when the call above succeeded; the provider's d builds the full schema
            // list.
            MongoSchemaProvider provider = new MongoSchemaProvider(connection, catalog);
            return provider.d();
        }
        public TableInfo[] GetTables(String catalog, String schema, String table, String[] types)
        {
            // A null type list means both tables and views; each entry is tested against both
            // names, so a repeated entry collects the same objects again.
            if (types == null)
            {
                types = new[] { "TABLE", "VIEW" };
            }

            MetadataCollector collector = new MetadataCollector();

            foreach (var type in types)
            {
                if (StringHelper.lH("TABLE", type))
                {
                    GetBaseTables(catalog, schema, collector);
                }
                if (StringHelper.lH("VIEW", type))
                {
                    GetViews(catalog, schema, collector);
                }
            }

            TableInfo[] tables = collector.e();
            return tables;
        }

        private void GetBaseTables(String catalog, String schema, MetadataCollector collector)
        {
            if (catalog == null)
            {
                catalog = dataConnection.GetCatalogName();
            }

            // Schema resolution takes the given schema, then context.S; if StringHelper.fg still
            // returns true, every schema from GetSchemas is walked.
            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            Connection connection = connections.G(connectionKey);
            MongoSchemaProvider provider = new MongoSchemaProvider(connection, catalog);

            if (StringHelper.fg(schema))
            {
                var schemas = GetSchemas(catalog);

                foreach (var schemaInfo in schemas)
                {
                    try
                    {
                        GetBaseTables(connection, schemaInfo.GetSchemaName(), provider, collector);
                    }
                    catch (Exception ex)
                    {
                        // A failure in one schema is passed to YE with the exception text and 1,
                        // and the loop goes on, so the other schemas still contribute their
                        // tables.
                        connection.YE(StringHelper.cj(ex), 1);
                    }
                }
            }
            else
            {
                GetBaseTables(connection, schema, provider, collector);
            }
        }

        static void GetBaseTables(Connection connection, String schema, ColumnInfoProviderBase provider, MetadataCollector collector)
        {
            // The pooled connection is shared, so a must be called with this schema before the
            // provider lists its tables.
            connection.a(schema);

            collector.I(provider.GetTables(schema));

        }

        /// <summary>
        /// Same schema resolution and per-schema error handling as GetBaseTables, but views come
        /// from a CatalogProvider through GetTableInfos.
        /// </summary>
        private void GetViews(String catalog, String schema, MetadataCollector collector)
        {
            if (catalog == null)
            {
                catalog = dataConnection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            Connection connection = connections.G(connectionKey);
            ColumnInfoProviderBase provider = new CatalogProvider(connection, catalog);


            if (StringHelper.fg(schema))
            {
                var schemas = GetSchemas(catalog);

                foreach (var schemaInfo in schemas)
                {
                    try
                    {
                        AddViews(schemaInfo.GetSchemaName(), connection, provider, collector);
                    }
                    catch (Exception ex)
                    {
                        connection.YE(StringHelper.cj(ex), 1);
                    }
                }
            }
            else
            {
                AddViews(schema, connection, provider, collector);
            }
        }

        static void AddViews(String schema, Connection connection, ColumnInfoProviderBase provider, MetadataCollector collector)
        {
            connection.a(schema);

            collector.I(provider.GetTableInfos(schema));
        }

        public ColumnInfo[] GetColumns(String catalog, String schema, String table, String column)
        {
            if (catalog == null)
            {
                catalog = dataConnection.GetCatalogName();
            }

            if (StringHelper.fg(schema))
            {
                schema = context.S;
            }

            // Unlike table listing, columns need a single database: with no schema and no
            // context.S the call fails rather than walking all schemas.
            if (StringHelper.fg(schema))
            {
                throw ExceptionFactory.y(null, "The Database can't be empty.");
            }

            Connection connection = connections.G(connectionKey);
            connection.a(schema);

            MongoSchemaProvider provider = new MongoSchemaProvider(connection, catalog);

            ColumnInfo[] result = provider.GetColumns(schema, table);
            return result;
        }

        public PrimaryKeyInfo[] GetPrimaryKeys(String catalog, String schema, String table)
        {
            // Primary keys, foreign keys, procedures, functions and their parameters always return
            // a new empty array, never null.
            PrimaryKeyInfo[] result = new PrimaryKeyInfo[0];
            return result;
        }

        public ForeignKeyInfo[] GetForeignKeys(String catalog, String schema, String table, int type)
        {
            ForeignKeyInfo[] result = new ForeignKeyInfo[0];
            return result;
        }

        public IndexInfo[] GetIndexes(String catalog, String schema, String table)
        {
            // Needs the same ExtendedConnection cast as GetCatalogs.
            IndexInfo[] result = ParameterLookup.a((ExtendedConnection)dataConnection, catalog, schema, table);
            return result;
        }

        public SpInfo[] GetProcedures(String catalog, String schema, String procedure)
        {
            SpInfo[] result = new SpInfo[0];
            return result;
        }

        public SpParameterInfo[] GetProcedureParameters(String catalog, String schema, String procedure)
        {
            SpParameterInfo[] result = new SpParameterInfo[0];
            return result;
        }

        public SpInfo[] GetFunctions(String catalog, String schema, String function)
        {
            SpInfo[] result = new SpInfo[0];
            return result;
        }

        public SpParameterInfo[] GetFunctionParameters(String catalog, String schema, String function)
        {
            SpParameterInfo[] result = new SpParameterInfo[0];
            return result;
        }
        #endregion

        #region Execution

        public IDataStatement CreateStatement(SQLQuery query)
        {
            IDataStatement result = new MongoStatement(dataConnection, query);
            return result;
        }

        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            // No preparation step exists; callers always get null.
            PreparedResult result = null;
            return result;
        }

        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int options)
        {
            SQLQuery query = statement.GetQuery();
            SqlParser parser = query.GetQuery();

            // A statement whose table has a schema runs against that database; an unqualified
            // table, or a parse with no statement, falls back to context.S.
            SqlTable table = parser.GetStatement() != null ? parser.GetStatement().GetTable() : null;

            String database;
            
            if (table != null && table.GetSchema() != null)
            {
                database = table.GetSchema();
            }
            else
            {
                database = context.S;
            }

            Connection connection = connections.G(connectionKey);
            // Selecting the database on the shared connection must come before the executor is
            // built, because the executor is handed this same connection.
            connection.a(database);
            

            SqlQueryExecutor executor = new SqlQueryExecutor(dataConnection, connection, parser.GetStatement(), parameters);
            IResultSet rs = executor.ExecuteQuery();

            return rs;
        }

        public void TestConnection()
        {
            var connection = connections.G(connectionKey);

            // Nothing is checked when StringHelper.fg returns true for context.S; only a
            // NotFoundException from a is rewrapped with the credentials hint, other exceptions
            // pass through unchanged.
            try
            {
                if (!StringHelper.fg(context.S))
                {
                    connection.a(context.S);
                }
            }
            catch (NotFoundException ex)
            {
                throw ExceptionFactory.y("executeQuery", "Test connection failed with error: {0}. This could be caused by incorrect credentials or an invalid Database in the connection settings.", StringHelper.cj(ex));
            }
        }

        public void Connect()
        {
            // Replaces any context taken from the pool entry in the constructor, then calls W on
            // the new one.
            context = CommandContext.d(dataConnection);
            context.W();
        }

        public void Disconnect()
        {
            // Only the pool entry for the key is passed to c; context and dataConnection keep
            // their values.
            connections.c(connectionKey);
        }

        #endregion

        #region Unused

        /// <summary>
        /// Reset, auto-commit, transaction, isolation and cancel calls do nothing; the getters
        /// below return null, 0 and false.
        /// </summary>
        public void Reset() { }

        public void SetAutoCommit(Boolean autoCommit) { }

        public void BeginTransaction() { }

        public void CommitTransaction() { }

        public void RollbackTransaction() { }

        public void SetIsolationLevel(int level) { }

        public void CancelQuery(IDataStatement statement) { }

        public IDataAccess GetNext()
        {
            IDataAccess result = null;
            return result;
        }

        public int GetIsolationLevel()
        {
            int result = 0;
            return result;
        }

        public Boolean GetAutoCommit()
        {
            Boolean result = false;
            return result;
        }
        #endregion
    }
}
