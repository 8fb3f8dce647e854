/*
 * Runs a SQL DELETE against a contacts table. A plain delete builds its request path through
 * ContactsRequestBuilder, sends one request and reports one affected row. A bulk delete is a
 * DELETE that carries a SELECT. It reads ids from a temp table and sends them in chunks of 500 as
 * a list of people resource names. Each id gets a result row with Success and, on failure,
 * ErrorMessage; these rows collect in j and are passed on with the temp table.
 */
using EvdeFen.Sql;
using System;

namespace quabera
{ 
  internal class DeleteOperation : IStatementHandler, IRowReceiver
  {
    private QVm<QFu> j = new QVm<QFu>();
    private EvdeFen.Sql.SqlParser I = null;
    private RequestSender T = null;
    private TempTables m = null;

    public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser stmt, StatementFlags flags)
    {
      OperationContext p = flags.j();

      I = stmt;
      // Bulk mode is chosen when the DELETE carries a SELECT that supplies the ids to remove.
      bool bulk = (I.GetDelete().GetSelect() != null);
      string tableName = stmt.GetStatement().GetTableName();
      EvdeFen.Sql.TableInfo ti = StatementHelper.C(conn, tableName, true);

      TableColumns context = StatementHelper.w(p, tableName);

      // A bulk delete fails with a 400 error unless the table's supportsbulkdelete flag is true.
      if (bulk && !CT.Oa(ti.GetExtraInfo("other:supportsbulkdelete"), false))
      {
        throw GoogleContactsErrorMgr.j("400", CT.pL("The table {0} does not support bulk {1}", new string[] { tableName, "Delete" }), new object[] { });
      }

      ContactsRequestBuilder c = new ContactsRequestBuilder(stmt.GetStatement(), context);
      c.G(ti);
      c.L(stmt.GetStatementType());
      c.D(bulk);
      ((RequestBuilderBase)c).T();

      string xpath = c.H();
      ServiceRequest request = ContactTableHelper.P(conn, xpath);

      // The sender receives rows through this object and resolves them with the table's
      // relativexPath. The listener rethrows any response error, wrapping a 404 as xBS.
      this.T = new RequestSender(request, ContactTableHelper.C(p, this, ti.GetExtraInfo("other:relativexPath"), null));
      this.T.j(new ResponseErrorListener());

      if (bulk)
      {
        this.m = conn.xi();
        C();
        StatementHelper.u(null, this.m, this.j);
      }
      else
      {
        // A single delete sends exactly one request and always reports one affected row.
        this.T.j();
        StatementOutcome.m(p, 1);
      }
      p.MY();
    }

    private void C()
    {
      JsonBodyBuilder body = new JsonBodyBuilder();
      TempTableReader dr;

      try
      {
        dr = m.S(new SqlTable(I.GetDelete().GetSelect().GetTableName()));
      }
      catch (Exception e)
      {
        throw new SV(InnerErrorMessage.w(e));
      }

      TextBuilder sb = new TextBuilder();
      // The counter starts at 1, so the check fires once the 500th id has been appended. It is
      // then reset to 0 and incremented to 1, so every later chunk also holds 500 ids: 501 to
      // 1000, and so on.
      int currentChunkSize = 1;

      while (dr.bJ())
      {
        string[] colNames = dr.br();
        string id = dr.xp(dr.xs(colNames[0]));
        // Each id is appended as a quoted "people/<id>" string followed by a comma.
        sb.ga("\"people/").ga(id).ga("\",");

        if (currentChunkSize == 500)
        {
          currentChunkSize = 0;
          if ((sb.v() != 0) && (sb.P(",") == sb.v() - 1))
            sb.B(sb.v() - 1);

          D(body, sb);
        }
        currentChunkSize++;
      }

      // Fewer than 500 leftover ids go out as a final chunk. If no rows were read, no request is
      // sent.
      if (sb.v() != 0)
      {
        if (sb.P(",") == sb.v() - 1)
          sb.B(sb.v() - 1); // += remove the final comma

        D(body, sb);
      }
    }

    public void Vc(CommandIterator qFY, StatementFlags flags)
    {
    }

    public bool iE(StatementFlags flags)
    {
      bool canFilter = false;

      return canFilter;
    }

    public void Z(OperationContext p)
    {
    }
    private void D(JsonBodyBuilder body, TextBuilder batchList)
    {
      string msg = null;

      body.S("/json/resourceNames[0]", batchList.ToString(), Qu<BodyValueKind>.m);
      this.T.o(body.ToString());

      try
      {
        this.T.y(); // += make request
      }
      catch (System.Exception e)
      {
        // A failed request does not stop the loop. Its message becomes the error recorded for
        // every id in this chunk.
        msg = CT.Hm(e);
      }

      f(msg, batchList.ToString());
      // Truncating to length zero lets the next chunk start empty.
      batchList.B(0);
    }

    /// <summary>
    /// Splitting on commas and then on "/" recovers each id: "\"people/abc\"" becomes abc after the
    /// trailing quote is trimmed. Success holds the result of CT.jF on the error text.
    /// </summary>
    private void f(String err, String deleteData)
    {
      // += Merging the response

      string[] batchIds = CT.pm(deleteData, ",");
      foreach (var item in batchIds)
      {
        QFu data = PropertySetFactory.H();
        data.Vh("id", CT.pm(item, "/")[1].TrimEnd('"'));
        data.Vh("Success", ("" + CT.jF(err)));
        if (!CT.jF(err))
        {
          data.Vh("ErrorMessage", err);
        }
        j.Add(data);
      }
    }

  } // End of - GoogleContactsDeleteCommand
}
