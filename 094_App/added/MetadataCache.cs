/*
 * Keeps one connection's metadata listings in memory, keyed by kind, catalog, schema and object
 * name, with one expiry time fixed when the container is built. Put methods store arrays in items.
 * The per-object Put methods for columns, parameters, indexes and keys also add a mark. IsCached
 * answers from marks and scopes, never from items, so an array stored without a mark or scope
 * still reads back through Get but is not reported as cached. Every read or write of the
 * dictionaries and the set takes the lock on the container.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>The kinds of metadata a connection caches.</summary>
	internal enum MetadataType {
		Container,
		Catalogs,
		Schemas,
		Tables,
		Views,
		Procedures,
		Columns,
		Indexes,
		SpParameters,
		PrimaryKeys,
		ImportedKeys,
		ExportedKeys
	}

	/// <summary>Whether a cached listing holds everything of its kind (NoFilter) or only what a filter picked.</summary>
	internal enum CacheScope {
		NoFilter,
		Filtered
	}

	/// <summary>The cache does not hold (or no longer holds) what was asked for.</summary>
	internal class CacheExpiredException : MissingColumnException {
		public CacheExpiredException(string code, string message) : base(code, message) {
		}
	}

	/// <summary>Reads a connection's cached metadata (CacheExpiredException when it is not cached).</summary>
	internal interface IMetadataReader {
		TableInfo[] GetCachedTables(string pcat, string psch, string type, string[] parse);

		ColumnInfo[] GetCachedColumns(string pcat, string psch, string ptable);
	}

	/// <summary>Keeps a connection's metadata.</summary>
	internal interface IMetadataCache {
		void SetCachedTables(string pcat, string psch, string type, string[] parse, TableInfo[] plist);

		void SetCachedColumns(string pcat, string psch, string ptable, ColumnInfo[] plist);

		void InvalidateCache();
	}

	/// <summary>
	/// The metadata cached for one connection string: the listings of each kind by catalog, schema and object
	/// name, which of them are complete (marked), and the time they expire (the timeout in seconds; 0: never).
	/// </summary>
	internal class MetadataCacheContainer {
		private readonly int timeoutSeconds;
		/// <summary>
		/// The UTC instant after which Expired holds, or DateTime.MaxValue when the timeout is zero
		/// or negative, so that such a container never expires.
		/// </summary>
		private readonly DateTime expires;
		/// <summary>
		/// Listing arrays stored by Key. They outlive expiry and Invalidate, and only Purge or a
		/// matching Clear removes them.
		/// </summary>
		private readonly Dictionary<string, Array> items = new Dictionary<string, Array>();
		/// <summary>
		/// Keys of listings recorded as complete. A key built with null catalog, schema and name
		/// marks the whole kind (see IsCached).
		/// </summary>
		private readonly HashSet<string> marked = new HashSet<string>();
		/// <summary>
		/// The scope recorded for each kind. NoFilter makes IsCached true for every object of that
		/// kind.
		/// </summary>
		private readonly Dictionary<MetadataType, CacheScope> scopes = new Dictionary<MetadataType, CacheScope>();

		public MetadataCacheContainer(NativeDataConnection connection, int timeoutSeconds) {
			this.timeoutSeconds = timeoutSeconds;
			// For example, a timeout of 300 puts the expiry five minutes after construction.
			expires = timeoutSeconds > 0 ? DateTime.UtcNow.AddSeconds(timeoutSeconds) : DateTime.MaxValue;
		}

		/// <summary>The key of an object: catalog, schema and name in upper case, separated by a zero character.</summary>
		public static string BuildKey(string catalog, string schema, string name) {
			// For example, ("main", null, "Orders") gives "MAIN\0\0ORDERS": a null part becomes an
			// empty segment, and upper-casing makes "orders" and "ORDERS" the same key.
			return (catalog ?? "").ToUpperInvariant() + "\0" + (schema ?? "").ToUpperInvariant() + "\0" + (name ?? "").ToUpperInvariant();
		}

		private static string Key(MetadataType type, string catalog, string schema, object name) {
			// Name must be null, a string or a string array, since the cast rejects any other
			// type. An array {"Orders","Lines"} becomes "ORDERS,LINES", so the same names in
			// another order make a different key.
			string text = name is string[] ? string.Join(",", (string[])name) : (string)name;
			return type + "|" + BuildKey(catalog, schema, text);
		}

		private bool Expired {
			// Strictly later than expires, so with DateTime.MaxValue this never holds.
			get { return DateTime.UtcNow > expires; }
		}

		/// <summary>
		/// Arrays stay in items, so Get still returns them while IsCached reports false until they
		/// are marked or scoped again.
		/// </summary>
		public void Invalidate() {
			lock (this) {
				marked.Clear();
				scopes.Clear();
			}
		}

		/// <summary>
		/// Unlike Invalidate, this also drops the arrays. The expiry time is unchanged.
		/// </summary>
		public void Purge() {
			lock (this) {
				items.Clear();
				marked.Clear();
				scopes.Clear();
			}
		}

		/// <summary>
		/// Builds a fresh, empty container with a new expiry and leaves this one's contents as they
		/// are, so the caller has to keep the returned object.
		/// </summary>
		public MetadataCacheContainer Reset(NativeDataConnection connection, int timeout) {
			return new MetadataCacheContainer(connection, timeout);
		}

		/// <summary>Drops the cached objects of a kind (all of them when no name is given).</summary>
		public void Clear(MetadataType type, string catalog, string schema, string name) {
			lock (this) {
				// With no name, the prefix "Kind|" matches every key of that kind whatever its
				// catalog and schema, because the '|' ends the kind name. With a name, catalog and
				// schema narrow the prefix.
				string prefix = name == null ? type + "|" : Key(type, catalog, schema, name);
				// Keys are copied first because removing entries while enumerating the dictionary
				// itself would throw.
				foreach (string key in new List<string>(items.Keys)) {
					if (key.StartsWith(prefix, StringComparison.Ordinal)) {
						items.Remove(key);
					}
				}
				marked.RemoveWhere(key => key.StartsWith(prefix, StringComparison.Ordinal));
				// The scope of the whole kind is dropped even when only one object is cleared, so
				// a kind marked NoFilter stops counting as fully cached.
				scopes.Remove(type);
			}
		}

		public void ClearSchemas() {
			Clear(MetadataType.Schemas, null, null, null);
		}

		/// <summary>Whether the listing of a kind for the object is cached and has not expired.</summary>
		public bool IsCached(MetadataType type, string catalog, string schema, object name) {
			lock (this) {
				CacheScope scope;
				// Any one of three things suffices: a NoFilter scope for the kind, a mark on this
				// exact key, or a mark on the kind's all-null key. For example, after
				// MarkCached(Columns, null, null, null) every table's columns report cached. The
				// items dictionary is not consulted.
				return !Expired && ((scopes.TryGetValue(type, out scope) && scope == CacheScope.NoFilter)
					|| marked.Contains(Key(type, catalog, schema, name)) || marked.Contains(Key(type, null, null, null)));
			}
		}

		public void MarkCached(MetadataType type, string catalog, string schema, object name, CacheScope scope) {
			lock (this) {
				// A mark lasts until Invalidate, Purge or a matching Clear. Expiry makes IsCached
				// false without removing it.
				marked.Add(Key(type, catalog, schema, name));
			}
		}

		public void MarkScope(MetadataType type, CacheScope scope) {
			lock (this) {
				// Replaces any scope recorded earlier for the kind.
				scopes[type] = scope;
			}
		}

		private T[] Get<T>(MetadataType type, string catalog, string schema, string name) {
			Array value;
			lock (this) {
				// Returns null both when the container has expired and when nothing is stored, so
				// callers cannot tell the two apart.
				return !Expired && items.TryGetValue(Key(type, catalog, schema, name), out value) ? (T[])value : null;
			}
		}

		private void Put(MetadataType type, string catalog, string schema, string name, Array value) {
			lock (this) {
				// Replaces any array stored earlier under the same key.
				items[Key(type, catalog, schema, name)] = value;
			}
		}

		public CatalogInfo[] GetCatalogs() {
			return Get<CatalogInfo>(MetadataType.Catalogs, null, null, null);
		}

		public void PutCatalogs(CatalogInfo[] list) {
			Put(MetadataType.Catalogs, null, null, null, list);
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Get<SchemaInfo>(MetadataType.Schemas, catalog, null, null);
		}

		public void PutSchemas(string catalog, SchemaInfo[] list) {
			Put(MetadataType.Schemas, catalog, null, null, list);
		}

		/// <summary>The cached tables of a schema (of a type, when one is given; named in parse, when given).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string type, string[] parse) {
			// A schema's tables are stored once under a null name, and filtering happens on each
			// read.
			TableInfo[] all = Get<TableInfo>(MetadataType.Tables, catalog, schema, null);
			if (all == null) {
				return null;
			}
			List<TableInfo> result = new List<TableInfo>();
			foreach (TableInfo table in all) {
				// A table is kept when type is null or Oi holds for type and its table type, and
				// when parse is null or Oi holds for some entry of parse and its name.
				if ((type == null || KeywordValidator.Oi(type, table.GetTableType()))
					&& (parse == null || Array.Exists(parse, name => KeywordValidator.Oi(name, table.GetTableName())))) {
					result.Add(table);
				}
			}
			// An empty array means the schema is cached but nothing matched, while null means
			// nothing is cached.
			return result.ToArray();
		}

		/// <summary>Adds tables to a schema's cached tables (a table already there is replaced).</summary>
		public void PutTables(string catalog, string schema, TableInfo[] list) {
			// The lock is held across both the read and the write so that no other thread can
			// change the listing in between. The lock is reentrant, so the nested locks in Get and
			// Put do not block.
			lock (this) {
				// An expired listing also reads as null here, so the merge then starts empty and
				// the Put below overwrites the old array.
				List<TableInfo> merged = new List<TableInfo>(Get<TableInfo>(MetadataType.Tables, catalog, schema, null) ?? new TableInfo[0]);
				foreach (TableInfo table in list) {
					// For example, with {A, B} cached and list {B2, C} where Oi matches B and B2,
					// the result is {A, B2, C}. Within list, a later table replaces an earlier one
					// that matches.
					merged.RemoveAll(item => KeywordValidator.Oi(item.GetTableName(), table.GetTableName()));
					merged.Add(table);
				}
				Put(MetadataType.Tables, catalog, schema, null, merged.ToArray());
			}
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string name) {
			return Get<SpInfo>(MetadataType.Procedures, catalog, schema, null);
		}

		public void PutProcedures(string catalog, string schema, SpInfo[] list) {
			// Procedures, like tables, are stored per schema under a null name.
			Put(MetadataType.Procedures, catalog, schema, null, list);
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Get<ColumnInfo>(MetadataType.Columns, catalog, schema, table);
		}

		public void PutColumns(string catalog, string schema, string table, ColumnInfo[] list) {
			Put(MetadataType.Columns, catalog, schema, table, list);
			// The mark is per table, so IsCached reports only this table's columns as cached.
			MarkCached(MetadataType.Columns, catalog, schema, table, CacheScope.Filtered);
		}

		public SpParameterInfo[] GetParameters(string catalog, string schema, string name) {
			return Get<SpParameterInfo>(MetadataType.SpParameters, catalog, schema, name);
		}

		public void PutParameters(string catalog, string schema, string name, SpParameterInfo[] list) {
			Put(MetadataType.SpParameters, catalog, schema, name, list);
			// The mark is per procedure name, as for columns.
			MarkCached(MetadataType.SpParameters, catalog, schema, name, CacheScope.Filtered);
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return Get<IndexInfo>(MetadataType.Indexes, catalog, schema, table);
		}

		public void PutIndexes(string catalog, string schema, string table, IndexInfo[] list) {
			Put(MetadataType.Indexes, catalog, schema, table, list);
			// The mark is per table, as for columns.
			MarkCached(MetadataType.Indexes, catalog, schema, table, CacheScope.Filtered);
		}

		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return Get<PrimaryKeyInfo>(MetadataType.PrimaryKeys, catalog, schema, table);
		}

		public void PutPrimaryKeys(string catalog, string schema, string table, PrimaryKeyInfo[] list) {
			Put(MetadataType.PrimaryKeys, catalog, schema, table, list);
			// The mark is per table, as for columns.
			MarkCached(MetadataType.PrimaryKeys, catalog, schema, table, CacheScope.Filtered);
		}

		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, MetadataType type) {
			// Type is used directly as the kind, so it has to be ImportedKeys or ExportedKeys to
			// find what PutForeignKeys stored.
			return Get<ForeignKeyInfo>(type, catalog, schema, table);
		}

		/// <summary>Caches a table's foreign keys (impexp 1: the keys it imports, else the keys it exports).</summary>
		public void PutForeignKeys(string catalog, string schema, string table, int impexp, ForeignKeyInfo[] list) {
			// For example, 1 selects ImportedKeys, while 0, 2 or any other value selects
			// ExportedKeys.
			MetadataType type = impexp == 1 ? MetadataType.ImportedKeys : MetadataType.ExportedKeys;
			Put(type, catalog, schema, table, list);
			MarkCached(type, catalog, schema, table, CacheScope.Filtered);
		}

		/// <summary>What the cache holds of a kind for an object (the container itself for Container).</summary>
		public object GetObject(MetadataType type, string catalog, string schema, string name) {
			if (type == MetadataType.Container) {
				// The container is returned whatever the catalog, schema and name.
				return this;
			}
			Array value;
			lock (this) {
				// Unlike Get, this has no expiry check, so stored arrays are returned even after
				// the container has expired.
				return items.TryGetValue(Key(type, catalog, schema, name), out value) ? value : null;
			}
		}

		/// <summary>The cached listing of a kind for the catalog and schema (all objects).</summary>
		public object GetSchemaObject(MetadataType type, string catalog, string schema, string name) {
			// Reads the key stored with a null name, which is where the Tables and Procedures
			// listings are kept.
			return GetObject(type, catalog, schema, null);
		}
	}

	/// <summary>The base of a connection's metadata cache (CachingMetadataStore is the provider's).</summary>
	internal abstract class CacheBase {
		protected CacheBase(ConnectionContext connection) {
		}

		public abstract void InvalidateCache();
		public abstract void PurgeCache();
		public abstract long GetCacheTimeToLive();
		public abstract void ClearCachedObjects(string pcat, string psch, string otype, string oscope, string otable);
		public abstract void ResetCache();
		public abstract CatalogInfo[] GetCachedCatalogs();
		public abstract void SetCachedCatalogs(CatalogInfo[] plist);
		public abstract SchemaInfo[] GetCachedSchemas(string pcat);
		public abstract void SetCachedSchemas(string pcat, SchemaInfo[] plist);
		public abstract TableInfo[] GetCachedTables(string pcat, string psch, string type, string[] parse);
		public abstract void SetCachedTables(string pcat, string psch, string type, string[] parse, TableInfo[] plist);
		public abstract void SetCachedTable(TableInfo plist);
		public abstract SpInfo[] GetCachedProcedures(string pcat, string psch, string pname);
		public abstract void SetCachedProcedures(string pcat, string psch, string pname, SpInfo[] plist);
		public abstract ColumnInfo[] GetCachedColumns(string pcat, string psch, string ptable);
		public abstract void SetCachedColumns(string pcat, string psch, string ptable, ColumnInfo[] plist);
		public abstract void SetCachedColumnsForTable(SqlTable pnames, ColumnInfo[] plist);
		public abstract SpParameterInfo[] GetCachedParameters(string pcat, string psch, string pname);
		public abstract void SetCachedParameters(string pcat, string psch, string pname, SpParameterInfo[] plist);
		public abstract IndexInfo[] GetCachedIndexes(string pcat, string psch, string ptable);
		public abstract PrimaryKeyInfo[] GetCachedPrimaryKeys(string pcat, string psch, string ptable);
		public abstract void SetCachedPrimaryKeys(string pcat, string psch, string ptable, PrimaryKeyInfo[] plist);
		public abstract ForeignKeyInfo[] GetCachedForeignKeys(string pcat, string psch, string ptable, int impexp);
		public abstract void SetCachedIndexes(string pcat, string psch, string ptable, IndexInfo[] plist);
		public abstract void SetCachedForeignKeys(string pcat, string psch, string ptable, int impexp, ForeignKeyInfo[] plist);
		public abstract object GetCachedObject(string type, string pcat, string psch, string pname);
		public abstract object GetCachedSchemaObject(string type, string pcat, string psch, string pname);
	}
}
