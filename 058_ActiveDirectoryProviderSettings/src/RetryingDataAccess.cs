/*
 * Wraps another data access object, forwards calls to it, and repeats a call after reconnecting
 * when it failed because the connection was lost. Most forwarding methods first call
 * EnsureConnection, then delegate inside a try block. The Basic check is used for transaction and
 * catalog metadata calls; the Full check for query execution, connection tests and relational
 * calls. The try block's handler checks the exception's cause and the base class's retry count.
 * With no inner object, each method returns a fixed default instead. ExecuteQuery registers its
 * result sets back to this wrapper so that its next-page hook is attached to them.
 */
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
    internal sealed class RetryingDataAccess : DataAccessBase, IDataAccess, INextPageWatcher, IRelationalDataAccess
    {
        /// <summary>
        /// The wrapped access. It may be null; calls then return the defaults noted below.
        /// </summary>
        private IDataAccess a;
        public RetryingDataAccess(IDataConnection connection, IDataAccess access) : base(connection)
        {
            this.a = access;
        }

        public bool GetAutoCommit()
        {
            // EnsureConnection runs before the try block, so a failure inside it is not retried by
            // this method.
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetAutoCommit();
                }
            }
            catch (ConnectorException af)
            {
                // Only a ConnectorException whose cause chain includes ConnectionLostException is
                // retried, and only while GetRetryCount() is non-zero; any other exception is
                // rethrown unchanged. The retry is a recursive call of the same method, so it
                // repeats EnsureConnection and may retry again. How often that happens depends on
                // what GetRetryCount returns after Reconnect.
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetAutoCommit();
                }
                throw;
            }
            // With no wrapped access, autocommit is reported as on.
            return true;
        }

        public void SetAutoCommit(bool autocommit)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    this.a.SetAutoCommit(autocommit);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    // After Reconnect the same autocommit value is issued again, this time to the
                    // new connection.
                    this.SetAutoCommit(autocommit);
                }
                else
                {
                    throw;
                }
            }
        }

        public void BeginTransaction()
        {
            // Transaction calls use the same pattern: after a lost connection, the call is issued
            // again on the new connection.
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    this.a.BeginTransaction();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.BeginTransaction();
                }
                else
                {
                    throw;
                }
            }
        }

        public void CommitTransaction()
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    this.a.CommitTransaction();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.CommitTransaction();
                }
                else
                {
                    throw;
                }
            }
        }

        public void RollbackTransaction()
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    this.a.RollbackTransaction();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.RollbackTransaction();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Exposes the wrapped access, or null if none was given.
        /// </summary>
        public IDataAccess GetNext()
        {
            return this.a;
        }

        public int GetIsolationLevel()
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetIsolationLevel();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetIsolationLevel();
                }
                throw;
            }
            // With no wrapped access, -1 is returned.
            return -1;
        }

        public void SetIsolationLevel(int isolationLevel)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    this.a.SetIsolationLevel(isolationLevel);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.SetIsolationLevel(isolationLevel);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Cancellation is forwarded directly, with no connection check and no retry.
        /// </summary>
        public void CancelQuery(IDataStatement statement)
        {
            if (this.a != null)
            {
                this.a.CancelQuery(statement);
            }
        }

        /// <summary>
        /// Reset does nothing in this wrapper and is not forwarded.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// The metadata lookups from here on follow the retry pattern, and return an empty array
        /// rather than null when there is no wrapped access.
        /// </summary>
        public CatalogInfo[] GetCatalogs()
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetCatalogs();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetCatalogs();
                }
                throw;
            }
            return new CatalogInfo[0];
        }

        public SchemaInfo[] GetSchemas(String catalog)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetSchemas(catalog);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetSchemas(catalog);
                }
                throw;
            }
            return new SchemaInfo[0];
        }

        /// <summary>
        /// All arguments, including the types filter, are passed through unchanged, on the first
        /// attempt and on retry.
        /// </summary>
        public TableInfo[] GetTables(String catalog, String schema, String tablePattern, String[] types)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetTables(catalog, schema, tablePattern, types);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetTables(catalog, schema, tablePattern, types);
                }
                throw;
            }
            return new TableInfo[0];
        }

        public ColumnInfo[] GetColumns(String catalog, String schema, String tablePattern, String columnPattern)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetColumns(catalog, schema, tablePattern, columnPattern);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetColumns(catalog, schema, tablePattern, columnPattern);
                }
                throw;
            }
            return new ColumnInfo[0];
        }

        /// <summary>
        /// Key lookups are forwarded with no connection check and no retry, and return null when
        /// there is no wrapped access.
        /// </summary>
        public PrimaryKeyInfo[] GetPrimaryKeys(String catalog, String schema, String tablePattern)
        {
            if (this.a != null)
            {
                return this.a.GetPrimaryKeys(catalog, schema, tablePattern);
            }
            return null;
        }

        public ForeignKeyInfo[] GetForeignKeys(String catalog, String schema, String tablePattern, int direction)
        {
            if (this.a != null)
            {
                return this.a.GetForeignKeys(catalog, schema, tablePattern, direction);
            }
            return null;
        }

        public IndexInfo[] GetIndexes(String catalog, String schema, String tablePattern)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetIndexes(catalog, schema, tablePattern);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetIndexes(catalog, schema, tablePattern);
                }
                throw;
            }
            return new IndexInfo[0];
        }

        public SpInfo[] GetProcedures(String catalog, String schema, String procedurePattern)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetProcedures(catalog, schema, procedurePattern);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetProcedures(catalog, schema, procedurePattern);
                }
                throw;
            }
            return new SpInfo[0];
        }

        public SpParameterInfo[] GetProcedureParameters(String catalog, String schema, String procedurePattern)
        {
            EnsureConnection(ConnectionCheck.Basic);
            try 
            {
                if (this.a != null)
                {
                    return this.a.GetProcedureParameters(catalog, schema, procedurePattern);
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    return this.GetProcedureParameters(catalog, schema, procedurePattern);
                }
                throw;
            }
            return new SpParameterInfo[0];
        }

        /// <summary>
        /// Statement creation and preparation are forwarded with no connection check and no retry;
        /// null means there is no wrapped access.
        /// </summary>
        public IDataStatement CreateStatement(SQLQuery query)
        {
            if (this.a != null)
            {
                return this.a.CreateStatement(query);
            }
            return null;
        }

        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            if (this.a != null)
            {
                return this.a.PrepareQuery(statement);
            }
            return null;
        }

        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int timeout)
        {
            // Query execution uses the Full check rather than Basic.
            EnsureConnection(ConnectionCheck.Full);
            try 
            {
                if (this.a != null)
                {
                    IResultSet resultSet = this.a.ExecuteQuery(statement, parameters, timeout);
                    if (resultSet != null)
                    {
                        // Registering this wrapper as the result set's next-page watcher attaches
                        // OnNextPage below to each result set returned through it. A null result
                        // is returned as it is.
                        resultSet.AddNextPageWatcher(this);
                    }
                    return resultSet;
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    // The retried execution sends the same statement, parameters and timeout to
                    // the wrapped access after reconnecting.
                    return this.ExecuteQuery(statement, parameters, timeout);
                }
                throw;
            }
            return null;
        }

        /// <summary>
        /// A connection test runs the Full check before asking the wrapped access, and a lost
        /// connection is retried as in the other methods.
        /// </summary>
        public void TestConnection()
        {
            EnsureConnection(ConnectionCheck.Full);
            try 
            {
                if (this.a != null)
                {
                    this.a.TestConnection();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.TestConnection();
                }
                else
                {
                    throw;
                }
            }
        }

        public void Connect()
        {
            // Connect calls PrepareConnect instead of EnsureConnection, then retries a lost
            // connection in the same way as the other methods.
            PrepareConnect();
            try 
            {
                if (this.a != null)
                {
                    this.a.Connect();
                }
            }
            catch (ConnectorException af)
            {
                if (StringUtilities.IsCausedBy(af, typeof(ConnectionLostException)) && this.GetRetryCount() != 0)
                {
                    this.Reconnect();
                    this.Connect();
                }
                else
                {
                    throw;
                }
            }
        }

        public void Disconnect()
        {
            // Disconnect is forwarded directly, with no connection check and no retry.
            if (this.a != null)
            {
                this.a.Disconnect();
            }
        }

        public void OnNextPage(Object session)
        {
            // The "_nextpage_ensureoauth" property counts as true when it is not set, so
            // EnsureOAuth runs on each OnNextPage call unless the property turns it off.
            if (StringUtilities.ToBoolean(this.GetProperty("_nextpage_ensureoauth"), true))
            {
                EnsureOAuth();
            }
        }

        /// <summary>
        /// Nothing is done at page end.
        /// </summary>
        public void OnPageEnd(PageInfo info)
        {
        }

        public IResultSet GetRelationalCatalogs(String entityName)
        {
            // Relational calls are forwarded only when the wrapped access implements
            // IRelationalDataAccess, and otherwise return null. They have no retry handler.
            EnsureConnection(ConnectionCheck.Full);
            if (this.a is IRelationalDataAccess)
            {
                return ((IRelationalDataAccess)this.a).GetRelationalCatalogs(entityName);
            }
            return null;
        }

        public IResultSet GetRelationalUsers(String entityName)
        {
            EnsureConnection(ConnectionCheck.Full);
            if (this.a is IRelationalDataAccess)
            {
                return ((IRelationalDataAccess)this.a).GetRelationalUsers(entityName);
            }
            return null;
        }

        public void ChangeCatalog(String catalogName)
        {
            EnsureConnection(ConnectionCheck.Full);
            // If the wrapped access lacks relational support, this method does nothing after the
            // connection check.
            if (this.a is IRelationalDataAccess)
            {
                ((IRelationalDataAccess)this.a).ChangeCatalog(catalogName);
            }
        }
    }
}
