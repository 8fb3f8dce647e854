/*
 * Serves as an ADO.NET provider factory in which each Create method returns a new Internal*
 * object; one shared instance is exposed through the static Instance field.
 */
using System.Data.Common;

namespace App.Cryptography {
    internal class SingletonProviderFactory : DbProviderFactory {
        public static SingletonProviderFactory Instance = null;

        public static object syncLock = new object();

        /// <summary>
        /// Private so that outside code cannot build more instances; only the static constructor
        /// creates one.
        /// </summary>
        private SingletonProviderFactory() {
        }

        /// <summary>
        /// The runtime runs this once before the type is first used, so Instance is assigned before
        /// any outside code can read it.
        /// </summary>
        static SingletonProviderFactory() {
            lock (syncLock) {
                if (Instance == null) {
                    Instance = new SingletonProviderFactory();
                }
            }
        }

        /// <summary>
        /// Callers that check this flag will not ask for an enumerator, although
        /// CreateDataSourceEnumerator itself still builds one.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator {
            get {
                return false;
            }
        }

        public override DbCommand CreateCommand() {
            return new InternalCommand();
        }

        public override DbCommandBuilder CreateCommandBuilder() {
            return new InternalCommandBuilder();
        }

        public override DbConnection CreateConnection() {
            return new InternalConnection();
        }

        public override DbDataAdapter CreateDataAdapter() {
            return new InternalDataAdapter();
        }

        public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
            return new InternalDataSourceEnumerator();
        }

        public override DbParameter CreateParameter() {
            return new InternalParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
            return new InternalConnectionStringBuilder();
        }
    }
}
