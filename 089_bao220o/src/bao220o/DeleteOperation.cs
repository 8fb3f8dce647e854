/*
 * Deletes one record by id. rz calls W, Q and b on the context, then runs Delete and hands any
 * QbException to j. Delete reads the id from the request built for the delete statement and picks
 * a request name from the object-type value in coo. It fills N and sends the request with itself
 * as receiver, so py stores each response's column reader in con. The affected count passed to v
 * is 0 when the id check fails and 1 only when at least one response came back.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Xml.Serialization;
using bao220o.rD;

namespace bao220o
{
  internal class DeleteOperation : TableOperationBase, IQbOperation, IRowReceiver
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      Q(c);
      b(c);
      try
      {
        Delete(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }

    public void Delete(OperationContext c)
    {
      string query = "";
      QbRequestBuilder context = G(c);
      context.v(cor.GetDelete());
      string id = context.b();
      if (TextHelpers.oG(id))
      {
        throw QbErrors.n("500", "The Id must be specified to perform a delete.", new object[]{});
      }
      // When SchemaHelpers.Names rejects the id, 0 affected rows are reported and no request is
      // sent.
      if (!SchemaHelpers.Names(c, cor.GetStatement(), id))
      {
        v(0);
        return;
      }
      // Known types get a per-object request name, e.g. coo "KnownList" with n "Customer" gives
      // "qbDeleteCustomer". Generic List and Transaction share "qbDelete" and pass the object type
      // and name as parameters instead.
      if (coo.Equals("KnownList") || coo.Equals("KnownTransaction"))
      {
        query = "qbDelete" + n;
        N.eV("id", id);
      }
      else if (coo.Equals("List") || coo.Equals("Transaction"))
      {
        query = "qbDelete";
        if (coo.Equals("List"))
        {
          N.eV("objecttype", "List");
        }
        else
        {
          N.eV("objecttype", "Txn");
        }
        N.eV("id", id);
        N.eV("objectname", n);
      }
      else if (coo.Equals("LineItem"))
      {
        // Line items are removed through an update request marked DELETE. includeretelements asks
        // for EditSequence plus the select-column name from the first schema column's extra info,
        // so the table needs at least one column.
        query = "qbUpdate" + n;
        Y(id);
        W(N, "DELETE");
        ColumnInfo[] columnInfo = SchemaHelpers.W(c, cor.GetStatement().GetTableName());
        N.eV("includeretelements", "EditSequence," + columnInfo[0].GetExtraInfo("other:selectcolumnname"));
      }

      // Any other coo value, including OtherCollection, leaves query empty and ends here.
      if (TextHelpers.oG(query))
      {
        throw QbErrors.n("500", "Unknown {0}. Please set one of the following: {1}.", new object[]{"ObjectType", "KnownList, KnownTransaction, LineItem, List, or Transaction."});
      }
      con.Clear();
      c.kI(u.c(query), N, this);
      // If no response reached py, v is not called at all.
      if (con.h() > 0)
      {
        v(1);
      }
    }

    public string pu()
    {
      string bgE = "";
      return bgE; 
    }

    public void py(NamedValues d)
    {
      ResponseColumns reader = ((ResponseValues)d).c();
      con.Add(reader);
    }

	}
}
