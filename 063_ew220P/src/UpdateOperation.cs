using EvdeFen.Sql;

namespace ew220P
{
  /// <summary>
  /// The implementation of the UPDATE command. The stored document is read, the values that the
  /// statement does not set are copied from it, and the whole document is written back by its id.
  /// </summary>
  internal class UpdateOperation : OperationBase, IOperation
  {
    public void FB(OperationContext context)
    {
      t(context, StatementType.UPDATE);

      var id = MetadataLookups.hC(H.GetStatement().GetCriteria(), "_id");

      // Without an _id in the criteria there is no document URL to PUT to, so the update fails
      // before any request.
      if (id == null)
      {
        throw AfS.b("500", "Column '{0}' is required as an equality that every row meets", "_id");
      }

      T.pR("repeatelementxpath", "/json");
      T.pR("url", ckw + "/" + e + "/" + vm.ew(id));
      T.pR("requesttype", "put");
      // The body is built from a GET of the same URL, so the update costs two requests; a
      // stored document that does not meet the whole WHERE is left as it is.
      var merged = MergeExistingValues(context);
      if (merged == null)
      {
        return;
      }
      T.pR("postdata", CloudantHelpers.t(merged));
      T.pR("FlattenObjects", "false");

      context.xp(new RequestBuilder(), T, new DocumentIdReporter(context));
    }

    private ObjectMap MergeExistingValues(OperationContext context)
    {
      var settings = context.RA();

      // The request settings are copied before being changed to a GET, so the PUT settings in T
      // are left as they were.
      vm.MH(T, settings, false);

      settings.pR("requesttype", "get");
      settings.pR("FlattenObjects", "true");
      settings.pR("PushEachEntry", "true");

      var results = context.hn(new RequestBuilder(), settings);

      var values = D.l();

      if (!RowFilter.Matches(H.GetStatement().GetCriteria(), v.Of(results[0])))
      {
        return null;
      }

      var columnIndexes = (ObjectMap)results[0].Rs();
      var rowValues = (RowValues)results[0].Rz();

      var names = ColumnMapHelpers.lT(columnIndexes);

      while (names.yo())
      {
        var name = (string)names.yG();
        var column = default(ColumnInfo);

        // A stored field with no matching column still gets copied, with a null column.
        try
        {
          column = v.Y(name);
        }
        catch (System.Exception)
        {
        }

        // Values set by the statement already hold this lower-case key and take precedence over
        // stored values.
        if (!values.ContainsKey(name.ToLower()))
        {
          var value = rowValues.I((int)columnIndexes.l(name));

          if (value != null)
          {
            if (value is RowValues)
            {
              var index = 0;

              // Array elements are stored as name[0], name[1] and so on, so a stored tags array of
              // two items gives tags[0] and tags[1].
              foreach (var item in (RowValues)value)
              {
                var field = new FieldValue(name + "[" + index + "]", column, (string)item);

                values.N(field.J.ToLower(), field);

                index++;
              }
            }
            else
            {
              var field = new FieldValue(name, column, (string)value);

              values.N(field.J.ToLower(), field);
            }
          }
        }
      }

      var merged = values;

      return merged;
    }

    public string Fj()
    {
      var result = default(string);
      return result;
    }
  }
}
