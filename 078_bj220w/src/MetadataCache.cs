using System;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// Root of a three-level metadata cache: catalogs hold schemas (CatalogCacheEntry), schemas hold table types
    /// and table matches (SchemaCacheEntry), and each table type holds table entries (TableTypeCacheEntry). Every level tracks
    /// its own MetadataLoadState state, so a lookup can tell "cached as empty" apart from "never loaded".
    /// </summary>
    internal sealed class MetadataCache {
        /// <summary>
        /// Tick value from NDg.K() at the first write after construction or after a(); -1 means
        /// nothing has been stamped, and xT-style expiry checks then report not expired.
        /// </summary>
        private long loadedAt;

        private MetadataCacheFlags options;
        private DataConnectionBase provider;
        private LockedOrderedDictionary catalogs;
        public MetadataLoadState bhf;

        public MetadataCache(DataConnectionBase provider, MetadataCacheFlags options) {
            bhf = MetadataLoadState.Unknown;
            this.options = options;
            this.provider = provider;
            loadedAt = -1;
            catalogs = new LockedOrderedDictionary();
        }

        public void b(MetadataKind kind, string catalog, string schema, string name) {
            if (MetadataKind.CATALOGSPROPERTY == kind) {
                if (null == catalog) {
                    options = new MetadataCacheFlags();
                    catalogs = new LockedOrderedDictionary();
                    bhf = MetadataLoadState.Unknown;
                } else {
                    // Keys are always passed through VVm.t before use, so lookups, writes and
                    // removals here must use the same transform or they will miss each other.
                    string key = VVm.t((string) catalog);
                    if (catalogs.J(key)) {
                        // Removal happens on a copy that is then swapped in, so an enumerator
                        // already taken from the old dictionary keeps walking an unchanged
                        // collection.
                        LockedOrderedDictionary copy = catalogs.h();
                        copy.U(key);
                        catalogs = copy;
                        // Once a single catalog is dropped, the full catalog list can no longer be
                        // served from the cache, so the state falls back to Partial.
                        bhf = MetadataLoadState.Partial;
                    }
                }
            } else if (null == catalog) {
                // X() returns a snapshot list, so the loop does not enumerate the live dictionary
                // while entries change it.
                using (SnapshotEnumerator<CatalogCacheEntry> entries = X().X()) {
                    while (entries.MoveNext()) {
                        entries.Current.J(kind, schema, name);
                    }
                }
            } else {
                // A catalog that was never cached has nothing to invalidate, because xT returns
                // null for unknown keys.
                CatalogCacheEntry entry = xT(catalog);
                if (entry != null) {
                    entry.J(kind, schema, name);
                }
            }
        }

        /// <summary>
        /// Only resets the timestamp; cached entries stay, and the next write starts a new expiry
        /// window.
        /// </summary>
        public void a() {
            loadedAt = -1;
        }

        public CatalogCacheEntry xT(string catalog) {
            CatalogCacheEntry entry = null;
            string key = VVm.t((string) catalog);
            if (catalogs.J(key)) {
                entry = (CatalogCacheEntry) catalogs.h(key);
            }
            return entry;
        }

        public VBA<CatalogCacheEntry> X() {
            VBA<CatalogCacheEntry> list = new VBA<CatalogCacheEntry>();
            // Locks the LockedOrderedDictionary wrapper, which is the same object the LockedOrderedDictionary methods lock, so this lock
            // and those exclude each other.
            lock (catalogs) {
                System.Collections.IDictionaryEnumerator entries = catalogs.J();
                while (entries.MoveNext()) {
                    list.Add((CatalogCacheEntry) entries.Value);
                }
            }
            return list;
        }

        public void w(MetadataKind kind, string catalog, string schema, string name, object info) {
            string key = VVm.t((string) catalog);
            // The timestamp is taken at the first write only, so later writes do not extend the
            // expiry.
            if (loadedAt < 0) {
                loadedAt = NDg.K();
            }
            // A catalog write always replaces the entry, so any schemas cached under that catalog
            // are dropped with it.
            if (MetadataKind.CATALOGSPROPERTY == kind) {
                if (catalogs.J(key)) {
                    catalogs.U(key);
                    catalogs.V((object) key, (object) new CatalogCacheEntry(new CatalogInfo((string) catalog, null), provider, options));
                } else {
                    catalogs.V((object) key, (object) new CatalogCacheEntry(new CatalogInfo((string) catalog, null), provider, options));
                }
            } else {
                CatalogCacheEntry entry;
                if (catalogs.J(key)) {
                    entry = (CatalogCacheEntry) catalogs.h(key);
                } else {
                    entry = new CatalogCacheEntry(new CatalogInfo((string) catalog, null), provider, options);
                    catalogs.V((object) key, (object) entry);
                }
                entry.K(kind, schema, name, info);
            }
        }

        /// <summary>
        /// Returns null to mean "not answerable from cache, go to the source"; an empty list means
        /// "known to be empty". With a null catalog, the catalog list must be Complete before the
        /// result is trusted.
        /// </summary>
        public VBA<object> i(MetadataKind kind, string catalog, string schema, string name, string[] types) {
            VBA<CatalogCacheEntry> selected = new VBA<CatalogCacheEntry>();
            CatalogCacheEntry entry;
            VBA<object> result;
            if (null == catalog) {
                selected.Q(X());
            } else {
                entry = xT(catalog);
                if (entry != null) {
                    selected.Add(entry);
                }
            }
            if (MetadataKind.CATALOGSPROPERTY == kind) {
                if (null == catalog && MetadataLoadState.Complete != bhf) {
                    result = null;
                } else if (selected.cR() == 0 && MetadataLoadState.Complete != bhf) {
                    result = null;
                } else {
                    VBA<object> infos = new VBA<object>();
                    using (SnapshotEnumerator<CatalogCacheEntry> entries = selected.X()) {
                        while (entries.MoveNext()) {
                            infos.Add(entries.Current.C());
                        }
                    }
                    result = infos;
                }
            } else {
                // When the options say the tables are Complete, a tables lookup skips the
                // catalog-level checks and is answered from whatever catalogs are cached.
                if (!(MetadataLoadState.Complete == options.R && MetadataKind.TABLESPROPERTY == kind)) {
                    if (null == catalog && MetadataLoadState.Complete != bhf) {
                        return null;
                    }
                    if (selected.cR() == 0) {
                        return null;
                    }
                }
                VBA<object> rows = new VBA<object>();
                using (SnapshotEnumerator<CatalogCacheEntry> entries = selected.X()) {
                    while (entries.MoveNext()) {
                        VBA<object> part = entries.Current.r(kind, schema, name, types);
                        if (part == null) {
                            // One child that cannot answer makes the whole result null, so a
                            // partial merge is never returned as if it were complete.
                            return null;
                        }
                        rows.Q(part);
                    }
                }
                result = rows;
            }
            return result;
        }

        /// <summary>
        /// Expired means more than seconds*1000 ticks since loadedAt; for example 30 seconds
        /// expires once 30001 ticks have passed, assuming NDg.K() counts milliseconds. seconds*1000
        /// is int arithmetic and overflows for values above about 2.1 million.
        /// </summary>
        public bool xZ(int seconds) {
            if (loadedAt < 0) {
                return false;
            }
            long elapsed = NDg.K() - loadedAt;
            return elapsed > seconds * 1000;
        }
    }

    /// <summary>
    /// One cached catalog: its schemas by transformed name plus the Complete/Partial/Unknown state
    /// of that schema list in l.
    /// </summary>
    internal sealed class CatalogCacheEntry {
        public MetadataLoadState l;
        private MetadataCacheFlags options;
        private CatalogInfo catalog;
        private DataConnectionBase provider;
        private LockedOrderedDictionary schemas;

        public CatalogCacheEntry(CatalogInfo catalog, DataConnectionBase provider, MetadataCacheFlags options) {
            this.catalog = catalog;
            this.options = options;
            this.provider = provider;
            l = MetadataLoadState.Unknown;
            schemas = new LockedOrderedDictionary();
        }

        public CatalogInfo C() {
            return catalog;
        }

        public void J(MetadataKind kind, string schema, string name) {
            if (MetadataKind.SCHEMASPROPERTY == kind) {
                if (null == schema) {
                    schemas = new LockedOrderedDictionary();
                    l = MetadataLoadState.Unknown;
                } else {
                    string key = VVm.t((string) schema);
                    if (schemas.J(key)) {
                        LockedOrderedDictionary copy = schemas.h();
                        copy.U(key);
                        schemas = copy;
                        l = MetadataLoadState.Partial;
                    }
                }
            } else if (null == schema) {
                using (SnapshotEnumerator<SchemaCacheEntry> entries = AllSchemas().X()) {
                    while (entries.MoveNext()) {
                        entries.Current.K(kind, name);
                    }
                }
            } else {
                // A schema that was never cached has nothing to invalidate, because a(schema)
                // returns null.
                SchemaCacheEntry entry = a(schema);
                if (entry != null) {
                    entry.K(kind, name);
                }
            }
        }

        public SchemaCacheEntry a(string schema) {
            SchemaCacheEntry entry = null;
            string key = VVm.t((string) schema);
            if (schemas.J(key)) {
                entry = (SchemaCacheEntry) schemas.h(key);
            }
            return entry;
        }

        private VBA<SchemaCacheEntry> AllSchemas() {
            VBA<SchemaCacheEntry> list = new VBA<SchemaCacheEntry>();
            lock (schemas) {
                System.Collections.IDictionaryEnumerator entries = schemas.J();
                while (entries.MoveNext()) {
                    list.Add((SchemaCacheEntry) entries.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Sets the table-list state of one schema, or of every cached schema when schema is null,
        /// for the given table types.
        /// </summary>
        public void F(string schema, string[] types, MetadataLoadState state) {
            ApplyState(MetadataKind.TABLESPROPERTY, state, schema, types);
        }

        public void J(string schema, MetadataLoadState state) {
            ApplyState(MetadataKind.TABLEMATCHPROPERTY, state, schema, null);
        }

        public void K(MetadataKind kind, string schema, string name, object info) {
            if (MetadataKind.SCHEMASPROPERTY == kind) {
                string key = VVm.t((string) name);
                if (schemas.J(key)) {
                    schemas.U(key);
                    schemas.V((object) key, (object) new SchemaCacheEntry((SchemaInfo) info, provider, options));
                } else {
                    schemas.V((object) key, (object) new SchemaCacheEntry((SchemaInfo) info, provider, options));
                }
            } else {
                SchemaCacheEntry entry = null;
                string schemaKey = VVm.t((string) schema);
                if (schemas.J(schemaKey)) {
                    entry = (SchemaCacheEntry) schemas.h(schemaKey);
                } else {
                    // A schema created on demand takes its catalog name from this entry, or null
                    // when this entry has no catalog info.
                    entry = new SchemaCacheEntry(new SchemaInfo((catalog == null) ? null : catalog.GetCatalogName(), schema, (System.Collections.Generic.IList<string>) null), provider, options);
                    schemas.V((object) schemaKey, (object) entry);
                }
                entry.V(kind, name, info);
            }
        }

        public VBA<object> r(MetadataKind kind, string schema, string name, string[] types) {
            VBA<SchemaCacheEntry> selected = new VBA<SchemaCacheEntry>();
            SchemaCacheEntry entry;
            VBA<object> result;
            if (null == schema) {
                selected.Q(AllSchemas());
            } else {
                entry = a(schema);
                if (entry != null) {
                    selected.Add(entry);
                }
            }
            if (MetadataKind.SCHEMASPROPERTY == kind) {
                if (null == schema && MetadataLoadState.Complete != l) {
                    result = null;
                } else if (selected.cR() == 0 && MetadataLoadState.Complete != l) {
                    result = null;
                } else {
                    VBA<object> infos = new VBA<object>();
                    using (SnapshotEnumerator<SchemaCacheEntry> entries = selected.X()) {
                        while (entries.MoveNext()) {
                            infos.Add(entries.Current.r());
                        }
                    }
                    result = infos;
                }
            } else {
                if (!(MetadataLoadState.Complete == options.R && MetadataKind.TABLESPROPERTY == kind)) {
                    if (null == schema && MetadataLoadState.Complete != l) {
                        return null;
                    }
                    // Unlike the catalog level, a missing named schema is accepted here when the
                    // schema list is Complete, and the loop below then yields an empty result.
                    if (selected.cR() == 0 && MetadataLoadState.Complete != l) {
                        return null;
                    }
                }
                VBA<object> rows = new VBA<object>();
                using (SnapshotEnumerator<SchemaCacheEntry> entries = selected.X()) {
                    while (entries.MoveNext()) {
                        VBA<object> part = entries.Current.y(kind, name, types);
                        if (part == null) {
                            return null;
                        }
                        rows.Q(part);
                    }
                }
                result = rows;
            }
            return result;
        }

        /// <summary>
        /// Schemas that are not cached are skipped silently, so a state set before the schema is
        /// written is lost.
        /// </summary>
        private void ApplyState(MetadataKind kind, MetadataLoadState state, string schema, string[] types) {
            if (null == schema) {
                using (SnapshotEnumerator<SchemaCacheEntry> entries = AllSchemas().X()) {
                    while (entries.MoveNext()) {
                        entries.Current.G(kind, state, types);
                    }
                }
            } else {
                SchemaCacheEntry entry = a(schema);
                if (entry != null) {
                    entry.G(kind, state, types);
                }
            }
        }
    }

    /// <summary>
    /// One schema: one TableTypeCacheEntry bucket per table and view type reported by the provider, keyed by the
    /// upper-cased type name, plus a separate table-match map with its own state.
    /// </summary>
    internal sealed class SchemaCacheEntry {
        private MetadataLoadState matchState;
        private SchemaInfo schema;
        private MetadataCacheFlags options;
        private LockedOrderedDictionary matches;
        private LockedOrderedDictionary tableTypes;
        private DataConnectionBase provider;

        internal SchemaCacheEntry(SchemaInfo schema, DataConnectionBase provider, MetadataCacheFlags options) {
            this.schema = schema;
            this.options = options;
            matchState = MetadataLoadState.Unknown;
            matches = new LockedOrderedDictionary();
            tableTypes = new LockedOrderedDictionary();
            this.provider = provider;
            {
                // The type buckets are fixed when the schema entry is built; types the provider
                // did not report at that point can never be cached in this schema.
                ITableTypeExtension extension = provider.vb();
                string[] types = extension.GetTableTypes();
                for (int index = 0; index < types.Length; ++index) {
                    // OrderedDictionary.Add throws on duplicate keys, so a type that differs from
                    // another only by case, or appears as both table and view type, makes this
                    // constructor throw.
                    tableTypes.V(types[index].ToUpper(), (object) new TableTypeCacheEntry((string) types[index], options));
                }
                string[] views = extension.GetViewTypes();
                for (int index = 0; index < views.Length; ++index) {
                    tableTypes.V(views[index].ToUpper(), (object) new TableTypeCacheEntry((string) views[index], options));
                }
            }
        }

        private static VBA<object> Select(MetadataLoadState state, string name, LockedOrderedDictionary source) {
            VBA<object> list = new VBA<object>();
            if (null == name) {
                lock (source) {
                    System.Collections.IDictionaryEnumerator entries = source.J();
                    while (entries.MoveNext()) {
                        list.Add((object) entries.Value);
                    }
                }
            } else {
                string key = VVm.t((string) name);
                if (source.J(key)) {
                    list.Add(source.h(key));
                }
            }
            // Listing everything needs a Complete state; a named miss is only trusted as "absent"
            // under Complete too.
            if (null == name && MetadataLoadState.Complete != state) {
                return null;
            }
            if (list.cR() == 0 && MetadataLoadState.Complete != state) {
                return null;
            }
            return list;
        }

        public SchemaInfo r() {
            return schema;
        }

        public void K(MetadataKind kind, string name) {
            TableTypeCacheEntry entry;
            if (MetadataKind.TABLESPROPERTY == kind) {
                // Invalidation targets only the buckets whose key is exactly "TABLE" or "VIEW";
                // other type names are never cleared by these branches.
                if (tableTypes.J("TABLE")) {
                    entry = (TableTypeCacheEntry) tableTypes.h("TABLE");
                    entry.E(name);
                }
            } else if (MetadataKind.VIEWSPROPERTY == kind) {
                if (tableTypes.J("VIEW")) {
                    entry = (TableTypeCacheEntry) tableTypes.h("VIEW");
                    entry.E(name);
                }
            } else if (MetadataKind.TABLEMATCHPROPERTY == kind) {
                if (null != name) {
                    string key = VVm.t((string) name);
                    LockedOrderedDictionary copy = matches.h();
                    copy.U(key);
                    matches = copy;
                    matchState = MetadataLoadState.Partial;
                } else {
                    matches = new LockedOrderedDictionary();
                    matchState = MetadataLoadState.Unknown;
                }
            }
        }

        public void G(MetadataKind kind, MetadataLoadState state, string[] types) {
            if (MetadataKind.TABLESPROPERTY == kind) {
                using (SnapshotEnumerator<TableTypeCacheEntry> entries = SelectTypes(types).X()) {
                    while (entries.MoveNext()) {
                        TableTypeCacheEntry entry = entries.Current;
                        // A bucket already Complete is never lowered here; only E() or a fresh
                        // entry resets it.
                        if (MetadataLoadState.Complete != entry.a) {
                            entry.a = state;
                        }
                    }
                }
            } else if (MetadataKind.TABLEMATCHPROPERTY == kind) {
                if (MetadataLoadState.Complete != matchState) {
                    matchState = state;
                }
            }
        }

        public void V(MetadataKind kind, string name, object info) {
            TableTypeCacheEntry entry;
            if (MetadataKind.TABLESPROPERTY == kind) {
                entry = null;
                string type = ((TableInfo) info).GetTableType();
                if (null == type) {
                    // A table with no type goes to the "TABLE" bucket. If the upper-cased type has
                    // no bucket, entry stays null and the table is not cached.
                    type = "TABLE";
                } else {
                    type = type.ToUpper();
                }
                if (tableTypes.J(type)) {
                    entry = (TableTypeCacheEntry) tableTypes.h(type);
                }
                if (entry != null) {
                    entry.L(name, info);
                }
            } else if (MetadataKind.TABLEMATCHPROPERTY == kind) {
                string key = VVm.t((string) name);
                if (matches.J(key)) {
                    matches.U(key);
                    matches.V((object) key, (object) info);
                } else {
                    matches.V((object) key, (object) info);
                }
            }
        }

        public VBA<object> y(MetadataKind kind, string name, string[] types) {
            if (MetadataKind.TABLEMATCHPROPERTY == kind) {
                return SelectMatches((string) name);
            }
            if (MetadataKind.TABLESPROPERTY == kind) {
                return SelectTables((string) name, (string[]) types);
            }
            return null;
        }

        private VBA<TableTypeCacheEntry> SelectTypes(string[] types) {
            VBA<TableTypeCacheEntry> list = new VBA<TableTypeCacheEntry>();
            // A null array, or one whose first element is null, selects all buckets; otherwise
            // unknown type names are skipped.
            if (null == types || null == types[0]) {
                lock (tableTypes) {
                    System.Collections.IDictionaryEnumerator entries = tableTypes.J();
                    while (entries.MoveNext()) {
                        list.Add((TableTypeCacheEntry) entries.Value);
                    }
                }
            } else {
                for (int i = 0; i < types.Length; ++i) {
                    string key = types[i].ToUpper();
                    if (!tableTypes.J(key)) {
                        continue;
                    }
                    list.Add((TableTypeCacheEntry) tableTypes.h(key));
                }
            }
            return list;
        }

        private VBA<object> SelectMatches(string name) {
            return Select(matchState, (string) name, matches);
        }

        private VBA<object> SelectTables(string name, string[] types) {
            VBA<object> result = new VBA<object>();
            VBA<string> keys = new VBA<string>();
            // Only a null array means all types here; a null element is upper-cased and throws,
            // unlike in SelectTypes.
            if (null == types) {
                lock (tableTypes) {
                    System.Collections.IDictionaryEnumerator entries = tableTypes.J();
                    while (entries.MoveNext()) {
                        keys.Add((string) entries.Key);
                    }
                }
            } else {
                for (int i = 0; i < types.Length; ++i) {
                    keys.Add(types[i].ToUpper());
                }
            }
            for (int i = 0; i < keys.cR(); ++i) {
                string key = (string) keys.uH(i);
                if (!tableTypes.J(key)) {
                    continue;
                }
                TableTypeCacheEntry entry = (TableTypeCacheEntry) tableTypes.h(key);
                VBA<object> part = entry.w((string) name);
                if (part == null) {
                    // Any bucket that cannot answer discards results already gathered from the
                    // other buckets.
                    return null;
                }
                result.Q(part);
            }
            return result;
        }
    }

    /// <summary>
    /// One table type within a schema: table entries by transformed name and the state a of that
    /// list.
    /// </summary>
    internal sealed class TableTypeCacheEntry {
        public MetadataLoadState a;
        private string typeName;
        private MetadataCacheFlags options;
        private LockedOrderedDictionary entries;

        public TableTypeCacheEntry(string typeName, MetadataCacheFlags options) {
            this.typeName = typeName;
            entries = new LockedOrderedDictionary();
            this.options = options;
            a = MetadataLoadState.Unknown;
        }

        public void L(string name, object info) {
            string key = VVm.t((string) name);
            if (entries.J(key)) {
                entries.U(key);
                entries.V((object) key, (object) info);
            } else {
                entries.V((object) key, (object) info);
            }
        }

        public VBA<object> w(string name) {
            VBA<object> list = new VBA<object>();
            if (null == name) {
                lock (entries) {
                    System.Collections.IDictionaryEnumerator items = entries.J();
                    while (items.MoveNext()) {
                        list.Add(items.Value);
                    }
                }
            } else {
                string key = VVm.t((string) name);
                if (entries.J(key)) {
                    list.Add(entries.h(key));
                }
            }
            if (null == name && MetadataLoadState.Complete != a) {
                return null;
            }
            if (list.cR() == 0 && MetadataLoadState.Complete != a) {
                return null;
            }
            return list;
        }

        /// <summary>
        /// A null name clears everything and sets Unknown; a single name is removed from a copy and
        /// lowers the state to Partial, even if that name was not cached.
        /// </summary>
        public void E(string name) {
            if (null == name) {
                entries = new LockedOrderedDictionary();
                a = MetadataLoadState.Unknown;
            } else {
                string key = VVm.t((string) name);
                LockedOrderedDictionary copy = entries.h();
                copy.U(key);
                entries = copy;
                a = MetadataLoadState.Partial;
            }
        }
    }

    /// <summary>
    /// Shared completeness flags handed to every level; R is read above as the state of the table
    /// list.
    /// </summary>
    internal sealed class MetadataCacheFlags {
        public MetadataLoadState R = MetadataLoadState.Unknown;
        public MetadataLoadState Q = MetadataLoadState.Unknown;
        public MetadataLoadState p = MetadataLoadState.Unknown;
        public MetadataLoadState a = MetadataLoadState.Unknown;
    }

    /// <summary>
    /// Thin wrapper over OrderedDictionary: insertion order is kept, and single operations lock the
    /// wrapper.
    /// </summary>
    internal sealed class LockedOrderedDictionary {
        private System.Collections.Specialized.OrderedDictionary entries;

        public LockedOrderedDictionary() {
            entries = new System.Collections.Specialized.OrderedDictionary();
        }

        public LockedOrderedDictionary(System.Collections.Specialized.OrderedDictionary entries) {
            this.entries = entries;
        }

        public bool J(object key) {
            lock (this) {
                return entries.Contains(key);
            }
        }

        public object h(string key) {
            lock (this) {
                return entries[(object) key];
            }
        }

        public void V(object key, object value) {
            lock (this) {
                entries.Add(key, value);
            }
        }

        public void U(object key) {
            lock (this) {
                entries.Remove(key);
            }
        }

        /// <summary>
        /// This enumerator is not locked here; callers lock the wrapper while they enumerate.
        /// </summary>
        public System.Collections.IDictionaryEnumerator J() {
            return this.entries.GetEnumerator();
        }

        /// <summary>
        /// The copy is taken under the wrapper lock and keeps insertion order; the new wrapper owns
        /// its own dictionary.
        /// </summary>
        public LockedOrderedDictionary h() {
            lock (this) {
                System.Collections.Specialized.OrderedDictionary copy = new System.Collections.Specialized.OrderedDictionary(entries.Count);
                System.Collections.IDictionaryEnumerator items = this.entries.GetEnumerator();
                while (items.MoveNext()) {
                    copy.Add(items.Key, items.Value);
                }
                return new LockedOrderedDictionary(copy);
            }
        }
    }

    /// <summary>
    /// Column set for one result table: ordinals are stored by both the given and the lower-cased
    /// name, so lookups by exact or lower-case spelling both work.
    /// </summary>
    internal class ResultColumnSet {
        private SqlTable table;
        private TZ columnList;
        private VBA<ValueRow> rows;
        private NameValueMap columnIndex;
        private NjI<string, int> ordinals;

        public ResultColumnSet(SqlTable table, VBA<ColumnInfo> columns) {
            this.table = (SqlTable) table;
            ordinals = new NjI<string, int>();
            rows = new VBA<ValueRow>();
            if (null != columns) {
                using (SnapshotEnumerator<ColumnInfo> items = columns.X()) {
                    while (items.MoveNext()) {
                        i(items.Current);
                    }
                }
            }
        }

        public int t() {
            return (columnIndex == null) ? 0 : columnIndex.t();
        }

        public bool i(ColumnInfo column) {
            string name = (string) column.GetColumnName();
            // A column whose name or lower-cased name is already present is rejected, so names
            // that differ only by case keep the first one's ordinal.
            if (ordinals.ContainsKey(name)) {
                return false;
            }
            string lowerName = name.ToLower();
            if (ordinals.ContainsKey(lowerName)) {
                return false;
            }
            // The new ordinal is read from the column list before the column is added; for
            // example, with three columns stored the next column gets 3 if Q() returns the count.
            int ordinal = (columnList == null) ? 0 : columnList.Q();
            ordinals.eZ(name, ordinal);
            ordinals.eZ(lowerName, ordinal);
            if (null == columnIndex) {
                columnIndex = new NameValueMap();
            }
            if (null == columnList) {
                columnList = new TZ();
            }
            columnIndex.y((object) lowerName, (object) ordinal);
            columnList.X(column);
            columnList.b();
            return true;
        }

        public bool G(SqlColumn column) {
            ColumnInfo info = new ColumnInfo(column.GetColumnName(), (string) column.GetColumnName());
            return i(info);
        }

        public bool a(string name) {
            ColumnInfo info = new ColumnInfo((string) name, (string) name);
            return i(info);
        }

        /// <summary>
        /// Returns -1 when the name is unknown in both spellings.
        /// </summary>
        public int d(string name) {
            if (ordinals.ContainsKey(name)) {
                return ordinals.F(name);
            }
            string lowerName = name.ToLower();
            if (ordinals.ContainsKey(lowerName)) {
                return ordinals.F(lowerName);
            }
            return -1;
        }

        public NameValueMap Q() {
            return columnIndex;
        }

        public SqlTable y() {
            return table;
        }

        /// <summary>
        /// Without declared columns, the names are taken from the first stored row; with no rows
        /// either, an empty array is returned.
        /// </summary>
        public ColumnInfo[] O() {
            VBA<ColumnInfo> list = new VBA<ColumnInfo>();
            if (columnList != null) {
                return columnList.S();
            }
            if (rows.cR() > 0) {
                string[] names = ((ValueRow) rows.uH(0)).Hk();
                foreach (string name in names) {
                    list.Add(new ColumnInfo(name, (string) name));
                }
            }
            return list.G(typeof(ColumnInfo));
        }

        /// <summary>
        /// Returns a copy, so callers may add or clear without touching the stored rows.
        /// </summary>
        public VBA<ValueRow> K() {
            VBA<ValueRow> list = new VBA<ValueRow>();
            using (SnapshotEnumerator<ValueRow> items = rows.X()) {
                while (items.MoveNext()) {
                    list.Add((ValueRow) items.Current);
                }
            }
            return list;
        }

        public void E(ValueRow row) {
            rows.Add(row);
        }

        public void F(NDI values) {
            // The new row is built over the current columnIndex, so columns must be added before
            // rows are added this way.
            NLW nLW = new NLW(new NIF("", new NLR(false, columnIndex, values, (NDI) null)), true);
            E((ValueRow) nLW);
        }

        public void i() {
            rows.Clear();
        }

        /// <summary>
        /// Resets rows and all column data before rebuilding from the list; a null list leaves no
        /// columns.
        /// </summary>
        public void y(VBA<ColumnInfo> columns) {
            rows.Clear();
            ordinals = new NjI<string, int>();
            columnList = null;
            columnIndex = null;
            if (null != columns) {
                using (SnapshotEnumerator<ColumnInfo> items = columns.X()) {
                    while (items.MoveNext()) {
                        i(items.Current);
                    }
                }
            }
        }
    }

    internal sealed class VVZ : sg {
        private static object syncRoot = new object();
        private static NjI<string, VVZ> instances = new NjI<string, VVZ>();

        /// <summary>
        /// Double-checked lookup: the fast read takes no lock, and the second check under the lock
        /// stops two callers from both creating an instance for the same key.
        /// </summary>
        public static VVZ w(string key) {
            if (instances.ContainsKey(key)) {
                return instances.F(key);
            }
            lock (syncRoot) {
                if (instances.ContainsKey(key)) {
                    return instances.F(key);
                }
                VVZ instance = new VVZ();
                instances.eZ(key, instance);
                return instance;
            }
        }

        public bool eT(string name) {
            return true;
        }

        private NjI<string, string> values = new NjI<string, string>();

        public string eY(string name) {
            if (values.ContainsKey(name)) {
                return values.F(name);
            }
            return null;
        }

        public void Bv(string name, int value) {
        }

        public void Bo(string name, string value) {
            values.eZ(name, value);
        }

        public void eI(string name) {
        }
    }

    internal sealed class VNj : DR {
        private ColumnInfo[] columns;
        private SqlCollection<SqlColumn> selected;

        public VNj(SqlCollection<SqlColumn> selected, ColumnInfo[] columns) {
            this.selected = selected;
            this.columns = columns;
        }

        /// <summary>
        /// Maps a column to the ColumnInfo at the same position in the array; null when the column
        /// is not in the selected list.
        /// </summary>
        public override ColumnInfo ge(SqlTable table, SqlColumn column) {
            int index = selected.IndexOf(column);
            if (index > -1) {
                return this.columns[index];
            }
            return null;
        }
    }
}
