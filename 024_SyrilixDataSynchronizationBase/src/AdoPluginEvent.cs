/*
 * Carries one provider event to the plugins: its type, the provider that raised it, and whichever
 * ADO.NET objects that stage has, such as adapter, table, command, connection or error. Plugins
 * can also replace the connection.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class AdoPluginEvent
    {
        public AdoEventType Type { get; set; }

        public string ProviderId { get; set; }

        public string ProviderName { get; set; }

        public DbDataAdapter Adapter { get; set; }

        public DataTable Table { get; set; }

        public DbCommand SelectCommand { get; set; }

        public Exception Error { get; set; }

        public DbConnection Connection { get; set; }

        public string ConnectionString { get; set; }

        public string ConnectionFileVersion { get; set; }

        public override string ToString()
        {
            // For example, "Syrilix.Ftp.Provider -> BeforeRead".
            return $"{ProviderId} -> {Type}";
        }
    }
}
