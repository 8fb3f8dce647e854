/*
 * Keeps metadata arrays in memory, in a dictionary keyed by the kind of entry plus the lookup
 * arguments. Each Set method stores under the key its Get counterpart builds, so a Get returns
 * only what was stored with equal arguments, and null when nothing was. Every store and every
 * ClearCache increments a counter that GetLoadVersion returns, so a caller can tell that the
 * contents changed. CachedMetadataLoader inherits all of this unchanged and also holds its store.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// A metadata loader that keeps what it is given in memory for the connection's life: each kind of entry by its
	/// catalog, schema and name (a null part matches any).
	/// </summary>
	internal class DirectMetadataLoader : MetadataLoaderBase {
		/// <summary>
		/// Keys compare without regard to case, so "dbo" and "DBO" share an entry; storing again
		/// under a key replaces the earlier value.
		/// </summary>
		private readonly Dictionary<string, object> entries = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Counts changes rather than entries, so it only grows until the object is dropped.
		/// </summary>
		private long version;

		public DirectMetadataLoader(ProviderConnection provider) : base(provider) {
		}

		private static string Key(string kind, params object[] parts) {
			// Example: Key("tables", "c", null, "t", new[] { "TABLE", "VIEW" }) gives
			// "tables|c||t|TABLE,VIEW"; a null part becomes an empty segment, so it only finds
			// what was stored with null or "".
			return kind + "|" + string.Join("|", Array.ConvertAll(parts, p => p is string[] ? string.Join(",", (string[])p) : Convert.ToString(p)));
		}

		private T Get<T>(string key) where T : class {
			object value;
			// Returns null both for a missing key and for a value of another type.
			return entries.TryGetValue(key, out value) ? value as T : null;
		}

		private void Set(string key, object value) {
			entries[key] = value;
			version++;
		}

		public override void ClearCache() {
			entries.Clear();
			version++;
		}

		public override void LoadTableEntries(string catalog, string schema, string name, string entryType, string pattern) {
		}

		/// <summary>
		/// A null result means not cached, as opposed to an empty array that was stored.
		/// </summary>
		public override CatalogInfo[] GetCatalogs() { return Get<CatalogInfo[]>(Key("catalogs")); }
		public override SchemaInfo[] GetSchemas(string catalog) { return Get<SchemaInfo[]>(Key("schemas", catalog)); }
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) { return Get<TableInfo[]>(Key("tables", catalog, schema, table, tableTypes)); }
		public override SpInfo[] GetStoredProcedures(string catalog, string schema, string procedure) { return Get<SpInfo[]>(Key("procedures", catalog, schema, procedure)); }
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Get<ColumnInfo[]>(Key("columns", catalog, schema, table)); }
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Get<SpParameterInfo[]>(Key("parameters", catalog, schema, procedure)); }
		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) { return Get<IndexInfo[]>(Key("indexes", catalog, schema, table)); }
		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return Get<PrimaryKeyInfo[]>(Key("keys", catalog, schema, table)); }
		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int mode) { return Get<ForeignKeyInfo[]>(Key("foreign", catalog, schema, table, mode)); }
		public override void SetCatalogs(CatalogInfo[] catalogs) { Set(Key("catalogs"), catalogs); }
		public override void SetSchemas(string catalog, SchemaInfo[] schemas) { Set(Key("schemas", catalog), schemas); }
		public override void SetTables(string catalog, string schema, string table, string[] tableTypes, TableInfo[] tables) { Set(Key("tables", catalog, schema, table, tableTypes), tables); }
		public override void SetStoredProcedures(string catalog, string schema, string procedure, SpInfo[] procedures) { Set(Key("procedures", catalog, schema, procedure), procedures); }
		public override void SetColumns(string catalog, string schema, string table, ColumnInfo[] columns) { Set(Key("columns", catalog, schema, table), columns); }
		public override void SetProcedureParameters(string catalog, string schema, string procedure, SpParameterInfo[] parameters) { Set(Key("parameters", catalog, schema, procedure), parameters); }
		public override void SetIndexes(string catalog, string schema, string table, IndexInfo[] indexes) { Set(Key("indexes", catalog, schema, table), indexes); }
		public override void SetPrimaryKeys(string catalog, string schema, string table, PrimaryKeyInfo[] keys) { Set(Key("keys", catalog, schema, table), keys); }
		public override void SetForeignKeys(string catalog, string schema, string table, int mode, ForeignKeyInfo[] keys) { Set(Key("foreign", catalog, schema, table, mode), keys); }
		/// <summary>
		/// Stored under kind "table", so GetCachedEntry with entryType "table" and the same three
		/// names finds it.
		/// </summary>
		public override void CacheTable(TableInfo table) { Set(Key("table", table.GetCatalogName(), table.GetSchemaName(), table.GetTableName()), table); }
		/// <summary>
		/// Goes through SetColumns, so GetColumns with the table's catalog, schema and name returns
		/// these columns.
		/// </summary>
		public override void CacheColumns(SqlTable table, ColumnInfo[] columns) { SetColumns(table.GetCatalog(), table.GetSchema(), table.GetName(), columns); }
		public override void FinishLoad() { }
		public override object GetCachedEntry(string catalog, string schema, string name, string entryType) { return Get<object>(Key(entryType, catalog, schema, name)); }
		/// <summary>
		/// Same lookup as GetCachedEntry: an exact key match with no wider search.
		/// </summary>
		public override object FindCachedEntry(string catalog, string schema, string name, string entryType) { return GetCachedEntry(catalog, schema, name, entryType); }
		public override long GetLoadVersion() { return version; }
	}

	/// <summary>The metadata loader used when metadata is cached (cachemetadata): kept as the direct loader keeps it,
	/// under the store's prefix.</summary>
	internal sealed class CachedMetadataLoader : DirectMetadataLoader {
		private readonly SchemaCacheStore store;

		public CachedMetadataLoader(SchemaCacheStore store, ProviderConnection provider) : base(provider) {
			this.store = store;
		}
	}
}
