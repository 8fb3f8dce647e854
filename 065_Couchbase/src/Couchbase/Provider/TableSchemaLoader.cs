/*
 * Builds the column schema of one table and reports it column by column through Context.TQ calls,
 * each column closed by Context.Qz. Initialize2 reads the connection's catalog and schema names
 * and the separator and feature settings into fields. It then sets up a SchemaCache and calls
 * either LoadInferredSchema or LoadQuerySchema, and the inferred path itself hands off to
 * LoadQuerySchema when the cache gives a non-empty path. Both loaders pass Settings and a handler
 * to Context.Tv, sort the returned columns with ColumnOrderComparer, and resolve clashing names
 * through RenameDuplicates, either directly or through MergeFlavors or FilterByFlavor.
 */
using System;
using System.Collections;

using EvdeFen.Sql;

namespace Couchbase.Provider {
  /// <summary>
  /// The fields are filled in Initialize2 before either loader runs, and the loaders only read
  /// them.
  /// </summary>
  class TableSchemaLoader : CouchbaseContext, IResultHandler {
    private String tableName;
    private String flavorSeparator;
    private String childSeparator;
    private String periodsSeparator;
    private String dataverseSeparator;
    /// <summary>
    /// Set from the TypeDetectionScheme setting and passed to the query as the typedetection
    /// setting in LoadQuerySchema.
    /// </summary>
    private bool typeDetection;
    private bool exposeTtl;
    /// <summary>
    /// When set, child tables get a parent column and their id column becomes a key instead of a
    /// reference.
    /// </summary>
    private bool newChildJoinsMode;
    private String catalogName;
    private String schemaName;
    /// <summary>
    /// Read from MaxColumnNameSize with -1 as the fallback argument, and used as the limit for
    /// ClusterCommandBase.TruncateKey on every emitted column name.
    /// </summary>
    private int maxColumnNameSize;

    public String GetEmptyString() {
      String b = "";

      return b;
    }

    /// <summary>
    /// Called just before each Context.Qz, so every reported column carries the catalog and schema
    /// names read in Initialize2.
    /// </summary>
    private void AddBaseNames() {
      Context.TQ("BaseCatalogName", catalogName);
      Context.TQ("BaseSchemaName", schemaName);
    }

    /// <summary>
    /// Keeps the columns whose FlavorExprKey value equals flavor exactly, in their original order,
    /// and then resolves name clashes among the survivors only.
    /// </summary>
    private QueryOptions[] FilterByFlavor(QueryOptions[] columns, String flavor) {
      ItemList<QueryOptions> matches = new ItemList<QueryOptions>();

      foreach (QueryOptions column in columns) {
        if (column.MI(CouchbaseContext.FlavorExprKey).Equals(flavor))
          matches.Add(column);
      }

      QueryOptions[] result = RenameDuplicates(matches.p());

      return result;
    }

    /// <summary>
    /// For polymorphic support, create a schema that has all fields from all flavor types. This will mean
    /// that unflavored results will be mixed in with flavored results in the query, but this is the only 
    /// way to gather that schema information.
    /// </summary>
    private QueryOptions[] MergeFlavors(QueryOptions[] columns) {
      // merged holds one entry per distinct key, and positions maps each key to that entry's index
      // in merged, so a later duplicate can find and widen the entry kept earlier.
      ItemList<QueryOptions> merged = new ItemList<QueryOptions>();
      KeyedDictionary<String, int> positions = new KeyedDictionary<String, int>();

      for (int i = 0; i < columns.Length; i++) {
        // A column with no FieldKey value, as judged by StringUtils.Oj, is identified by its
        // PathKey value instead.
        String field = columns[i].MI(CouchbaseContext.FieldKey);

        if (StringUtils.Oj(field))
          field = columns[i].MI(CouchbaseContext.PathKey);

        String pathSpec = columns[i].MI(CouchbaseContext.PathSpecKey);
        // The key joins the path spec and the field with a bar, so the same field under two
        // different path specs stays as two separate columns.
        String key = pathSpec + "|" + field;

        if (positions.ContainsKey(key)) {
          int index = positions.L(key);
          QueryOptions existing = merged.TK(index);
          String existingType = existing.MI("DataTypeName");
          String newType = columns[i].MI("DataTypeName");
          // A clash is compatible when StringUtils.nY holds between the kept type and "string", or
          // between the kept type and the new type.
          bool compatible = StringUtils.nY(existingType, "string") || StringUtils.nY(existingType, newType);

          // An incompatible clash replaces the kept entry, at the same index, with a new
          // QueryOptions built from the kept one and typed "string". The duplicate column itself
          // is never added, so the first occurrence fixes the column's position.
          if (!compatible) {
            QueryOptions widened = Context.QC();
            widened.MT(true);
            widened.MK(existing);
            merged.m(index, widened);
            widened.Rf("DataTypeName", "string");
          }
        }
        else {
          positions.L(key, merged.Rl());
          merged.Add(columns[i]);
        }
      }

      QueryOptions[] result = RenameDuplicates(merged.p());

      return result;
    }

