/*
 * Caches database metadata per connection in a static dictionary that every instance shares, keyed
 * by the uppercased connection string. Each getter looks up this connection's container through
 * GetConnectionCache and checks a "cached" marker with IsCached. On a miss it throws
 * CacheExpiredException; otherwise it returns what the container holds, which may be null. Each
 * setter stores the server's results and, for catalogs, schemas, tables and procedures, also
 * records which scope (NoFilter or Filtered) is now complete. Operations on the whole cache lock
 * the shared dictionary. Column lists that span several tables are split per table by a grouping
 * step, which reuses the last built key while the table stays the same.
 */
using System;

using EvdeFen.Sql;

namespace App.Data
{
  /*
   * Provides the connection level metadata storage for a basic implementation. This class utilizes the MetadataCacheContainer class to create and store
   * cache objects.
   */
  internal sealed class CachingMetadataStore : CacheBase, IMetadataReader, IMetadataCache
  {
    /*
     * Initialize a new instance of the CachingMetadataStore class using the provided connection context.
     */
    public CachingMetadataStore(ConnectionContext conn) : base(conn)
    {
      // Connection must be assigned first, because GetCacheTimeout and GetCacheContainer both read
      // it. The cast throws InvalidCastException if conn is not a NativeDataConnection.
      Connection = (NativeDataConnection)conn;
      // The timeout falls back to 3600 seconds unless the "schemacacheduration" connection
      // property parses as an integer. It is later passed to every container this instance creates
      // or resets.
      m_iCacheTimeoutSeconds = GetCacheTimeout(3600);
      // ConnectionKey is still null here, so GetCacheContainer derives it from the connection
      // string; this assignment stores the same value that method already set.
      ConnectionKey = this.GetCacheContainer();
      // The logger may be null; Log checks for that before each call.
      m_logger = conn.GetLogger();
    }

    /// <summary>
    /// Acts only on a container that already exists for this key. Unlike GetConnectionCache, it
    /// never creates one.
    /// </summary>
    public override void InvalidateCache()
    {
      // Locking the static dictionary serialises this with the creation path in GetConnectionCache
      // and with the other cache-wide operations.
      lock (cs)
      {
        if (cs.ContainsKey(ConnectionKey))
        {
          MetadataCacheContainer c = cs.Get(ConnectionKey);
          c.Invalidate();
        }
      }
    }

    /// <summary>
    /// Same lookup pattern as InvalidateCache, but calls Purge on the container; nothing happens if
    /// no container exists.
    /// </summary>
    public override void PurgeCache()
    {
      lock (cs)
      {
        if (cs.ContainsKey(ConnectionKey))
        {
          MetadataCacheContainer c = cs.Get(ConnectionKey);
          c.Purge();
        }
      }
    }

    /// <summary>
    /// Returns a fixed constant, independent of the per-connection m_iCacheTimeoutSeconds.
    /// </summary>
    public override long GetCacheTimeToLive()
    {
      return TimeConstants.DefaultCacheTimeToLive;
    }

