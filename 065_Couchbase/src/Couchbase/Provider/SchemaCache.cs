/*
 * Keeps table metadata for a connection in a map keyed by lowercased table name, so lookups ignore
 * case and the first registration of a name wins. Tables are loaded through
 * ConnectionCapabilities.q, and RegisterTableInfo turns each TableInfo's extra info into a
 * TableSchema with dataverse, scope and collection settled by fallbacks that depend on
 * useCollections. The name getters rebuild qualified names from those pieces and the three
 * separators. AddTable splits Path with identifierSeparator, so separators should be set before
 * tables are loaded. Every getter goes through GetTable, which throws CouchbaseException for a
 * name that was never loaded.
 */
using System;
using EvdeFen.Sql;

namespace Couchbase.Provider {
	class SchemaCache {
		private KeyedDictionary<String, TableSchema> tables;
		private String identifierSeparator;
		private String aliasSeparator;
		private String segmentSeparator;
		private bool useCollections;
		private bool useNestedNames;
		private String[] schemaNames;
		private EvdeFen.Sql.ILogger logger;

		/// <summary>
		/// Default separators are "." for aliases and segments and "_" for identifiers; nested
		/// names start off.
		/// </summary>
		public SchemaCache(bool useCollections, EvdeFen.Sql.ILogger logger) {
			tables = new KeyedDictionary<String, TableSchema>();
			this.useCollections = useCollections;
			aliasSeparator = ".";
			identifierSeparator = "_";
			segmentSeparator = ".";
			useNestedNames = false;
			this.logger = logger;
		}

		public void SetAliasSeparator(String separator) {
			aliasSeparator = separator;
		}

		public void SetIdentifierSeparator(String separator) {
			identifierSeparator = separator;
		}

		public void SetSegmentSeparator(String separator) {
			segmentSeparator = separator;
		}

		public void SetUseNestedNames(bool value) {
			useNestedNames = value;
		}

		public void SetSchemaNames(String[] names) {
			schemaNames = names;
		}

		public String GetIdentifierSeparator() {
			return identifierSeparator;
		}

		private bool ContainsTable(String tableName) {
			return tables.ContainsKey(tableName.ToLower());
		}

		/// <summary>
		/// Returns early for a cached name, so each table is fetched through the connection's
		/// catalog and schema at most once.
		/// </summary>
		private void LoadTable(IDataConnection connection, String tableName) {
			if (ContainsTable(tableName)) {
				return;
			}
			String catalog = connection.GetCatalogName();
			String schema = connection.GetSchemaName();
			TableInfo info = ConnectionCapabilities.q(connection, catalog, schema, tableName, true, true);
			RegisterTableInfo(info);
		}

		public void LoadTableFromRequest(QueryConnection request, String path) {
			LoadTablesFromPath((IDataConnection) request.QA("connection"), path);
		}

		/// <summary>
		/// The builder gets identifierSeparator before every part after the first, and LoadTable is
		/// called after each part. Shorter leading paths are therefore loaded before longer ones.
		/// </summary>
		public void LoadTablesFromPath(IDataConnection connection, String path) {
			String[] parts = StringUtils.Mq(path, identifierSeparator);
			PathBuilder builder = new PathBuilder();
			for (int index = 0; index < parts.Length; index++) {
				if (index > 0) {
					builder.Ml(identifierSeparator);
				}
				builder.Ml(parts[index]);
				try {
					LoadTable(connection, builder.ToString());
				}
				catch (Exception ex) {
					if (logger != null) {
						logger.LogException(2, "[Couchbase]", ex);
					}
					String message = StringUtils.mp(ex);
					if (message.Contains("A table could not be found")) {
						continue;
					}
					throw new CouchbaseException("Couchbase", StringUtils.mp(ex), ex);
				}
			}
		}

