/*
 * Provides the one DbProviderFactory instance, held in y and created by the static constructor
 * under a lock on led, through which ADO.NET callers get new command, command builder, connection,
 * adapter, parameter, enumerator and connection-string builder objects for this provider.
 */
using System;
using System.Data.Common;
using System.Security.Permissions;


namespace rxo240o
{
    internal class CCg : DbProviderFactory
    {
        //==================================================================================
        // Singleton pattern
        //==================================================================================
        public static CCg y = null;
        public static Object led = new object();

        private CCg() { }

        static CCg()
        {
            lock (led)
            {
                if (y == null)
                {
                    y = new CCg();
                }
            }
        }

        /// <summary>
        /// Always false, so generic ADO.NET code that checks this property first will not ask for
        /// an enumerator.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator
        {
            get { return false; }
        }

        /// <summary>
        /// Every Create method returns a new object on each call; none is cached or shared.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            return new CCU();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new CCR();
        }

        public override DbConnection CreateConnection()
        {
            return new CCA();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new CCO();
        }

        public override DbDataSourceEnumerator CreateDataSourceEnumerator()
        {
            return new CCB();
        }

        public override DbParameter CreateParameter()
        {
            return new CfN();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new CCx();
        }
    }
}