    /// <summary>
    /// Chooses what to drop from the scope word. "ROOT", "CATALOG" and "SCHEMA" are matched
    /// case-sensitively; "TABLE" and "PROCEDURE" are matched case-insensitively. For TABLE, otable
    /// picks the metadata kind and otype is passed to Clear as the object name. For example, oscope
    /// "table", otable "INDEXES" and otype "ORDERS" clear the cached indexes for pcat.psch.ORDERS.
    /// An unmatched scope does nothing, and a null oscope throws NullReferenceException at the
    /// first Equals.
    /// </summary>
    public override void ClearCachedObjects(string pcat, string psch, string otype,
      string oscope, string otable)
    {
      // The format arguments are in the order otype, otable, pcat, psch, matching the
      // placeholders.
      this.Log(2, "Clear cached object container: {0}, type: {1}, object: {2}.{3}.", new Object[]
                                                               {
                                                                 otype, otable, pcat, psch
                                                               });
      // Fetched before the scope test, so a container is created if absent even when the ROOT
      // branch then replaces it.
      MetadataCacheContainer sc = GetConnectionCache();

      if (oscope.Equals("ROOT"))
      {
        // Clear the entire cached container.
        lock (cs)
        {
          if (cs.ContainsKey(ConnectionKey))
          {
            MetadataCacheContainer tsc = cs.Get(ConnectionKey);
            // The object returned by Reset, built with this connection and timeout, replaces the
            // stored entry. The local sc is not used on this path.
            cs.Put(ConnectionKey, tsc.Reset(Connection, this.m_iCacheTimeoutSeconds));
          }
        }
      }
      else if (oscope.Equals("CATALOG") || oscope.Equals("SCHEMA"))
      {
        // Clear all cached catalogs and schemas.
        sc.Clear(MetadataType.Catalogs, null, null, null);
        // Both catalogs and every cached schema are dropped; pcat and psch are ignored for these
        // scopes.
        sc.ClearSchemas();
      }
      else if (StringSlicer.EqualsIgnoreCase(oscope, "TABLE"))
      {
        // Clear cached columns, indexes, and keys for the specified table.
        if (otable.Equals("COLUMNS"))
        {
          sc.Clear(MetadataType.Columns, pcat, psch, otype);
        }
        else if (otable.Equals("INDEXES"))
        {
          sc.Clear(MetadataType.Indexes, pcat, psch, otype);
        }
        else if (otable.Equals("PRIMARYKEYS"))
        {
          sc.Clear(MetadataType.PrimaryKeys, pcat, psch, otype);
        }
        else if (otable.Equals("IMPORTED_FOREIGNKEYS"))
        {
          sc.Clear(MetadataType.ImportedKeys, pcat, psch, otype);
        }
        else if (otable.Equals("EXPORTED_FOREIGNKEYS"))
        {
          sc.Clear(MetadataType.ExportedKeys, pcat, psch, otype);
        }
        else if (otable.Equals("*"))
        {
          // The "*" case clears the same five table-level kinds as the named cases, all for one
          // object name. Procedure parameters are not touched.
          sc.Clear(MetadataType.Columns, pcat, psch, otype);
          sc.Clear(MetadataType.Indexes, pcat, psch, otype);
          sc.Clear(MetadataType.PrimaryKeys, pcat, psch, otype);
          sc.Clear(MetadataType.ImportedKeys, pcat, psch, otype);
          sc.Clear(MetadataType.ExportedKeys, pcat, psch, otype);
        }
      }
      else if (StringSlicer.EqualsIgnoreCase(oscope, "PROCEDURE"))
      {
        // Clear cached params for the specified procedure.
        sc.Clear(MetadataType.SpParameters, pcat, psch, otype);
      }
    }

    /// <summary>
    /// Swaps in an empty dictionary, which discards the containers of every connection that shares
    /// this static cache, not only this one.
    /// </summary>
    public override void ResetCache()
    {
      lock (cs)
      {
        cs = new CacheDictionary<string, MetadataCacheContainer>();
      }

      Log(2, "MemoryMetadataStorage ", "Reset cached objects.");
    }

    /// <summary>
    /// Validity is checked on the Catalogs marker with all filters null, not on a per-catalog key.
    /// Any setter that marks Catalogs therefore makes this check pass.
    /// </summary>
    public override CatalogInfo[] GetCachedCatalogs()
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      // A miss is signalled by an exception rather than by null. A null that comes back from the
      // container after the check is returned as is and only logged as a failure.
      if (!cont.IsCached(MetadataType.Catalogs, null, null, null))
        throw new CacheExpiredException("Expired", "Catalogs");

      CatalogInfo[] result = cont.GetCatalogs();
      if (result != null)
        this.Log(3, "Retrieved cached catalogs, count: {0}.", KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached catalogs failed.");

      return result;
    }

    /// <summary>
    /// plist must not be null, because its Length is read for the log line. The catalogs are marked
    /// NoFilter, meaning the full list is held.
    /// </summary>
    public override void SetCachedCatalogs(CatalogInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      cont.PutCatalogs(plist);
      cont.MarkCached(MetadataType.Catalogs, null, null, null, CacheScope.NoFilter);
      this.Log(3, "Cached catalogs, count: {0}.", KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Only the global Catalogs marker gates this read; the schema list for pcat is then taken
    /// straight from the container.
    /// </summary>
    public override SchemaInfo[] GetCachedSchemas(string pcat)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.Catalogs, null, null, null))
        throw new CacheExpiredException("Expired", "Schemas");

      SchemaInfo[] result = cont.GetSchemas(pcat);
      if (result != null)
        this.Log(3, "Retrieved cached schemas for '{0}', cached count: {1}.", pcat, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached schemas for '{0}' failed.", pcat);

      return result;
    }

