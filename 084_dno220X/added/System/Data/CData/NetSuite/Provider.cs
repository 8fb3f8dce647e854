using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.NetSuite
{
    /// <summary>The connection properties, under their normalized names.</summary>
    internal sealed class PropertyMap : Dictionary<string, object>
    {
        public void Set(string name, object value)
        {
            this[name] = value;
        }
    }

    /// <summary>Runs the connection's statements: holds the connection properties and the data connection (GA).</summary>
    internal class ConnectionProvider
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool open;
        private ILogger logger;

        internal int RowsLimit = -1;
        internal Hashtable LastResult = new Hashtable();

        public static void SetTokenStoreFactory(object factory)
        {
        }

        public void SetProperties(IDictionary<string, object> properties)
        {
            foreach (KeyValuePair<string, object> item in properties)
                settings[item.Key] = item.Value == null ? "" : item.Value.ToString();
        }

        public string GetConnectionProperty(string name)
        {
            string value;
            return settings.TryGetValue(StringUtil.NormalizeKey(name), out value) ? value : "";
        }

        public void SetConnectionProperty(string name, string value)
        {
            settings[StringUtil.NormalizeKey(name)] = value;
        }

        public int GetIntProperty(string name, int fallback)
        {
            int value;
            return int.TryParse(GetConnectionProperty(name), out value) ? value : fallback;
        }

        public int GetConnectionTimeout()
        {
            return GetIntProperty("timeout", 60);
        }

        public string GetCatalogName()
        {
            return "CData";
        }

        public bool IsOpen()
        {
            return open;
        }

        public virtual void Open()
        {
            open = true;
        }

        public virtual void Close()
        {
            open = false;
        }

        public void SetLogger(ILogger logger)
        {
            this.logger = logger;
        }

        public bool SupportsOption(DbOptions option, bool fallback)
        {
            return fallback;
        }

        public void SetIsolationLevel(int level) { }

        public void BeginTransaction() { }

        public void SetSchemaSource(object source)
        {
        }

        /// <summary>The Tables (restriction: the table name) and Columns (restriction: the table name) of the provider's data access.</summary>
        public virtual DataTable GetSchema(string collection, string[] restrictions)
        {
            IDataAccess access = dno220X.ProviderCommon.M(new dno220X.GA(settings, null, logger), DataAccessOptions.None);
            string table = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length - 1] : null;
            var result = new DataTable(collection);
            if (string.Equals(collection, "Tables", StringComparison.OrdinalIgnoreCase))
            {
                result.Columns.Add("TABLE_CATALOG");
                result.Columns.Add("TABLE_SCHEMA");
                result.Columns.Add("TABLE_NAME");
                result.Columns.Add("TABLE_TYPE");
                foreach (TableInfo info in access.GetTables(null, null, table, null))
                    result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
                return result;
            }
            if (string.Equals(collection, "Columns", StringComparison.OrdinalIgnoreCase))
            {
                result.Columns.Add("TABLE_NAME");
                result.Columns.Add("COLUMN_NAME");
                result.Columns.Add("DATA_TYPE");
                result.Columns.Add("IS_KEY", typeof(bool));
                foreach (TableInfo info in access.GetTables(null, null, table, null))
                {
                    foreach (ColumnInfo column in access.GetColumns(null, null, info.GetTableName(), null))
                        result.Rows.Add(info.GetTableName(), column.GetColumnName(), dno220X.fqT.e(column.GetDataType()), column.GetIsKey());
                }
                return result;
            }
            throw new ArgumentException("The schema collection " + collection + " is not supported.");
        }

        public string Config(ConfigCommand command)
        {
            return "";
        }

        /// <summary>Runs a statement with its parameters through the provider's data access; its rows come back as a table.</summary>
        public DataTable Execute(string sql, NetSuiteParameterCollection parameters)
        {
            var connection = new dno220X.GA(settings, null, logger);
            IDataAccess access = dno220X.ProviderCommon.M(connection, DataAccessOptions.EnhancedQuery);
            var values = new QueryParameterCollection();
            foreach (NetSuiteParameter parameter in parameters)
            {
                values.Add(new QueryParameter(parameter.ParameterName, (int)parameter.DbType, (int)parameter.Direction, parameter.Value));
            }
            IDataStatement statement = access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0));
            IResultSet result = access.ExecuteQuery(statement, values, 0);
            var table = new DataTable();
            ColumnInfo[] columns = result.GetMetadata();
            foreach (ColumnInfo column in columns) table.Columns.Add(column.GetColumnAlias() ?? column.GetColumnName(), typeof(object));
            while (result.Next())
            {
                var row = new object[columns.Length];
                for (int i = 0; i < columns.Length; i++) row[i] = result.GetValue(i) ?? (object)DBNull.Value;
                table.Rows.Add(row);
            }
            LastResult["rowsaffected"] = result.GetRowsAffected();
            return table;
        }
    }

    /// <summary>The licence context at run time: it keeps no saved licence key.</summary>
    internal sealed class RuntimeLicenseContext : System.ComponentModel.LicenseContext
    {
        public override System.ComponentModel.LicenseUsageMode UsageMode
        {
            get { return System.ComponentModel.LicenseUsageMode.Runtime; }
        }

        public override string GetSavedLicenseKey(Type type, Reflection.Assembly resourceAssembly)
        {
            return null;
        }
    }

    /// <summary>The NetSuite provider of a connection.</summary>
    internal sealed class NetSuiteProvider : ConnectionProvider
    {
        public NetSuiteProvider(object definition) { }
    }

    /// <summary>A config statement given to Config.</summary>
    internal sealed class ConfigCommand
    {
        public readonly string Text;

        public ConfigCommand(string text)
        {
            Text = text;
        }
    }

    /// <summary>What the connection tells about its data source.</summary>
    internal static class ProviderInfo
    {
        public const string DataSourceName = "NetSuite";
        public static readonly object Definition = null;
    }

    /// <summary>The names of the schema collections.</summary>
    internal static class SchemaCollectionNames
    {
        public const string MetaDataCollections = "MetaDataCollections";
    }

    /// <summary>A caller's schema definition as a schema source.</summary>
    internal sealed class SchemaSource
    {
        public readonly ISchemaDefinition Definition;

        public SchemaSource(ISchemaDefinition definition)
        {
            Definition = definition;
        }
    }

    /// <summary>A caller's schema object as a schema source.</summary>
    internal sealed class ObjectSchemaSource
    {
        public readonly object Definition;

        public ObjectSchemaSource(object definition)
        {
            Definition = definition;
        }
    }

    /// <summary>A caller's token store factory.</summary>
    internal sealed class TokenStoreFactoryAdapter
    {
        public TokenStoreFactoryAdapter(object factory)
        {
        }
    }

    /// <summary>Takes the scalar functions callers register (no query of this build resolves them).</summary>
    internal static class FunctionManager
    {
        public static void Register(IFunction function)
        {
        }
    }

    /// <summary>The language of the provider's messages.</summary>
    internal static class Localization
    {
        public static void SetLanguage(string language)
        {
        }
    }

    /// <summary>String helpers of the connection.</summary>
    internal static class StringUtil
    {
        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool EqualsIgnoreCase(string first, string second)
        {
            return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWith(string text, string prefix, bool caseSensitive)
        {
            return text != null && text.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The property name as the provider keys it: lower case, no spaces.</summary>
        public static string NormalizeKey(string name)
        {
            return name == null ? "" : name.Replace(" ", "").ToLowerInvariant();
        }
    }

    /// <summary>An entry of a connection string.</summary>
    internal sealed class ConnectionItem
    {
        public string Key;
        public string Value;
    }

    /// <summary>Walks the entries of a connection string.</summary>
    internal sealed class ItemList
    {
        private readonly List<ConnectionItem> items = new List<ConnectionItem>();
        private int index;

        public ItemList(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            foreach (string key in builder.Keys)
                items.Add(new ConnectionItem { Key = key, Value = builder[key] == null ? null : builder[key].ToString() });
        }

        public ConnectionItem Next()
        {
            return index < items.Count ? items[index++] : null;
        }
    }

    /// <summary>Writes to the log file.</summary>
    internal sealed class LogWriter
    {
        private readonly string path;

        private LogWriter(string path)
        {
            this.path = path;
        }

        public static LogWriter Open(string path)
        {
            return new LogWriter(path);
        }

        public void Write(int level, string message)
        {
            IO.File.AppendAllText(path, DateTime.Now.ToString("o") + " " + message + Environment.NewLine);
        }
    }

    /// <summary>Turns a provider failure into the provider's exception.</summary>
    internal static class ExceptionMapper
    {
        public static Exception Map(Exception e)
        {
            return e is NetSuiteException ? e : new NetSuiteException(e.Message, e);
        }
    }

    /// <summary>A failure of the NetSuite provider.</summary>
    public sealed class NetSuiteException : DbException
    {
        internal NetSuiteException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The licence checks: no key, date or setting passes (the licence data of the product is not here).</summary>
    internal static class LicenseValidator
    {
        public static string GetRuntimeKey(int product, Type type, ref int daysLeft)
        {
            daysLeft = 0;
            return "";
        }

        public static int GetDaysLeft(int product, string runtimeKey)
        {
            return 0;
        }

        public static bool ValidateOemKey(string key)
        {
            return false;
        }

        public static void ValidateRuntimeKey(int product, Type type, string runtimeKey, ref int daysLeft)
        {
            daysLeft = 0;
            throw new System.ComponentModel.LicenseException(type, null, "The runtime license key is not valid.");
        }
    }

    /// <summary>The pooled settings of connection strings.</summary>
    internal sealed class ConnectionPoolManager
    {
        private static readonly ConnectionPoolManager Instance = new ConnectionPoolManager();
        private readonly Dictionary<string, ConnectionPoolInfo> pools = new Dictionary<string, ConnectionPoolInfo>();

        public static ConnectionPoolManager GetInstance()
        {
            return Instance;
        }

        public ConnectionPoolInfo GetPoolInfo(string connectionString)
        {
            ConnectionPoolInfo info;
            lock (pools) return connectionString != null && pools.TryGetValue(connectionString, out info) ? info : null;
        }

        public void ClearPool(string connectionString)
        {
            lock (pools) if (connectionString != null) pools.Remove(connectionString);
        }

        public void ClearAll()
        {
            lock (pools) pools.Clear();
        }
    }

    /// <summary>A pool's settings.</summary>
    internal sealed class ConnectionPoolInfo
    {
        public DbConnectionStringBuilder ConnProps;
    }
}
