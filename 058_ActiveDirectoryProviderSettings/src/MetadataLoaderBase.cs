/*
 * Declares the get, set and cache operations for catalog, schema, table, column, key, index and
 * procedure metadata that concrete loaders implement for one provider connection, and holds the
 * connection settings they share. The constructor stores the connection and its logger and leaves
 * every flag false and both type arrays null. InitializeFlags must run after it, before
 * ResolveCatalog, ResolveSchema or AllowedTypes give meaningful results. ResolveCatalog and
 * ResolveSchema turn the caller's catalog and schema names into the ones to use, based on those
 * flags. LoadRootEntries and LoadTableInfo both call LoadTableEntries.
 */
using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
    internal abstract class MetadataLoaderBase : MetadataBase, IMetadataLoader
    {
        /// <summary>
        /// Provider and Logger are set once by the constructor; Logger is whatever
        /// provider.GetLogger() returned at that time.
        /// </summary>
        protected internal ProviderConnection Provider;
        protected internal ILogger Logger;
        /// <summary>
        /// Set by InitializeFlags only when the matching SupportsMultiple flag is false; otherwise
        /// they stay null. The resolvers return them in place of a null argument.
        /// </summary>
        protected internal string CatalogName;
        protected internal string SchemaName;
        protected internal bool SupportsMultipleCatalogs;
        protected internal bool SupportsMultipleSchemas;
        /// <summary>
        /// When set, the resolvers drop the catalog if multiple schemas are supported, or drop the
        /// schema if multiple catalogs are supported.
        /// </summary>
        protected internal bool SupportsOnlyCatalogOrSchema;
        protected internal string[] TableTypes;
        protected internal string[] ViewTypes;
        /// <summary>
        /// After InitializeFlags, holds every entry of TableTypes followed by every entry of
        /// ViewTypes.
        /// </summary>
        protected internal ItemList<string> AllowedTypes;
        /// <summary>
        /// Each Set method takes the same key arguments as its Get counterpart plus the value; the
        /// foreign key pair also carries an int mode.
        /// </summary>
        public abstract void ClearCache();
        public abstract void LoadTableEntries(string catalog, string schema, string name, string entryType, string pattern);
        public abstract CatalogInfo[] GetCatalogs();
        public abstract SchemaInfo[] GetSchemas(string catalog);
        public abstract TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes);
        public abstract SpInfo[] GetStoredProcedures(string catalog, string schema, string procedure);
        public abstract ColumnInfo[] GetColumns(string catalog, string schema, string table);
        public abstract SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
        public abstract IndexInfo[] GetIndexes(string catalog, string schema, string table);
        public abstract PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table);
        public abstract ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int mode);
        public abstract void SetCatalogs(CatalogInfo[] catalogs);
        public abstract void SetSchemas(string catalog, SchemaInfo[] schemas);
        public abstract void SetTables(string catalog, string schema, string table, string[] tableTypes, TableInfo[] tables);
        public abstract void SetStoredProcedures(string catalog, string schema, string procedure, SpInfo[] procedures);
        public abstract void SetColumns(string catalog, string schema, string table, ColumnInfo[] columns);
        public abstract void SetProcedureParameters(string catalog, string schema, string procedure, SpParameterInfo[] parameters);
        public abstract void SetIndexes(string catalog, string schema, string table, IndexInfo[] indexes);
        public abstract void SetPrimaryKeys(string catalog, string schema, string table, PrimaryKeyInfo[] keys);
        public abstract void SetForeignKeys(string catalog, string schema, string table, int mode, ForeignKeyInfo[] keys);
        public abstract void CacheTable(TableInfo table);
        public abstract void CacheColumns(SqlTable table, ColumnInfo[] columns);
        public abstract void FinishLoad();
        public abstract object GetCachedEntry(string catalog, string schema, string name, string entryType);
        public abstract object FindCachedEntry(string catalog, string schema, string name, string entryType);
        public abstract long GetLoadVersion();

        /// <summary>
        /// Depends on the non-null AllowedTypes created by the constructor. Each call appends the
        /// table and view types to it again.
        /// </summary>
        public virtual void InitializeFlags()
        {
            this.SupportsMultipleCatalogs = Provider.tZ(DbOptions.SupportsMultipleCatalogs, false);
            this.SupportsMultipleSchemas = Provider.tZ(DbOptions.SupportsMultipleSchemas, false);
            this.SupportsOnlyCatalogOrSchema = Provider.tZ(DbOptions.SupportsOnlyCatalogOrSchema, false);
            if (!this.SupportsMultipleCatalogs)
            {
                this.CatalogName = Provider.GetCatalogName();
            }
            if (!this.SupportsMultipleSchemas)
            {
                this.SchemaName = Provider.GetSchemaName();
            }
            // The result of Provider.Qy is cast to ITableTypeExtension, so a non-null object of
            // another type throws InvalidCastException here. A null result falls back to the
            // single types "TABLE" and "VIEW".
            ITableTypeExtension extension = (ITableTypeExtension)Provider.Qy(typeof(ITableTypeExtension));
            if (extension != null)
            {
                this.TableTypes = extension.GetTableTypes();
                this.ViewTypes = extension.GetViewTypes();
            }
            else
            {
                this.TableTypes = new string[]
				{
					"TABLE"
				};
                this.ViewTypes = new string[]
				{
					"VIEW"
				};
            }
            for (int i = 0; i < this.TableTypes.Length; i++)
            {
                string tableType = this.TableTypes[i];
                this.AllowedTypes.Add(tableType);
            }
            for (int i = 0; i < this.ViewTypes.Length; i++)
            {
                string viewType = this.ViewTypes[i];
                this.AllowedTypes.Add(viewType);
            }
        }

        /// <summary>
        /// The root load passes null for catalog, schema and name with entry type "ROOT".
        /// LoadTableInfo passes the table's own catalog, schema and name with "TABLE". Both use the
        /// "*" pattern.
        /// </summary>
        public void LoadRootEntries()
        {
            this.LoadTableEntries(null, null, null, "ROOT", "*");
        }

        public void LoadTableInfo(SqlTable table)
        {
            this.LoadTableEntries(table.GetCatalog(), table.GetSchema(), table.GetName(), "TABLE", "*");
        }

        /// <summary>
        /// Example: if SupportsMultipleSchemas and SupportsOnlyCatalogOrSchema are both set, any
        /// catalog, even an explicit one, becomes null. With a single catalog, null becomes
        /// CatalogName and an explicit catalog is kept. With multiple catalogs the argument passes
        /// through unchanged, null included.
        /// </summary>
        protected internal string ResolveCatalog(string catalog)
        {
            if (this.SupportsMultipleSchemas && this.SupportsOnlyCatalogOrSchema)
            {
                return null;
            }
            if (catalog == null && !this.SupportsMultipleCatalogs)
            {
                return this.CatalogName;
            }
            return catalog;
        }

        /// <summary>
        /// Mirrors ResolveCatalog with the roles swapped. If both SupportsMultiple flags and
        /// SupportsOnlyCatalogOrSchema are set, ResolveCatalog and ResolveSchema both return null.
        /// </summary>
        protected internal string ResolveSchema(string schema)
        {
            if (this.SupportsMultipleCatalogs && this.SupportsOnlyCatalogOrSchema)
            {
                return null;
            }
            if (schema == null && !this.SupportsMultipleSchemas)
            {
                return this.SchemaName;
            }
            return schema;
        }

        /// <summary>
        /// provider must be non-null, because GetLogger is called on it at once. Name resolution
        /// gives nothing useful until InitializeFlags runs.
        /// </summary>
        protected internal MetadataLoaderBase(ProviderConnection provider)
        {
            this.Provider = provider;
            this.Logger = provider.GetLogger();
            this.CatalogName = null;
            this.SchemaName = null;
            this.SupportsMultipleCatalogs = false;
            this.SupportsMultipleSchemas = false;
            this.SupportsOnlyCatalogOrSchema = false;
            this.TableTypes = null;
            this.ViewTypes = null;
            this.AllowedTypes = new ItemList<string>();
        }
    }
}
