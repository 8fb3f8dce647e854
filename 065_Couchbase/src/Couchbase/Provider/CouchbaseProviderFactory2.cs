/*
 * ADO.NET provider factory for the Couchbase provider types. Each Create method returns a new
 * object of the matching Couchbase class, and the static constructor builds one shared factory
 * that callers reach through Instance.
 */
using System;
using System.Data.Common;
using System.Data.CData.Couchbase;
namespace Couchbase.Provider
{
    internal class CouchbaseProviderFactory2 : DbProviderFactory
    {
        /// <summary>
        /// Returns false, so generic code that checks this before calling
        /// CreateDataSourceEnumerator will not ask for an enumerator.
        /// </summary>
        public override Boolean CanCreateDataSourceEnumerator {
            get {
                Boolean canCreate = false;
                return canCreate;
            }
        }
        public static CouchbaseProviderFactory2 Instance;
        public static object SyncRoot;
        /// <summary>
        /// Runs once before the type is first used, so Instance is set before any caller reads it.
        /// SyncRoot is created first because the lock needs it.
        /// </summary>
        static CouchbaseProviderFactory2()
        {
            Instance = null;
            SyncRoot = new object();
            lock (SyncRoot)
            {
                if (Instance == null)
                {
                    Instance = new CouchbaseProviderFactory2();
                }
            }
        }
        public override DbCommand CreateCommand()
        {
            DbCommand command = new CouchbaseCommand2();
            return command;
        }
        public override DbCommandBuilder CreateCommandBuilder()
        {
            DbCommandBuilder commandBuilder = new CouchbaseCommandBuilder();
            return commandBuilder;
        }
        public override DbConnection CreateConnection()
        {
            DbConnection connection = new CouchbaseConnection2();
            return connection;
        }
        public override DbDataAdapter CreateDataAdapter()
        {
            DbDataAdapter adapter = new CouchbaseDataAdapter();
            return adapter;
        }
        public override DbDataSourceEnumerator CreateDataSourceEnumerator()
        {
            DbDataSourceEnumerator enumerator = new CouchbaseDataSourceEnumerator();
            return enumerator;
        }
        public override DbParameter CreateParameter()
        {
            DbParameter parameter = new CouchbaseParameter();
            return parameter;
        }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            DbConnectionStringBuilder builder = new CouchbaseConnectionStringBuilder2();
            return builder;
        }
        /// <summary>
        /// Private, so outside code cannot create factories and must use Instance.
        /// </summary>
        private CouchbaseProviderFactory2()
        {
        }
    }
}
