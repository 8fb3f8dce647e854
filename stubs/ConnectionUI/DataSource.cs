// Stand-in for Microsoft.Data.ConnectionUI (the data connection dialog library): data sources and their providers.
using System.Collections.Generic;

namespace Microsoft.Data.ConnectionUI
{
    /// <summary>
    /// Holds names only; the library's providers also supply the connection properties object and
    /// the editing control that its dialog shows for them.
    /// </summary>
    public class DataProvider
    {
        public DataProvider(string name, string displayName, string shortDisplayName, string description = null)
        {
            Name = name;
            DisplayName = displayName;
            ShortDisplayName = shortDisplayName;
            Description = description;
        }

        /// <summary>The ADO.NET invariant name of the provider.</summary>
        public string Name { get; }
        public string DisplayName { get; }
        public string ShortDisplayName { get; }
        public string Description { get; }

        public static readonly DataProvider SqlDataProvider = new DataProvider("System.Data.SqlClient", ".NET Framework Data Provider for SQL Server", "SqlClient");
        public static readonly DataProvider OracleDataProvider = new DataProvider("System.Data.OracleClient", ".NET Framework Data Provider for Oracle", "OracleClient");
        public static readonly DataProvider OleDBDataProvider = new DataProvider("System.Data.OleDb", ".NET Framework Data Provider for OLE DB", "OleDb");
        public static readonly DataProvider OdbcDataProvider = new DataProvider("System.Data.Odbc", ".NET Framework Data Provider for ODBC", "Odbc");

        public override string ToString() => DisplayName ?? Name;
    }

    public class DataSource
    {
        public DataSource(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; }
        public string DisplayName { get; }
        public ICollection<DataProvider> Providers { get; } = new List<DataProvider>();

        public static readonly DataSource SqlDataSource = Create("MicrosoftSqlServer", "Microsoft SQL Server", DataProvider.SqlDataProvider);
        public static readonly DataSource OracleDataSource = Create("Oracle", "Oracle Database", DataProvider.OracleDataProvider);
        public static readonly DataSource AccessDataSource = Create("MicrosoftAccess", "Microsoft Access Database File", DataProvider.OleDBDataProvider);
        public static readonly DataSource OdbcDataSource = Create("OdbcDsn", "Microsoft ODBC Data Source", DataProvider.OdbcDataProvider);

        private static DataSource Create(string name, string displayName, DataProvider provider)
        {
            var source = new DataSource(name, displayName);
            source.Providers.Add(provider);
            return source;
        }

        public override string ToString() => DisplayName ?? Name;
    }
}
