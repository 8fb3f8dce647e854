/*
 * Commands that serve a data provider over the Quandl REST API: a shared base prepares request
 * options from the context and connection, then subclasses either hand off a database download,
 * list views as rows, or turn a dataset's metadata into column rows. CommandBase.Initialize must
 * run first in each Execute, because it sets Options, Connection, ApiKey and DatabaseCode, which
 * every later URL builder reads. When no database code is configured, one is fetched from the API
 * and stored on the connection's Tn() store, so later commands on the same connection can reuse
 * it. The metadata and view commands pass themselves as the response handler, so their rows are
 * emitted from HandleResponse callbacks.
 */
using System;

using System.Linq;
using System.Data;

namespace App.Security.BlockCipher
{
    internal class ConnectionValidator
    {

        /// <summary>
        /// Copies the APIKey and DatabaseCode connection properties into options and always sets
        /// the API base URL; Initialize calls it before reading any of those options back. Throws
        /// ProviderException "500" when DatabaseCode matches WIKI and no Views property is given,
        /// because views for that database come from the connection rather than from an API call.
        /// </summary>
        public static void Configure(RequestContext context, DataNode options, ProviderConnection connection)
        {
            ProviderUtils.p(options, (EvdeFen.Sql.IDataConnection)connection);
            string DatabaseCode = "";
            if (!StringHelper.Oj(connection.GetConnectionProperty("APIKey")))
            {
                options.sN("APIKey", connection.GetConnectionProperty("APIKey"));
            }
            // Assigning inside the condition keeps DatabaseCode available to the WIKI check below
            // even when it is not written to options.
            if (!StringHelper.Oj(DatabaseCode=connection.GetConnectionProperty("DatabaseCode"))) {
                options.sN("DatabaseCode", DatabaseCode);
            }
            if (StringHelper.QK(DatabaseCode, "WIKI")) {
                if (StringHelper.Oj(connection.GetConnectionProperty("Views")))
                {
                    throw new ProviderException("500", "The Views connection property is required when setting the DatabaseCode property to WIKI. Please provide a comma separated list of views for the database. Ex.: Views=ViewA,ViewB,ViewC.");
                }
            }
            options.sN("BaseUrl", "https://www.quandl.com/api/v3/");
        }



    }


    /// <summary>
    /// Base for the provider commands; its fields are per-request state that only Initialize fills,
    /// so they are unset until it has run.
    /// </summary>
    internal class CommandBase
    {

        public static readonly string DateFormat = "yyyy-MM-dd";

        protected internal DataNode Options = null;
        protected internal ProviderConnection Connection = null;
        protected internal DataNode ExtraOptions = null;
        protected internal RequestContext Context = null;
        protected internal string ApiKey = "";
        protected internal string DatabaseCode = "";
        protected internal QuandlQueryBuilder State = null;

        /// <summary>
        /// Connection has to be taken from the context before Configure runs, and Configure has to
        /// run before the apikey, databasecode and baseurl options are read, since it is what
        /// writes them.
        /// </summary>
        protected internal void Initialize(RequestContext d)
        {
            Context = d;
            Options = d.xk();
            StringHelper.ho(d.xd(), Options, false);
            Connection = (ProviderConnection)d.xY("connection");
            ConnectionValidator.Configure(d, Options, Connection);
            State = new QuandlQueryBuilder();
            ApiKey = Options.xE("apikey");
            DatabaseCode = Options.xE("databasecode");
            // With no configured code, the cached value from the connection store wins; only on a
            // cache miss is an extra API request made, and its result is cached for the next
            // command.
            if (StringHelper.Oj(DatabaseCode))
            {
                if (Connection.Tn().dz("databasecode") != null)
                {
                    DatabaseCode = ((CachedDatabaseCode)Connection.Tn().dz("databasecode")).GetValue();
                }
                else
                {
                    DatabaseCode = GetValidDatabaseCode();
                    Connection.Tn().gu("databasecode", new CachedDatabaseCode(DatabaseCode));
                   
                }
                
            }
            StringHelper.hx(Options, new string[] { "/json/quandl_error/message" }, new string[] { "/json/quandl_error/coode" });
        }

        /// <summary>
        /// Requests the databases listing with one item per page and returns the first entry's
        /// database_code as the default. It overwrites the url and RepeatElementXpath options, so
        /// any command running afterwards sets its own url before calling the API.
        /// </summary>
        private string GetValidDatabaseCode()
        {
            string getDatabasesUrl = Options.xE("baseurl") + "databases?api_key=" + ApiKey + "&per_page=1";
            Options.sN("url", getDatabasesUrl);
            Options.sN("RepeatElementXpath", "json/databases/");
            DataNode[] databases = ((IRequestExecutor)Context).sg(new ResponseHandler(), Options);
            string rValue = databases[0].xE("database_code");
            return rValue;
        }

