using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace EvdeFen.Sql
{
    /// <summary>The ADO.NET connection base of the provider: the connection string, the properties it sets, and the
    /// provider (ConnectionProvider) that runs the statements.</summary>
    public abstract class CDataConnection : DbConnection
    {
        internal string connectionStringValue = "";
        internal System.Data.CData.NetSuite.ConnectionProvider provider;
        internal readonly System.Data.CData.NetSuite.PropertyMap properties = new System.Data.CData.NetSuite.PropertyMap();
        internal System.Data.CData.NetSuite.LogHandler logHandler;
        internal Delegate syncTransformSchemaHandler;
        internal Delegate syncTransformRowHandler;
        internal object customLogger;

        internal abstract DbConnectionStringBuilder ConnString { get; }
        internal abstract System.Data.CData.NetSuite.ConnectionProvider DataConnection { get; }
        internal abstract void Initialize();

        internal void ResetProvider()
        {
            if (provider != null) provider.Close();
            provider = null;
            properties.Clear();
        }

        public override void Open()
        {
            DataConnection.Open();
        }

        public override void Close()
        {
            if (provider != null) provider.Close();
        }

        internal Hashtable GetProviderLastResult()
        {
            return DataConnection.LastResult;
        }

        internal void TestProviderConnection()
        {
            Open();
        }

        internal System.Data.DataTable GetProviderSchema(string collection, string[] restrictions)
        {
            return DataConnection.GetSchema(collection, restrictions);
        }

        internal string ExecuteConfig(System.Data.CData.NetSuite.ConfigCommand command)
        {
            return DataConnection.Config(command);
        }
    }
}
