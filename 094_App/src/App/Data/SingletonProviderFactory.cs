/*
 * Provides one shared DbProviderFactory. Each Create method returns a new ServiceNow command,
 * command builder, connection, data adapter, data source enumerator, parameter or connection
 * string builder, typed as its ADO.NET base class. The static constructor creates the only
 * instance, and the private constructor keeps other code from creating more.
 */
using EvdeFen.Sql;
using System.CodeDom.Compiler;
using System.Data.Common;
using System.Runtime.ConstrainedExecution;

namespace App.Data
{
    /// <summary>
    /// Factory for the Mirorel connection, command, parameter, adapter, builder and enumerator types,
    /// reached through the single Instance.
    /// </summary>
    internal class SingletonProviderFactory : System.Data.Common.DbProviderFactory
    {
        /// <summary>
        /// Set by the static constructor, which the runtime runs before this field is first read,
        /// so readers see a non-null factory.
        /// </summary>
        public static SingletonProviderFactory Instance;

        public static object SyncRoot;
        private SingletonProviderFactory()
        {
        }

        static SingletonProviderFactory()
        {
            Instance = null;
            SyncRoot = new object();
            // Instance was set to null on the line above, so this check always passes and one
            // factory is created under the lock.
            lock (SyncRoot)
            {
                if (Instance == null)
                {
                    Instance = new SingletonProviderFactory();
                }
            }
        }

        /// <summary>
        /// Tells callers that ask before creating an enumerator that this factory reports no
        /// enumerator support.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator
        {
            get
            {
                return false;
            }
        }

        public override System.Data.Common.DbCommand CreateCommand()
        {
            System.Data.Common.DbCommand command = new System.Data.CData.ServiceNow.ServiceNowCommand();
            return command;
        }

        public override System.Data.Common.DbCommandBuilder CreateCommandBuilder()
        {
            System.Data.Common.DbCommandBuilder builder = new System.Data.CData.ServiceNow.ServiceNowCommandBuilder();
            return builder;
        }

        public override System.Data.Common.DbConnection CreateConnection()
        {
            System.Data.Common.DbConnection connection = new System.Data.CData.ServiceNow.ServiceNowConnection();
            return connection;
        }

        public override System.Data.Common.DbDataAdapter CreateDataAdapter()
        {
            System.Data.Common.DbDataAdapter adapter = new System.Data.CData.ServiceNow.ServiceNowDataAdapter();
            return adapter;
        }

        public override System.Data.Common.DbDataSourceEnumerator CreateDataSourceEnumerator()
        {
            System.Data.Common.DbDataSourceEnumerator enumerator = new System.Data.CData.ServiceNow.ServiceNowDataSourceEnumerator();
            return enumerator;
        }

        public override System.Data.Common.DbParameter CreateParameter()
        {
            System.Data.Common.DbParameter parameter = new System.Data.CData.ServiceNow.ServiceNowParameter();
            return parameter;
        }

        public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            System.Data.Common.DbConnectionStringBuilder builder = new System.Data.CData.ServiceNow.ServiceNowConnectionStringBuilder();
            return builder;
        }
    }
}
