/*
 * Keeps a file-backed list of local views, each a name with its SQL text, loads it lazily and
 * rewrites the whole file on every create, alter or drop. GetOrCreate hands out one instance per
 * connection context cache. EnsureLoaded fills the parallel arrays ColumnNames and ViewQueries
 * from JsonViewReader. ApplyChange checks the change against those arrays, writes the resulting
 * views through LocalViewStore, then clears the arrays so the next EnsureLoaded rereads the file.
 */
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
    internal sealed class JsonViewSource : LocalViewSourceBase, IViewHost
    {
        private String viewsFile;
        private bool defined;
        /// <summary>
        /// Returns whatever instance is already cached under "JSONViewsInstance"; viewsFile only
        /// matters when none exists yet, so a later call naming a different file still gets the
        /// first instance.
        /// </summary>
        public static JsonViewSource GetOrCreate(CapabilityConnection datasource, String viewsFile)
        {
            ContextCache cache = datasource.GetContextCache();
            JsonViewSource JSONViewsInstance = (JsonViewSource)cache.Get("JSONViewsInstance");
            if (JSONViewsInstance != null)
            {
                return JSONViewsInstance;
            }
            JSONViewsInstance = new JsonViewSource(datasource, viewsFile);
            cache.Set("JSONViewsInstance", JSONViewsInstance);
            return JSONViewsInstance;
        }
        public JsonViewSource(CapabilityConnection datasource, String viewsFile) : base(datasource)
        {
            this.viewsFile = viewsFile;
            // Uses the same HasValue test as EnsureLoaded, so IsDefined is false exactly when
            // loading would produce empty arrays.
            if (StringUtilities.HasValue(viewsFile))
            {
                this.defined = true;
                return;
            }
            this.defined = false;
        }
        public override bool IsDefined()
        {
            return this.defined;
        }
        protected internal override void EnsureLoaded()
        {
            // A null ColumnNames means not yet loaded or cleared by ClearCache; once set, even to
            // empty arrays, nothing is reread.
            if (this.ColumnNames == null)
            {
                if (StringUtilities.HasValue(this.viewsFile))
                {
                    JsonViewReader reader = new JsonViewReader(this.viewsFile, Context.GetLogger());
                    try
                    {
                        reader.Open();
                        ItemList<String> names = new ItemList<String>();
                        ItemList<String> queries = new ItemList<String>();
                        // Each view adds one name and one query, so index i in both arrays refers
                        // to the same view.
                        while (reader.Next())
                        {
                            names.Add(reader.GetViewName());
                            queries.Add(reader.GetViewQuery());
                        }
                        this.ColumnNames = (String[])names.ToArray(typeof(System.String));
                        this.ViewQueries = (String[])queries.ToArray(typeof(System.String));
                    }
                    finally
                    {
                        reader.Close();
                    }
                    return;
                }
                // With no file, both arrays become empty rather than staying null, so the load is
                // not retried.
                this.ColumnNames = new String[0];
                this.ViewQueries = new String[0];
            }
        }
        /// <summary>
        /// Create requires the name to be absent, while alter and drop require it to be present,
        /// matched without regard to case. Any other action value skips these checks.
        /// </summary>
        protected internal override bool ApplyChange(int action, String viewName, SqlQueryStatement statement)
        {
            this.EnsureLoaded();
            int indexof = this.IndexOfView(viewName);
            if (action == LocalViewSourceBase.ActionCreate)
            {
                if (indexof != -1)
                {
                    throw ErrorMessages.Create("CustomizedSchemaDataContext", "CREATE LOCAL VIEW failed. The local view already exists. View: {0}", new Object[] { viewName });
                }
            }
            else
            {
                if (action == LocalViewSourceBase.ActionAlter)
                {
                    if (indexof == -1)
                    {
                        throw ErrorMessages.Create("CustomizedSchemaDataContext", "ALTER LOCAL VIEW failed. The local view does not exist. View: {0}", new Object[] { viewName });
                    }
                }
                else
                {
                    if (action == LocalViewSourceBase.ActionDrop && indexof == -1)
                    {
                        throw ErrorMessages.Create("CustomizedSchemaDataContext", "DROP LOCAL VIEW failed. The local view does not exist. View: {0}", new Object[] { viewName });
                    }
                }
            }
            LocalViewStore store = null;
                try
                {
                    String query = null;
                    if (statement != null)
                    {
                        // The query stays null when no statement is given, as for a drop.
                        query = SqlBuilder.CreateBuilder().Build(statement);
                    }
                    store = new LocalViewStore(this.viewsFile, Context.GetLogger());
                    store.Open();
                    // Rebuilds the file in the loaded order. For views A, B, C with B at index 1:
                    // drop writes A, C; alter writes A, then B with the new query, then C; create
                    // of D writes A, B, C, D.
                    for (int i = 0; i < this.ColumnNames.Length; i++)
                    {
                        if (indexof == i)
                        {
                            if (action == LocalViewSourceBase.ActionAlter)
                            {
                                // The stored name is kept, not viewName's casing, and the view
                                // keeps its position.
                                store.Write(this.ColumnNames[i], query);
                            }
                        }
                        else
                        {
                            store.Write(this.ColumnNames[i], this.ViewQueries[i]);
                        }
                    }
                    if (action == LocalViewSourceBase.ActionCreate)
                    {
                        store.Write(viewName, query);
                    }
                }
                finally
                {
                    if (store != null)
                    {
                        store.Close();
                    }
                }
            // Reached only if writing did not throw; clearing forces the next access to reload
            // what was just written.
            this.ClearCache();
            return true;
        }
        private int IndexOfView(String viewName)
        {
            // Gives -1 when nothing is loaded or no name matches; the first case-insensitive match
            // wins.
            if (this.ColumnNames != null)
            {
                for (int i = 0; i < this.ColumnNames.Length; i++)
                {
                    if (StringUtilities.EqualsIgnoreCase(viewName, this.ColumnNames[i]))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        private void ClearCache()
        {
            this.ColumnNames = null;
            this.ViewQueries = null;
            // Column information is dropped along with the views, since it may describe views that
            // changed.
            this.ColumnInfoCache = null;
        }
    }
}