    /// <summary>
    /// An empty list stores nothing and leaves the Catalogs marker alone. The schema marker for
    /// pcat is still set, so an empty answer is remembered. For example, with multiple catalogs
    /// supported and pcat "SALES", Catalogs is marked Filtered and Schemas(SALES) is marked
    /// NoFilter. With pcat null, or without multi-catalog support, Catalogs is marked NoFilter.
    /// </summary>
    public override void SetCachedSchemas(string pcat, SchemaInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (plist.Length > 0)
      {
        bool multiples = Connection.GetBooleanOption(DbOptions.SupportsMultipleCatalogs, false);
        cont.PutSchemas(pcat, plist);
        cont.MarkCached(MetadataType.Catalogs, null, null, null, (pcat == null || !multiples) ? CacheScope.NoFilter : CacheScope.Filtered);
      }
      cont.MarkCached(MetadataType.Schemas, pcat, null, null, CacheScope.NoFilter);
      this.Log(3, "Cached schemas for '{0}', count: {1}.", pcat, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// The type and parse filters are passed through, so the container filters the stored tables
    /// when it answers.
    /// </summary>
    public override TableInfo[] GetCachedTables(string pcat, string psch, string type, string[] parse)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.Catalogs, null, null, null))
        throw new CacheExpiredException("Expired", "Tables");

      TableInfo[] result = cont.GetTables(pcat, psch, type, parse);
      if (result != null)
        this.Log(3, "Retrieved cached tables for '{0}.{1}.{2}', results count: {3}.", pcat, psch, type, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached tables for '{0}.{1}.{2}' failed.", pcat, psch, type);

      return result;
    }

    /// <summary>
    /// Stores whatever the server returned under pcat.psch, then decides how complete the catalog,
    /// schema and table listings now are. An empty result skips every marker except the final
    /// Tables marker.
    /// </summary>
    public override void SetCachedTables(string pcat, string psch, string type, string[] parse,
      TableInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      if (plist.Length > 0)
      {
        // Cache the tables, all of them, regardless of filter arguments.
        cont.PutTables(pcat, psch, plist);

        // The option is cast to string[] and searched for "Tables". If present, tables were
        // fetched in full, so catalogs and schemas are both marked complete without a filter.
        if (KeywordValidator.IndexOf((string[])(Connection.GetDbOption(DbOptions.QueryFullMetadata)), "Tables") > -1)
        {
          cont.MarkCached(MetadataType.Catalogs, null, null, null, CacheScope.NoFilter);
          cont.MarkCached(MetadataType.Schemas, null, null, null, CacheScope.NoFilter);
        }
        else
        {
          bool multicat = Connection.GetBooleanOption(DbOptions.SupportsMultipleCatalogs, false);
          bool multisch = Connection.GetBooleanOption(DbOptions.SupportsMultipleSchemas, false);

          // Without multi-catalog or multi-schema support, a table listing implicitly covers all
          // catalogs or schemas, so NoFilter is used. With support, only Filtered can be claimed.
          cont.MarkCached(MetadataType.Catalogs, null, null, null, multicat ? CacheScope.Filtered : CacheScope.NoFilter);
          cont.MarkCached(MetadataType.Schemas, pcat, null, null, multisch ? CacheScope.Filtered : CacheScope.NoFilter);

          // The Tables scope is widened to NoFilter only if nothing narrowed the request. For
          // example, multicat false, pcat "A", psch, type and parse null gives NoFilter. Setting
          // multicat true with the same pcat skips it.
          if (!((multicat && pcat != null) || (multisch && psch != null) || type != null || parse != null))
          {
            cont.MarkScope(MetadataType.Tables, CacheScope.NoFilter);
          }
        }
      }

      // Always save the filtered list of table names into the general cache.
      cont.MarkCached(MetadataType.Tables, pcat, psch, parse, type == null ? CacheScope.NoFilter : CacheScope.Filtered);
      // The count logged is the number of rows returned, even when plist was empty and nothing was
      // stored.
      this.Log(3, "Cached tables for '{0}.{1}.{2}', count: {3}.", pcat, psch, type, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Stores one table and marks only its own catalog, schema and table type as Filtered, so a
    /// full listing is never claimed from a single row.
    /// </summary>
    public override void SetCachedTable(TableInfo plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      string cat = plist.GetCatalogName();
      string sch = plist.GetSchemaName();

      cont.PutTables(cat, sch, new TableInfo[] { plist });
      cont.MarkCached(MetadataType.Tables, cat, sch, new string[] { plist.GetTableType() }, CacheScope.Filtered);

      this.Log(3, "Cached specified table '{0}.{1}.{2}'.", plist.GetCatalogName(),
        plist.GetSchemaName(), plist.GetTableName());
    }

    /// <summary>
    /// Like the other listing getters, procedures are gated by the global Catalogs marker rather
    /// than by a procedure-specific one.
    /// </summary>
    public override SpInfo[] GetCachedProcedures(string pcat, string psch, string pname)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.Catalogs, null, null, null))
        throw new CacheExpiredException("Expired", "Procedures");

