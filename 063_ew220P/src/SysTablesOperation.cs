/*
 * Answers a table-list request by chaining HTTP requests through the shared settings T. One
 * request fetches the database list. Then, for each database, one fetches its info when tables are
 * asked for; when views are enabled and asked for, one fetches its design-document list and one
 * more fetches each design document. Each request overwrites url and repeatelementxpath in T just
 * before it runs, so the order of these assignments matters, while requesttype get and
 * FlattenObjects true carry over to every request. The nested handlers collect names or write rows
 * through AddTableRow: each database becomes a TABLE row, and each view without a reduce function
 * becomes a VIEW row.
 */
namespace ew220P
{
  /// <summary>
  /// The implementation of the SYSTABLES command. Databases are listed as tables and the
  /// views of their design documents as views.
  /// </summary>
  internal class SysTablesOperation : OperationBase, IOperation
  {
    /// <summary>
    /// Read from the ConnectionSettingsValidator.K option with false as the fallback; views are
    /// read only when both this and listViews are set.
    /// </summary>
    public bool viewsEnabled = false;
    /// <summary>
    /// Whether the request asks for views or tables, taken from MetadataLookups.Tb and
    /// MetadataLookups.Ts.
    /// </summary>
    protected internal bool listViews = false;
    protected internal bool listTables = false;

    public string Fj()
    {
      return null;
    }

    public void FB(OperationContext context)
    {
      E(context);
      listTables = MetadataLookups.Ts(context);
      listViews = MetadataLookups.Tb(context);
      viewsEnabled = vm.Ry(T.Rj(ConnectionSettingsValidator.K), false);
      // The first character of SeparatorCharacter splits the flattened view paths and joins the
      // parts of view names. The setting must be non-empty, or this indexing throws.
      L = T.Rj("SeparatorCharacter")[0];

      var databases = new DatabaseCollector();

      T.pR("url", CloudantHelpers.r(ckw, new string[] { "_all_dbs" }));
      T.pR("requesttype", "get");
      T.pR("repeatelementxpath", "/json");
      T.pR("FlattenArrays", "0");
      T.pR("FlattenObjects", "true");

      // The database list is skipped only when views alone are asked for while views are disabled;
      // databases then stays empty and the loop does nothing.
      if (viewsEnabled || !listViews || listTables)
      {
        context.xp(new RequestBuilder(), T, databases);
      }

      foreach (string database in databases.GetDatabases())
      {
        // A GET on the database URL returns its info, which DatabaseTableWriter turns into one
        // TABLE row.
        if (listTables)
        {
          T.pR("url", CloudantHelpers.r(ckw, new string[] { database }));
          T.pR("repeatelementxpath", "/json");
          context.xp(new RequestBuilder(), T, new DatabaseTableWriter(ckx, n, V));
        }

        if (viewsEnabled && listViews)
        {
          var designDocs = new DesignDocCollector();

          // Views are found in two steps: list the design documents, then fetch each one and read
          // its views.
          T.pR("url", CloudantHelpers.r(ckw, new string[] { database, "_design_docs" }));
          T.pR("repeatelementxpath", "/json/rows");
          context.xp(new RequestBuilder(), T, designDocs);

          foreach (string designDoc in designDocs.GetDesignDocs())
          {
            T.pR("url", CloudantHelpers.r(ckw, new string[] { database, "_design", designDoc }));
            T.pR("repeatelementxpath", "/json");
            T.pR("FlattenObjects", "true");
            context.xp(new RequestBuilder(), T, new ViewCollector(database, designDoc, L, listViews, ckx, n, V));
          }
        }
      }
    }

    /// <summary>
    /// Writes one metadata row. The table name is stored again under CloudantHelpers.ckt, and
    /// viewPath goes under CloudantHelpers.R, which is null for tables.
    /// </summary>
    private static void AddTableRow(OperationContext context, string catalog, string schema, string tableName, bool partitioned, string tableType, string viewPath)
    {
      context.hK("TableName", tableName);
      context.hK("BaseSchemaName", schema);
      context.hK("BaseCatalogName", catalog);
      context.hK("TableType", tableType);
      context.hK(CloudantHelpers.ckt, tableName);
      context.hK("other:partitioned", partitioned.ToString());
      context.hK(CloudantHelpers.R, viewPath);
      context.RW();
    }

