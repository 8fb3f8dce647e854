/*
 * Publishes table metadata for a Couchbase connection: ReadTableMetadata reads the connection
 * settings and picks either the N1QL path (system:keyspaces) or the dataset path
 * (Metadata.`Dataset`), then ExpandScopedKeyspaces or ExpandKeyspaces runs one listing query
 * through Context.Tv. For every keyspace found it writes one base-table entry, then, depending on
 * the TableSupport and TypeDetectionScheme settings, child-table entries (ExpandChildTables) and
 * flavor-table entries (ExpandDoctype or ExpandSchema). Every entry sets the same fixed group of
 * keys through Context.TQ, adds the base catalog and schema names, and ends with Context.Qz. The
 * fields set in ReadTableMetadata must be in place before any expansion runs. Each expansion also
 * writes keys such as "mode", "query" and "bucket" into the shared Settings, so a later call
 * overwrites what an earlier one left.
 */
using System;

namespace Couchbase.Provider
{
  internal class CouchbaseSchemaReader : CouchbaseContext, IResultHandler
  {
    private static String Description1 = "This table is stored on the Couchbase server";
    private static String Description2 = "This table is stored on S3 or another remote source";

    private String DataverseName;
    private String DataverseSeparator;
    private String FlavorSeparator;
    private String ChildSeparator;

    private bool n1ql;
    private bool expandChildTables;

    private string CatalogName;
    private string SchemaName;

    public String GetEmptyString()
    {
      String CatalogName = "";
      return CatalogName;
    }

    /// <summary>
    /// Called before every Context.Qz, so each entry carries the catalog and schema names that
    /// ReadTableMetadata read from the native connection.
    /// </summary>
    private void IncludeBaseName()
    {
      Context.TQ("BaseCatalogName", CatalogName);
      Context.TQ("BaseSchemaName", SchemaName);
    }

    private string GetFlavorDescription(string collectionName, string flavor)
    {
      string description = "A flavor table of " + collectionName + " with the flavor " + ClusterCommandBase.SafeDecode(flavor);
      return description;
    }

    /// <summary>
    /// A flavor that passes StringUtils.Oj leaves the flavor part out of the text.
    /// ExpandChildTables passes its where clause in as the flavor, so a table without a flavor gets
    /// the shorter description.
    /// </summary>
    private string GetChildDescription(string collectionName, string childPath, string flavor)
    {
      if (StringUtils.Oj(flavor))
      {
        return "A child table of " + collectionName + " at the path " + childPath;
      }

      return "A child table of " + collectionName + " with the flavor " + ClusterCommandBase.SafeDecode(flavor) + " at the path " + childPath;
    }