      SpInfo[] result = cont.GetProcedures(pcat, psch, pname);
      if (result != null)
        this.Log(3, "Retrieved cached procedures for '{0}.{1}.{2}, result count: {3}.'", 
          pcat, psch, pname, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached procedures for '{0}.{1}.{2}' failed.", 
          pcat, psch, pname);

      return result;
    }

    /// <summary>
    /// Results are stored as returned. A null pname marks the catalog.schema procedure list as
    /// complete (NoFilter); a name pattern marks it Filtered.
    /// </summary>
    public override void SetCachedProcedures(string pcat, string psch, string pname, SpInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      // Save the results returned from the server, ignore any filtering that was performed.
      cont.PutProcedures(pcat, psch, plist);
      cont.MarkCached(MetadataType.Procedures, pcat, psch, null, (pname == null) ? CacheScope.NoFilter : CacheScope.Filtered);
      this.Log(3, "Cached procedures for '{0}.{1}.{2}', count: {3}.", pcat, psch, pname,
        KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Unlike the listing getters, columns are gated by their own marker for the exact pcat, psch
    /// and ptable.
    /// </summary>
    public override ColumnInfo[] GetCachedColumns(string pcat, string psch, string ptable)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.Columns, pcat, psch, ptable))
        throw new CacheExpiredException("Expired", "Columns");

      ColumnInfo[] result = cont.GetColumns(pcat, psch, ptable);
      if (result != null)
        this.Log(3, "Retrieved cached columns for '{0}.{1}.{2}', result count: {3}.", pcat, psch, ptable, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached columns for '{0}.{1}.{2}' failed.", pcat, psch, ptable);

      return result;
    }

    /// <summary>
    /// Columns are split per table when full column metadata was queried, or when the
    /// AllowListExtraColumns option is on, because the result may then hold other tables' columns.
    /// Otherwise the whole list is stored under the requested key.
    /// </summary>
    public override void SetCachedColumns(string pcat, string psch, string ptable, ColumnInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      bool bAllowExtraCols;
      if (KeywordValidator.IndexOf((string[])(Connection.GetDbOption(DbOptions.QueryFullMetadata)), "Columns") > -1)
      {
        bAllowExtraCols = true;
      }
      else
      {
        bAllowExtraCols = Connection.GetBooleanOption(DbOptions.AllowListExtraColumns, false);
      }

      // CacheColumnsByTable stores each table's group under that table's own names rather than
      // under pcat.psch.ptable.
      if (bAllowExtraCols)
      {
        CacheColumnsByTable(plist, cont, pcat, psch, ptable);
      }
      else
      {
        cont.PutColumns(pcat, psch, ptable, plist);
      }
      this.Log(3, "Cached columns for '{0}.{1}.{2}', count: {3}.", pcat, psch, ptable, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Same decision as SetCachedColumns, but catalog, schema and name come from the SqlTable
    /// rather than from separate arguments.
    /// </summary>
    public override void SetCachedColumnsForTable(SqlTable pnames, ColumnInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      bool bAllowExtraCols;
      if (KeywordValidator.IndexOf((string[])(Connection.GetDbOption(DbOptions.QueryFullMetadata)), "Columns") > -1)
      {
        bAllowExtraCols = true;
      }
      else
      {
        bAllowExtraCols = Connection.GetBooleanOption(DbOptions.AllowListExtraColumns, false);
      }

      string pcat = pnames.GetCatalog();
      string psch = pnames.GetSchema();
      string ptable = pnames.GetName();

      if (bAllowExtraCols)
      {
        CacheColumnsByTable(plist, cont, pcat, psch, ptable);
      }
      else
      {
        cont.PutColumns(pcat, psch, ptable, plist);
      }
      this.Log(3, "Cached specified columns for '{0}.{1}.{2}', count: {3}.", pcat, psch, ptable, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Gated by the SpParameters marker for this exact procedure; a miss throws with "Procedures"
    /// as its second argument.
    /// </summary>
    public override SpParameterInfo[] GetCachedParameters(string pcat, string psch, string pname)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.SpParameters, pcat, psch, pname))
        throw new CacheExpiredException("Expired", "Procedures");

      SpParameterInfo[] result = cont.GetParameters(pcat, psch, pname);
      if (result != null)
        this.Log(3, "Retrieved cached SpParameter for '{0}.{1}.{2}', count: {3}.",
          pcat, psch, pname, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached SpParameter for '{0}.{1}.{2}' failed.",
          pcat, psch, pname);

      return result;
    }

    /// <summary>
    /// Only PutParameters is called here, with no MarkCached step; whether that counts as cached is
    /// decided inside the container.
    /// </summary>
    public override void SetCachedParameters(string pcat, string psch, string pname, SpParameterInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      cont.PutParameters(pcat, psch, pname, plist);
      this.Log(3, "Cached SpParameter for '{0}.{1}.{2}', count: {3}.", 
        pcat, psch, pname, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Gated by the Indexes marker for the exact table, the same pattern as columns.
    /// </summary>
    public override IndexInfo[] GetCachedIndexes(string pcat, string psch, string ptable)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.Indexes, pcat, psch, ptable))
        throw new CacheExpiredException("Expired", "Indexes");

      IndexInfo[] result = cont.GetIndexes(pcat, psch, ptable);
      if (result != null)
        this.Log(3, "Retrieved cached indexes for '{0}.{1}.{2}', count: {3}.",
          pcat, psch, ptable, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached indexes for '{0}.{1}.{2}' failed.",
          pcat, psch, ptable);

      return result;
    }

