/*
 * Runs a SELECT against a document database over HTTP by filling the request settings in T and
 * handing them to the context. FB picks one of four request shapes: an aggregate read of all
 * documents, a POSTed find query paged by bookmark, a GET of one document by its _id, or a paged
 * read of the all-documents list. That last reader is kept in the data access under "iterator", so
 * a later request carrying a rows@next token resumes it through ReadPage instead of sending a new
 * request. Rows reach the output through ReadPage or the FK callback, and may be buffered first so
 * their columns can be scanned and passed to CloudantHelpers.E before any row is written.
 */
using EvdeFen.Sql;

namespace ew220P
{
  /// <summary>
  /// The implementation of the SELECT command. Documents are read by id, through a find query
  /// or page by page from the list of all documents.
  /// </summary>
  internal class SelectOperation : OperationBase, IOperation, IRowHandler
  {
    /// <summary>
    /// Reader over the all-documents response, stored in the data access under "iterator" so a
    /// follow-up request can go on reading the same response.
    /// </summary>
    private PagedQueryReader pageIterator;
    /// <summary>
    /// Page token from the request's rows@next setting, empty on a first request; on a find query
    /// it is sent back as the bookmark.
    /// </summary>
    private string nextPageToken;
    /// <summary>
    /// When set, rows go to bufferedRows instead of the output, and FB writes them once their
    /// columns have been scanned.
    /// </summary>
    private bool collectRows = false;
    private ScannedColumns collectedColumns = null;
    private fpe<NamedValues> bufferedRows = new fpe<NamedValues>();
    /// <summary>
    /// Column-name-to-index map taken from the first kept row in ReadPage or the first handled row
    /// in FK; FB adds alias entries to it on later pages.
    /// </summary>
    private ObjectMap rowColumns = null;

