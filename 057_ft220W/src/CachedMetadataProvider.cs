namespace ft220W
{
    using System;

    using EvdeFen.Sql;

    internal sealed class CachedMetadataProvider : MetadataProviderBase, TQs, TQl
	{
		private int cacheDuration;

		private string currentTableKey;

		protected internal string v;

		protected internal oXN c;

		public CachedMetadataProvider(TQw f) : base(f)
		{
			c = (oXN)f;
            // The value is seconds, read from the "schemacacheduration" connection property. It
            // falls back to 3600, one hour, when the property is empty or not numeric.
            cacheDuration = ReadCacheDuration(3600);
            v = GetCacheKey();
		}

		public override void pd()
		{ 
            lock (CachesLock)
            {
                if (Caches.ContainsKey(v))
                {
                    Caches.A(v).H();
                }
            }
        }

		public override void pM()
		{
            lock (CachesLock)
            {
                if (Caches.ContainsKey(v))
                {
                    Caches.A(v).P();
                }
            }
        }

		public override long pp()
		{
			return (long)TTp.f;
		}

		/// <summary>
		/// m selects the level to refresh and n the kind of table data. "ROOT" removes this
		/// connection's whole cache entry. "CATALOG" and "SCHEMA" both reset only the catalog list
		/// (Toa 0). "*" resets all five table-level kinds.
		/// </summary>
		public override void UN(string f, string j, string l, string m, string n)
		{
			MetadataCache tTQ = Q();
			// m must not be null here, and n must not be null when m names a table.
			if (m.Equals("ROOT"))
			{ 
                lock (CachesLock)
                {
                    if (Caches.ContainsKey(v))
                    {
                        Caches.i(v);
                    }
                }
            }
			else if (m.Equals("CATALOG") || m.Equals("SCHEMA"))
			{
                tTQ.Q((Toa)(0), (string)(null), (string)(null), (string)(null));
                tTQ.O();
			}
			else if (dEU.R(m, "TABLE"))
			{
				if (n.Equals("COLUMNS"))
				{
                    tTQ.Q((Toa)(5), f, j, l);
				}
				else if (n.Equals("INDEXES"))
				{
                    tTQ.Q((Toa)(6), f, j, l);
				}
				else if (n.Equals("PRIMARYKEYS"))
				{
                    tTQ.Q((Toa)(8), f, j, l);
				}
				else if (n.Equals("IMPORTED_FOREIGNKEYS"))
				{
                    tTQ.Q((Toa)(9), f, j, l);
				}
				else if (n.Equals("EXPORTED_FOREIGNKEYS"))
				{
                    tTQ.Q((Toa)(10), f, j, l);
				}
				else if (n.Equals("*"))
				{
                    tTQ.Q((Toa)(5), f, j, l);
					tTQ.Q((Toa)(6), f, j, l);
					tTQ.Q((Toa)(8), f, j, l);
					tTQ.Q((Toa)(9), f, j, l);
					tTQ.Q((Toa)(10), f, j, l);
				}
			}
			else if (dEU.R(m, "PROCEDURE"))
			{
                tTQ.Q((Toa)(7), f, j, l);
			}
		}

		public override void pS()
		{ 
            lock (CachesLock)
            {
                // Replaces the whole dictionary and drops every connection's cache, not only this
                // one's. Q reads Caches before locking, so a caller may still hold the old
                // instance for a moment.
                Caches = new dQB<string, MetadataCache>();
            }

        }

		public override CatalogInfo[] pq()
		{
			MetadataCache tTQ = Q();
			// Catalogs, schemas, tables and procedures all check expiry on the catalog entry (Toa
			// 0), so once the catalog list expires, all four read as expired. Callers catch TTl to
			// decide when to reload.
			if (tTQ.L((Toa)(0), (string)(null), (string)(null), (string)(null)))
			{
				throw new TTl("Expired", "Catalogs");
			}
			return tTQ.Q();
		}

		public override void qI(CatalogInfo[] f)
		{
			MetadataCache tTQ = Q();
			tTQ.j(f);
			tTQ.F((Toa)(0), (string)(null), (string)(null), (string[])(null), (Toz)(2));
		}

		public override SchemaInfo[] SZ(string f)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(0), (string)(null), (string)(null), (string)(null)))
			{
				throw new TTl("Expired", "Schemas");
			}
			return tTQ.i(f);
		}

		public override void wf(string f, SchemaInfo[] j)
		{
			MetadataCache tTQ = Q();
			if (j.Length != 0)
			{
				bool supportsCatalogs = c.Np(DbOptions.SupportsMultipleCatalogs, false);
				tTQ.x(f, j);
				// Without catalog support, or with no catalog given, the catalog entry is stamped
				// with Toz 2; otherwise it is stamped with Toz 1. The schema entry for f is always
				// stamped, even when the list is empty, so an empty result is cached too.
				tTQ.F((Toa)(0), (string)(null), (string)(null), (string[])(null), (Toz)((f == null || !supportsCatalogs) ? 2 : 1));
			}
			tTQ.F((Toa)(1), f, (string)(null), (string[])(null), (Toz)(2));
		}

		public override TableInfo[] NN(string f, string j, string l, string[] m)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(0), (string)(null), (string)(null), (string)(null)))
			{
				throw new TTl("Expired", "Tables");
			}
			return tTQ.W(f, j, l, m);
		}

		public override void Ub(string f, string j, string l, string[] m, TableInfo[] n)
		{
			MetadataCache tTQ = Q();
			if (n.Length != 0)
			{
				tTQ.L(f, j, n);
				// If full table metadata was queried, the catalog and schema lists are known to be
				// complete as well.
				if (oCm.VC((string[])c.GetDbOption(DbOptions.QueryFullMetadata), "Tables") > -1)
				{
					tTQ.F((Toa)(0), (string)(null), (string)(null), (string[])(null), (Toz)(2));
					tTQ.F((Toa)(1), (string)(null), (string)(null), (string[])(null), (Toz)(2));
				}
				else
				{
					bool supportsCatalogs = c.Np(DbOptions.SupportsMultipleCatalogs, false);
					bool supportsSchemas = c.Np(DbOptions.SupportsMultipleSchemas, false);
					tTQ.F((Toa)(0), (string)(null), (string)(null), (string[])(null), (Toz)((!supportsCatalogs) ? 2 : 1));
					tTQ.F((Toa)(1), f, (string)(null), (string[])(null), (Toz)((!supportsSchemas) ? 2 : 1));
					// Only an unfiltered listing, with no catalog or schema where the source
					// supports them and no name or type filter, marks every table entry with Toz
					// 2.
					if (!supportsCatalogs || f == null)
					{
						if (!supportsSchemas || j == null)
						{
							if (l == null && m == null)
							{
								tTQ.B((Toa)(2), (Toz)(2));
							}
						}
					}
				}
			}
			// Runs even for an empty result. A null name pattern gives Toz 2 and a named table
			// gives Toz 1.
			tTQ.F((Toa)(2), f, j, m, (Toz)((l == null) ? 2 : 1));
		}

		public override void qU(TableInfo f)
		{
			MetadataCache tTQ = Q();
			string text = f.GetCatalogName();
			string text2 = f.GetSchemaName();
			tTQ.L(text, text2, new TableInfo[1]
			{
				f
			});
			tTQ.F((Toa)(2), text, text2, new string[1]
			{
				f.GetTableType()
			}, (Toz)(1));
		}

		public override SpInfo[] ch(string f, string j, string l)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(0), (string)(null), (string)(null), (string)(null)))
			{
				throw new TTl("Expired", "Procedures");
			}
			return tTQ.C(f, j, l);
		}

		public override void Nc(string f, string j, string l, SpInfo[] m)
		{
			MetadataCache tTQ = Q();
			tTQ.F(f, j, m);
			tTQ.F((Toa)(4), f, j, (string[])null, (Toz)((l != null) ? 1 : 2));
		}

		public override ColumnInfo[] cd(string f, string j, string l)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(5), f, j, l))
			{
				throw new TTl("Expired", "Columns");
			}
			return tTQ.pi(f, j, l);
		}

		public override void Nr(string f, string j, string l, ColumnInfo[] m)
		{
            MetadataCache tTQ = Q();
			bool flag;
            // With full column metadata or extra column listing, the rows may span several tables,
            // so they are split per table before caching.
            if (oCm.VC((string[])c.GetDbOption(DbOptions.QueryFullMetadata), "Columns") > -1)
			{
				flag = true;
			}
			else
			{
				flag = c.Np(DbOptions.AllowListExtraColumns, false);
			}
			if (flag)
			{
                CacheColumnsPerTable(m, tTQ, f, j, l);
			}
			else
			{
				tTQ.m(f, j, l, m);
			}
		}

		public override void wa(SqlTable f, ColumnInfo[] j)
		{
			MetadataCache l = Q();
			bool m;
            if (oCm.VC((string[])c.GetDbOption(DbOptions.QueryFullMetadata), "Columns") > -1)
			{
				m = true;
			}
			else
			{
				m = c.Np(DbOptions.AllowListExtraColumns, false);
			}
			string n = f.GetCatalog();
			string p = f.GetSchema();
			string q = f.GetName();
			if (m)
			{
				CacheColumnsPerTable(j, l, n, p, q);
			}
			else
			{
				l.m(n, p, q, j);
			}
		}

		public override SpParameterInfo[] cM(string f, string j, string l)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(7), f, j, l))
			{
				throw new TTl("Expired", "Procedures");
			}
			return tTQ.pp(f, j, l);
		}

		public override void NT(string f, string j, string l, SpParameterInfo[] m)
		{
			Q().F(f, j, l, m);
		}

		public override IndexInfo[] cS(string f, string j, string l)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(6), f, j, l))
			{
				throw new TTl("Expired", "Indexes");
			}
			return tTQ.ph(f, j, l);
		}

		public override PrimaryKeyInfo[] cq(string f, string j, string l)
		{
			MetadataCache tTQ = Q();
			if (tTQ.L((Toa)(8), f, j, l))
			{
				throw new TTl("Expired", "PrimaryKeys");
			}
			return tTQ.pr(f, j, l);
		}

		public override void NX(string f, string j, string l, PrimaryKeyInfo[] m)
		{
			Q().x(f, j, l, m);
		}

		public override ForeignKeyInfo[] Nb(string f, string j, string l, int m)
		{
			MetadataCache tTQ = Q();
			// m == 1 means imported keys (Toa 9); any other value means exported keys (Toa 10).
			Toa toa = (Toa)((m == 1) ? 9 : 10);
			if (tTQ.L(toa, f, j, l))
			{
				throw new TTl("Expired", "ForeignKeys");
			}
			return tTQ.G(f, j, l, toa);
		}

		public override void Nw(string f, string j, string l, IndexInfo[] m)
		{
			Q().D(f, j, l, m);
		}

		public override void Uc(string f, string j, string l, int m, ForeignKeyInfo[] n)
		{
			Q().L(f, j, l, m, n);
		}

		/// <summary>
		/// f names the cache level. An unknown level returns null rather than throwing. Only this
		/// method accepts "ROOT" (Toa 11).
		/// </summary>
		public override object NY(string f, string j, string l, string m)
		{
			MetadataCache tTQ = Q();
			if ("ROOT".Equals(f))
			{
				return tTQ.i((Toa)(11), j, l, m);
			}
			if ("CATALOG".Equals(f))
			{
				return tTQ.i((Toa)(0), j, l, m);
			}
			if ("SCHEMA".Equals(f))
			{
				return tTQ.i((Toa)(1), j, l, m);
			}
			if ("TABLE".Equals(f))
			{
				return tTQ.i((Toa)(2), j, l, m);
			}
			if ("VIEW".Equals(f))
			{
				return tTQ.i((Toa)(3), j, l, m);
			}
			if ("PROCEDURE".Equals(f))
			{
				return tTQ.i((Toa)(4), j, l, m);
			}
			if ("COLUMNS".Equals(f))
			{
				return tTQ.i((Toa)(5), j, l, m);
			}
			if ("INDEXES".Equals(f))
			{
				return tTQ.i((Toa)(6), j, l, m);
			}
			if ("PARAMETERS".Equals(f))
			{
				return tTQ.i((Toa)(7), j, l, m);
			}
			if ("PRIMARYKEYS".Equals(f))
			{
				return tTQ.i((Toa)(8), j, l, m);
			}
			if ("IMPORTED_FOREIGNKEYS".Equals(f))
			{
				return tTQ.i((Toa)(9), j, l, m);
			}
			if ("EXPORTED_FOREIGNKEYS".Equals(f))
			{
				return tTQ.i((Toa)(10), j, l, m);
			}
			return null;
		}

		/// <summary>
		/// Same level mapping as NY, without "ROOT".
		/// </summary>
		public override object Ng(string f, string j, string l, string m)
		{
			MetadataCache t2 = Q();
			if ("CATALOG".Equals(f))
			{
				return t2.B((Toa)(0), j, l, m);
			}
			if ("SCHEMA".Equals(f))
			{
				return t2.B((Toa)(1), j, l, m);
			}
			if ("TABLE".Equals(f))
			{
				return t2.B((Toa)(2), j, l, m);
			}
			if ("VIEW".Equals(f))
			{
				return t2.B((Toa)(3), j, l, m);
			}
			if ("PROCEDURE".Equals(f))
			{
				return t2.B((Toa)(4), j, l, m);
			}
			if ("COLUMNS".Equals(f))
			{
				return t2.B((Toa)(5), j, l, m);
			}
			if ("INDEXES".Equals(f))
			{
				return t2.B((Toa)(6), j, l, m);
			}
			if ("PARAMETERS".Equals(f))
			{
				return t2.B((Toa)(7), j, l, m);
			}
			if ("PRIMARYKEYS".Equals(f))
			{
				return t2.B((Toa)(8), j, l, m);
			}
			if ("IMPORTED_FOREIGNKEYS".Equals(f))
			{
				return t2.B((Toa)(9), j, l, m);
			}
			if ("EXPORTED_FOREIGNKEYS".Equals(f))
			{
				return t2.B((Toa)(10), j, l, m);
			}
			return null;
		}

		private int ReadCacheDuration(int defaultSeconds)
		{
			string text = c.GetConnectionProperty("schemacacheduration");
			if (!oCm.Ah(text)) {
				// A non-numeric value is logged and not thrown, so a bad setting never blocks the
				// connection.
				try{return oCm.bC(text, defaultSeconds);}catch(ENT)  {
					c.q("The QueryCache property requires a numeric value.", 3, "META", "Cache ");
				}
			}
			return defaultSeconds;
		}

		private string GetCacheKey()
		{
			if (oCm.Ah(v))
			{
				v = CreateCacheKey();
			}
			return v;
		}

		private string CreateCacheKey()
		{
			return c.Vj().ToUpper();
		}

		/// <summary>
		/// Lock-free read first, then a re-check under the lock. Two callers racing on a new key
		/// end up sharing one MetadataCache instead of each adding their own.
		/// </summary>
		internal MetadataCache Q()
		{
			string f = GetCacheKey();
			// The key is the upper-cased value of c.Vj(), so connections whose values differ only
			// in case share one cache.
			MetadataCache tTQ = Caches.A(f);
            if (tTQ != null)
            { 
                return tTQ;
            }
            lock (CachesLock)
            {
                if (Caches.ContainsKey(f))
                {
                    return Caches.A(f);
                }
                tTQ = new MetadataCache(this.c, cacheDuration);
                Caches.R(f, tTQ);
                
                return tTQ;
            }
        }

        /// <summary>
        /// Stores every table's columns in the cache under that table's own name, even when the
        /// request was for one table. Only groups matching catalog, schema and table, where empty
        /// parts match anything, go into the returned array.
        /// </summary>
        private ColumnInfo[] CacheColumnsPerTable(ColumnInfo[] columns, MetadataCache cache, string catalog, string schema, string table)
        {
            dQC<ColumnInfo> result = new dQC<ColumnInfo>();
            dEo<string, dQC<ColumnInfo>> columnLists = this.GroupByTable(columns);
            foreach (string tableKey in columnLists.Keys)
            {
                dQC<ColumnInfo> columnList = columnLists.bT(tableKey);
                if (cache != null)
                {
                    // The group's first column supplies the name parts; GroupByTable never creates
                    // an empty group, so element 0 always exists.
                    cache.m(columnList.bw(0).GetCatalogName(), columnList.bw(0).GetSchemaName(), columnList.bw(0).GetTableName(), columnList.Q(typeof(ColumnInfo)));
                }
                if (oCm.Ah(catalog) || oCm.VU(columnList.bw(0).GetCatalogName(), catalog))
                {
                    if (oCm.Ah(schema) || oCm.VU(columnList.bw(0).GetSchemaName(), schema))
                    {
                        if (oCm.Ah(table) || oCm.VU(columnList.bw(0).GetTableName(), table))
                        {
                            result.R(columnList);
                        }
                    }
                }
            }
            return result.Q(typeof(ColumnInfo));
        }

        private dEo<string, dQC<ColumnInfo>> GroupByTable(ColumnInfo[] columns)
        {
            // Groups are keyed case-insensitively, so tables whose names differ only in case fall
            // into one group.
            dEo<string, dQC<ColumnInfo>> groups = new dEo<string, dQC<ColumnInfo>>(StringComparer.CurrentCultureIgnoreCase);
            foreach (ColumnInfo column in columns)
            {
                // currentTableKey is an instance field, so it carries over between calls. The
                // first column of a new call is compared against the last table of the previous
                // call and only rebuilds the key when IsOtherTable says it differs.
                if (this.currentTableKey == null)
                {
                    this.currentTableKey = MetadataCache.i(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName());
                }
                else if (this.IsOtherTable(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName()))
                {
                    this.currentTableKey = MetadataCache.i(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName());
                }
                if (groups.ContainsKey(this.currentTableKey))
                {
                    groups.bT(this.currentTableKey).Add(column);
                }
                else
                {
                    dQC<ColumnInfo> list = new dQC<ColumnInfo>();
                    list.Add(column);
                    groups.UN(this.currentTableKey, list);
                }
            }
            return groups;
        }

        /// <summary>
        /// Walks the cached key backward from its last character, skipping '\0' separators and
        /// comparing each name character upper-cased. The key's characters are never upper-cased
        /// here, so this relies on MetadataCache.i producing an upper-case key. Order is table, then schema,
        /// then catalog, matching the key read from the end.
        /// </summary>
        private bool IsOtherTable(string catalog, string schema, string table)
        {
            int num = table.Length - 1;
            int num2 = this.currentTableKey.Length - 1;
            while (num >= 0)
            {
                if (num2 < 0)
                {
                    return true;
                }
                char ch = this.currentTableKey[num2];
                if (ch == '\0')
                {
                    num2--;
                }
                else
                {
                    if (ch != char.ToUpper(table[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            if (oCm.Ah(schema))
            {
                // With an empty schema, the column is the same table only if nothing but
                // separators or the start remains in the key. For example, a key holding a schema
                // part still has a non-'\0' character left here, so it counts as another table.
                return num2 > 0 && this.currentTableKey[num2] != 0;
            }
            num = schema.Length - 1;
            while (num >= 0)
            {
                char ch = this.currentTableKey[num2];
                if (ch == '\0')
                {
                    num2--;
                }
                else
                {
                    if (ch != char.ToUpper(schema[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            if (oCm.Ah(catalog))
            {
                return num2 > 0 && this.currentTableKey[num2] != 0;
            }
            num = catalog.Length - 1;
            while (num >= 0)
            {
                char ch = this.currentTableKey[num2];
                if (ch == '\0')
                {
                    num2--;
                }
                else
                {
                    if (ch != char.ToUpper(catalog[num]))
                    {
                        return true;
                    }
                    num--;
                    num2--;
                }
            }
            return num2 > 0 && this.currentTableKey[num2] != 0;
        }

        /// <summary>
        /// Static, so all instances share these caches across connections, keyed by cacheKey. Every
        /// access that adds, removes or replaces is done under lock on CachesLock.
        /// </summary>
        private static dQB<string, MetadataCache> Caches = new dQB<string, MetadataCache>();

        private static readonly object CachesLock = new object();
	}
}