    /// <summary>
    /// Gated by the PrimaryKeys marker for the exact table.
    /// </summary>
    public override PrimaryKeyInfo[] GetCachedPrimaryKeys(string pcat, string psch, string ptable)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      if (!cont.IsCached(MetadataType.PrimaryKeys, pcat, psch, ptable))
        throw new CacheExpiredException("Expired", "PrimaryKeys");

      PrimaryKeyInfo[] result = cont.GetPrimaryKeys(pcat, psch, ptable);
      if (result != null)
        this.Log(3, "Retrieved cached primary keys for '{0}.{1}.{2}', count: {3}.",
          pcat, psch, ptable, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached primary keys for '{0}.{1}.{2}' failed.",
          pcat, psch, ptable);

      return result;
    }

    /// <summary>
    /// Stores primary keys with a single Put call and no separate marker call.
    /// </summary>
    public override void SetCachedPrimaryKeys(string pcat, string psch, string ptable, PrimaryKeyInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      cont.PutPrimaryKeys(pcat, psch, ptable, plist);
      this.Log(3, "Cached primary keys for '{0}.{1}.{2}', count: {3}.", 
        pcat, psch, ptable, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// impexp equal to 1 selects imported keys; any other value, for example 2 or 0, selects
    /// exported keys.
    /// </summary>
    public override ForeignKeyInfo[] GetCachedForeignKeys(string pcat, string psch, string ptable, int impexp)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();
      MetadataType ctype = impexp == 1 ? MetadataType.ImportedKeys : MetadataType.ExportedKeys;

      if (!cont.IsCached(ctype, pcat, psch, ptable))
        throw new CacheExpiredException("Expired", "ForeignKeys");

      // The chosen MetadataType is passed to the container, so imported and exported keys are read
      // from separate slots.
      ForeignKeyInfo[] result = cont.GetForeignKeys(pcat, psch, ptable, ctype);
      if (result != null)
        this.Log(3, "Retrieved cached foreign keys for '{0}.{1}.{2}', count: {3}.",
          pcat, psch, ptable, KeywordValidator.ValueOf(result.Length));
      else
        this.Log(3, "Retrieved cached foreign keys for '{0}.{1}.{2}' failed.",
          pcat, psch, ptable);

      return result;
    }

    /// <summary>
    /// Stores indexes through a single Put call; the getter's IsCached check relies on the
    /// container's own state.
    /// </summary>
    public override void SetCachedIndexes(string pcat, string psch, string ptable, IndexInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      cont.PutIndexes(pcat, psch, ptable, plist);
      this.Log(3, "Cached indexes for '{0}.{1}.{2}', count: {3}.",
        pcat, psch, ptable, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Here impexp is passed to the container unchanged, whereas the getter maps it to a
    /// MetadataType first.
    /// </summary>
    public override void SetCachedForeignKeys(string pcat, string psch, string ptable, int impexp, 
      ForeignKeyInfo[] plist)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      cont.PutForeignKeys(pcat, psch, ptable, impexp, plist);
      this.Log(3, "Cached foreign keys for '{0}.{1}.{2}', count: {3}.",
        pcat, psch, ptable, KeywordValidator.ValueOf(plist.Length));
    }

    /// <summary>
    /// Maps an exact, case-sensitive type word to a MetadataType, with "ROOT" mapping to the
    /// Container kind. Any other word, including null, returns null without touching the container.
    /// </summary>
    public override object GetCachedObject(string type, string pcat, string psch, string pname)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      if ("ROOT".Equals(type))
        return cont.GetObject(MetadataType.Container, pcat, psch, pname);
      else if ("CATALOG".Equals(type))
        return cont.GetObject(MetadataType.Catalogs, pcat, psch, pname);
      else if ("SCHEMA".Equals(type))
        return cont.GetObject(MetadataType.Schemas, pcat, psch, pname);
      else if ("TABLE".Equals(type))
        return cont.GetObject(MetadataType.Tables, pcat, psch, pname);
      else if ("VIEW".Equals(type))
        return cont.GetObject(MetadataType.Views, pcat, psch, pname);
      else if ("PROCEDURE".Equals(type))
        return cont.GetObject(MetadataType.Procedures, pcat, psch, pname);
      else if ("COLUMNS".Equals(type))
        return cont.GetObject(MetadataType.Columns, pcat, psch, pname);
      else if ("INDEXES".Equals(type))
        return cont.GetObject(MetadataType.Indexes, pcat, psch, pname);
      else if ("PARAMETERS".Equals(type))
        return cont.GetObject(MetadataType.SpParameters, pcat, psch, pname);
      else if ("PRIMARYKEYS".Equals(type))
        return cont.GetObject(MetadataType.PrimaryKeys, pcat, psch, pname);
      else if ("IMPORTED_FOREIGNKEYS".Equals(type))
        return cont.GetObject(MetadataType.ImportedKeys, pcat, psch, pname);
      else if ("EXPORTED_FOREIGNKEYS".Equals(type))
        return cont.GetObject(MetadataType.ExportedKeys, pcat, psch, pname);
      else
        return null;
    }

    /// <summary>
    /// Same mapping as GetCachedObject but through GetSchemaObject, and with no "ROOT" case, so
    /// "ROOT" returns null.
    /// </summary>
    public override object GetCachedSchemaObject(string type, string pcat, string psch, string pname)
    {
      MetadataCacheContainer cont = this.GetConnectionCache();

      if ("CATALOG".Equals(type))
        return cont.GetSchemaObject(MetadataType.Catalogs, pcat, psch, pname);
      else if ("SCHEMA".Equals(type))
        return cont.GetSchemaObject(MetadataType.Schemas, pcat, psch, pname);
      else if ("TABLE".Equals(type))
        return cont.GetSchemaObject(MetadataType.Tables, pcat, psch, pname);
      else if ("VIEW".Equals(type))
        return cont.GetSchemaObject(MetadataType.Views, pcat, psch, pname);
      else if ("PROCEDURE".Equals(type))
        return cont.GetSchemaObject(MetadataType.Procedures, pcat, psch, pname);
      else if ("COLUMNS".Equals(type))
        return cont.GetSchemaObject(MetadataType.Columns, pcat, psch, pname);
      else if ("INDEXES".Equals(type))
        return cont.GetSchemaObject(MetadataType.Indexes, pcat, psch, pname);
      else if ("PARAMETERS".Equals(type))
        return cont.GetSchemaObject(MetadataType.SpParameters, pcat, psch, pname);
      else if ("PRIMARYKEYS".Equals(type))
        return cont.GetSchemaObject(MetadataType.PrimaryKeys, pcat, psch, pname);
      else if ("IMPORTED_FOREIGNKEYS".Equals(type))
        return cont.GetSchemaObject(MetadataType.ImportedKeys, pcat, psch, pname);
      else if ("EXPORTED_FOREIGNKEYS".Equals(type))
        return cont.GetSchemaObject(MetadataType.ExportedKeys, pcat, psch, pname);
      else
        return null;
    }

    /// <summary>
    /// Key into the shared dictionary: the uppercased connection string, set once in the
    /// constructor.
    /// </summary>
    protected internal string ConnectionKey;
    protected internal NativeDataConnection Connection;
    
    // Static so that the caches are shared by all connections.
    private static CacheDictionary<string, MetadataCacheContainer> cs = new CacheDictionary<string, MetadataCacheContainer>();

    /*
    * Captures the number of seconds a cache entry should live before expiring.
    */
    private int m_iCacheTimeoutSeconds;

    // Compare table names without allocation.
    private string m_UcaseTable = null;

    private EvdeFen.Sql.ILogger m_logger;
    /// <summary>
    /// Writes through the logger with the metadata-cache module for this connection's log context.
    /// It does nothing when no logger was supplied.
    /// </summary>
    private void Log(int lvl, String message, params object[] _params)
    {
      if (m_logger != null)
        m_logger.Log(lvl, LogResources.MetadataCache.GetModule(Connection.GetLogContext()), message, _params);
    }

    private int GetCacheTimeout(int iDefault)
    {
      // The property value is parsed only when it is non-empty; a missing or empty value keeps the
      // default.
      string sPropertyValue = Connection.GetConnectionProperty("schemacacheduration");

      if (!KeywordValidator.IsNullOrEmpty(sPropertyValue))
      {
        try
        {
          // ParseInt receives the default as a fallback. If the catch path runs, a message is
          // logged and iDefault keeps its previous value, so "600" yields 600 and a failed parse
          // yields 3600.
          iDefault = KeywordValidator.ParseInt(sPropertyValue, iDefault);
        }
        catch (MissingColumnException)
        {
          this.Connection.WriteLog(3, LogResources.Connection, "The QueryCache property requires a numeric value.");
        }
      }

      return iDefault;
    }

    private string GetCacheContainer()
    {
      // The key is computed lazily and cached in the field, so later calls skip reading the
      // connection string.
      if (KeywordValidator.IsNullOrEmpty(ConnectionKey))
        ConnectionKey = GetConnectionId();

      return ConnectionKey;
    }

    private string GetConnectionId()
    {
      // A null connection string would make ToUpper throw NullReferenceException.
      string cstr = Connection.GetConnectionString();

      // Return the connection string in uppercase.
      return cstr.ToUpper();
    }

    /// <summary>
    /// Returns this connection's container, creating it on first use. The first lookup skips the
    /// lock for speed, and a null from Get is treated as missing.
    /// </summary>
    internal MetadataCacheContainer GetConnectionCache()
    {
      string cid = this.GetCacheContainer();
      MetadataCacheContainer cont = cs.Get(cid);
      if (cont == null)
      {
        lock (cs)
        {
          // Re-checked under the lock so that two threads that both missed cannot each create and
          // store a separate container.
          if (cs.ContainsKey(cid))
            cont = cs.Get(cid);
          else
          {
            // New containers receive this instance's timeout, so the first connection with a given
            // string fixes that container's timeout.
            cont = new MetadataCacheContainer(Connection, m_iCacheTimeoutSeconds);
            cs.Put(cid, cont);
          }
        }
      }
      return cont;
    }

    /// <summary>
    /// Groups the columns by table, stores each group under its first column's catalog, schema and
    /// table names, and returns the columns of groups that match the requested filters. For
    /// example, columns of T1 and T2 with ptable "t1" cause both groups to be stored and only T1's
    /// columns to be returned.
    /// </summary>
    private ColumnInfo[] CacheColumnsByTable(ColumnInfo[] columns, MetadataCacheContainer cont, string pcat, string psch, string ptable)
    {
      ColumnList<ColumnInfo> extraColumns = new ColumnList<ColumnInfo>();
      SortedColumnGroups<string, ColumnList<ColumnInfo>> tableColumns = populateTableColumns(columns);

      foreach (string key in tableColumns.Keys)
      {
        ColumnList<ColumnInfo> filteredColumns = tableColumns.Get(key);
        // The container is checked for null, so the grouping and filtering still run if no
        // container is given.
        if (cont != null)
        {
          cont.PutColumns(filteredColumns.Get(0).GetCatalogName(),
                           filteredColumns.Get(0).GetSchemaName(),
                           filteredColumns.Get(0).GetTableName(),
                           (ColumnInfo[])filteredColumns.ToArray(typeof(ColumnInfo)));
        }
        // An empty or null filter value matches any group; otherwise names are compared
        // case-insensitively against the group's first column.
        if ((KeywordValidator.IsNullOrEmpty(pcat) || KeywordValidator.EqualsIgnoreCase(filteredColumns.Get(0).GetCatalogName(), pcat))
            && (KeywordValidator.IsNullOrEmpty(psch) || KeywordValidator.EqualsIgnoreCase(filteredColumns.Get(0).GetSchemaName(), psch))
            && (KeywordValidator.IsNullOrEmpty(ptable) || KeywordValidator.EqualsIgnoreCase(filteredColumns.Get(0).GetTableName(), ptable)))
        {
          extraColumns.AddAll(filteredColumns);
        }
      }
      return (ColumnInfo[])extraColumns.ToArray(typeof(ColumnInfo));
    }

    /*
    * Populate a dictionary that maps tables to columns.
    */
    private SortedColumnGroups<string, ColumnList<ColumnInfo>> populateTableColumns(ColumnInfo[] columns)
    {
      // Keys are compared case-insensitively under the current culture, so keys that differ only
      // in case fall into one group.
      SortedColumnGroups<string, ColumnList<ColumnInfo>> map = new SortedColumnGroups<string, ColumnList<ColumnInfo>>(StringComparer.CurrentCultureIgnoreCase);
      foreach (ColumnInfo column in columns)
      {
        // Compare without allocating strings.
        if (m_UcaseTable == null)
        {
          // m_UcaseTable is an instance field that persists across calls, so only the very first
          // column ever seen builds it unconditionally. Later calls compare against the last key
          // of the previous call.
          m_UcaseTable = MetadataCacheContainer.BuildKey(column.GetCatalogName(),
                               column.GetSchemaName(),
                               column.GetTableName());
        }
        else
        {
          // The key is rebuilt only when stringiCompare reports a difference. Runs of columns from
          // the same table reuse one key string instead of building a new one for every column.
          if (this.stringiCompare(column.GetCatalogName(),
                                 column.GetSchemaName(),
                                 column.GetTableName()))
          {
            m_UcaseTable = MetadataCacheContainer.BuildKey(column.GetCatalogName(),
                               column.GetSchemaName(),
                               column.GetTableName());
          }
        }

        // Populate the mapping.
        if (map.ContainsKey(m_UcaseTable))
        {
          // The map lookup is repeated for every column, and the column is added to its table's
          // existing list.
          map.Get(m_UcaseTable).Add(column);
        }
        else
        {
          // The first column of a table starts a new list, which then holds that table's columns
          // in input order.
          ColumnList<ColumnInfo> columnList = new ColumnList<ColumnInfo>();
          columnList.Add(column);
          map.Put(m_UcaseTable, columnList);
        }
      }
      return map;
    }

    /*
    * This is a high performance alternative to !this.m_UcaseTable.Equals(MetadataCacheContainer.BuildKey(catalog, schema, table))
    */
    private bool stringiCompare(string catalog, string schema, string table)
    {
      // Walks the table name, then the schema, then the catalog backwards from the end of
      // m_UcaseTable, comparing each name character uppercased with Char.ToUpper. Zero characters
      // in the key are skipped, not compared. It returns true when the key differs, which tells
      // the caller to rebuild it.
      char tableChar;
      int tableIndex = table.Length - 1;
      int ucaseIndex = m_UcaseTable.Length - 1;

      while (tableIndex >= 0)
      {
        tableChar = m_UcaseTable[ucaseIndex];
        if (tableChar == 0)
        {
          ucaseIndex--;
          continue;
        }
        // Any mismatch ends the walk at once. For example, with a key ending in "ORDERS" and table
        // "orderz", the last characters 'S' and 'Z' differ and true is returned.
        if (tableChar != Char.ToUpper(table[tableIndex]))
        {
          return true;
        }
        tableIndex--;
        ucaseIndex--;
      }
      // With no schema, the comparison stops after the table. True is returned only if a non-zero
      // key character remains at an index above 0, which means the key holds more than the table
      // name.
      if (KeywordValidator.IsNullOrEmpty(schema))
      {
        if (ucaseIndex > 0 && m_UcaseTable[ucaseIndex] != 0)
        {
          return true;
        }
        else
        {
          return false;
        }
      }

      int schemeIndex = schema.Length - 1;
      while (schemeIndex >= 0)
      {
        tableChar = m_UcaseTable[ucaseIndex];
        if (tableChar == 0)
        {
          ucaseIndex--;
          continue;
        }
        if (tableChar != Char.ToUpper(schema[schemeIndex]))
        {
          return true;
        }
        schemeIndex--;
        ucaseIndex--;
      }
      // With no catalog, the same leftover test decides whether the key holds more than schema and
      // table.
      if (KeywordValidator.IsNullOrEmpty(catalog))
      {
        if (ucaseIndex > 0 && m_UcaseTable[ucaseIndex] != 0)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      int catalogIndex = catalog.Length - 1;
      while (catalogIndex >= 0)
      {
        tableChar = m_UcaseTable[ucaseIndex];
        if (tableChar == 0)
        {
          ucaseIndex--;
          continue;
        }
        if (tableChar != Char.ToUpper(catalog[catalogIndex]))
        {
          return true;
        }
        catalogIndex--;
        ucaseIndex--;
      }
      // After all three names are matched, any remaining non-zero character above index 0 means
      // the key is longer than this catalog, schema and table, so it still counts as different.
      if (ucaseIndex > 0 && m_UcaseTable[ucaseIndex] != 0)
      {
        return true;
      }
      return false;
    }
  }
}