    /// <summary>
    /// Detect duplicate column names (not counting flavors) and add _1,_2,_3 to them, as needed.
    /// </summary>
    private QueryOptions[] RenameDuplicates(QueryOptions[] columns) {
      // Returns a new array of the same length and order and leaves the input array untouched.
      // Names are compared in lower case, so "Name", "name", "NAME" become "Name", "name_1",
      // "NAME_2". The first gets count 1, the second reads 1 and stores 2, and the third reads 2.
      QueryOptions[] result = new QueryOptions[columns.Length];
      KeyedDictionary<String, int> counts = new KeyedDictionary<String, int>();

      for (int i = 0; i < columns.Length; i++) {
        String name = columns[i].MI("ColumnName");
        String key = name.ToLower();

        if (counts.ContainsKey(key)) {
          int count = counts.L(key);
          counts.L(key, count + 1);

          // A renamed column is a fresh QueryOptions filled from the original, so the caller's
          // column objects keep their names.
          QueryOptions copy = Context.QC();
          copy.MT(true);
          StringUtils.GA(columns[i], copy, false);
          copy.Rf("ColumnName", name + "_" + count);
          result[i] = copy;
        }
        else {
          counts.L(key, 1);
          result[i] = columns[i];
        }
      }

      QueryOptions[] renamed = result;

      return renamed;
    }