        /// <summary>
        /// When notFilterProperties matches "false" under QK, the path comes from the burl option;
        /// otherwise it is built from the dataset. Example: DatabaseCode "ABC" and table "XYZ" give
        /// baseurl + "datasets/ABC/XYZ/data.json".
        /// </summary>
        public string BuildUrl(string tableName, string notFilterProperties)
        {
            string baseUrl = "";
            if (StringHelper.QK(notFilterProperties, "false"))
            {
                baseUrl = Options.xE("burl");
            }
            else {
                baseUrl = "datasets/" + DatabaseCode + "/" + tableName + "/data.json";
            }
                 
            string url = Options.xE("baseurl") + baseUrl;
            return url;
        }



    }

    /// <summary>
    /// Wraps the default database code so it can sit in the connection's store; Reset leaves the
    /// value unchanged.
    /// </summary>
    internal sealed class CachedDatabaseCode : PropertyValue
    {
        internal string Value;
        public CachedDatabaseCode(string val)
        {
            this.Value = val;
        }

        public string GetValue()
        {
            string rValue = this.Value;
            return rValue;
        }
        public void Reset()
        {
        }

    }
    internal class DownloadDatabaseCommand : CommandBase, IProviderCommand
    {
        /// <summary>
        /// Only hands the prepared options to a DatabaseDownloader when the operation name matches
        /// DownloadDatabase; for any other operation it only initializes.
        /// </summary>
        public void Execute(RequestContext d)
        {
            base.Initialize(d);
            string operationName = d.xd("operationName");
            if (StringHelper.QK(operationName, "DownloadDatabase"))
            {
                d.sL(new DatabaseDownloader(), this.Options);
            }
        }

        public string GetDescription()
        {
            string rValue = "";
            
            return rValue;
        }

    }


    /// <summary>
    /// Fetches one dataset's metadata and emits a row per column, with Collapse and Transform added
    /// as pseudo columns whose Values list the choices the API accepts.
    /// </summary>
    internal class DatasetMetadataCommand : CommandBase, IProviderCommand, IResponseHandler
    {
        private ItemList<ColumnDefinition> list = new ItemList<ColumnDefinition>();
        private ItemList<string> uniqueList = new ItemList<string>();
        private string _nextRowsUrl = "";

        public void Execute(RequestContext d)
        {
            base.Initialize(d);
            ComputeColumnNames(d);
        }
        
        private void ComputeColumnNames(RequestContext d)
        {
            string tableName = Options.xE("tablename");
            string url = Options.xE("BaseUrl") + "datasets/"+ DatabaseCode + "/" + tableName +"/metadata" + (!StringHelper.Oj(ApiKey) ? "?api_key="+ApiKey : "");
            Options.sN("repeatElementXpath", "/json/dataset");
            Options.sN("url", url);
            ((IRequestExecutor)Context).gx(new ResponseHandler(), Options, this);            
        }

        /// <summary>
        /// The first column is typed date and the rest double. Example: column_names [Date, Open,
        /// Close] yield Date:date, Open:double and Close:double, then Collapse and Transform. The
        /// list is cleared first so a repeated callback does not carry earlier columns over.
        /// </summary>
        public void HandleResponse(DataNode PropertyBag)
        {
            list.Clear();
             int columnCounts = PropertyBag.xw("column_names");
            string tableName = PropertyBag.xE("dataset_code");
            int i = 0;
            for (; i < columnCounts; i++)
            {               
                string _colName= PropertyBag.sb("column_names",i);
                
                string _colTypeName = i == 0 ? "date" : "double";
                ColumnDefinition cd = new ColumnDefinition(_colName, _colTypeName, tableName, false, "");
                    list.Add(cd);

            }
            addApiColumns(tableName);
            ComputeRows(tableName);
            if (!StringHelper.Oj(PropertyBag.xE("rows@next")))
            {
                _nextRowsUrl=PropertyBag.xE("rows@next");
            }

        }

        /// <summary>
        /// Simple-name conversion runs before de-duplication, so two names that become equal after
        /// conversion still get distinct suffixes.
        /// </summary>
        private void ComputeRows(string tableName)
        {
            bool useSimpleNames = StringHelper.QI(Connection.GetConnectionProperty("UseSimpleNames"), false);
            foreach (ColumnDefinition item in list)
            {
                if (useSimpleNames == true)
                {
                    item.Name = StringHelper.gg(item.Name);
                }
                item.Name = GetRowType(item.Name);
                CreateRow(item);

            }

            // Clearing here lets a later dataset reuse names without picking up suffixes.
            uniqueList.Clear();
        }

