/*
 * Updates one record by id. rz calls W, Q and b, then runs Update and routes any QbException to j.
 * Update picks a request name from the object type in coo and lets the builder fill N from the
 * UPDATE statement. It blanks the columns being cleared, checks the id, and sends the request with
 * this object as receiver, so py stores column readers in con. The returned record is then written
 * out through the same S, i, j or D paths a select uses.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Timers;
using bao220o.rD;

namespace bao220o
{
  internal class UpdateOperation : TableOperationBase, IQbOperation, IRowReceiver
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      Q(c);
      b(c);
      try
      {
        Update(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }

    public void Update(OperationContext c)
    {
      string query = "";
      QbRequestBuilder context = G(c);
      context.U("selectindividualcolumns");
      if (coo.Equals("KnownList") || coo.Equals("KnownTransaction") || coo.Equals("LineItem"))
      {
        // Known types and line items use a per-object name, e.g. n "Bill" gives "qbUpdateBill".
        query = "qbUpdate" + n;
      }
      else if (coo.Equals("List") || coo.Equals("Transaction") || coo.Equals("OtherCollection"))
      {
        query = "qbUpdate";
        context.c(true);
        // An explicit listtype in N wins as the object type. Otherwise List maps to "List", and
        // both Transaction and OtherCollection map to "Txn".
        if (!TextHelpers.oG(N.dd("listtype")))
        {
          N.eV("objecttype", N.dd("listtype"));
        }
        else if (coo.Equals("List"))
        {
          N.eV("objecttype", "List");
        }
        else
        {
          N.eV("objecttype", "Txn");
        }
        N.eV("objectname", n);
      }

      if (TextHelpers.oG(query))
      {
        throw QbErrors.n("500", "Unknown {0}. Please set one of the following: {1}.", new object[]{"ObjectType", "KnownList, KnownTransaction, LineItem, List, or Transaction."});
      }
      context.Y(cor.GetUpdate(), N);
      string includeRetElements = context.Y();
      // An UPDATE fed by a sub-select is refused with a 500 error.
      if (cor.GetUpdate() != null && cor.GetUpdate().GetSelect() != null)
      {
        throw QbErrors.n("500", "Bulk updates are not allowed at this time.", new object[]{});
      }
      // The columns the builder returns through K are split on commas, and each one is set to an
      // empty value in N.
      string[] clearedColumns = TextHelpers.tt(context.K(cor.GetStatement()), true, ",");
      string[] columns = clearedColumns;
      for (int index = 0; index < columns.Length; index++)
      {
        string key = columns[index];
        N.eV(key, "");
      }
      string id = context.b();
      if (TextHelpers.oG(id))
      {
        throw QbErrors.n("500", "The Id must be specified to perform an update.", new object[]{});
      }
      // If SchemaHelpers.Names rejects the id, 0 affected rows are reported and no request is
      // sent.
      if (!SchemaHelpers.Names(c, cor.GetStatement(), id))
      {
        v(0);
        return;
      }
      // Line items mark N for UPDATE before calling Y(id), other collections only call Y(id), and
      // the remaining types send id directly.
      if (coo.Equals("LineItem"))
      {
        W(N, "UPDATE");
        Y(id);
      }
      else if (coo.Equals("OtherCollection"))
      {
        Y(id);
      }
      else
      {
        N.eV("id", id);
      }
      N.eV("includeretelements", includeRetElements);
      con.Clear();
      c.kI(u.c(query), N, this);
      if (!TextHelpers.oG(coq))
      {
        coq = coq.ToLower();
      }
      // 1 affected row is reported whenever the call returns, regardless of how many responses con
      // holds.
      v(1);
      if (coo.Equals("List") || coo.Equals("Transaction") || coo.Equals("KnownList") || coo.Equals("KnownTransaction"))
      {
        if (k.h() >= 1)
        {
          S();
          return;
        }
        i();
        return;
      }
      else
      {
        if (coo.Equals("LineItem"))
        {
          // Unlike in SelectOperation, line-item output is written once with the flag true, and no
          // further pages are requested.
          this.j(coq, true);
          return;
        }
        if (coo.Equals("OtherCollection"))
        {
          D(coq);
        }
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