    /// <summary>
    /// Samples schema through a "schema" mode request rather than a hand-built query, and falls
    /// back to LoadQuerySchema whenever the cache reports a non-empty path for the table.
    /// </summary>
    private void LoadInferredSchema(EvdeFen.Sql.TableInfo table, SchemaCache cache) {
      String bucket = cache.GetDataverse(this.tableName);
      String scope = cache.GetScope(this.tableName);
      String collection = cache.GetCollection(this.tableName);
      String prefix = cache.GetPrefix(this.tableName);
      String path = cache.GetPath(this.tableName);
      String idColumn = DocumentIdColumn(periodsSeparator);
      String expirationColumn = DocumentExpirationColumn(periodsSeparator);

      if (!path.Equals("")) {
        LoadQuerySchema(table, cache);
      }
      else {
        // The URL-encoded prefix is compared against each column's FlavorExprKey value in
        // FilterByFlavor.
        String flavor = ClusterCommandBase.UrlEncode(prefix);

        Settings.Rf("bucket", bucket);
        Settings.Rf("scope", scope);
        Settings.Rf("collection", collection);
        Settings.Rf("mode", "schema");

        // The allflavors setting and the later choice of MergeFlavors use the same StringUtils.Oj
        // test on prefix, so the request and the post-processing agree.
        if (StringUtils.Oj(prefix))
          Settings.Rf("allflavors", "true");

        TransactionManager.AddTransactionDefaults(Settings);

        ChildTableRowSource source = new ChildTableRowSource();
        QueryOptions[] columns = Context.Tv((IResultHandler)source, Settings);

        // No parent column exists on this path, so the comparer gets null for it and only the id
        // and expiration columns are moved to the front.
        StringUtils.ME(columns, new ColumnOrderComparer(idColumn, null, expirationColumn));

        if (StringUtils.Oj(prefix)) {
          columns = MergeFlavors(columns);
        }
        else {
          columns = FilterByFlavor(columns, flavor);
        }

        // The id column is reported first, typed string with size 255 and flagged as key and
        // primary key, whatever the sampled columns contain.
        Context.TQ("TableName", this.tableName);
        Context.TQ("ColumnName", idColumn);
        Context.TQ("DataTypeName", "string");
        Context.TQ("IsKey", "true");
        Context.TQ("ColumnSize", "255");
        Context.TQ(CouchbaseContext.IsPrimaryKeyKey, "true");
        AddBaseNames();
        Context.Qz();

        // The TTL column follows the id column only when ExposeTTL is set, and on this path it is
        // typed "integer".
        if (this.exposeTtl) {
          Context.TQ("TableName", this.tableName);
          Context.TQ("ColumnName", expirationColumn);
          Context.TQ("DataTypeName", "integer");
          Context.TQ(CouchbaseContext.IsTtlKey, "true");
          AddBaseNames();
          Context.Qz();
        }

        foreach (QueryOptions column in columns) {
          Context.TQ("TableName", tableName);
          Context.TQ("ColumnName", ClusterCommandBase.TruncateKey(column.MI("ColumnName"), maxColumnNameSize));	// Given unlimited data to work with, our column might be too large, so clip it if necessary.
          Context.TQ("DataTypeName", column.MI("DataTypeName"));
          Context.TQ("IsKey", "false");
          Context.TQ(CouchbaseContext.IsPrimaryKeyKey, "false");
          Context.TQ(CouchbaseContext.FieldKey, column.MI(CouchbaseContext.FieldKey));	// Necessary for flavored schemas.
          Context.TQ(CouchbaseContext.PathSpecKey, column.MI(CouchbaseContext.PathSpecKey));		// Necessary for flavored schemas.
          AddBaseNames();
          Context.Qz();
        }
      }
    }