    /// <summary>
    /// Emits one child-table entry for each row that comes back from a "child_tables" query over
    /// the keyspace, limited to RowScanDepth rows. whereClause narrows the scan to a single flavor,
    /// and flavor is used only to build the table name.
    /// </summary>
    private void ExpandChildTables(String bucket, String scope, String collection, String whereClause, String flavor)
    {
      // On the dataset service with a Dataverse configured, the parent name is just the
      // collection. Otherwise bucket, scope and collection are joined with DataverseSeparator, and
      // an empty scope or collection is left out. For example, bucket "b", empty scope and
      // collection "c" with separator "." give "b.c".
      bool includeFlavor = !n1ql && StringUtils.Oj(this.DataverseName);
      String collectionName;
      if (includeFlavor || n1ql)
      {
        collectionName = bucket + (StringUtils.Oj(scope) ? "" : this.DataverseSeparator + scope) + (StringUtils.Oj(collection) ? "" : this.DataverseSeparator + collection);
      }
      else
      {
        collectionName = collection;
      }

      // Builds, for example, SELECT `c`.* FROM `b`.`s`.`c` WHERE <clause> LIMIT <RowScanDepth>.
      // When there is no collection, the selected alias falls back to the bucket.
      PathBuilder fc = new PathBuilder();
      fc.Ml("SELECT ");
      if (!StringUtils.Oj(collection))
      {
        fc.Ml(CouchbaseContext.Quote(collection));
      }
      else
      {
        fc.Ml(CouchbaseContext.Quote(bucket));
      }
      fc.Ml(".* FROM ");
      fc.Ml(CouchbaseContext.Quote(bucket));

      if (!StringUtils.Oj(scope))
        fc.Ml(".").Ml(CouchbaseContext.Quote(scope));

      if (!StringUtils.Oj(collection))
        fc.Ml(".").Ml(CouchbaseContext.Quote(collection));

      if (!StringUtils.Oj(whereClause))
        fc.Ml(" WHERE ").Ml(whereClause);

      fc.Ml(" LIMIT ").Ml(Settings.MI("RowScanDepth"));

      this.Settings.Rf("mode", "child_tables");
      this.Settings.Rf("query", fc.ToString());

      TransactionManager.AddTransactionDefaults(this.Settings);

      ResultCollector collector = new ResultCollector();
      QueryOptions[] records = this.Context.Tv(collector, this.Settings);

      // The rows are sorted with TableNameComparer on their child path, so the child tables come
      // out in path order and not in server order.
      StringUtils.ME(records, new TableNameComparer());
      foreach (QueryOptions record in records)
      {
        String collectionPrefix = record.MI(CouchbaseContext.ChildPathKey);
        String collectionType = record.MI(CouchbaseContext.PathSpecKey);
        String isArray = record.MI(CouchbaseContext.IsArrayKey);

        string tableName = "";
        // Without a where clause the name is parent + ChildSeparator + path. With one, the parent
        // flavor goes in between: parent + FlavorSeparator + flavor + ChildSeparator + path.
        if (StringUtils.Oj(whereClause))
        {
          tableName = collectionName + this.ChildSeparator + collectionPrefix;
        }
        else
        {
          tableName = collectionName + this.FlavorSeparator + flavor + this.ChildSeparator + collectionPrefix;
        }

        this.Context.TQ("TableName", tableName);

        this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");

        this.Context.TQ("Description", GetChildDescription(collectionName, collectionPrefix, whereClause));
        this.Context.TQ(CouchbaseContext.BucketInfoKey, bucket);
        this.Context.TQ(CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""));
        this.Context.TQ(CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""));
        // ExpandDoctype passes in the decoded flavor expression, and it is stored here URL-encoded
        // again, matching the encoded form that ExpandDoctype stores for the flavor table itself.
        this.Context.TQ(CouchbaseContext.FlavorExprKey, ClusterCommandBase.UrlEncode(whereClause));
        this.Context.TQ(CouchbaseContext.FlavorValueKey, flavor); // PARENT TABLE'S FLAVOR
        this.Context.TQ(CouchbaseContext.ChildPathKey, collectionPrefix);
        this.Context.TQ(CouchbaseContext.PathSpecKey, collectionType);
        this.Context.TQ(CouchbaseContext.IsArrayKey, isArray);
        this.Context.TQ(CouchbaseContext.IsExternalKey, "false");

        IncludeBaseName();

