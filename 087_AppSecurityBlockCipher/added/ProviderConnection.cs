using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// A connection of the Quandl provider: its settings (parsed from a connection string), the values it keeps
    /// between commands (Tn), the catalog the SQL engine asks for (GetTables/GetViews run ViewsListCommand,
    /// GetColumns runs DatasetMetadataCommand) and the HTTP requests its commands send (Send).
    /// </summary>
    internal class ProviderConnection : IDataConnection
    {
        private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ItemList<string> propertyNames = new ItemList<string>();
        private readonly PropertyStore store = new PropertyStore();

        public ProviderConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? "";
            foreach (string key in builder.Keys)
            {
                SetConnectionProperty(key, Convert.ToString(builder[key], CultureInfo.InvariantCulture));
            }
        }

        public PropertyStore Tn()
        {
            return store;
        }

        public string GetCatalogName()
        {
            return ProviderInfo.ProductName;
        }

        public string GetSchemaName()
        {
            return ProviderInfo.ProductName;
        }

        public ItemList<string> ListConnectionPropertyNames()
        {
            return new ItemList<string>(propertyNames);
        }

        public string GetConnectionProperty(string name)
        {
            return properties.Get(name);
        }

        public void SetConnectionProperty(string name, string value)
        {
            if (!properties.Contains(name))
            {
                propertyNames.Add(name);
            }
            properties.Put(name, value);
        }

        public CatalogInfo[] GetCatalogs()
        {
            return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
        }

        public SchemaInfo[] GetSchemas(string catalog)
        {
            return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
        }

        /// <summary>The datasets of the database; Quandl's datasets are views, so tables and views list the same.</summary>
        public TableInfo[] GetTables(string catalog, string schema, string table)
        {
            return GetViews(catalog, schema, table);
        }

        public TableInfo[] GetViews(string catalog, string schema, string view)
        {
            RequestContext context = new RequestContext(this, new DataNode());
            new ViewsListCommand().Execute(context);
            ItemList<TableInfo> tables = new ItemList<TableInfo>();
            foreach (DataNode row in context.Rows)
            {
                if (view == null || StringHelper.QK(view, row.xE("Tablename")))
                {
                    tables.Add(new TableInfo(row.xE("BaseCatalogName"), row.xE("BaseSchemaName"), row.xE("Tablename"), row.xE("TableType"), null, null, false, null));
                }
            }
            return tables.ToArray(typeof(TableInfo));
        }

        /// <summary>The columns of a dataset as its metadata gives them, with the pseudo columns (hidden) after them.</summary>
        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            DataNode input = new DataNode();
            input.sN("tablename", table);
            RequestContext context = new RequestContext(this, input);
            new DatasetMetadataCommand().Execute(context);
            ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
            foreach (DataNode row in context.Rows)
            {
                string type = row.xE("DataTypeName");
                DbType dbType = StringHelper.QK(type, "date") ? DbType.Date : StringHelper.QK(type, "double") ? DbType.Double : DbType.String;
                bool pseudo = StringHelper.QI(row.xE("IsPseudoColumn"), false);
                List<string> extra = new List<string> { "native type", type, "values", row.xE("values") };
                columns.Add(new ColumnInfo(columns.Size(), GetCatalogName(), GetSchemaName(), row.xE("TableName"), row.xE("ColumnName"), (int)dbType, 0, 0, 0, false, false, pseudo, true, true, false, false, null, null, extra));
            }
            return columns.ToArray(typeof(ColumnInfo));
        }

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return new SpInfo[0];
        }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return new SpParameterInfo[0];
        }

        public object GetDbOption(DbOptions option)
        {
            return null;
        }

        public void RegisterFunction(IFunction function)
        {
            throw new NotSupportedException("The Quandl connection has no functions of its own.");
        }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement)
        {
            return null;
        }

        public ILogger GetLogger()
        {
            return null;
        }

        /// <summary>
        /// Sends the GET request of the options (url; Timeout in seconds; ProxyAutoDetect=false with ProxyServer and
        /// ProxyPort for a proxy) and gives the body and HTTP status, of an error answer too.
        /// </summary>
        protected internal virtual byte[] Send(DataNode options, out int status)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(options.xE("url"));
            request.Method = "GET";
            int timeout;
            if (int.TryParse(options.xE("Timeout"), NumberStyles.Integer, CultureInfo.InvariantCulture, out timeout) && timeout > 0)
            {
                request.Timeout = timeout * 1000;
            }
            if (!StringHelper.QI(options.xE("ProxyAutoDetect"), true))
            {
                int port;
                request.Proxy = StringHelper.Oj(options.xE("ProxyServer")) ? null : new WebProxy(options.xE("ProxyServer"), int.TryParse(options.xE("ProxyPort"), out port) ? port : 80);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    throw new ProviderException("500", "The request to " + request.RequestUri.Host + " failed: " + e.Message);
                }
            }
            using (response)
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                status = (int)response.StatusCode;
                return body.ToArray();
            }
        }
    }

    /// <summary>An error of the provider or of the service, with its code.</summary>
    internal class ProviderException : Exception
    {
        public readonly string Code;

        public ProviderException(string code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>The string helpers the commands call.</summary>
    internal static class StringHelper
    {
        /// <summary>Null or empty.</summary>
        public static bool Oj(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>Equal, ignoring case.</summary>
        public static bool QK(string left, string right)
        {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The value as a flag ("true"/"false" in any case), else dflt.</summary>
        public static bool QI(string value, bool dflt)
        {
            bool flag;
            return value != null && bool.TryParse(value.Trim(), out flag) ? flag : dflt;
        }

        /// <summary>The simple form of a name: each character other than a letter, digit or underscore becomes an underscore.</summary>
        public static string gg(string name)
        {
            StringBuilder simple = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                simple.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            }
            return simple.ToString();
        }

        /// <summary>Splits a list at separator (null gives none), trimming the parts and dropping empty ones when asked.</summary>
        public static string[] T(string value, bool trim, char separator, bool dropEmpty, bool unquote)
        {
            ItemList<string> parts = new ItemList<string>();
            foreach (string part in (value ?? "").Split(separator))
            {
                string item = trim ? part.Trim() : part;
                if (unquote && item.Length > 1 && item[0] == '"' && item[item.Length - 1] == '"')
                {
                    item = item.Substring(1, item.Length - 2);
                }
                if (!dropEmpty || item.Length > 0)
                {
                    parts.Add(item);
                }
            }
            return parts.ToArray(typeof(string));
        }

        /// <summary>Copies the values of source into target; a name target has keeps its values unless overwrite.</summary>
        public static void ho(DataNode source, DataNode target, bool overwrite)
        {
            foreach (KeyValuePair<string, ItemList<string>> entry in source)
            {
                if (overwrite || !target.Contains(entry.Key))
                {
                    target.Put(entry.Key, new ItemList<string>(entry.Value));
                }
            }
        }

        /// <summary>Sets where the service's error message and code stand in its answers.</summary>
        public static void hx(DataNode options, string[] messagePaths, string[] codePaths)
        {
            options.Put("ErrorMessagePath", new ItemList<string>(messagePaths));
            options.Put("ErrorCodePath", new ItemList<string>(codePaths));
        }
    }

    /// <summary>Name comparisons and error texts.</summary>
    internal static class KeyMatcher
    {
        public static bool QK(string left, string right)
        {
            return StringHelper.QK(left, right);
        }

        public static bool EqualsIgnoreCase(string left, string right)
        {
            return StringHelper.QK(left, right);
        }

        public static string GetMessage(Exception e)
        {
            return e.Message;
        }
    }

    internal static class ProviderUtils
    {
        /// <summary>Copies the connection's settings into the options of a request (Timeout, the proxy settings, ...).</summary>
        public static void p(DataNode options, IDataConnection connection)
        {
            foreach (string name in connection.ListConnectionPropertyNames())
            {
                options.sN(name, connection.GetConnectionProperty(name));
            }
        }

        /// <summary>Whether views are asked for: no TableType input, or one that lists VIEW.</summary>
        public static bool OW(RequestContext context)
        {
            string types = context.xd("TableType");
            if (StringHelper.Oj(types))
            {
                return true;
            }
            foreach (string type in StringHelper.T(types, true, ',', true, false))
            {
                if (StringHelper.QK(type, "VIEW"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