    /// <summary>
    /// Collects the database names returned by the data source.
    /// </summary>
    internal sealed class DatabaseCollector : IRowHandler
    {
      private SortableList<string> databases = new SortableList<string>();

      public SortableList<string> GetDatabases()
      {
        return databases;
      }

      /// <summary>
      /// The database list arrives as one JSON array. The first value is either a list of names,
      /// each of which is added, so ["a","b"] adds a and b, or a single name.
      /// </summary>
      public void FK(NamedValues row)
      {
        object value = ((RowValues)row.Rz()).I(0);

        if (value is RowValues)
        {
          foreach (object name in (RowValues)value)
          {
            databases.Add((string)name);
          }
        }
        else
        {
          databases.Add((string)value);
        }
      }
    }

    /// <summary>
    /// Writes a table row for each database returned.
    /// </summary>
    internal sealed class DatabaseTableWriter : IRowHandler
    {
      private readonly OperationContext context;
      private readonly string catalog;
      private readonly string schema;

      public DatabaseTableWriter(OperationContext context, string catalog, string schema)
      {
        this.context = context;
        this.catalog = catalog;
        this.schema = schema;
      }

      public void FK(NamedValues row)
      {
        // The partitioned flag is false whenever vm.Ry falls back on props.partitioned.
        AddTableRow(context, catalog, schema, row.Rj("db_name"), vm.Ry(row.Rj("props.partitioned"), false), "TABLE", null);
      }
    }

    /// <summary>
    /// Collects the names of the design documents of a database.
    /// </summary>
    internal sealed class DesignDocCollector : IRowHandler
    {
      private SortableList<string> designDocs = new SortableList<string>();

      public SortableList<string> GetDesignDocs()
      {
        return designDocs;
      }

      public void FK(NamedValues row)
      {
        // Design document ids come back as _design/<name>, so _design/app becomes app, which the
        // caller puts back into a /_design/app URL.
        designDocs.Add(row.Rj("id").Replace("_design/", ""));
      }
    }

    /// <summary>
    /// Writes a view row for each view of a design document that has no reduce function.
    /// </summary>
    internal sealed class ViewCollector : IRowHandler
    {
      private readonly string database;
      private readonly string designDoc;
      private readonly char separator;
      private readonly bool listViews;
      private readonly OperationContext context;
      private readonly string catalog;
      private readonly string schema;

      public ViewCollector(string database, string designDoc, char separator, bool listViews, OperationContext context, string catalog, string schema)
      {
        this.database = database;
        this.designDoc = designDoc;
        this.separator = separator;
        this.listViews = listViews;
        this.context = context;
        this.catalog = catalog;
        this.schema = schema;
      }

      /// <summary>
      /// Each flattened key under views names a view and one of its functions, such as
      /// views.byName.map with '.' as the separator.
      /// </summary>
      public void FK(NamedValues row)
      {
        var mapViews = new SortableList<string>();
        var reduceViews = new SortableList<string>();
        string[] paths = row.Rq("views*");

        for (int index = 0; index < paths.Length; index++)
        {
          string path = paths[index];
          // Start 6 skips the five letters of views and the separator after them, and end adds the
          // offset of the next separator, so views.byName.map gives start 6, end 12 and the name
          // byName.
          int start = 6;
          int end = start + SubstringHelpers.Y(path, 6).IndexOf(separator);
          string viewName = SubstringHelpers.C(path, start, end);

          // Keys ending in reduce mark a reduced view; every other key adds its view name once.
          if (path.EndsWith("reduce"))
          {
            reduceViews.Add(viewName);
          }
          else if (!mapViews.Contains(viewName))
          {
            mapViews.Add(viewName);
          }
        }

        // Removing reduced names after the scan drops such a view whatever order its map and
        // reduce keys arrive in, so only map-only views are written.
        foreach (string reduceView in reduceViews)
        {
          mapViews.Remove(reduceView);
        }

        foreach (string view in mapViews)
        {
          // The view path is database/_design/<doc>/_view/<view>, and the row name joins database,
          // design document and view with the separator, as in orders.app.byName.
          string viewPath = CloudantHelpers.r(vm.ew(database), new string[] { "_design", designDoc, "_view", view });

          if (listViews)
          {
            AddTableRow(context, catalog, schema, database + separator + designDoc + separator + view, false, "VIEW", viewPath);
          }
        }
      }
    }
  }
}
