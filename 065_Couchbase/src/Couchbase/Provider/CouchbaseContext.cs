/*
 * Holds per-query state for the provider along with shared helpers. Initialize must run first. It
 * fetches the options and runs CouchbaseConnectionConfigurator.PrepareConnection. On the first use
 * of a connection it also asks the server for its version, checks feature requirements and caches
 * the pretty and collections flags as connection properties, so later contexts skip the request.
 * LoadState, OpenCursor, FetchPage and CloseCursor share a cursor and row buffer through the state
 * store, keyed by an iterator id that LoadState builds and OpenCursor reuses. The static members
 * name the extra-info keys stored on columns and split or join names, paths and dataverse strings.
 */
namespace Couchbase.Provider
{
    using EvdeFen.Sql;

    internal class CouchbaseContext
    {
        /// <summary>
        /// Extra-info keys on columns; IsKeyColumn, IsTtlColumn, IsParentRefColumn and
        /// GetColumnPath read columns through them.
        /// </summary>
        public static readonly string BucketInfoKey = "other:Bucket";
        public static readonly string FlavorExprKey = "other:FlavorExpr";
        public static readonly string FlavorValueKey = "other:FlavorValue";
        public static readonly string IsExternalKey = "other:IsExternal";
        public static readonly string FieldKey = "other:Field";
        public static readonly string IsSyntheticKey = "other:IsSynthetic";
        public static readonly string PathSpecKey = "other:PathSpec";
        public static readonly string IsChildTableKey = "@ischildtable";
        public static readonly string ChildPathKey = "other:ChildPath";
        public static readonly string IsArrayKey = "other:IsArray";
        public static readonly string IsTtlKey = "other:IsTTL";
        public static readonly string IsParentRefKey = "other:IsParentRef";
        public static readonly string ScopeKey = "other:Scope";
        public static readonly string CollectionKey = "other:Collection";
        public static readonly string BucketNameKey = "other:Bucketname";
        public static readonly string FlavorExprLegacyKey = "other:FlavorExpr";
        public static readonly string PathKey = "other:Path";
        public static readonly string DataverseKey = "other:Dataverse";
        public static readonly string IsPrimaryKeyKey = "other:IsKey";
        public static readonly string StrictCompareStringSetting = "StrictCompareString";
        public static readonly string StrictCompareNumberSetting = "StrictCompareNumber";
        public static readonly string StrictCompareBooleanSetting = "StrictCompareBoolean";
        public static readonly string StrictCompareDateSetting = "StrictCompareDate";
        public static readonly string InsertNullValuesSetting = "InsertNullValues";
        public static readonly string UpdateNullValuesSetting = "UpdateNullValues";
        public static readonly string ServerSupportsPrettyProperty = "_serverSupportsPretty";
        public static readonly string ServerSupportsCollectionsProperty = "_serverSupportsCollections";
        /// <summary>
        /// The only UseTransactions values the configurator leaves in Settings.
        /// </summary>
        public static readonly string AlwaysValue = "Always";
        public static readonly string ExplicitValue = "Explicit";
        public static readonly string NeverValue = "Never";
        /// <summary>
        /// Context, Settings, Connection and the three flags are set by Initialize; Cursor and
        /// RowBuffer are set by LoadState or OpenCursor.
        /// </summary>
        protected internal QueryConnection Context;
        protected internal QueryOptions Settings;
        protected internal QueryCursor Cursor;
        protected internal RowBuffer RowBuffer;
        protected internal IDataConnection Connection;
        protected internal bool ServerSupportsCollections;
        protected internal bool IsAnalytics;
        protected internal bool TransactionsEnabled;