    /// <summary>
    /// Builds a query of the form SELECT META(alias).id AS id, alias.* FROM bucket.scope.collection
    /// WHERE alias.prefix LIMIT RowScanDepth, where each name goes through Quote. It also covers an
    /// unnested child path, runs the query in schema mode, and reports each resulting column with
    /// its key, reference, TTL and read-only flags.
    /// </summary>
    private void LoadQuerySchema(EvdeFen.Sql.TableInfo table, SchemaCache cache) {
      String bucket = cache.GetDataverse(this.tableName);
      String scope = cache.GetScope(this.tableName);
      String collection = cache.GetCollection(this.tableName);
      String prefix = cache.GetPrefix(this.tableName);
      String path = cache.GetPath(this.tableName);
      String idColumn = DocumentIdColumn(periodsSeparator);
      String parentColumn = DocumentParentColumn(periodsSeparator);
      String expirationColumn = DocumentExpirationColumn(periodsSeparator);

      // External tables get no META().id column in the select, and their id and parent flags are
      // forced to false below.
      bool isExternal = StringUtils.nR(table.GetExtraInfo(CouchbaseContext.IsExternalKey), false);
      bool hasPath = !StringUtils.Oj(path);
      String alias = cache.GetCollectionOrDataverse(this.tableName);
      PathBuilder query = new PathBuilder();

      query.Ml("SELECT ");
      if (!isExternal) { query.Ml("META(").Ml(Quote(alias)).Ml(").id AS ").Ml(Quote(idColumn)).Ml(", "); }
      if (this.exposeTtl) { query.Ml("META(").Ml(Quote(alias)).Ml(").expiration AS ").Ml(Quote(expirationColumn)).Ml(", "); }

      if (!hasPath) {
        query.Ml(Quote(alias)).Ml(".* FROM ").Ml(Quote(bucket));

        if (!StringUtils.Oj(scope)) { query.Ml(".").Ml(Quote(scope)); }
        if (!StringUtils.Oj(collection)) { query.Ml(".").Ml(Quote(collection)); }
      }
      else {
        // For a child path, the selected value is the path itself, either as a single `value`
        // column when the cache marks it flexible or expanded with .*, and it is joined to its
        // parent through an unnest clause.
        string[] pathColumns = cache.GetColumns(tableName);
        bool flexible = cache.IsFlexible(tableName);

        query.Ml(Quote(path));

        if (flexible) { query.Ml(" AS `value`"); }
        else { query.Ml(".*"); }

        // The constant 'x' only makes the parent column appear in the sampled result, so it gets a
        // name and a position in the schema.
        if (newChildJoinsMode) { query.Ml(", 'x' AS `").Ml(parentColumn).Ml("` "); }

        query.Ml(" FROM ").Ml(Quote(bucket));

        if (!StringUtils.Oj(scope)) { query.Ml(".").Ml(Quote(scope)); }
        if (!StringUtils.Oj(collection)) { query.Ml(".").Ml(Quote(collection)); }

        // The unnest clause is built against the collection when one is set, or otherwise against
        // the bucket.
        String parentName = StringUtils.Oj(collection) ? bucket : collection;

        query.Ml(N1qlPathBuilder.BuildUnnestClause(pathColumns, Quote(parentName)));

        query.Ml(" AS ").Ml(Quote(path));
      }

      if (!StringUtils.Oj(prefix)) {
        // The prefix is added after the quoted alias without quoting, so it is used exactly as the
        // cache returns it.
        query.Ml(" WHERE ").Ml(Quote(alias)).Ml(".").Ml(prefix);
      }

      query.Ml(" LIMIT ").Ml(Settings.MI("RowScanDepth"));

      Settings.Rf("mode", "schema,pathspecs");
      Settings.Rf("query", query.ToString());
      Settings.Rf("typedetection", typeDetection ? "true" : "false");

      TransactionManager.AddTransactionDefaults(Settings);

      ResultCollector collector = new ResultCollector();
      QueryOptions[] columns = Context.Tv((IResultHandler)collector, Settings);

      StringUtils.ME(columns, new ColumnOrderComparer(idColumn, parentColumn, expirationColumn));

      // Renaming runs after sorting, so among columns sharing a name, the one ColumnOrderComparer
      // places first keeps the plain name.
      columns = RenameDuplicates(columns);

      foreach (QueryOptions column in columns) {
        String name = column.MI("ColumnName");
        bool isId = !isExternal && FamilyHelpers.J(name, idColumn);
        // The parent column is only recognised in NewChildJoinsMode, and the expiration column
        // only when ExposeTTL is set. Otherwise a column with those names is reported as an
        // ordinary data column.
        bool isParent = !isExternal && FamilyHelpers.J(name, parentColumn) && newChildJoinsMode;
        bool isExpiration = FamilyHelpers.J(name, expirationColumn) && exposeTtl;

        Context.TQ("TableName", this.tableName);
        Context.TQ("ColumnName", ClusterCommandBase.TruncateKey(name, maxColumnNameSize));	// Given unlimited data to work with, our column might be too large, so clip it if necessary.

        if (isId || isParent) {
          Context.TQ("ColumnSize", "255");
          Context.TQ("DataTypeName", "string");
        }
        else if (isExpiration) {
          Context.TQ("DataTypeName", "long");
        }
        else {
          Context.TQ("DataTypeName", column.MI("DataTypeName"));
        }

        // On a top-level table the id is the key. On a child table it is the key only in
        // NewChildJoinsMode, and otherwise it is a plain column that references the id column of
        // the full table name.
        if (isId) {
          if (!hasPath) {
            Context.TQ("IsKey", StringUtils.Oe(isId));
          }
          else if (newChildJoinsMode) {
            Context.TQ("IsKey", "true");
          }
          else {
            Context.TQ("IsKey", "false");
            Context.TQ("References", "[" + cache.GetFullTableName(this.tableName) + "].[" + idColumn + "]");
          }
        }
        else {
          Context.TQ("IsKey", "false");
        }

        // The parent column points at the id column of the cache's qualified name and is
        // read-only.
        if (isParent) {
          Context.TQ(CouchbaseContext.IsParentRefKey, "true");
          Context.TQ("References", "[" + cache.GetQualifiedName(this.tableName) + "].[" + idColumn + "]");
          Context.TQ("IsReadOnly", "true");
        }

        if (isExpiration) {
          Context.TQ(CouchbaseContext.IsTtlKey, "true");

          // The TTL column is editable on top-level tables but read-only on child tables.
          if (hasPath) { 
            Context.TQ("IsReadOnly", "true"); 
          }
        }

        Context.TQ(CouchbaseContext.IsPrimaryKeyKey, StringUtils.Oe(isId));
        Context.TQ(CouchbaseContext.FieldKey, column.MI(CouchbaseContext.FieldKey));	// Necessary for flavored schemas.
        Context.TQ(CouchbaseContext.PathSpecKey, column.MI(CouchbaseContext.PathSpecKey));		// Necessary for flavored schemas.

        if (!isId) {
          Context.TQ(CouchbaseContext.FieldKey, column.MI(CouchbaseContext.FieldKey));	// Necessary for flavored schemas.
        }

        AddBaseNames();
        Context.Qz();
      }

      // When sampling returns no columns, fixed columns are still reported, so the table keeps an
      // id column (unless external), a parent column in child-join mode, and a TTL column when
      // exposed.
      if (columns.Length == 0) {
        if (!isExternal) {
          Context.TQ("TableName", this.tableName);
          Context.TQ("ColumnName", idColumn.ToLower());
          Context.TQ("DataTypeName", "string");
          if (!hasPath) { Context.TQ("IsKey", "true"); }
          else if (newChildJoinsMode) { Context.TQ("IsKey", "true"); }
          else {
            Context.TQ("IsKey", "false");
            Context.TQ("References", "[" + cache.GetFullTableName(this.tableName) + "].[" + DocumentIdColumn(periodsSeparator) + "]");
          }
          Context.TQ(CouchbaseContext.IsPrimaryKeyKey, "true");
          Context.TQ(CouchbaseContext.FieldKey, DocumentIdColumn(periodsSeparator));
          Context.TQ(CouchbaseContext.PathSpecKey, "");
          AddBaseNames();
          Context.Qz();
        }

        if (newChildJoinsMode && hasPath)
        {
          Context.TQ("TableName", tableName);
          Context.TQ("ColumnName", parentColumn.ToLower());
          Context.TQ("DataTypeName", "string");
          Context.TQ(CouchbaseContext.IsParentRefKey, "true");
          Context.TQ("IsReadOnly", "true");
          Context.TQ("References", "[" + cache.GetQualifiedName(this.tableName) + "].[" + DocumentIdColumn(periodsSeparator) + "]");
          Context.TQ(CouchbaseContext.FieldKey, parentColumn);
          Context.TQ(CouchbaseContext.PathSpecKey, "");
          AddBaseNames();
          Context.Qz();
        }

        if (exposeTtl) {
          Context.TQ("TableName", tableName);
          Context.TQ("ColumnName", expirationColumn.ToLower());
          Context.TQ("DataTypeName", "string");
          Context.TQ(CouchbaseContext.IsTtlKey, "true");
          if (hasPath) { Context.TQ("IsReadOnly", "true"); }
          Context.TQ(CouchbaseContext.FieldKey, DocumentExpirationColumn(periodsSeparator));
          Context.TQ(CouchbaseContext.PathSpecKey, "");
          AddBaseNames();
          Context.Qz();
        }
      }
    }

