using System;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// The part's data connection: the connection properties (from a "name=value;..." text, names without
    /// regard to case) and the schema readers, which list the
    /// tables and columns of the part's table catalog (JiraTables).
    /// </summary>
    internal partial class DataConnectionBase : Xp {
        private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

        public DataConnectionBase(string connectionString) {
            foreach (string pair in (connectionString ?? "").Split(';')) {
                int equals = pair.IndexOf('=');
                if (equals > 0) {
                    properties.Put(pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim());
                }
            }
        }

        public string GetCatalogName() {
            return "EvdeFen";
        }

        public string GetSchemaName() {
            return "JIRA";
        }

        public ItemList<string> ListConnectionPropertyNames() {
            ItemList<string> names = new ItemList<string>();
            foreach (string name in properties.Keys) {
                names.Add(name);
            }
            return names;
        }

        public string GetConnectionProperty(string name) {
            return name == null ? null : properties.Get(name);
        }

        public void SetConnectionProperty(string name, string value) {
            properties.Put(name, value);
        }

        public CatalogInfo[] GetCatalogs() {
            return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
        }

        public SchemaInfo[] GetSchemas(string catalog) {
            return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
        }

        public TableInfo[] GetTables(string catalog, string schema, string table) {
            return JiraTables.List(GetCatalogName(), GetSchemaName(), table);
        }

        public TableInfo[] GetViews(string catalog, string schema, string view) {
            return new TableInfo[0];
        }

        public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            return JiraTables.Columns(GetCatalogName(), GetSchemaName(), table);
        }

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
            return new SpInfo[0];
        }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
            return new SpParameterInfo[0];
        }

        public object GetDbOption(DbOptions option) {
            return null;
        }

        public void RegisterFunction(IFunction function) {
        }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
            return null;
        }

        public ILogger GetLogger() {
            return null;
        }

        public NormalizationOption Bc() {
            return NormalizationOption.BuildNormalizationOption("ResolveTableAlias");
        }

        public FormulaEvaluationContext Bu() {
            return null;
        }

        /// <summary>An option as a number, or the default when it is not set.</summary>
        internal int gg(DbOptions option, int defaultValue) {
            object value = GetDbOption(option);
            return value == null ? defaultValue : Convert.ToInt32(value);
        }

        /// <summary>An option as a flag, or the default when it is not set.</summary>
        internal bool gv(DbOptions option, bool defaultValue) {
            object value = GetDbOption(option);
            return value == null ? defaultValue : Convert.ToBoolean(value);
        }

        /// <summary>A connection property as a flag, or the default when it is not set.</summary>
        internal bool vI(string name, bool defaultValue) {
            return gp.vb(GetConnectionProperty(name), defaultValue);
        }

        /// <summary>The connection's table-type extension (none: tables and views only).</summary>
        internal ITableTypeExtension vb() {
            return null;
        }

        /// <summary>The last batch the connection ran: null, as no batch here records itself.</summary>
        internal LastBatchInfo Bx() {
            return null;
        }

        /// <summary>The provider of the connection's own tables (LastResultInfo).</summary>
        internal LastResultInfoProvider Bf() {
            return new LastResultInfoProvider(this);
        }

        /// <summary>Whether the link filters of the data access (LinkFilterDataAccess) are off: they are on.</summary>
        internal bool ii() {
            return false;
        }

        /// <summary>The columns of a table, as a column set.</summary>
        internal VBE h(string catalog, string schema, string tableName) {
            return new VBE(GetColumns(catalog, schema, tableName));
        }

        /// <summary>The tables whose name matches (all when null).</summary>
        internal TableInfo[] l(string catalog, string schema, string tableName, object types, KA listOptions) {
            return GetTables(catalog, schema, tableName);
        }

        /// <summary>Writes a message of a level and category to the trace (with its prefix).</summary>
        internal void n(string message, int level, string category, string prefix)
        {
            System.Diagnostics.Trace.WriteLine(prefix + message, category);
        }

        /// <summary>Whether repeated values of a row collapse into one column (off).</summary>
        internal bool w()
        {
            return false;
        }
    }

    /// <summary>
    /// The JIRA connection: the data connection that the system tables read.
    /// </summary>
    internal partial class Jira : DataConnectionBase {
        private IDataAccess dataAccess;

        public Jira(string connectionString) : base(connectionString) {
        }

        public IDataAccess GetDataAccess() {
            return dataAccess;
        }

        internal void SetDataAccess(IDataAccess access) {
            dataAccess = access;
        }

        public bool GetDbOptionBoolean(DbOptions option, bool defaultValue) {
            return gv(option, defaultValue);
        }

        public object GetDbOptionObject(DbOptions option) {
            return GetDbOption(option);
        }

        public string GetDbOptionString(DbOptions option) {
            return GetDbOptionString(option, null);
        }

        public string GetDbOptionString(DbOptions option, string defaultValue) {
            object value = GetDbOption(option);
            return value == null ? defaultValue : Convert.ToString(value);
        }

        public string[] GetDbOptionStrings(DbOptions option, string[] defaultValue) {
            object value = GetDbOption(option);
            return value == null ? defaultValue : value as string[] ?? Convert.ToString(value).Split(',');
        }

        public ITableTypeExtension GetTableTypeExtension() {
            return vb();
        }

        /// <summary>The folder for the connection's temporary files (the system's temporary folder).</summary>
        public string GetTemporaryPath() {
            return Path.GetTempPath();
        }

        public bool HasSQLCapability(string capability) {
            return false;
        }

        public bool IsCredentialConnectionProperty(string name) {
            return JiraTables.IsOneOf(name, "User", "Password", "APIToken", "OAuthClientSecret", "OAuthAccessToken");
        }

        public bool IsHiddenConnectionProperty(string name) {
            return name != null && name.StartsWith("_", StringComparison.Ordinal);
        }

        public bool IsSensitiveConnectionProperty(string name) {
            return IsCredentialConnectionProperty(name);
        }
    }

    /// <summary>A metadata view of a data connection (its tables and columns).</summary>
    internal sealed class ConnectionMetadataView : IDataMetadata {
        private readonly IDataConnection connection;

        public ConnectionMetadataView(IDataConnection connection) {
            this.connection = connection;
        }

        public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) {
            return connection.GetColumns(catalog, schema, table);
        }

        public TableInfo[] GetTableMetadata(string catalog, string schema, string table) {
            return connection.GetTables(catalog, schema, table);
        }

        public TableInfo[] GetViewMetadata(string catalog, string schema, string table) {
            return connection.GetViews(catalog, schema, table);
        }

        public SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure) {
            return connection.GetProcedureParameters(catalog, schema, procedure);
        }

        public string GetDefaultCatalog() {
            return connection.GetCatalogName();
        }

        public string GetDefaultSchema() {
            return connection.GetSchemaName();
        }
    }

    /// <summary>An error that may go away when the call is tried again (h reports it, M tells whether to retry).</summary>
    internal interface IRetryableError {
        void h(Exception ex);
        bool M(Exception cause);
    }
}