        /// <summary>
        /// Every other instance method reads Context or Settings, so this must be called first.
        /// </summary>
        public void Initialize(QueryConnection context)
        {
            Context = context;
            Settings = Context.GetOptions();
            Connection = CouchbaseConnectionConfigurator.PrepareConnection(Context, Settings);
            IsAnalytics = StringUtils.EqualsIgnoreCase(Settings.Get("CouchbaseService"), "Analytics");
            // An exact comparison is enough because the configurator always stores the NeverValue
            // constant for "never" or empty input.
            TransactionsEnabled = !Settings.Get("UseTransactions").Equals(NeverValue);
            var supportsPretty = Connection.GetConnectionProperty(ServerSupportsPrettyProperty);
            var supportsCollections = Connection.GetConnectionProperty(ServerSupportsCollectionsProperty);
            // The server is probed only when the connection has no cached flag, so the version
            // checks below run once per connection rather than on every Initialize.
            if (StringUtils.IsNullOrEmpty(supportsPretty))
            {
                var info = context.Execute(new PoolsInfoCommand(), Settings);
                if (info.Length <= 0)
                {
                    throw new CouchbaseException("Couchbase", "Could not retrieve status information from server");
                }
                // "7.1.3-1234" splits into "7", "1" and "3-1234", and the suffix after '-' is
                // dropped, giving major 7, minor 1 and patch 3. Parts that do not parse as numbers
                // become 0.
                var version = info[0].Get("implementationVersion");
                var versionParts = StringUtils.Split(version, '.');
                if (versionParts[2].Contains("-"))
                {
                    versionParts[2] = versionParts[2].Substring(0, versionParts[2].IndexOf('-'));
                }
                var major = StringUtils.ToInt(versionParts[0], 0);
                var minor = StringUtils.ToInt(versionParts[1], 0);
                var patch = StringUtils.ToInt(versionParts[2], 0);
                // Pretty output needs 4.5 or later and collections need 7 or later, so "4.5.0"
                // yields pretty true and collections false.
                var prettySupported = major > 4 || (major == 4 && minor >= 5);
                var collectionsSupported = major >= 7;
                var isEnterprise = StringUtils.ToBoolean(info[0].Get("isEnterprise"), false);
                var usesInfer = StringUtils.EqualsIgnoreCase(Settings.Get("TypeDetectionScheme"), "infer");
                if (usesInfer)
                {
                    if (!isEnterprise)
                    {
                        throw new CouchbaseException("Couchbase", "Please use another TypeDetectionScheme, INFER is not available on non-Enterprise versions of Couchbase");
                    }
                    // INFER needs an Enterprise server at 4.5 or later.
                    if (!(major >= 4 && (major != 4 || minor >= 5)))
                    {
                        throw new CouchbaseException("Couchbase", "Please use another TypeDetectionScheme, INFER is not available before Couchbase 4.5");
                    }
                }
                var exposeTtl = StringUtils.ToBoolean(Settings.Get("ExposeTTL"), false);
                var usesN1ql = StringUtils.EqualsIgnoreCase(Settings.Get("CouchbaseService"), "N1QL");
                if (exposeTtl)
                {
                    if (!usesN1ql)
                    {
                        throw new CouchbaseException("Couchbase", "Must use N1QL when TTL support is enabled");
                    }
                    // TTL needs the N1QL service and server 6.5.1 or later: 6.5.0 fails, while
                    // 6.5.1 and 6.6.0 pass.
                    var ttlSupported = (major > 6 || (major == 6 && minor > 5) || (major == 6 && minor == 5 && patch >= 1));
                    if (!ttlSupported)
                    {
                        throw new CouchbaseException("Couchbase", "Server does not fully support TTL. 6.5.1 required, " + version + " found");
                    }
                }
                // Transactions need the N1QL service and major version 7 or above.
                if (TransactionsEnabled)
                {
                    if (!usesN1ql)
                    {
                        throw new CouchbaseException("Couchbase", "Must use N1QL when transaction support is enabled");
                    }
                    if (major < 7)
                    {
                        throw new CouchbaseException("Couchbase", "Server does not support Transactions. 7.0.0 required, " + version + " found");
                    }
                }
                supportsPretty = StringUtils.FromBoolean(prettySupported);
                supportsCollections = StringUtils.FromBoolean(collectionsSupported);

                // Errors while caching the flags are ignored. The probed values still reach
                // Settings below, and the probe may run again on a later Initialize.
                try
                {
                    Connection.SetConnectionProperty(ServerSupportsPrettyProperty, supportsPretty);
                    Connection.SetConnectionProperty(ServerSupportsCollectionsProperty, supportsCollections);
                }
                catch (System.Exception)
                {
                }
            }
            // Reached on both the probed and the cached path, so Settings always carries both
            // flags.
            Settings.Set("ServerSupportsPretty", supportsPretty);
            Settings.Set("ServerSupportsCollections", supportsCollections);
            ServerSupportsCollections = StringUtils.ToBoolean(supportsCollections, false);
        }

        protected internal void SetConnectionOption(string name, string value)
        {
            var connection = (NativeConnection)Context.GetObject("connection");
            connection.SetProperty(value, name);
        }

        /// <summary>
        /// Builds the iterator id from the connection key and Server, so "k1" and "host" give
        /// "k1:host". The id is kept in Settings as iteratorid for OpenCursor and FetchPage, and
        /// any saved cursor and the row buffer are restored from the state store.
        /// </summary>
        protected internal void LoadState()
        {
            var store = (StateStore)Context.GetObject("statestore");
            var iteratorId = ConnectionCapabilities.GetConnectionKey(Context, Settings) + ":" + Settings.Get("Server");
            Settings.Set("iteratorid", iteratorId);
            var state = (IteratorState)store.Get(iteratorId);
            if (state != null)
            {
                Cursor = state.Cursor;
            }
            RowBuffer = (RowBuffer)store.Get("rowbuffer");
        }

