/*
 * Lists deleted records for the object type in coo within the modified-date range of the
 * get-deleted request. Each deletion is emitted as an output row through c.Ny and c.dx. Responses
 * land in con through py, which stores them unchanged. For line items, the deleted parents are
 * emitted first, and then GetDeletedLineItems runs a nested SelectOperation with the same receiver
 * and emits a row for each id it returns. A request that already carries rows@next skips the
 * search and resumes that nested paging directly.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using System.Collections.Generic;
using bao220o.rD;

namespace bao220o
{
  internal class GetDeletedOperation : TableOperationBase, IQbOperation, IRowReceiver
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      Q(c);
      b(c);
      try
      {
        GetDeleted(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }

    public void GetDeleted(OperationContext c)
    {
      QbRequestBuilder context = G(c);
      context.Y(cor.GetGetDeleted());
      string query = "";
      string matchCriteria = "";
      N.eV("startmodifieddate", context.G());
      N.eV("endmodifieddate", context.W());
      if (coo.Equals("KnownList") || coo.Equals("List"))
      {
        query = "qbSearchDeletedEntities";
      }
      else if (coo.Equals("KnownTransaction") || coo.Equals("Transaction"))
      {
        query = "qbSearchDeletedTransactions";
      }
      else if (coo.Equals("LineItem") || coo.Equals("OtherCollection"))
      {
        // For line items and other collections the parent kind comes from listtype. "List"
        // searches deleted entities, and anything else, including null, searches deleted
        // transactions; the matching Known* value is kept for the nested select.
        string listType = c.Oz("listtype");
        if (listType != null && listType.Equals("List"))
        {
          matchCriteria = "KnownList";
          query = "qbSearchDeletedEntities";
        }
        else
        {
          matchCriteria = "KnownTransaction";
          query = "qbSearchDeletedTransactions";
        }
      }

      // A continuation token means paging is being resumed, so only the nested select runs.
      // matchCriteria is still empty here when coo is List, Transaction or a Known type.
      if (!TextHelpers.oG(c.Oz("rows@next")))
      {
        GetDeletedLineItems(c, matchCriteria);
        return;
      }
      if (TextHelpers.oG(query))
      {
        throw QbErrors.n("500", "Unknown {0}. Please set one of the following: {1}.", new object[]{"ObjectType", "KnownList, KnownTransaction, LineItem, List, or Transaction."});
      }
      N.eV("deltype", n);
      con.Clear();
      c.kI(u.c(query), N, this);
      for (int index = 0; index < con.h(); index++)
      {
        NamedValues row = (NamedValues)con.i(index);
        string deletedId = "";
        // Entity searches report listid and transaction searches report txnid; a row lacking the
        // field yields an empty id.
        if (query.Equals("qbSearchDeletedEntities"))
        {
          if (!TextHelpers.oG(row.dd("listid")))
          {
            deletedId = row.dd("listid");
          }
        }
        else if (query.Equals("qbSearchDeletedTransactions") && !TextHelpers.oG(row.dd("txnid")))
        {
          deletedId = row.dd("txnid");
        }
        // Line items are keyed by their parent: deleteby names the "<key>Id" column built from
        // K(n), and that column carries the deleted id.
        if (coo.Equals("LineItem"))
        {
          string parentKey = TableOperationBase.K(n);
          c.Ny("deleteby", parentKey + "Id");
          c.Ny(parentKey + "Id", deletedId);
        }
        else
        {
          c.Ny("id", deletedId);
        }
        c.dx();
      }
      if (coo.Equals("LineItem"))
      {
        GetDeletedLineItems(c, matchCriteria);
      }
    }

    private void GetDeletedLineItems(OperationContext c, string objectType)
    {
      NamedValues parameters = c.dg();
      // Starts from a copy of the caller's inputs, replaces objecttype with the Known* value and
      // calls dg on outputitem before running the select.
      TextHelpers.tF(c.dd(), parameters, false);
      parameters.eV("objecttype", objectType);
      parameters.dg("outputitem");
      SelectOperation operation = new SelectOperation();
      // Clearing con here discards the deleted-record responses, which were already emitted above.
      con.Clear();
      c.kI(operation, parameters, this);
      for (int index = 0; index < con.h(); index++)
      {
        NamedValues row = (NamedValues)con.i(index);
        string parentKey = TableOperationBase.K(n);
        c.Ny("deleteby", parentKey + "Id");
        c.Ny(parentKey + "Id", row.dd("id"));
        // The nested page's rows@next is copied into the output row so a later call can resume
        // from it.
        if (!TextHelpers.oG(row.dd("rows@next")))
        {
          c.Ny("rows@next", row.dd("rows@next"));
        }
        c.dx();
      }
    }

    public string pu()
    {
      string bgE = "";
      return bgE; 
    }

    public void py(NamedValues d)
    {
      con.Add(d);
    }
	}
}