    /// <summary>
    /// Calls base.Initialize first and then reads the request's connection and table name and the
    /// Settings values into fields, before any loader runs.
    /// </summary>
    public void Initialize2(QueryConnection request) {
      base.Initialize(request);

      this.catalogName = ((NativeConnection)request.QA("connection")).GetCatalogName();
      this.schemaName = ((NativeConnection)request.QA("connection")).GetSchemaName();

      this.tableName = request.Qu("tablename");
      this.flavorSeparator = Settings.MI("FlavorSeparator");
      this.childSeparator = Settings.MI("ChildSeparator");
      this.periodsSeparator = Settings.MI("PeriodsSeparator");
      this.dataverseSeparator = Settings.MI("DataverseSeparator");

      // A null result from ParseDataverse turns nested names off in the cache.
      String[] dataverses = ParseDataverse(Settings.MI("Dataverse"));

      this.typeDetection = !StringUtils.nY(Settings.MI("TypeDetectionScheme"), "none");
      this.exposeTtl = StringUtils.nR(Settings.MI("ExposeTTL"), false);
      this.maxColumnNameSize = StringUtils.ns(Settings.MI("MaxColumnNameSize"), -1);
      this.newChildJoinsMode = StringUtils.nR(Settings.MI("NewChildJoinsMode"), false);

      SchemaCache cache = new SchemaCache(IsAnalytics, Connection.GetLogger());

      cache.SetAliasSeparator(flavorSeparator);							// FlavorSeparator
      cache.SetIdentifierSeparator(this.childSeparator);						// ChildSeparator
      cache.SetSegmentSeparator(dataverseSeparator);							// DataverseSeparator
      cache.SetUseNestedNames(null != dataverses);
      cache.SetSchemaNames(dataverses);							// Dataverse

      // The table is loaded into the cache before the lookup and before the loaders, because both
      // ask the cache about this table name.
      cache.LoadTableFromRequest(request, this.tableName);

	  EvdeFen.Sql.TableInfo table = ConnectionCapabilities.q(request, cache.GetFullTableName(this.tableName), true);

      // IsInferEnabled picks the inferred path, which can still fall through to LoadQuerySchema
      // when the table has a path.
      if (IsInferEnabled()) {
        LoadInferredSchema(table, cache);
      }
      else {
        LoadQuerySchema(table, cache);
      }
    }
  }