        /// <summary>
        /// LoadState must run first, since the new iterator state is saved under the iteratorid it
        /// set. The timeout defaults to 60 and the buffer's page size to 1000. Both the buffer and
        /// the cursor are stored, so a later LoadState finds them.
        /// </summary>
        protected internal void OpenCursor(IResultHandler handler)
        {
            Cursor = Context.CreateCursor(handler, Settings);
            Cursor.SetMode(1);
            var timeout = StringUtils.ToInt(Settings.Get("Timeout"), 60);
            Cursor.SetTimeout(timeout);
            Cursor.SetPrefetchCount(2);
            var store = (StateStore)Context.GetObject("statestore");
            var pageSize = StringUtils.ToInt(Settings.Get("PageSize"), 1000);
            RowBuffer = new RowBuffer(pageSize, timeout);
            store.Put("rowbuffer", RowBuffer);
            var state = new IteratorState();
            state.Cursor = Cursor;
            store.Put(Settings.Get("iteratorid"), state);
        }

        protected internal void FetchPage(int page)
        {
            bool hasRows = false;
            try
            {
                while (Cursor.HasNext())
                {
                    var row = Cursor.Next();
                    if (!StringUtils.ToBoolean(row.Get("@isschema"), false))
                    {
                        hasRows = true;
                        break;
                    }
                    var schemaRow = Context.CreateRow();
                    schemaRow.SetIsSchema(true);
                    schemaRow.CopyFrom(row);
                    Context.WriteRow();
                }
            }
            catch (CouchbaseException)
            {
                // On a CouchbaseException, a new IteratorState replaces the saved state under the
                // same iterator id before the exception is rethrown.
                var store = (StateStore)Context.GetObject("statestore");
                var iteratorId = Settings.Get("iteratorid");
                store.Put(iteratorId, new IteratorState());
                throw;
            }
            // With no data row, nothing is written and the next page is not set.
            if (!hasRows)
            {
                return;
            }
            // Each buffered row is wrapped with the buffer's columns and written. The buffer is
            // then cleared and the next page set, so page 3 sets "4".
            var writer = ((ConnectionFacade)Context).GetResultWriter();
            var rows = RowBuffer.GetRows();
            for (var i = 0; i < rows.Count(); i++)
            {
                var request = new PageRequest(true, new ColumnInfoMap(RowBuffer.Columns), new ResultRowValues(rows.Get(i)), null);
                var entry = new PageEntry(null, request);
                writer.Write(entry);
            }
            RowBuffer.Clear();
            var pageProvider = (PageProvider)Context.GetObject("PAGEPROVIDER");
            pageProvider.SetNextPage(string.Concat(page + 1));
        }

        protected internal void CloseCursor()
        {
            Cursor.Close();
        }

        /// <summary>
        /// Returns null when transactions are off. Otherwise there is one TransactionManager per
        /// session store, created on the first call and kept under "couchbasetransaction".
        /// </summary>
        protected internal TransactionManager GetTransaction()
        {
            if (!TransactionsEnabled)
            {
                return null;
            }
            var store = ((NativeConnection)Connection).GetSessionStore();
            var transaction = (TransactionManager)store.Get("couchbasetransaction");
            if (transaction == null)
            {
                transaction = new TransactionManager();
                store.Put("couchbasetransaction", transaction);
            }
            return transaction;
        }

        /// <summary>
        /// True only for the infer scheme on the N1QL service.
        /// </summary>
        protected internal bool IsInferEnabled()
        {
            var enabled = StringUtils.EqualsIgnoreCase(Settings.Get("TypeDetectionScheme"), "infer") && StringUtils.EqualsIgnoreCase(Settings.Get("CouchbaseService"), "n1ql");
            return enabled;
        }

        /// <summary>
        /// Reads the query parameter and throws "&lt;feature&gt; requires a &lt;property&gt;" when
        /// it is empty.
        /// </summary>
        protected internal void RequireProperty(string feature, string property)
        {
            if (StringUtils.IsNullOrEmpty(Context.GetParameter(property)))
            {
                throw new CouchbaseException("Couchbase", feature + " requires a " + property);
            }
        }

        /// <summary>
        /// "beer" becomes "`beer`".
        /// </summary>
        public static string Quote(string name)
        {
            var quoted = "`" + name + "`";
            return quoted;
        }

        /// <summary>
        /// With separator "." this gives "Document.Id"; the Expiration and Parent columns follow
        /// the same pattern.
        /// </summary>
        public static string DocumentIdColumn(string separator)
        {
            var column = "Document" + separator + "Id";
            return column;
        }

        public static string DocumentExpirationColumn(string separator)
        {
            var column = "Document" + separator + "Expiration";
            return column;
        }

        public static string DocumentParentColumn(string separator)
        {
            var column = "Document" + separator + "Parent";
            return column;
        }