        this.Context.Qz();
      }
    }

    private KeyedDictionary<String, TableGroup> GetFlavors(QueryOptions[] records)
    {
      KeyedDictionary<String, TableGroup> flavors = new KeyedDictionary<String, TableGroup>();
      foreach (QueryOptions record in records)
      {
        String childFlavor = record.MI(CouchbaseContext.FlavorValueKey);
        bool isSchema = StringUtils.nR(record.MI("@isschema"), false);
        if (isSchema)
        {
          if (!flavors.ContainsKey(childFlavor))
          {
            // The constructor order is (flavor, baseName), so TableGroup.Flavor receives the
            // flavor expression and BaseName receives the flavor value.
            TableGroup info = new TableGroup(record.MI(CouchbaseContext.FlavorExprKey), childFlavor);
            flavors.L(childFlavor, info);
          }
        }
        else
        {
          TableGroup info;
          if (flavors.ContainsKey(childFlavor))
          {
            info = flavors.L(childFlavor);
          }
          else
          {
            info = new TableGroup(record.MI(CouchbaseContext.FlavorExprKey), childFlavor);
            flavors.L(childFlavor, info);
          }

          info.Members.Add(record);
        }
      }

      return flavors;
    }

    /// <summary>
    /// Handles the "infer" type detection. A single "schema,child_tables" call returns both the
    /// flavor rows and their child rows, and GetFlavors groups them. Each flavor then gets a table
    /// entry, followed by one child entry per member when child tables are enabled.
    /// </summary>
    private void ExpandSchema(String bucket, String scope, String collection)
    {
      this.Settings.Rf("bucket", bucket);
      this.Settings.Rf("scope", scope);
      this.Settings.Rf("collection", collection);
      this.Settings.Rf("mode", "schema,child_tables");

      TransactionManager.AddTransactionDefaults(this.Settings);
      ChildTableRowSource source = new ChildTableRowSource();
      QueryOptions[] records = this.Context.Tv(source, this.Settings);
      KeyedDictionary<String, TableGroup> flavors = GetFlavors(records);
      String collectionName = bucket + (StringUtils.Oj(scope) ? "" : this.DataverseSeparator + scope) + (StringUtils.Oj(collection) ? "" : this.DataverseSeparator + collection);

      foreach (String flavor in StringUtils.w<TableGroup>(flavors))
      {
        // The group keyed by an empty flavor is skipped. Its members describe the unflavored
        // keyspace, and ExpandScopedKeyspaces or ExpandKeyspaces already cover that one.
        if (flavor.Equals("")) continue;
        TableGroup fInfo = flavors.L(flavor);

        this.Context.TQ("TableName", collectionName + this.FlavorSeparator + fInfo.BaseName);
        this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");

        this.Context.TQ("Description", GetFlavorDescription(collectionName, fInfo.Flavor));
        this.Context.TQ(CouchbaseContext.BucketInfoKey, bucket);
        this.Context.TQ(CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""));
        this.Context.TQ(CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""));
        this.Context.TQ(CouchbaseContext.FlavorExprKey, fInfo.Flavor);
        this.Context.TQ(CouchbaseContext.FlavorValueKey, fInfo.BaseName);
        this.Context.TQ(CouchbaseContext.ChildPathKey, "");
        this.Context.TQ(CouchbaseContext.PathSpecKey, "");
        this.Context.TQ(CouchbaseContext.IsArrayKey, "false");
        this.Context.TQ(CouchbaseContext.IsExternalKey, "false");

        IncludeBaseName();

        this.Context.Qz();

        if (this.expandChildTables)
        {
          using (ListEnumerator<QueryOptions> members = fInfo.Members.U())
          {
            while (members.MoveNext())
            {
              QueryOptions record = members.Current;
              String columnName = record.MI(CouchbaseContext.ChildPathKey);
              String columnType = record.MI(CouchbaseContext.PathSpecKey);
              String isArray = record.MI(CouchbaseContext.IsArrayKey);

              this.Context.TQ("TableName", collectionName + this.FlavorSeparator + fInfo.BaseName + this.ChildSeparator + columnName);
              this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");

              this.Context.TQ("Description", GetChildDescription(collectionName, columnName, fInfo.Flavor));
              this.Context.TQ(CouchbaseContext.BucketInfoKey, bucket);
              this.Context.TQ(CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""));
              this.Context.TQ(CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""));
              this.Context.TQ(CouchbaseContext.FlavorExprKey, fInfo.Flavor);
              this.Context.TQ(CouchbaseContext.FlavorValueKey, fInfo.BaseName);
              this.Context.TQ(CouchbaseContext.ChildPathKey, columnName);
              this.Context.TQ(CouchbaseContext.PathSpecKey, columnType);
              this.Context.TQ(CouchbaseContext.IsArrayKey, isArray);
              this.Context.TQ(CouchbaseContext.IsExternalKey, "false");

              IncludeBaseName();

              this.Context.Qz();
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles the "doctype" type detection. DocTypeDiscovery returns one row per document type,
    /// and each row becomes a flavor table named parent + FlavorSeparator + flavor. Only bucket,
    /// scope and collection are written to Settings here, so the other Settings keys keep the
    /// values left by earlier calls.
    /// </summary>
    private void ExpandDoctype(String bucket, String scope, String collection)
    {
      DocTypeDiscovery discovery = new DocTypeDiscovery();

      this.Settings.Rf("bucket", bucket);
      this.Settings.Rf("scope", scope);
      this.Settings.Rf("collection", collection);

      QueryOptions[] records = this.Context.Tv(discovery, this.Settings);

      String collectionName = bucket + (StringUtils.Oj(scope) ? "" : this.DataverseSeparator + scope) + (StringUtils.Oj(collection) ? "" : this.DataverseSeparator + collection);

      foreach (QueryOptions record in records)
      {
        string flavor = record.MI(CouchbaseContext.FlavorValueKey);
        string flavorDesc = record.MI(CouchbaseContext.FlavorExprKey);

        this.Context.TQ("TableName", collectionName + this.FlavorSeparator + flavor);

        this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");

        this.Context.TQ("Description", GetFlavorDescription(collectionName, flavorDesc));
        this.Context.TQ(CouchbaseContext.BucketInfoKey, bucket);
        this.Context.TQ(CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""));
        this.Context.TQ(CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""));
        this.Context.TQ(CouchbaseContext.FlavorExprKey, flavorDesc);
        this.Context.TQ(CouchbaseContext.FlavorValueKey, flavor);
        this.Context.TQ(CouchbaseContext.ChildPathKey, "");
        this.Context.TQ(CouchbaseContext.PathSpecKey, "");
        this.Context.TQ(CouchbaseContext.IsArrayKey, "false");
        this.Context.TQ(CouchbaseContext.IsExternalKey, "false");

        IncludeBaseName();

        this.Context.Qz();

        if (this.expandChildTables)
        {
          // The stored expression is decoded before it is used as the WHERE clause for the child
          // scan, which limits the child tables to documents of this flavor.
          ExpandChildTables(bucket, scope, collection, ClusterCommandBase.SafeDecode(flavorDesc), flavor);
        }
      }
    }

    /// <summary>
    /// Lists keyspaces on a server that has collections. The N1QL path reads bucket, scope and name
    /// from system:keyspaces. The dataset path reads the datasets, filtered to the configured
    /// dataverse or, when none is configured, to every dataverse except "Metadata".
    /// </summary>
    private void ExpandScopedKeyspaces()
    {
      String query;
      String bucketColumn;
      String scopeColumn = null;
      String nameColumn;
      String typeColumn = null;
      String typeDetectionScheme;

      if (this.n1ql)
      {
        // Only this branch reads TypeDetectionScheme. Any value other than "infer" or "doctype"
        // turns flavor detection off, and the dataset path always uses "none".
        query = "SELECT `bucket`, `scope`, name FROM system:keyspaces";
        bucketColumn = "bucket";
        scopeColumn = "scope";
        nameColumn = "name";
        String scheme = this.Settings.MI("TypeDetectionScheme");
        if (scheme.Equals("infer"))
          typeDetectionScheme = "infer";
        else if (scheme.Equals("doctype"))
          typeDetectionScheme = "doctype";
        else
          typeDetectionScheme = "none";
      }
      else
      {
        query = "SELECT DatasetName, DataverseName, DatasetType FROM Metadata.`Dataset`";
        String[] dataverse = CouchbaseContext.ParseDataverse(this.DataverseName);
        if (dataverse != null)
          query = query + " WHERE DataverseName = " + StringUtils.nI(StringUtils.RO(CouchbaseContext.JoinSchemaAndName(dataverse)), "\"\"");
        else
          query += " WHERE DataverseName != \"Metadata\"";
        bucketColumn = "dataversename";
        nameColumn = "datasetname";
        typeColumn = "datasettype";
        typeDetectionScheme = "none";
      }

      this.Settings.Rf("mode", "data");
      this.Settings.Rf("query", query);

      TransactionManager.AddTransactionDefaults(this.Settings);
      ResultCollector collector = new ResultCollector();
      QueryOptions[] records = this.Context.Tv(collector, this.Settings);

      String tableTypeExternal = "EXTERNAL";

      foreach (QueryOptions record in records)
      {
        String bucket = record.MI(bucketColumn);
        String collection = record.MI(nameColumn);

        String scope = null;
        if (scopeColumn != null)
        {
          scope = record.MI(scopeColumn);
        }

        // A system:keyspaces row with an empty bucket is a bucket-level keyspace whose name is in
        // the name column. For example, bucket "" with name "travel" becomes bucket "travel" with
        // no scope or collection, and the table name is "travel".
        if (n1ql && StringUtils.Oj(bucket))
        {
          bucket = collection;
          scope = null;
          collection = null;
        }

        String tableName;
        if (n1ql)
        {
          if (StringUtils.Oj(collection))
          {
            tableName = bucket;
          }
          else
          {
            tableName = bucket + this.DataverseSeparator + scope + this.DataverseSeparator + collection;
          }
        }
        else
        {
          // The dataverse name is split into bucket and an optional scope. With a Dataverse
          // configured the table name is the bare dataset name. Otherwise it is prefixed by one or
          // two dataverse parts.
          String[] c = CouchbaseContext.SplitSchemaAndName(bucket);
          bucket = c[0];
          scope = (c.Length > 1) ? c[1] : null;
          if (!StringUtils.Oj(this.DataverseName))
          {
            tableName = collection;
          }
          else
          {
            if (c.Length == 1)
              tableName = bucket + this.DataverseSeparator + collection;
            else
              tableName = bucket + this.DataverseSeparator + scope + this.DataverseSeparator + collection;
          }
        }
        this.Context.TQ("TableName", tableName);

        bool tableIsExternal = false;
        if (typeColumn != null)
        {
          // Only the dataset path has a type column. A DatasetType that StringUtils.nY matches to
          // "EXTERNAL" marks the table external, which selects Description2 and skips the child
          // scan below.
          tableIsExternal = StringUtils.nY(tableTypeExternal, record.MI(typeColumn));
        }

        this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");
        this.Context.TQ("Description", tableIsExternal ? Description2 : Description1);
        this.Context.TQ(CouchbaseContext.BucketInfoKey, bucket);
        this.Context.TQ(CouchbaseContext.ScopeKey, StringUtils.nI(scope, ""));
        this.Context.TQ(CouchbaseContext.CollectionKey, StringUtils.nI(collection, ""));
        this.Context.TQ(CouchbaseContext.FlavorExprKey, "");
        this.Context.TQ(CouchbaseContext.FlavorValueKey, "");
        this.Context.TQ(CouchbaseContext.ChildPathKey, "");
        this.Context.TQ(CouchbaseContext.PathSpecKey, "");
        this.Context.TQ(CouchbaseContext.IsArrayKey, "false");
        this.Context.TQ(CouchbaseContext.IsExternalKey, tableIsExternal ? "true" : "false");

        IncludeBaseName();

        this.Context.Qz();

        if (!tableIsExternal && this.expandChildTables)
        {
          // An exception from the child scan is discarded, so one keyspace that fails does not
          // stop the listing of the rest. The doctype scan below works the same way, but
          // ExpandSchema is not wrapped, so its exceptions leave ReadTableMetadata.
          try
          {
            ExpandChildTables(bucket, scope, collection, "", "");
          }
          catch (Exception)
          {
          }
        }

        if (typeDetectionScheme.Equals("doctype"))
        {
          try
          {
            ExpandDoctype(bucket, scope, collection);
          }
          catch (Exception)
          {
          }
        }
        else if (typeDetectionScheme.Equals("infer"))
        {
          ExpandSchema(bucket, scope, collection);
        }
      }
    }

    /// <summary>
    /// Lists keyspaces on a server without collections, so no scope is ever recorded. The N1QL path
    /// treats each keyspace name as a bucket. The dataset path records the dataverse as the bucket
    /// and the dataset as the collection.
    /// </summary>
    private void ExpandKeyspaces()
    {
      String query = null;
      String nameColumn = null;
      String dataverseColumn = null;
      String typeDetectionScheme = null;
      String typeColumn = null;

      if (this.n1ql)
      {
        query = "SELECT name FROM system:keyspaces";
        nameColumn = "name";
        String scheme = this.Settings.MI("TypeDetectionScheme");
        if (scheme.Equals("infer"))
          typeDetectionScheme = "infer";
        else if (scheme.Equals("doctype"))
          typeDetectionScheme = "doctype";
        else
          typeDetectionScheme = "none";
      }
      else
      {
        query = "SELECT DatasetName, DataverseName, DatasetType FROM Metadata.`Dataset`";
        if (!StringUtils.Oj(this.DataverseName))
          query = query + " WHERE DataverseName = " + StringUtils.nI(StringUtils.RO(this.DataverseName), "\"\"");
        else
          query += " WHERE DataverseName != \"Metadata\"";
        nameColumn = "datasetname";
        dataverseColumn = "dataversename";
        typeColumn = "datasettype";
        typeDetectionScheme = "none";
      }

      this.Settings.Rf("mode", "data");
      this.Settings.Rf("query", query);

      TransactionManager.AddTransactionDefaults(this.Settings);
      ResultCollector collector = new ResultCollector();
      QueryOptions[] records = this.Context.Tv(collector, this.Settings);

      String tableName;

      string tableTypeExternal = "EXTERNAL";

      foreach (QueryOptions record in records)
      {
        String dataset = record.MI(nameColumn);
        String dataverse = null;
        if (dataverseColumn != null)
        {
          dataverse = record.MI(dataverseColumn);
        }

        // The dataverse prefix is added only on the dataset path when no Dataverse is configured.
        // For example, dataverse "d" and dataset "x" give "d" + DataverseSeparator + "x", and with
        // a Dataverse configured the name is just "x".
        if (dataverseColumn != null && StringUtils.Oj(this.DataverseName))
        {
          tableName = dataverse + this.DataverseSeparator + dataset;
        }
        else
        {
          tableName = dataset;
        }
        this.Context.TQ("TableName", tableName);

        bool tableIsExternal = false;
        if (typeColumn != null)
        {
          tableIsExternal = StringUtils.nY(tableTypeExternal, record.MI(typeColumn));
        }

        this.Context.TQ("TableType", this.n1ql ? "TABLE" : "VIEW");

        this.Context.TQ("Description", tableIsExternal ? Description2 : Description1);
        this.Context.TQ(CouchbaseContext.BucketInfoKey, this.n1ql ? dataset : dataverse);
        this.Context.TQ(CouchbaseContext.ScopeKey, "");
        this.Context.TQ(CouchbaseContext.CollectionKey, this.n1ql ? "" : dataset);
        this.Context.TQ(CouchbaseContext.FlavorExprKey, "");
        this.Context.TQ(CouchbaseContext.FlavorValueKey, "");
        this.Context.TQ(CouchbaseContext.ChildPathKey, "");
        this.Context.TQ(CouchbaseContext.PathSpecKey, "");
        this.Context.TQ(CouchbaseContext.IsArrayKey, "false");
        this.Context.TQ(CouchbaseContext.IsExternalKey, tableIsExternal ? "true" : "false");

        IncludeBaseName();

        this.Context.Qz();

        if (!tableIsExternal && this.expandChildTables)
        {
          try
          {
            if (this.n1ql)
            {
              ExpandChildTables(dataset, "", "", "", "");
            }
            else
            {
              ExpandChildTables(dataverse, "", dataset, "", "");
            }
          }
          catch (Exception)
          {
          }
        }

        if (typeDetectionScheme.Equals("doctype"))
        {
          try
          {
            // Flavor detection on this path passes null scope and collection, so the parent name
            // is the dataset name alone.
            ExpandDoctype(dataset, null, null);
          }
          catch (Exception)
          {
          }
        }
        else if (typeDetectionScheme.Equals("infer"))
        {
          ExpandSchema(dataset, null, null);
        }
      }
    }

    /// <summary>
    /// Entry point. TableSupport "None" stops before anything is emitted, and "Full" also turns on
    /// child tables. The connection capability check for the chosen service can also end the call
    /// with no entries. Initialize runs first because every later step reads Settings and Context.
    /// </summary>
    public void ReadTableMetadata(QueryConnection connection)
    {
      Initialize(connection);

      CatalogName = ((NativeConnection)connection.QA("connection")).GetCatalogName();
      SchemaName = ((NativeConnection)connection.QA("connection")).GetSchemaName();

      String ts = Settings.MI("TableSupport");
      if (StringUtils.nY(ts, "None"))
        return;

      DataverseName = Settings.MI("Dataverse");
      DataverseSeparator = Settings.MI("DataverseSeparator");
      FlavorSeparator = Settings.MI("FlavorSeparator");
      ChildSeparator = Settings.MI("ChildSeparator");
      expandChildTables = StringUtils.nY(ts, "Full");

      String service = Settings.MI("CouchbaseService");
      n1ql = StringUtils.nY(service, "n1ql");

      if (n1ql && !ConnectionCapabilities.rv(connection))
        return;
      if (!n1ql && !ConnectionCapabilities.rY(connection))
        return;

      if (ServerSupportsCollections)
      {
        ExpandScopedKeyspaces();
      }
      else
      {
        ExpandKeyspaces();
      }
    }
  }

  /// <summary>
  /// Holds one flavor discovered by ExpandSchema. Flavor is the flavor expression, BaseName is the
  /// value used in table names, and Members are the child-path rows that become child tables.
  /// </summary>
  internal sealed class TableGroup
  {
    public readonly ItemList<QueryOptions> Members;
    public readonly String Flavor;
    public readonly String BaseName;

    public TableGroup(String flavor, String baseName)
    {
      this.Flavor = flavor;
      this.BaseName = baseName;
      this.Members = new ItemList<QueryOptions>();
    }
  }

  /// <summary>
  /// Orders rows by their ChildPathKey value for the sort in ExpandChildTables. If reading either
  /// value throws CouchbaseException, the pair is treated as equal and the sort goes on.
  /// </summary>
  internal sealed class TableNameComparer : System.Collections.IComparer
  {
    public int Compare(Object x, Object y)
    {
      QueryOptions recordX = (QueryOptions)x;
      QueryOptions recordY = (QueryOptions)y;

      try
      {
        String colNameX = recordX.MI(CouchbaseContext.ChildPathKey);
        String colNameY = recordY.MI(CouchbaseContext.ChildPathKey);
        return StringUtils.MT(colNameX, colNameY);
      }
      catch (CouchbaseException)
      {
        return 0;
      }
    }
  }
}