        private void CreateRow(ColumnDefinition item)
        {
            Context.Au("ColumnName", item.Name);
            Context.Au("DataTypeName", item.DataType);
            Context.Au("TableName", item.TableName);
            Context.Au("IsPseudoColumn", string.Concat(item.IsPseudoColumn));
            Context.Au("values", item.Values);          
            Context.xC();
            // Recording the lowercase name only after the row is emitted is what lets GetRowType
            // see earlier columns of the same dataset.
            uniqueList.Add(item.Name.ToLower());
        }

        private void addApiColumns(string tableName)
        {
            string collapseValue = "none,daily,weekly,monthly,quarterly,annual";
            ColumnDefinition collapseCD = new ColumnDefinition("Collapse", "string", tableName, true, collapseValue);
            list.Add(collapseCD);
            string transformValue = "none,diff,rdiff,cumul,normalize";
            ColumnDefinition transformCD = new ColumnDefinition("Transform", "string", tableName, true, transformValue);
            list.Add(transformCD);
          
        }

        /// <summary>
        /// Names are compared lowercase and the first free suffix from 2 upward is appended.
        /// Example: with "value" already used, "Value" becomes "Value2"; if "value2" is also taken,
        /// it becomes "Value3".
        /// </summary>
        private string GetRowType(string rowName)
        {
            int i;
            if (uniqueList.Contains(rowName.ToLower()))
            {
                for (i=2; ;i++)
                {
                    if(!uniqueList.Contains(rowName.ToLower()+ i))
                    {
                        rowName=rowName+ i;
                        break;
                    }
                }
            }
            string rValue = rowName;
            return rValue;
        }
       
        public string GetDescription()
        {
            string rValue =  "";
            return rValue;
        }

        private sealed class ColumnDefinition
        {
            public string Name = "";
            public string DataType = "";
            public string TableName = "";
            public bool IsPseudoColumn = false;
            public string Values = "";

            public ColumnDefinition(string name, string dataType, string tableName, bool isPseudoColumn, string values)
            {
                Name = name;
                DataType = dataType;
                TableName = tableName;
                IsPseudoColumn = isPseudoColumn;
                Values = values;
            }
        }
    }


    internal class ViewsListCommand : CommandBase, IProviderCommand, IResponseHandler
    {
        private string catalogName;
        private string schemaName;

        public void Execute(RequestContext d)
        {
            // Returns before Initialize when OW rejects the context, so no options are prepared
            // and no API call is made.
            if (!ProviderUtils.OW(d))
            {
                return;
            }
            base.Initialize(d);
            this.schemaName = Connection.GetSchemaName();
            catalogName = Connection.GetCatalogName();
            // For wiki, views come from the comma-separated Views property; otherwise they come
            // from the database metadata endpoint, and nothing is listed when the database code is
            // empty.
            if (StringHelper.QK(DatabaseCode, "wiki"))
            {

                string[] views = StringHelper.T(Connection.GetConnectionProperty("Views"), true, ',', true, true);
                foreach (string view in views)
                {
                    CreateView(view);
                }
            }
             else
            {
                if (!StringHelper.Oj(DatabaseCode))
                {
                    string url = Options.xE("BaseUrl") + "databases/" + DatabaseCode + "/metadata.json";
                    url += !StringHelper.Oj(ApiKey) ? "?api_key=" + ApiKey : "";
                    Options.sN("url", url);
                    Options.sN("listViewsCall", "true");
                    Context.gx(new ResponseHandler(), this.Options, this);
                }
            }

        }

        public string GetDescription()
        {
            string rValue = "";
           
            return rValue;
        }

        /// <summary>
        /// Each item in the metadata response becomes one view, named from its code field.
        /// </summary>
        public void HandleResponse(DataNode PropertyBag)
        {
            CreateView(PropertyBag.xE("code"));
         }

        /// <summary>
        /// Every view row carries the connection's catalog and schema names, which Execute sets
        /// before any view is created.
        /// </summary>
        private void CreateView(string name)
        {
            DataNode viewProperties = Context.xA();
            viewProperties.sN("Tablename", name );
            viewProperties.sN("BaseCatalogName", catalogName);
            viewProperties.sN("BaseSchemaName", this.schemaName);
            viewProperties.sN("TableType", "VIEW");            
            Context.xC();
        }
    }
}