		/// <summary>
		/// The dataverse is taken first from BucketInfoKey and then from BucketNameKey, and the
		/// prefix from FlavorExprKey and then the legacy key. In collections mode, a DataverseKey
		/// value overrides the dataverse and moves the BucketInfoKey value into collection.
		/// </summary>
		public void RegisterTableInfo(TableInfo info) {
			String tableName = info.GetTableName();
			if (ContainsTable(tableName)) {
				return;
			}
			String dataverse = info.GetExtraInfo(CouchbaseContext.BucketInfoKey);
			String collection = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.CollectionKey), "");
			String scope = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.ScopeKey), "");
			String flavorExpr = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.FlavorExprKey), "");
			String flavorValue = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.FlavorValueKey), "");
			String prefix = ClusterCommandBase.SafeDecode(flavorExpr);
			String alias = ClusterCommandBase.SafeDecode(flavorValue);
			String path = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.ChildPathKey), "");
			String flavor = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.PathSpecKey), "");
			bool isArray = StringUtils.nR(info.GetExtraInfo(CouchbaseContext.IsArrayKey), false);
			if (StringUtils.Oj(dataverse)) {
				dataverse = info.GetExtraInfo(CouchbaseContext.BucketNameKey);
			}
			if (StringUtils.Oj(prefix)) {
				prefix = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.FlavorExprLegacyKey), "");
			}
			String dataverseInfo = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.DataverseKey), "");
			if (useCollections && !StringUtils.Oj(dataverseInfo)) {
				dataverse = StringUtils.nI(info.GetExtraInfo(CouchbaseContext.DataverseKey), "");
				collection = info.GetExtraInfo(CouchbaseContext.BucketInfoKey);
			}
			// With collections and schema names set, the first name fills the dataverse, and the
			// second fills the scope only when exactly two names are given.
			if (StringUtils.Oj(dataverse) && useCollections && schemaNames != null) {
				dataverse = schemaNames[0];
				if (schemaNames.Length == 2) {
					scope = schemaNames[1];
				}
			}
			// As a last resort the table name itself becomes the collection in collections mode,
			// or the dataverse otherwise.
			if (useCollections && StringUtils.Oj(collection)) {
				collection = tableName;
			}
			else if (!useCollections && StringUtils.Oj(dataverse)) {
				dataverse = tableName;
			}
			AddTable(tableName, dataverse, scope, collection, prefix, alias, path, flavor, isArray);
		}

		/// <summary>
		/// Ignores a key that is already registered. Parts is built only when a path is given and
		/// stays null otherwise.
		/// </summary>
		public void AddTable(String key, String dataverse, String scope, String collection, String prefix, String alias, String path, String flavor, bool isFlexible) {
			if (ContainsTable(key)) {
				return;
			}
			TableSchema table = new TableSchema();
			table.Key = key;
			table.Dataverse = dataverse;
			table.Scope = scope;
			table.Collection = collection;
			table.Prefix = prefix;
			table.Alias = alias;
			table.Path = path;
			table.Flavor = flavor;
			table.IsFlexible = isFlexible;
			if (!StringUtils.Oj(path)) {
				table.Parts = N1qlPathBuilder.BuildPathSegments(path, flavor, identifierSeparator);
			}
			tables.L(key.ToLower(), table);
		}

		private TableSchema GetTable(String tableName) {
			String key = tableName.ToLower();
			if (!tables.ContainsKey(key)) {
				throw new CouchbaseException("Couchbase", "Table [" + tableName + "] was not found in loaded schemas");
			}
			TableSchema table = tables.L(key);
			return table;
		}

		/// <summary>
		/// Keeps Parts up to and including the last index returned by FindLastObjectIndex. Returns
		/// null when there are no Parts or that index is -1.
		/// </summary>
		public String[] GetSchemaPathParts(String tableName) {
			TableSchema table = GetTable(tableName);
			String[] parts = table.Parts;
			if (parts == null) {
				return null;
			}
			int lastIndex = N1qlPathBuilder.FindLastObjectIndex(parts);
			if (lastIndex == -1) {
				return null;
			}
			return N1qlPathBuilder.SliceValues(parts, 0, lastIndex + 1, false);
		}

		public String GetSchemaName(String tableName) {
			String[] parts = GetSchemaPathParts(tableName);
			if (parts == null) {
				return "";
			}
			else {
				// Only the first value returned by JoinPathValues is used as the schema name.
				return N1qlPathBuilder.JoinPathValues(parts, identifierSeparator)[0];
			}
		}

		/// <summary>
		/// The schema name is appended after the full name. For example, travel.inventory.hotel
		/// with schema name reviews gives travel.inventory.hotel_reviews using the default
		/// separator.
		/// </summary>
		public String GetQualifiedName(String tableName) {
			String schemaName = GetSchemaName(tableName);
			String fullName = GetFullTableName(tableName);
			if (StringUtils.Oj(schemaName)) {
				return fullName;
			}
			else {
				return fullName + identifierSeparator + schemaName;
			}
		}

		/// <summary>
		/// With collections and nested names, the name is just the collection. Otherwise scope and
		/// collection are appended to the dataverse with segmentSeparator when present, as in
		/// travel.inventory.hotel. Alias is appended with aliasSeparator whenever Prefix is not "".
		/// </summary>
		public String GetFullTableName(String tableName) {
			TableSchema table = GetTable(tableName);
			String name;
			if (useCollections && useNestedNames) {
				name = table.Collection;
			}
			else {
				name = table.Dataverse;
				if (!StringUtils.Oj(table.Scope)) {
					name = name + segmentSeparator + table.Scope;
				}
				if (!StringUtils.Oj(table.Collection)) {
					name = name + segmentSeparator + table.Collection;
				}
			}
			if (table.Prefix.Equals("")) {
				return name;
			}
			else {
				return name + aliasSeparator + table.Alias;
			}
		}

		public String GetDataverse(String tableName) {
			String dataverse = GetTable(tableName).Dataverse;
			return dataverse;
		}

		public String GetScope(String tableName) {
			String scope = GetTable(tableName).Scope;
			return scope;
		}

		public String GetCollection(String tableName) {
			String collection = GetTable(tableName).Collection;
			return collection;
		}

		public String GetCollectionOrDataverse(String tableName) {
			TableSchema table = GetTable(tableName);
			String name;
			if (StringUtils.Oj(table.Collection)) {
				name = table.Dataverse;
			}
			else {
				name = table.Collection;
			}
			return name;
		}

		public String GetPrefix(String tableName) {
			String prefix = GetTable(tableName).Prefix;
			return prefix;
		}

		public String GetPath(String tableName) {
			String path = GetTable(tableName).Path;
			return path;
		}

		/// <summary>
		/// Reads the markers at even indexes of Parts and counts the "a" markers, plus one. For
		/// example, markers o, a, a give 3. A table without Parts gives 0.
		/// </summary>
		public int CountColumnGroups(String tableName) {
			String[] parts = GetTable(tableName).Parts;
			if (parts == null) {
				return 0;
			}
			int count = 0;
			for (int index = 0; index < parts.Length; index += 2) {
				String marker = parts[index];
				if (marker.Equals("a")) {
					count++;
				}
			}
			return count + 1;
		}

		public String[] GetColumns(String tableName) {
			String[] parts = GetTable(tableName).Parts;
			return parts;
		}

		public bool IsFlexible(String tableName) {
			bool flexible = GetTable(tableName).IsFlexible;
			return flexible;
		}
	}

	/// <summary>
	/// Plain holder for one cached table. Parts, when set, holds markers at even indexes, followed
	/// by their values.
	/// </summary>
	sealed class TableSchema {
		internal String Key;
		internal String Dataverse;
		internal String Scope;
		internal String Collection;
		internal String Prefix;
		internal String Alias;
		internal String Path;
		internal String Flavor;
		internal String[] Parts;
		internal bool IsFlexible;
	}
}
