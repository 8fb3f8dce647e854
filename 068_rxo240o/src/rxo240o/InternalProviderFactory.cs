using System;
using System.Data.Common;
using System.Security.Permissions;


namespace rxo240o
{
    /// <summary>
    /// Factory that hands out this driver's ADO.NET objects. The one shared instance is in y.
    /// </summary>
    internal class InternalProviderFactory : DbProviderFactory
    {
        //==================================================================================
        // Singleton pattern
        //==================================================================================
        public static InternalProviderFactory y = null;
        public static Object led = new object();

        private InternalProviderFactory() { }

        /// <summary>
        /// A static constructor runs only once, so the lock and the null check only guard against y
        /// being assigned twice.
        /// </summary>
        static InternalProviderFactory()
        {
            lock (led)
            {
                if (y == null)
                {
                    y = new InternalProviderFactory();
                }
            }
        }

        /// <summary>
        /// Reports false here, even though CreateDataSourceEnumerator still returns an object.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator
        {
            get { return false; }
        }

        public override DbCommand CreateCommand()
        {
            return new InternalCommand();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new InternalCommandBuilder();
        }

        public override DbConnection CreateConnection()
        {
            return new CCA();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new InternalDataAdapter();
        }

        public override DbDataSourceEnumerator CreateDataSourceEnumerator()
        {
            return new InternalDataSourceEnumerator();
        }

        public override DbParameter CreateParameter()
        {
            return new InternalParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new InternalConnectionStringBuilder();
        }
    }
}
