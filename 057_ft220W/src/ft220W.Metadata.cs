namespace ft220W {
    using System.Collections.Generic;
    using System;
    using EvdeFen.Sql;

    /// <summary>
    /// Base of the metadata providers. pd reads the catalog and schema rules from the connection,
    /// and P and Q fill in default catalog and schema names from them.
    /// </summary>
    internal abstract class MetadataProviderBase : TQs, TQl {
        public abstract void pM();
        public abstract void UN(string catalog, string schema, string name, string type, string filter);
        public abstract CatalogInfo[] pq();
        public abstract SchemaInfo[] SZ(string catName);
        public abstract TableInfo[] NN(string catName, string schName, string tblName, string[] types);
        public abstract SpInfo[] ch(string catName, string schName, string spName);
        public abstract ColumnInfo[] cd(string catName, string schName, string tblName);
        public abstract SpParameterInfo[] cM(string catName, string schName, string spName);
        public abstract IndexInfo[] cS(string catName, string schName, string tblName);
        public abstract PrimaryKeyInfo[] cq(string catName, string schName, string tblName);
        public abstract ForeignKeyInfo[] Nb(string pkCatName, string pkSchName, string pkTblName, int direction);
        public abstract void qI(CatalogInfo[] result);
        public abstract void wf(string catName, SchemaInfo[] result);
        public abstract void Ub(string catName, string schName, string tblName, string[] types, TableInfo[] result);
        public abstract void Nc(string catName, string schName, string spName, SpInfo[] result);
        public abstract void Nr(string catName, string schName, string tblName, ColumnInfo[] result);
        public abstract void NT(string catName, string schName, string spName, SpParameterInfo[] result);
        public abstract void Nw(string catName, string schName, string tblName, IndexInfo[] result);
        public abstract void NX(string catName, string schName, string tblName, PrimaryKeyInfo[] result);
        public abstract void Uc(string pkCatName, string pkSchName, string pkTblName, int direction, ForeignKeyInfo[] result);
        public abstract void qU(TableInfo tbl);
        public abstract void wa(SqlTable tbl, ColumnInfo[] cols);
        public abstract void pS();
        public abstract object NY(string cat, string schema, string table, string name);
        public abstract object Ng(string cat, string schema, string table, string name);
        public abstract long pp();
        protected internal ILogger g;
        protected internal string T;
        protected internal string h;
        protected internal string J;
        protected internal bool V;
        protected internal bool dnd;
        protected internal bool dne;
        protected internal string[] b;
        protected internal string[] k;
        protected internal TQw a;
        protected internal dQC<string> Y;
        protected internal MetadataProviderBase(TQw dsi)
        {
            this.a = dsi;
            this.g = this.a.GetLogger();
            this.h = null;
            this.J = null;
            this.V = false;
            this.dnd = false;
            this.dne = false;
            this.b = null;
            this.k = null;
            Y = new dQC<string>();
        }

        public virtual void pd()
        {
            // pd must run before P or Q. Until it does, the flags are false and h and J are null.
            this.T = ((oXN)this.a).Vj();
            this.V = this.a.Np(DbOptions.SupportsMultipleCatalogs, false);
            this.dnd = this.a.Np(DbOptions.SupportsMultipleSchemas, false);
            this.dne = this.a.Np(DbOptions.SupportsOnlyCatalogOrSchema, false);
            // The default catalog name is only fixed when the source has a single catalog, and
            // likewise for the schema below.
            if (!V)
            {
                this.h = this.a.GetCatalogName();
            }

            if (!this.dnd)
            {
                this.J = this.a.GetSchemaName();
            }

            EvdeFen.Sql.ITableTypeExtension tte = (EvdeFen.Sql.ITableTypeExtension)this.a.TX(typeof(EvdeFen.Sql.ITableTypeExtension));
            if (tte != null)
            {
                this.b = tte.GetTableTypes();
                this.k = tte.GetViewTypes();
            } else
            {
                // Without a table-type extension, the type lists fall back to "TABLE" and "VIEW".
                this.b = new string[]
                        {
                             "TABLE"
                        };
                this.k = new string[]
                        {
                              "VIEW"
                        };
            }

            foreach (string typ in this.b)
            {
                this.Y.Add(typ);
            }

            foreach (string typ in this.k)
            {
                this.Y.Add(typ);
            }
        }

        public void pV()
        {
            this.UN(null, null, null, "ROOT", "*");
        }

        public void qY(SqlTable tbl)
        {
            this.UN(tbl.GetCatalog(), tbl.GetSchema(), tbl.GetName(), "TABLE", "*");
        }

        /// <summary>
        /// Resolves the catalog to use. When the source has several schemas but allows only a
        /// catalog or a schema, the catalog is always null. Otherwise a null name becomes the
        /// single default catalog.
        /// </summary>
        protected internal string P(string catName)
        {
            if (this.dnd && this.dne)
            {
                return null;
            }
            if (catName == null && !this.V)
            {
                return this.h;
            }
            return catName;
        }

        /// <summary>
        /// Mirror of P for schemas. With several catalogs and the catalog-or-schema rule, the
        /// schema is always null.
        /// </summary>
        protected internal string Q(string schName)
        {
            if (this.V && this.dne)
            {
                return null;
            }
            if (schName == null && !this.dnd)
            {
                return this.J;
            }
            return schName;
        }

    }

    /// <summary>
    /// Picks the provider. With "cachemetadata" on, an omY built with the SchemaCachePrefix
    /// property is wrapped in a ColumnCachingMetadataProvider column cache; otherwise a plain CachedMetadataProvider is used.
    /// </summary>
    internal sealed class MetadataProviderSelector
    {
        public MetadataProviderBase W(TQw dsi)
        {
            MetadataProviderBase fqs;
            if (oCm.bH(dsi.GetConnectionProperty("cachemetadata"), false))
            {
                string text = dsi.GetConnectionProperty("SchemaCachePrefix");
                fqs = new ColumnCachingMetadataProvider(new omY(dsi, text), dsi);
            } else
            {
                fqs = new CachedMetadataProvider(dsi);
            }

            return fqs;
        }

    }

    /// <summary>
    /// Decorator that keeps a per-instance column cache in front of another provider and forwards
    /// every other call.
    /// </summary>
    internal sealed class ColumnCachingMetadataProvider : MetadataProviderBase
    {
        public ColumnCachingMetadataProvider(TQs tqs, TQw dsi) : base(dsi)
        {
            this.inner = tqs;
            this.columnCache = new dQB<string, ColumnInfo[]>();
        }

        /// <summary>
        /// pd casts inner without a type check, so inner must be a MetadataProviderBase here, unlike the other
        /// methods, which test first.
        /// </summary>
        public override void pd()
        {
            ((MetadataProviderBase)this.inner).pd();
        }

        public override void pM()
        {
            lock (this.syncRoot)
            {
                this.columnCache.Clear();
                if (this.inner is MetadataProviderBase)
                {
                    ((MetadataProviderBase)this.inner).pM();
                }
            }
        }

        public override void UN(string catalog, string schema, string name, string type, string filter)
        {
            if (this.inner is MetadataProviderBase)
            {
                ((MetadataProviderBase)this.inner).UN(catalog, schema, name, type, filter);
            }
        }

        public override void pS()
        {
            if (this.inner is MetadataProviderBase)
            {
                ((MetadataProviderBase)this.inner).pS();
            }
        }

        public override CatalogInfo[] pq()
        {
            return this.inner.pq();
        }

        public override SchemaInfo[] SZ(string catName)
        {
            return this.inner.SZ(catName);
        }

        public override TableInfo[] NN(string catName, string schName, string tblName, string[] types)
        {
            return this.inner.NN(catName, schName, tblName, types);
        }

        public override SpInfo[] ch(string catName, string schName, string spName)
        {
            return this.inner.ch(catName, schName, spName);
        }

        public override ColumnInfo[] cd(string catName, string schName, string tblName)
        {
            ColumnInfo[] array = null;
            lock (this.syncRoot)
            {
                array = this.GetCachedColumns(catName, schName, tblName);
                // An empty cached array is treated as a miss and fetched again, so tables with no
                // columns are never served from this cache.
                if (array == null || array.Length == 0)
                {
                    array = this.inner.cd(catName, schName, tblName);
                    // A null result from inner is not stored.
                    this.CacheColumns(catName, schName, tblName, array);
                }
            }
            return array;
        }

        public override SpParameterInfo[] cM(string catName, string schName, string spName)
        {
            return this.inner.cM(catName, schName, spName);
        }

        public override IndexInfo[] cS(string catName, string schName, string tblName)
        {
            return this.inner.cS(catName, schName, tblName);
        }

        public override PrimaryKeyInfo[] cq(string catName, string schName, string tblName)
        {
            return this.inner.cq(catName, schName, tblName);
        }

        public override ForeignKeyInfo[] Nb(string pkCatName, string pkSchName, string pkTblName, int direction)
        {
            return this.inner.Nb(pkCatName, pkSchName, pkTblName, direction);
        }

        public override void qI(CatalogInfo[] result)
        {
            this.inner.qI(result);
        }

        public override void wf(string catName, SchemaInfo[] result)
        {
            this.inner.wf(catName, result);
        }

        public override void Ub(string catName, string schName, string tblName, string[] types, TableInfo[] result)
        {
            this.inner.Ub(catName, schName, tblName, types, result);
        }

        public override void Nc(string catName, string schName, string spName, SpInfo[] result)
        {
            this.inner.Nc(catName, schName, spName, result);
        }

        public override void Nr(string catName, string schName, string tblName, ColumnInfo[] result)
        {
            this.inner.Nr(catName, schName, tblName, result);
        }

        public override void NT(string catName, string schName, string spName, SpParameterInfo[] result)
        {
            this.inner.NT(catName, schName, spName, result);
        }

        public override void Nw(string catName, string schName, string tblName, IndexInfo[] result)
        {
            this.inner.Nw(catName, schName, tblName, result);
        }

        public override void NX(string catName, string schName, string tblName, PrimaryKeyInfo[] result)
        {
            this.inner.NX(catName, schName, tblName, result);
        }

        public override void Uc(string pkCatName, string pkSchName, string pkTblName, int direction, ForeignKeyInfo[] result)
        {
            this.inner.Uc(pkCatName, pkSchName, pkTblName, direction, result);
        }

        public override void qU(TableInfo tbl)
        {
            if (this.inner is MetadataProviderBase)
            {
                ((MetadataProviderBase)this.inner).qU(tbl);
            }
        }

        /// <summary>
        /// Columns supplied from outside replace the cached entry under the same key that cd uses,
        /// then are passed to inner.
        /// </summary>
        public override void wa(SqlTable tbl, ColumnInfo[] cols)
        {
            string key = MetadataCache.i(tbl.GetCatalog(), tbl.GetSchema(), tbl.GetName());
            lock (this.syncRoot)
            {
                this.columnCache.R(key, cols);
            }

            if (this.inner is MetadataProviderBase)
            {
                ((MetadataProviderBase)this.inner).wa(tbl, cols);
            }
        }

        public override object NY(string cat, string schema, string table, string name)
        {
            if (this.inner is MetadataProviderBase)
            {
                return ((MetadataProviderBase)this.inner).NY(cat, schema, table, name);
            }
            // When inner gives no lock object, this instance's own lock is returned, so callers
            // still get one to lock on.
            return syncRoot;
        }

        public override object Ng(string cat, string schema, string table, string name)
        {
            if (this.inner is omY)
            {
                return ((omY)this.inner).Ng(cat, schema, table, name);
            }
            return syncRoot;
        }

        /// <summary>
        /// The value from inner is discarded; this always returns 0.
        /// </summary>
        public override long pp()
        {
            if (this.inner is MetadataProviderBase)
            {
                ((MetadataProviderBase)this.inner).pp();
            }
            return 0L;
        }

        private void CacheColumns(string catName, string schName, string tblName, ColumnInfo[] columns)
        {
            lock (this.syncRoot)
            {
                if (columns != null)
                {
                    string key = MetadataCache.i(catName, schName, tblName);
                    this.columnCache.R(key, columns);
                }
            }
        }

        private ColumnInfo[] GetCachedColumns(string catName, string schName, string tblName)
        {
            string key = MetadataCache.i(catName, schName, tblName);
            if (this.columnCache.ContainsKey(key))
            {
                return this.columnCache.A(key);
            }
            return null;
        }

        private TQs inner;
        private dQB<string, ColumnInfo[]> columnCache;
        private object syncRoot = new object();

    }

    /// <summary>
    /// Orders index rows by catalog, schema, table, then column name. If either row is null the two
    /// rows compare as equal.
    /// </summary>
    internal class IndexInfoComparer : TEs<IndexInfo>
    {
        public IndexInfoComparer() : base(new IndexInfo[]
                  {
                })
        {
        }

        public override int TZ(IndexInfo a, IndexInfo b)
        {
            if (a != null && b != null)
            {
                int ret = this.v(a.GetCatalogName(), b.GetCatalogName());
                if (ret != 0)
                {
                    return ret;
                }

                ret = this.v(a.GetSchemaName(), b.GetSchemaName());
                if (ret != 0)
                {
                    return ret;
                }

                ret = this.v(a.GetTableName(), b.GetTableName());
                if (ret != 0)
                {
                    return ret;
                }

                return this.v(a.GetColumnName(), b.GetColumnName());
            }
            return 0;
        }

        protected internal override string wI(IndexInfo a, string name)
        {
            if (oCm.VU("CatalogName", name))
            {
                return a.GetCatalogName();
            }
            if (oCm.VU("SchemaName", name))
            {
                return a.GetSchemaName();
            }
            if (oCm.VU("TableName", name))
            {
                return a.GetTableName();
            }
            if (oCm.VU("ColumnName", name))
            {
                return a.GetColumnName();
            }
            // Unknown field names fall back to the table name.
            return a.GetTableName();
        }

        protected internal override string Sr(IndexInfo a)
        {
            return null;
        }

    }

    internal partial class MetadataLayer : IDataAccess, ISupportClose
    {
        /// <summary>
        /// Wraps the next data-access layer and answers metadata calls from a cache shared by every
        /// connection with the same key. Everything else is passed straight through.
        /// </summary>
        public MetadataLayer(IDataConnection iconnection, IDataAccess next)
        {
            this.next = next;
            this.I = (oXN)iconnection;
            this.cacheFlags = MetadataLayer.R(this.I);
            // The cache lifetime defaults to 3600 when the schemacacheduration property is empty
            // or not numeric. Its unit is decided by MetadataCache.
            this.cacheDuration = this.GetCacheDuration(3600);
            this.b = this.GetCacheKey();
            // When a cache for this key already exists, H is called on it as this new connection
            // attaches.
            lock (MetadataLayer.caches)
            {
                if (MetadataLayer.caches.ContainsKey(this.b))
                {
                    MetadataLayer.caches.A(this.b).H();
                }
            }
        }

        /// <summary>
        /// Returns the shared cache for this key, creating it once. The first lookup has no lock
        /// for speed. The check under lock keeps two racing constructors from each creating a cache
        /// and one replacing the other.
        /// </summary>
        internal MetadataCache F()
        {
            string dsi = this.GetCacheKey();
            MetadataCache ftq = MetadataLayer.caches.A(dsi);
            if (ftq != null)
            {
                return ftq;
            }
            lock (MetadataLayer.caches)
            {
                if (MetadataLayer.caches.ContainsKey(dsi))
                {
                    return MetadataLayer.caches.A(dsi);
                }
                ftq = new MetadataCache(this.I, this.cacheDuration);
                MetadataLayer.caches.R(dsi, ftq);
                return ftq;
            }
        }

        /// <summary>
        /// Reads the cache switch for one kind of list. A singular property (for example
        /// "cachemetadatatable") wins over its plural form. If both are empty, or parsing throws,
        /// the DbOptions default applies, and that default is true when not set. Kinds not listed
        /// here, including qT, are always off.
        /// </summary>
        private static bool IsCacheEnabled(Toa qeo, oXN rdr)
        {
            switch (qeo)
            {
                case Toa.qC:
                case Toa.qh:
                    {
                        string text = rdr.GetConnectionProperty("cachemetadataschema");
                        string text2 = rdr.GetConnectionProperty("cachemetadataschemas");
                        bool flag = rdr.Np(DbOptions.CacheMetadataSchemas, true);
                        try
                        {
                            if (oCm.Ah(text))
                            {
                                if (!oCm.Ah(text2))
                                {
                                    return oCm.bH(text2, flag);
                                }
                                return flag;
                            }
                            else
                            {
                                return oCm.bH(text, flag);
                            }
                        }
                        catch (Exception)
                        {
                            return flag;
                        }
                    }
                case Toa.Qx:
                    {
                        string connectionProperty = rdr.GetConnectionProperty("cachemetadatatable");
                        string connectionProperty2 = rdr.GetConnectionProperty("cachemetadatatables");
                        bool flag2 = rdr.Np(DbOptions.CacheMetadataTables, true);
                        try
                        {
                            if (oCm.Ah(connectionProperty))
                            {
                                if (!oCm.Ah(connectionProperty2))
                                {
                                    return oCm.bH(connectionProperty2, flag2);
                                }
                                return flag2;
                            }
                            else
                            {
                                return oCm.bH(connectionProperty, flag2);
                            }
                        }
                        catch (Exception)
                        {
                            return flag2;
                        }
                    }
                case Toa.Qs:
                    return rdr.Nd("cachemetadatatablecolumns", rdr.Np(DbOptions.CacheMetadataTableColumns, true));
                case Toa.Qc:
                    return rdr.Nd("cachemetadataprocedures", rdr.Np(DbOptions.CacheMetadataProcedures, true));
                case Toa.QQ:
                    return rdr.Nd("cachemetadataprocedureparameters", rdr.Np(DbOptions.CacheMetadataProcedureParameters, true));
                case Toa.Qf:
                    {
                        string connectionProperty3 = rdr.GetConnectionProperty("cachemetadataindex");
                        string connectionProperty4 = rdr.GetConnectionProperty("cachemetadataindexes");
                        bool flag3 = rdr.Np(DbOptions.CacheMetadataIndex, true);
                        try
                        {
                            if (oCm.Ah(connectionProperty3))
                            {
                                if (!oCm.Ah(connectionProperty4))
                                {
                                    return oCm.bH(connectionProperty4, flag3);
                                }
                                return flag3;
                            }
                            else
                            {
                                return oCm.bH(connectionProperty3, flag3);
                            }
                        }
                        catch (Exception)
                        {
                            return flag3;
                        }
                    }
            }
            return false;
        }

        public IDataAccess GetNext()
        {
            return this.next;
        }

        public int GetIsolationLevel()
        {
            if (this.next != null)
            {
                return this.next.GetIsolationLevel();
            }
            return 0;
        }

        public bool GetAutoCommit()
        {
            return this.next != null && this.next.GetAutoCommit();
        }

        public CatalogInfo[] GetCatalogs()
        {
            if (this.next == null)
            {
                return new CatalogInfo[0];
            }
            CatalogInfo[] array;
            if (this.cacheFlags.N)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.Q();
                if (array != null)
                {
                    return array;
                }
                // Double-checked lookup. The first read has no lock; this lock on the per-entry
                // object makes only one caller query the next layer while the rest wait, then
                // re-read the filled entry.
                lock (ftq.i(Toa.qC, null, null, null))
                {
                    array = ftq.Q();
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine("MetadataQuery: calling next getCatalogs");
                    }
                    array = this.next.GetCatalogs();
                    // Writes take a separate lock object from ftq.B, so the read lock covers the
                    // fetch and the write lock covers updating the cache state.
                    lock (ftq.B(Toa.qC, null, null, null))
                    {
                        ftq.j(array);
                        // Marks the catalog list as loaded in full.
                        ftq.F(Toa.qC, null, null, null, Toz.qQ);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine("MetadataQuery: calling next getCatalogs");
            }
            array = this.next.GetCatalogs();
            return array;
        }

        public SchemaInfo[] GetSchemas(string catName)
        {
            if (this.next == null)
            {
                return new SchemaInfo[0];
            }
            SchemaInfo[] array;
            if (this.cacheFlags.M)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.i(catName);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.qh, catName, null, null))
                {
                    array = ftq.i(catName);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getSchemas({0})", new string[]
                        {
                            catName
                        }));
                    }
                    array = this.next.GetSchemas(catName);
                    lock (ftq.B(Toa.qh, catName, null, null))
                    {
                        // An empty schema list does not change the catalog state; only the schema
                        // entry for this catalog is marked.
                        if (array.Length != 0)
                        {
                            bool flag = this.I.Np(DbOptions.SupportsMultipleCatalogs, false);
                            ftq.x(catName, array);
                            // Schemas for a named catalog on a multi-catalog source only partly
                            // cover the catalog list, so the catalog state is marked as qw rather
                            // than qQ.
                            ftq.F(Toa.qC, null, null, null, (catName != null && flag) ? Toz.qw : Toz.qQ);
                        }
                        ftq.F(Toa.qh, catName, null, null, Toz.qQ);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getSchemas({0})", new string[]
                {
                    catName
                }));
            }
            array = this.next.GetSchemas(catName);
            return array;
        }

        public TableInfo[] GetTables(string catName, string schName, string tblName, string[] types)
        {
            if (this.next == null)
            {
                return new TableInfo[0];
            }
            TableInfo[] array;
            if (this.cacheFlags.G)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.W(catName, schName, tblName, types);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.Qx, catName, schName, tblName))
                {
                    array = ftq.W(catName, schName, tblName, types);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getTables({0}, {1}, {2})", new string[]
                        {
                            catName, schName, tblName
                        }));
                    }
                    array = this.next.GetTables(catName, schName, tblName, types);
                    lock (ftq.B(Toa.Qx, catName, schName, tblName))
                    {
                        if (array.Length != 0)
                        {
                            ftq.L(catName, schName, array);
                            // When full metadata includes "Tables", the catalog and schema entries
                            // are marked as complete. Otherwise they are marked partial (qw)
                            // wherever the source has several catalogs or schemas.
                            if (oCm.VC((string[])this.I.GetDbOption(DbOptions.QueryFullMetadata), "Tables") > -1)
                            {
                                ftq.F(Toa.qC, null, null, null, Toz.qQ);
                                ftq.F(Toa.qh, null, null, null, Toz.qQ);
                            } else
                            {
                                bool flag = this.I.Np(DbOptions.SupportsMultipleCatalogs, false);
                                bool flag2 = this.I.Np(DbOptions.SupportsMultipleSchemas, false);
                                ftq.F(Toa.qC, null, null, null, flag ? Toz.qw : Toz.qQ);
                                ftq.F(Toa.qh, catName, null, null, flag2 ? Toz.qw : Toz.qQ);
                            }
                        }
                        // The table entry is marked partial when the call was limited to one table
                        // name and complete when it listed all tables.
                        ftq.F(Toa.Qx, catName, schName, types, (tblName != null) ? Toz.qw : Toz.qQ);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getTables({0}, {1}, {2})", new string[]
                {
                    catName, schName, tblName
                }));
            }
            array = this.next.GetTables(catName, schName, tblName, types);
            return array;
        }

        public SpInfo[] GetProcedures(string catName, string schName, string spName)
        {
            if (this.next == null)
            {
                return new SpInfo[0];
            }
            SpInfo[] array;
            if (this.cacheFlags.f)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.C(catName, schName, spName);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.Qc, catName, schName, spName))
                {
                    array = ftq.C(catName, schName, spName);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getProcedures({0}, {1}, {2})", new string[]
                        {
                            catName, schName, spName
                        }));
                    }
                    array = this.next.GetProcedures(catName, schName, spName);
                    lock (ftq.B(Toa.Qc, catName, schName, spName))
                    {
                        ftq.F(catName, schName, array);
                        // As with tables, a procedure list for a single name is only partial
                        // coverage of the schema's procedures.
                        ftq.F(Toa.Qc, catName, schName, null, (spName != null) ? Toz.qw : Toz.qQ);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getProcedures({0}, {1}, {2})", new string[]
                {
                    catName, schName, spName
                }));
            }
            array = this.next.GetProcedures(catName, schName, spName);
            return array;
        }

        public ColumnInfo[] GetColumns(string catName, string schName, string tblName)
        {
            if (this.next == null)
            {
                return new ColumnInfo[0];
            }
            ColumnInfo[] array;
            if (this.cacheFlags.K)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.pi(catName, schName, tblName);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.Qs, catName, schName, tblName))
                {
                    array = ftq.pi(catName, schName, tblName);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getColumns({0}, {1}, {2})", new string[]
                        {
                            catName, schName, tblName
                        }));
                    }
                    bool flag;
                    // When full metadata for "Columns" is configured, one unfiltered call loads
                    // every table's columns. The filtering step then caches them all and returns
                    // the requested subset, so later lookups for other tables hit the cache.
                    if (oCm.VC((string[])this.I.GetDbOption(DbOptions.QueryFullMetadata), "Columns") > -1)
                    {
                        array = this.next.GetColumns(null, null, null);
                        flag = true;
                    }
                    else
                    {
                        array = this.next.GetColumns(catName, schName, tblName);
                        // Without the full load, the driver may still return columns beyond the
                        // requested table. This option makes those rows get filtered and cached
                        // per table rather than cached as one list under the requested key.
                        flag = this.I.Np(DbOptions.AllowListExtraColumns, false);
                    }
                    lock (ftq.B(Toa.Qs, catName, schName, tblName))
                    {
                        if (flag)
                        {
                            array = this.FilterColumns(array, ftq, catName, schName, tblName);
                        }
                        else
                        {
                            ftq.m(catName, schName, tblName, array);
                        }
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getColumns({0}, {1}, {2})", new string[]
                {
                    catName, schName, tblName
                }));
            }
            array = this.next.GetColumns(catName, schName, tblName);
            // The uncached path applies the same filtering without storing anything, so callers
            // see the same result whether caching is on or off.
            if (this.I.Np(DbOptions.AllowListExtraColumns, false))
            {
                array = this.FilterColumns(array, null, catName, schName, tblName);
            }
            return array;
        }

        /// <summary>
        /// With no next layer these return null, unlike the list methods, which return empty
        /// arrays.
        /// </summary>
        public PrimaryKeyInfo[] GetPrimaryKeys(string catName, string schName, string tblName)
        {
            if (this.next != null)
            {
                return this.next.GetPrimaryKeys(catName, schName, tblName);
            }
            return null;
        }

        public ForeignKeyInfo[] GetForeignKeys(string catName, string schName, string tblName, int direction)
        {
            if (this.next != null)
            {
                return this.next.GetForeignKeys(catName, schName, tblName, direction);
            }
            return null;
        }

        public IndexInfo[] GetIndexes(string catName, string schName, string tblName)
        {
            if (this.next == null)
            {
                return new IndexInfo[0];
            }
            IndexInfo[] array;
            if (this.cacheFlags.C)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.ph(catName, schName, tblName);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.Qf, catName, schName, tblName))
                {
                    array = ftq.ph(catName, schName, tblName);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getIndexes({0}, {1}, {2})", new string[]
                        {
                            catName, schName, tblName
                        }));
                    }
                    array = this.next.GetIndexes(catName, schName, tblName);
                    lock (ftq.B(Toa.Qf, catName, schName, tblName))
                    {
                        ftq.D(catName, schName, tblName, array);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getIndexes({0}, {1}, {2})", new string[]
                {
                    catName, schName, tblName
                }));
            }
            array = this.next.GetIndexes(catName, schName, tblName);
            return array;
        }

        public SpParameterInfo[] GetProcedureParameters(string catName, string schName, string spName)
        {
            if (this.next == null)
            {
                return new SpParameterInfo[0];
            }
            SpParameterInfo[] array;
            if (this.cacheFlags.A)
            {
                MetadataCache ftq = this.F();
                ftq.A();
                array = ftq.pp(catName, schName, spName);
                if (array != null)
                {
                    return array;
                }
                lock (ftq.i(Toa.QQ, catName, schName, spName))
                {
                    array = ftq.pp(catName, schName, spName);
                    if (array != null)
                    {
                        return array;
                    }
                    if (MetadataLayer.traceCalls)
                    {
                        Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getProcedureParameters({0}, {1}, {2})", new string[]
                        {
                            catName, schName, spName
                        }));
                    }
                    array = this.next.GetProcedureParameters(catName, schName, spName);
                    lock (ftq.B(Toa.QQ, catName, schName, spName))
                    {
                        ftq.F(catName, schName, spName, array);
                    }
                    return array;
                }
            }
            if (MetadataLayer.traceCalls)
            {
                Console.Out.WriteLine(oCm.Iw("MetadataQuery: calling next getProcedureParameters({0}, {1}, {2})", new string[]
                {
                    catName, schName, spName
                }));
            }
            array = this.next.GetProcedureParameters(catName, schName, spName);
            return array;
        }

        public IDataStatement CreateStatement(SQLQuery query)
        {
            if (this.next != null)
            {
                return this.next.CreateStatement(query);
            }
            return null;
        }

        /// <summary>
        /// The prepare and execute calls are forwarded; the next layer's result is returned.
        /// </summary>
        public PreparedResult PrepareQuery(IDataStatement stmt)
        {
            if (this.next != null)
            {
                return this.next.PrepareQuery(stmt);
            }
            return null;
        }

        public IResultSet ExecuteQuery(IDataStatement stmt, QueryParameterCollection paras, int queryTimeout)
        {
            if (this.next != null)
            {
                return this.next.ExecuteQuery(stmt, paras, queryTimeout);
            }
            return null;
        }

        public void TestConnection()
        {
            if (this.next != null)
            {
                this.next.TestConnection();
            }
        }

        public void Connect()
        {
            if (this.next != null)
            {
                this.next.Connect();
            }
        }

        public void Disconnect()
        {
            if (this.next != null)
            {
                this.next.Disconnect();
            }
        }

        public void Reset()
        {
            if (this.next != null)
            {
                this.next.Reset();
            }
        }

        public void SetAutoCommit(bool autoCommit)
        {
            if (this.next != null)
            {
                this.next.SetAutoCommit(autoCommit);
            }
        }

        public void BeginTransaction()
        {
            if (this.next != null)
            {
                this.next.BeginTransaction();
            }
        }

        public void CommitTransaction()
        {
            if (this.next != null)
            {
                this.next.CommitTransaction();
            }
        }

        public void RollbackTransaction()
        {
            if (this.next != null)
            {
                this.next.RollbackTransaction();
            }
        }

        public void SetIsolationLevel(int level)
        {
            if (this.next != null)
            {
                this.next.SetIsolationLevel(level);
            }
        }

        public void CancelQuery(IDataStatement stmt)
        {
        }

        /// <summary>
        /// Removes this key's shared cache from the map entirely. Other connections on the same key
        /// then build a new one on their next access.
        /// </summary>
        public void R()
        {
            lock (MetadataLayer.caches)
            {
                string key = this.GetCacheKey();
                if (MetadataLayer.caches.ContainsKey(key))
                {
                    MetadataLayer.caches.i(key);
                }
            }
        }

        public void R(Toa type, string catName, string schName, string tblName)
        {
            MetadataCache ftq = this.F();
            ftq.Q(type, catName, schName, tblName);
        }

        /// <summary>
        /// Closing does not remove the shared cache; it only calls P on it. This is the counterpart
        /// of the H call made in the constructor.
        /// </summary>
        public void Close()
        {
            lock (MetadataLayer.caches)
            {
                if (MetadataLayer.caches.ContainsKey(this.b))
                {
                    MetadataLayer.caches.A(this.b).P();
                }
            }
        }

        /// <summary>
        /// Catalog and schema caching share one switch, as do the two table flags. Only these flags
        /// are read at construction, so later property changes do not take effect.
        /// </summary>
        public static MetadataCacheFlags R(oXN rdr)
        {
            MetadataCacheFlags fqa = new MetadataCacheFlags();
            fqa.N = fqa.M = MetadataLayer.IsCacheEnabled(Toa.qh, rdr);
            fqa.Q = fqa.G = MetadataLayer.IsCacheEnabled(Toa.Qx, rdr);
            fqa.K = MetadataLayer.IsCacheEnabled(Toa.Qs, rdr);
            fqa.f = MetadataLayer.IsCacheEnabled(Toa.Qc, rdr);
            fqa.A = MetadataLayer.IsCacheEnabled(Toa.QQ, rdr);
            fqa.C = MetadataLayer.IsCacheEnabled(Toa.Qf, rdr);
            fqa.T = MetadataLayer.IsCacheEnabled(Toa.qT, rdr);
            return fqa;
        }

        /// <summary>
        /// Stores every table in a full column list under its own key in the cache, when ftq is
        /// given, and returns only the columns matching the requested catalog, schema and table. An
        /// empty or null filter part matches anything. For example, a request for table ORDERS with
        /// no catalog or schema returns the ORDERS columns of every schema while caching all
        /// tables.
        /// </summary>
        private ColumnInfo[] FilterColumns(ColumnInfo[] cols, MetadataCache ftq, string filterCat, string filterSch, string filterTbl)
        {
            dQC<ColumnInfo> columnInfos = new dQC<ColumnInfo>();
            dEo<string, dQC<ColumnInfo>> columnInfosOrdinal = this.GroupByTable(cols);
            foreach (string key in columnInfosOrdinal.Keys)
            {
                dQC<ColumnInfo> columnInfos2 = columnInfosOrdinal.bT(key);
                if (ftq != null)
                {
                    // All columns in a group share one table, so the first element supplies the
                    // names used as the cache key.
                    ftq.m(columnInfos2.bw(0).GetCatalogName(), columnInfos2.bw(0).GetSchemaName(), columnInfos2.bw(0).GetTableName(), columnInfos2.Q(typeof(ColumnInfo)));
                }

                // Filter comparisons use oCm.VU on each name part. A group is kept only if all
                // three parts pass.
                if (oCm.Ah(filterCat) || oCm.VU(columnInfos2.bw(0).GetCatalogName(), filterCat))
                {
                    if (oCm.Ah(filterSch) || oCm.VU(columnInfos2.bw(0).GetSchemaName(), filterSch))
                    {
                        if (oCm.Ah(filterTbl) || oCm.VU(columnInfos2.bw(0).GetTableName(), filterTbl))
                        {
                            columnInfos.R(columnInfos2);
                        }
                    }
                }
            }
            return columnInfos.Q(typeof(ColumnInfo));
        }

        /// <summary>
        /// The key is the connection's Vj string upper-cased, so values that differ only in case
        /// share one cache.
        /// </summary>
        private string BuildCacheKey()
        {
            return this.I.Vj().ToUpper();
        }

        private int GetCacheDuration(int dav)
        {
            string connectionProperty = this.I.GetConnectionProperty("schemacacheduration");
            if (!oCm.Ah(connectionProperty))
            {
                try
                {
                    return oCm.bC(connectionProperty, dav);
                }
                catch (ENT)
                {
                    this.I.q("The QueryCache property requires a numeric value.", 3, "META", "Cache ");
                }
            }
            return dav;
        }

        /// <summary>
        /// Builds the key lazily and keeps it in b; an empty b counts as not yet built.
        /// </summary>
        private string GetCacheKey()
        {
            if (oCm.Ah(this.b))
            {
                this.b = this.BuildCacheKey();
            }
            return this.b;
        }

        /// <summary>
        /// Decides whether a column belongs to a table other than the one in lastTableKey. It
        /// compares the names from their last character backwards against the key, upper-casing
        /// each name character, and skips '\0' characters in the key, which GetCatalogName-style
        /// parts appear to be separated by. The order is table, then schema, then catalog, so the
        /// most specific part is checked first and a mismatch exits early.
        /// </summary>
        private bool IsOtherTable(string catName, string schName, string tblName)
        {
            // A table name longer than the key is another table; the schema and catalog loops still
            // assume the key is at least as long as the name parts compared plus their separators.
            int num = tblName.Length - 1;
            int num2 = this.lastTableKey.Length - 1;
            while (num >= 0)
            {
                if (num2 < 0)
                {
                    return true;
                }
                char c = this.lastTableKey[num2];
                if (c == '\0')
                {
                    num2--;
                }
                else
                {
                    if (c != char.ToUpper(tblName[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            // An empty schema ends the comparison here. The key still names another table if
            // characters other than a separator remain before this position.
            if (oCm.Ah(schName))
            {
                return num2 > 0 && this.lastTableKey[num2] != '\0';
            }
            num = schName.Length - 1;
            while (num >= 0)
            {
                char c = this.lastTableKey[num2];
                if (c == '\0')
                {
                    num2--;
                }
                else
                {
                    if (c != char.ToUpper(schName[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            if (oCm.Ah(catName))
            {
                return num2 > 0 && this.lastTableKey[num2] != '\0';
            }
            num = catName.Length - 1;
            while (num >= 0)
            {
                char c = this.lastTableKey[num2];
                if (c == '\0')
                {
                    num2--;
                }
                else
                {
                    if (c != char.ToUpper(catName[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            // Once every part has matched, the tables differ only if the key has leftover leading
            // characters, for example an extra catalog that this column lacks.
            return num2 > 0 && this.lastTableKey[num2] != '\0';
        }

        /// <summary>
        /// Groups columns by table key in the order they arrive. lastTableKey is reused between
        /// consecutive columns so that a key is only rebuilt when the table changes. This relies on
        /// the rows of one table being adjacent; interleaved tables still group correctly but
        /// rebuild the key more often.
        /// </summary>
        private dEo<string, dQC<ColumnInfo>> GroupByTable(ColumnInfo[] cols)
        {
            // Keys are compared case-insensitively, matching IsOtherTable, which upper-cases the
            // names it compares.
            dEo<string, dQC<ColumnInfo>> dictionary = new dEo<string, dQC<ColumnInfo>>((IComparer<string>)StringComparer.CurrentCultureIgnoreCase);
            foreach (ColumnInfo columnInfo in cols)
            {
                // lastTableKey is an instance field and survives between calls. The first column
                // of a later call is therefore compared against the last table seen earlier, not
                // rebuilt unconditionally.
                if (this.lastTableKey == null)
                {
                    this.lastTableKey = MetadataCache.i(columnInfo.GetCatalogName(), columnInfo.GetSchemaName(), columnInfo.GetTableName());
                }
                else if (this.IsOtherTable(columnInfo.GetCatalogName(), columnInfo.GetSchemaName(), columnInfo.GetTableName()))
                {
                    this.lastTableKey = MetadataCache.i(columnInfo.GetCatalogName(), columnInfo.GetSchemaName(), columnInfo.GetTableName());
                }

                if (dictionary.ContainsKey(this.lastTableKey))
                {
                    dictionary.bT(this.lastTableKey).Add(columnInfo);
                }
                else
                {
                    dQC<ColumnInfo> columnInfos = new dQC<ColumnInfo>();
                    columnInfos.Add(columnInfo);
                    dictionary.UN(this.lastTableKey, columnInfos);
                }
            }
            return dictionary;
        }

        private static bool traceCalls = false;
        private int cacheDuration;
        private IDataAccess next;
        private MetadataCacheFlags cacheFlags;
        protected internal string b;
        protected internal oXN I;
        private static dQB<string, MetadataCache> caches = new dQB<string, MetadataCache>();
        private string lastTableKey;
    }

    internal class MetadataCacheFlags
    {
        public bool N;
        public bool M;
        public bool G;
        public bool Q;
        public bool f;
        public bool K;
        public bool C;
        public bool A;
        public bool T;
    }
}