  /// <summary>
  /// Orders columns by their FieldKey value: the id column first, then the parent, then the
  /// expiration column, and then every other column ordered by StringUtils.MT. A null parentColumn
  /// is passed to StringUtils.nY unchanged.
  /// </summary>
  sealed class ColumnOrderComparer : System.Collections.IComparer {
    private String idColumn;
    private String parentColumn;
    private String expirationColumn;

    public ColumnOrderComparer(String idColumn, String parentColumn, String expirationColumn) {
      this.idColumn = idColumn;
      this.parentColumn = parentColumn;
      this.expirationColumn = expirationColumn;
    }

    public int Compare(Object first, Object second) {
      QueryOptions left = (QueryOptions)first;
      QueryOptions right = (QueryOptions)second;

      int result;

      try {
        string leftField = left.MI(CouchbaseContext.FieldKey);
        string rightField = right.MI(CouchbaseContext.FieldKey);
        bool leftIsId = StringUtils.nY(leftField, idColumn);
        bool rightIsId = StringUtils.nY(rightField, idColumn);

        if (leftIsId && rightIsId) {
          result = 0;
        }
        else if (leftIsId) {
          result = -1;
        }
        else if (rightIsId) {
          result = 1;
        }
        else {
          bool leftIsParent = StringUtils.nY(leftField, parentColumn);
          bool rightIsParent = StringUtils.nY(rightField, parentColumn);

          if (leftIsParent && rightIsParent) {
            result = 0;
          }
          else if (leftIsParent) {
            result = -1;
          }
          else if (rightIsParent) {
            result = 1;
          }
          else {
            bool leftIsExpiration = StringUtils.nY(leftField, expirationColumn);
            bool rightIsExpiration = StringUtils.nY(rightField, expirationColumn);

            if (leftIsExpiration && rightIsExpiration) {
              result = 0;
            }
            else if (leftIsExpiration) {
              result = -1;
            }
            else if (rightIsExpiration) {
              result = 1;
            }
            else {
              result = StringUtils.MT(leftField, rightField);
            }
          }
        }
      }
      catch (CouchbaseException) {
        result = 0;
      }

      return result;
    }
  }
}