    public void FB(OperationContext context)
    {
      t(context, StatementType.SELECT);
      nextPageToken = context.RT("rows@next");
      // Rows are buffered only on the first page of a request whose ConnectionSettingsValidator.y option is set, so later
      // pages stream directly.
      collectRows = vm.Ry(T.Rj(ConnectionSettingsValidator.y), false) && vm.ec(nextPageToken);

      // The query's depth from D.g raises FlattenArrays when the setting is lower: for example, a
      // depth of 2 with the default 0 sets FlattenArrays to 2 and FlattenObjects to true.
      int arrayDepth = base.D.g();
      int flattenArrays = vm.RE(T.Rj("FlattenArrays"), 0);

      if (arrayDepth > flattenArrays)
      {
        T.pR("FlattenArrays", arrayDepth.ToString());
        T.pR("FlattenObjects", "true");
      }

      pageIterator = (PagedQueryReader)OperationDataAccess.X(context).uA("iterator");

      // A stored iterator with no token means nothing is read. With a token, ReadPage goes on from
      // where the last page stopped, and FB returns before sending any request or remapping
      // columns.
      if (pageIterator != null && vm.ec(nextPageToken))
      {
        return;
      }

      if (pageIterator != null)
      {
        ReadPage();
        return;
      }

      // An empty CloudantHelpers.R extra value marks a table. Otherwise the value is a view path
      // under ckw, and the URLs are built from it directly.
      bool isTable = vm.ec(A.GetExtraInfo(CloudantHelpers.R));
      string tableUrl;

      if (!isTable)
      {
        tableUrl = ckw + "/" + A.GetExtraInfo(CloudantHelpers.R);
      }
      else
      {
        tableUrl = CloudantHelpers.r(ckw, new string[] { e });
      }

      ObjectMap selectorValues = base.D.l();
      ObjectMap queryOptions = base.D.f();
      ObjectMap fieldValues = base.D.a();
      // The id is taken only from an _id equality that every row must meet.
      FieldValue idValue = new FieldValue("_id", (ColumnInfo)null, MetadataLookups.hC(H.GetStatement().GetCriteria(), "_id"));

      // The FieldValue constructor never yields null, so an empty id value is what marks the
      // absence of an _id equality.
      if (idValue != null && vm.ec(idValue.C))
      {
        idValue = null;
      }

      string allDocsUrl;

      if (!isTable)
      {
        allDocsUrl = tableUrl + "?include_docs=true";
      }
      else
      {
        allDocsUrl = CloudantHelpers.f(tableUrl, new string[] { "_all_docs" }, "include_docs=true");
      }

      // D.I requests fetch every document in one GET and aggregate the rows under /json/rows/ as
      // document elements.
      if (base.D.I())
      {
        T.pR("repeatelementxpath", "/json/");
        T.pR("aggregatepath", "/json/rows/");
        T.pR("aggregatename", "document");
        T.pR("requesttype", "get");
        T.pR("url", allDocsUrl);

        var handler = new RequestBuilder();
        handler.H(true);
        context.xp(handler, T, this);
      }
      else if (isTable && ((idValue == null && (selectorValues.Q() > 0 || queryOptions.Q() > 0)) || !vm.ec(base.D.M())))
      {
        T.pR("tokenxpath", "/json/bookmark");
        // Every field is asked for: the rows must hold the columns that the WHERE and ORDER BY read after.
        BuildFindQuery(tableUrl, selectorValues, queryOptions, new ObjectMap());
        context.xp(new RequestBuilder(), T, this);
      }
      else if (idValue != null && isTable)
      {
        // The id becomes a path segment after the table URL.
        T.pR("url", CloudantHelpers.r(tableUrl, new string[] { idValue.C }));
        T.pR("requesttype", "get");
        T.pR("repeatelementxpath", "/json");
        try
        {
          context.xp(new RequestBuilder(), T, this);
        }
        catch (ProviderError ex) when (ex.j() == "404")
        {
          // No document of that id: no rows.
        }
      }
      else
      {
        T.pR("repeatelementxpath", "/json/rows/doc");
        T.pR("requesttype", "get");
        T.pR("url", allDocsUrl);

        // The reader is stored before the first page is read, so a later request carrying
        // rows@next can find it.
        pageIterator = new PagedQueryReader();
        pageIterator.D = context.hj(new RequestBuilder(), T);
        // The reader reads every row of the response; ReadPage hands them on a page at a time.
        pageIterator.D.yp(int.MaxValue);
        OperationDataAccess.X(context).xo("iterator", pageIterator);
        ReadPage();
      }

      // The columns of v seed the scan with their types, and each buffered row adds what it holds.
      // The rows are then written in order, and the last one gets rows@next when a paged reader
      // exists, so the following request resumes that reader.
      if (collectRows)
      {
        collectedColumns = new ScannedColumns();

        for (int index = 0; index < v.P(); index++)
        {
          ColumnInfo column = v.J(index);
          collectedColumns.P(column.GetColumnName(), MetadataLookups.To(column.GetDataType()));
        }

        using (ListEnumerator<NamedValues> rows = bufferedRows.k())
        {
          while (rows.MoveNext())
          {
            CloudantHelpers.r(rows.Current, collectedColumns, base.P);
          }
        }

        CloudantHelpers.E(ckx, collectedColumns, A.GetTableName(), true);

        int rowIndex = 0;

        while (rowIndex < bufferedRows.pA())
        {
          NamedValues row = bufferedRows.hy(rowIndex);
          ckx.RL().yi(true);
          ckx.RL().yB(row.Rs());
          ckx.RL().yc(row.Rz());
          rowIndex++;

          if (pageIterator != null && rowIndex == bufferedRows.pA())
          {
            ckx.RL().pR("rows@next", vm.v());
          }

          ckx.RW();
        }
      }

      // On a later page, each column whose internal name differs from its column name under vm.Ro
      // gets an entry in rowColumns under its column name, holding the value stored for the
      // internal name.
      if (!vm.ec(nextPageToken))
      {
        for (int index = 0; index < v.P(); index++)
        {
          string internalName = v.J(index).GetExtraInfo("other:internalname");
          string columnName = v.P(index);

          if (!vm.ec(internalName) && !vm.Ro(columnName, internalName))
          {
            rowColumns.N(columnName, rowColumns.l(internalName));
          }
        }
      }
    }