        /// <summary>
        /// A column counts as a key when it is flagged as a key, when its IsKey extra info is
        /// "true", or when its path is the META id expression.
        /// </summary>
        public static bool IsKeyColumn(ColumnInfo column)
        {
            var isKey = column.GetIsKey() || StringUtils.EqualsIgnoreCase(column.GetExtraInfo(IsPrimaryKeyKey), "true") || StringUtils.EqualsIgnoreCase(column.GetExtraInfo(PathKey), "META(`TABLE_OR_ALIAS`).id");
            return isKey;
        }

        public static bool IsTtlColumn(ColumnInfo column)
        {
            var isTtl = StringUtils.EqualsIgnoreCase(column.GetExtraInfo(IsTtlKey), "true");
            return isTtl;
        }

        public static bool IsParentRefColumn(ColumnInfo column)
        {
            var isParentRef = StringUtils.EqualsIgnoreCase(column.GetExtraInfo(IsParentRefKey), "true");
            return isParentRef;
        }

        /// <summary>
        /// The Field extra info takes priority, with Path as the fallback.
        /// </summary>
        public static string GetColumnPath(ColumnInfo column)
        {
            var path = column.GetExtraInfo(FieldKey);
            if (StringUtils.IsNullOrEmpty(path))
            {
                path = column.GetExtraInfo(PathKey);
            }
            return path;
        }

        /// <summary>
        /// A null table means the statement's main table. Otherwise the alias is resolved, falling
        /// back to the given table when nothing resolves.
        /// </summary>
        public static SqlTable ResolveTable(SqlStatement statement, SqlTable table)
        {
            if (table == null)
            {
                return statement.GetTable();
            }
            var resolved = statement.GetResolvedTable(table.GetAlias());
            if (resolved == null)
            {
                return table;
            }
            return resolved;
        }

        /// <summary>
        /// Splits off the last depth segments separated by '$'. "a$b$c" with depth 2 gives
        /// ["a","b","c"], with depth 1 gives ["a$b","c"], and with depth 0 gives ["a$b$c"]. "a$b"
        /// with depth 2 returns null, having too few '$'. CouchbaseSqlBuilder.BuildArrayJoin builds
        /// child ids with the same '$' separator.
        /// </summary>
        public static string[] SplitPath(string path, int depth)
        {
            if (depth == 0)
            {
                var single = new string[1];
                single[0] = path;
                return single;
            }
            var end = path.Length;
            var parts = new string[depth + 1];
            while (depth > 0)
            {
                var index = path.LastIndexOf('$', end - 1);
                if (index == -1)
                {
                    return null;
                }
                parts[depth] = FamilyHelpers.SubstringRange(path, index + 1, end);
                end = index;
                depth--;
            }
            parts[0] = FamilyHelpers.SubstringRange(path, 0, end);
            return parts;
        }

        /// <summary>
        /// Splits at the first '/': "s/t" gives ["s","t"] and "a/b/c" gives ["a","b/c"], while no
        /// slash gives one element. JoinSchemaAndName reverses this for one or two parts.
        /// </summary>
        public static string[] SplitSchemaAndName(string name)
        {
            var slashIndex = name.IndexOf('/');
            if (slashIndex == -1)
            {
                var single = new string[1];
                single[0] = name;
                return single;
            }
            var parts = new string[2];
            parts[0] = FamilyHelpers.SubstringRange(name, 0, slashIndex);
            parts[1] = FamilyHelpers.SubstringFrom(name, slashIndex + 1);
            return parts;
        }

        public static string JoinSchemaAndName(string[] parts)
        {
            string joined;
            if (parts.Length == 1)
            {
                joined = parts[0];
            }
            else
            {
                joined = parts[0] + "/" + parts[1];
            }
            return joined;
        }

        /// <summary>
        /// Empty input gives null. Otherwise the text is read as a table name and must yield three
        /// parts with no catalog. The result is [name] or [schema, name].
        /// </summary>
        public static string[] ParseDataverse(string dataverse)
        {
            if (StringUtils.IsNullOrEmpty(dataverse))
            {
                return null;
            }
            var tokenizer = new SqlTokenizer(dataverse);

            try
            {
                var table = SqlTableReader.ReadTable(tokenizer);
                if (!(table.GetParts().Length == 3 && table.GetCatalog() == null))
                {
                    throw new CouchbaseException("Couchbase", "Dataverse property must be set to `Dataverse`.`Scope` or `Dataverse`");
                }
                string[] parts;
                if (table.GetSchema() == null)
                {
                    parts = new string[1];
                    parts[0] = table.GetName();
                    return parts;
                }
                parts = new string[2];
                parts[0] = table.GetSchema();
                parts[1] = table.GetName();
                return parts;
            }
            catch (CouchbaseException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CouchbaseException("Couchbase", StringUtils.GetMessage(ex), ex);
            }
        }
    }
}