    /// <summary>
    /// Builds the find body from the selector entries, adds options, the field list, the bookmark
    /// and the limit as further keyed values, and then points the URL at _find, under
    /// _partition/&lt;key&gt; when a partition key is set.
    /// </summary>
    private void BuildFindQuery(string url, ObjectMap query, ObjectMap options, ObjectMap fields)
    {
      // An empty selector gets a default _id $gte condition, so the body always carries a
      // selector.
      if (query.Q() == 0)
      {
        string key = "selector/$and[0]/_id/$gte";
        query.N(key, new FieldValue(key, (ColumnInfo)null, ""));
      }

      if (options.Q() > 0)
      {
        KeySnapshotIterator optionNames = options.r();

        while (optionNames.yo())
        {
          string name = (string)optionNames.yG();
          string value = (string)options.l(name);
          query.N(name, new FieldValue(name, (ColumnInfo)null, value));
        }
      }

      // Fields become indexed keys, so {a, b} gives fields[0]=a and fields[1]=b. The list is left
      // out when D.Y is set.
      if (fields.Q() > 0 && !base.D.Y())
      {
        int index = 0;
        KeySnapshotIterator fieldNames = fields.r();

        while (fieldNames.yo())
        {
          string field = (string)fieldNames.yG();
          string key = "fields[" + index + "]";
          query.N(key, new FieldValue(key, (ColumnInfo)null, field));
          index++;
        }
      }

      if (!vm.ec(nextPageToken))
      {
        query.N("bookmark", new FieldValue("bookmark", (ColumnInfo)null, nextPageToken));
      }

      // Each find request asks for at most CloudantHelpers.ckv documents.
      query.N("limit", new FieldValue("limit", (ColumnInfo)null, CloudantHelpers.ckv.ToString()));

      T.pR("postdata", CloudantHelpers.t(query));
      T.pR("repeatelementxpath", "/json/docs");
      T.pR("requesttype", "post");

      if (!vm.ec(base.D.M()))
      {
        url = CloudantHelpers.r(url, new string[] { "_partition", base.D.M(), "_find" });
      }
      else
      {
        url = CloudantHelpers.r(url, new string[] { "_find" });
      }

      T.pR("url", url);
    }

    /// <summary>
    /// Moves rows from the stored reader to the output until the reader ends or a page is full.
    /// Only kept rows are counted, so skipped design documents do not shorten a page.
    /// </summary>
    private void ReadPage()
    {
      int count = 0;

      try
      {
        // A page holds at most CloudantHelpers.cku rows; the row that reaches that count is marked with
        // rows@next.
        while (pageIterator.D.yi() && count < CloudantHelpers.cku)
        {
          NamedValues row = pageIterator.D.yc();

          // The index design documents that _all_docs lists are no rows.
          if ((row.Rj("_id") ?? "").StartsWith("_design/"))
          {
            // The skipped row is stepped over with yB and does not count toward the page.
            pageIterator.D.yB();
            continue;
          }

          if (count == 0)
          {
            rowColumns = (ObjectMap)row.Rs();
          }

          count++;

          if (o)
          {
            CloudantHelpers.a(row);
          }

          // Buffered rows are only stepped over on the reader here; FB writes them later and marks
          // the last one itself.
          if (collectRows)
          {
            bufferedRows.Add(row);
            pageIterator.D.yB();
          }
          else
          {
            if (count == CloudantHelpers.cku)
            {
              row.pR("rows@next", vm.v());
            }

            pageIterator.D.yu(ckx);
          }
        }
      }
      catch (ProviderError ex)
      {
        // A failed read removes the stored iterator from the page state, so no later request
        // resumes that reader, and then the error is rethrown.
        var stateStore = (PageState)ckx.RL("StateStore");
        stateStore.uW("iterator");
        throw ex;
      }
    }

    /// <summary>
    /// Row callback for the find, by-id and aggregate requests. It keeps the first row's column
    /// map, applies CloudantHelpers.a when o is set, and either buffers the row or writes it
    /// through ckx.RW.
    /// </summary>
    public void FK(NamedValues row)
    {
      if (rowColumns == null)
      {
        rowColumns = (ObjectMap)row.Rs();
      }

      if (o)
      {
        CloudantHelpers.a(row);
      }

      if (collectRows)
      {
        bufferedRows.Add(row);
      }
      else
      {
        ckx.RW();
      }
    }

    public string Fj()
    {
      return null;
    }
  }
}
