/*
 * Translates a SELECT into one search, get or count request. Select builds the request from the
 * statement, stores the builder on c as "request", and picks a request name from the query mode
 * and the object type in coo. It copies the filter values the builder extracted into N and sends
 * the request with this object as receiver, so py stores each response's column reader in con. The
 * result is then written out in one of four ways: by S or i for list and transaction types, by
 * repeated paging for line items, by D for other collections, or as a single count row. com keeps
 * one value per queryid, which is sent as connectionguid.
 */
using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System.Collections.Generic;
using bao220o.rD;

namespace bao220o
{
  internal class SelectOperation : TableOperationBase, IQbOperation, IRowReceiver
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      Q(c);
      b(c);
      try
      {
        Select(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }
    public void Select(OperationContext c)
    {
      string query = "";
      QbRequestBuilder context = G(c);
      context.t(TableOperationBase.K(n));
      context.G(cor.GetStatement(), N);
      c.SetObject("request", context);
      string queryMode = context.Fr();
      WalkableList<string> countColumns = new WalkableList<string>();
      string includeRetElements = context.Y();
      string id = context.b();
      k = context.Fj();
      // PageSize is forwarded only when the connection property is set and reads as a positive
      // number; a blank value or 0 leaves pagesize untouched.
      string sValue = p.GetConnectionProperty("PageSize");
      if (!TextHelpers.oG(sValue))
      {
        int pageSize = p.HI("PageSize", 0);
        if (pageSize > 0)
        {
          N.eV("pagesize", string.Concat(pageSize));
        }
      }
      // Count-only queries take precedence over the object-type branches, and querytype defaults
      // to n when the caller gives none.
      if (queryMode.Equals("CountOnly"))
      {
        query = "qbGetCount";
        N.eV("specialquerytype", n);
        N.eV("objectname", n);
        if (!TextHelpers.oG(r.Oz("querytype")))
        {
          N.eV("querytype", r.Oz("querytype"));
        }
        else
        {
          N.eV("querytype", n);
        }
        if (cor != null && cor.GetStatement() != null)
        {
          countColumns = SchemaHelpers.f("count", cor.GetStatement());
        }
      }
      else if (coo.Equals("KnownList") || coo.Equals("KnownTransaction"))
      {
        // Company always uses a get request, even without an id. Other known types use a get only
        // when an id is given, e.g. n "Invoice" gives "qbGetInvoice" with an id and
        // "qbSearchInvoice" without one.
        if (n.Equals("Company") || !TextHelpers.oG(id))
        {
          N.eV("id", id);
          query = "qbGet" + n;
        }
        else
        {
          query = "qbSearch" + n;
          N.dg("id");
        }
      }
      else if (coo.Equals("List") || coo.Equals("Transaction"))
      {
        if (TextHelpers.oG(id))
        {
          query = "qbSearchEntities";
          N.dg("id");
        }
        else
        {
          query = "qbGet";
          N.eV("id", id);
        }
        if (coo.Equals("Transaction"))
        {
          N.eV("objecttype", "Txn");
        }
        else
        {
          N.eV("objecttype", "List");
        }
        N.eV("specialquerytype", n);
        N.eV("objectname", n);
        // Generic lists and transactions need the caller's querytype; without it a 500 QbException
        // is raised.
        if (TextHelpers.oG(r.Oz("querytype")))
        {
          throw QbErrors.n("500", "A querytype must be specified if the object type is {0}.", new object[]{coo});
        }
        else
        {
          N.eV("querytype", r.Oz("querytype"));
        }
      }
      else if (coo.Equals("LineItem"))
      {
        query = "qbSearch" + n;
        if (!TextHelpers.oG(id))
        {
          query = "qbGet" + n;
          // A line-item id may carry a second part after "|": "123|4" sends id "123" and keeps "4"
          // in cop.
          string[] idParts = TextHelpers.Nd(id, "|");
          N.eV("id", idParts[0]);
          if (idParts.Length > 1)
          {
            cop = idParts[1];
          }
        }
        else
        {
          N.dg("id");
        }
      }
      else if (coo.Equals("OtherCollection"))
      {
        query = "qbSearchEntities";
        N.eV("specialquerytype", n);
        N.eV("objectname", n);
        if (TextHelpers.oG(r.Oz("querytype")))
        {
          throw QbErrors.n("500", "A querytype must be specified if the object type is {0}.", new object[]{coo});
        }
        else
        {
          N.eV("querytype", r.Oz("querytype"));
          N.eV("objecttype", r.Oz("listtype"));
          string primaryKey = TableOperationBase.K(n);
          if (!TextHelpers.oG(id))
          {
            query = "qbGet";
            // When FP is false, the id is sent as a hand-built raw XML get. Its element names
            // combine n and listtype, and the id part is XML-escaped with SecurityElement.Escape.
            if (context.FP())
            {
              N.eV("id", id);
            }
            else
            {
              string[] idParts = TextHelpers.Nd(id, "|");
              N.eV("id", idParts[0]);
              if (idParts.Length > 1)
              {
                cop = idParts[1];
              }
              string version = N.dd("");
              string rawXml = "<?xml version=\"1.0\" ?><?qbxml version=\"" + version + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + n + "QueryRq><" + N.dd("listtype") + "ID>" + System.Security.SecurityElement.Escape(idParts[0]) + "</" + N.dd("listtype") + "ID></" + n + "QueryRq></QBXMLMsgsRq></QBXML>";
              N.eV("rawxml", rawXml);
            }
          }
          else
          {
            N.dg("id");
          }
        }
      }
      N.eV("PaidStatus", context.FC());
      N.eV("ActiveStatus", context.Ft());
      // maxresults is sent only when all of these hold: the statement is a SELECT with a positive
      // LIMIT and no DISTINCT, OFFSET or ORDER BY; the builder took every criterion; coo is not
      // LineItem; and supportenhancedsql is not on together with criteria. For example, a plain
      // LIMIT 10 with no WHERE sends "10".
      if (!(p.Ha("supportenhancedsql", true) && cor.GetStatement().GetCriteria() != null) && cor.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && cor.GetSelect().GetLimit() > 0 && !cor.GetSelect().IsDistinct() && cor.GetSelect().GetOffset() <= 0 && cor.GetSelect().GetOrderBy().Count == 0 && context.CriteriaNotTaken == null && !coo.Equals("LineItem"))
      {
        N.eV("maxresults", string.Concat(cor.GetSelect().GetLimit()));
      }
      N.eV("includeretelements", includeRetElements);
      N.eV("customFieldMode", p.GetConnectionProperty(RemoteConnectorSettings.v));
      string startModifiedDate = context.G();
      string endModifiedDate = context.W();
      string startTxnDate = context.t();
      string endTxnDate = context.X();
      // A modified-date range wins over a transaction-date range; the transaction dates are sent
      // only when both modified dates are empty.
      if (!TextHelpers.oG(startModifiedDate) || !TextHelpers.oG(endModifiedDate))
      {
        N.eV("startmodifieddate", startModifiedDate);
        N.eV("endmodifieddate", endModifiedDate);
      }
      else
      {
        N.eV("starttxndate", startTxnDate);
        N.eV("endtxndate", endTxnDate);
      }
      // Only one balance filter is sent, checked in the order totalbalance, maxbalance,
      // minbalance, and minbalance is set even when it is empty.
      if (!TextHelpers.oG(context.j()))
      {
        N.eV("totalbalance", context.j());
      }
      else if (!TextHelpers.oG(context.i()))
      {
        N.eV("maxbalance", context.i());
      }
      else
      {
        N.eV("minbalance", context.v());
      }
      if (!TextHelpers.oG(context.n()))
      {
        N.eV("name", context.n());
      }
      else
      {
        N.dg("name");
      }
      if (!TextHelpers.oG(context.l()))
      {
        N.eV("namematchtype", context.l());
      }
      if (!TextHelpers.oG(context.K()))
      {
        N.eV("referencenumber", context.K());
      }
      else
      {
        N.dg("referencenumber");
      }
      if (!TextHelpers.oG(context.P()))
      {
        N.eV("referencenumbermatchtype", context.P());
      }
      if (!TextHelpers.oG(context.Fe()))
      {
        N.eV("entity", context.Fe());
      }
      else
      {
        N.dg("entity");
      }
      if (!TextHelpers.oG(context.FY()))
      {
        N.eV("entitytype", context.FY());
      }
      if (!TextHelpers.oG(context.FF()))
      {
        N.eV("item", context.FF());
      }
      else
      {
        N.dg("item");
      }
      if (!TextHelpers.oG(context.FG()))
      {
        N.eV("itemtype", context.FG());
      }
      if (!TextHelpers.oG(context.FH()))
      {
        N.eV("account", context.FH());
      }
      else
      {
        N.dg("account");
      }
      if (!TextHelpers.oG(context.Fb()))
      {
        N.eV("accounttype", context.Fb());
      }
      if (!TextHelpers.oG(context.Fm()))
      {
        N.eV("class", context.Fm());
      }
      else
      {
        N.dg("class");
      }
      if (!TextHelpers.oG(context.FW()))
      {
        N.eV("classtype", context.FW());
      }
      if (!TextHelpers.oG(context.Fs()))
      {
        N.eV("deltype", context.Fs());
      }
      if (!TextHelpers.oG(context.Fq()))
      {
        N.eV("txntype", context.Fq());
      }
      if (!TextHelpers.oG(context.FX()))
      {
        N.eV("detaillevel", context.FX());
      }
      if (!TextHelpers.oG(context.Fl()))
      {
        N.eV("postingstatus", context.Fl());
      }
      string tableName = cor.GetStatement().GetTableName();
      // Template tables drop the active, name and modified-date filters set above.
      if (SubstringHelpers.Q(tableName, "templates"))
      {
        N.dg("isactive");
        N.dg("name");
        N.dg("startmodifieddate");
        N.dg("endmodifieddate");
      }
      // When entityname is "transaction" in any letter case, includelineitems is set to "false".
      if (N.dd("entityname").ToLower().Equals("transaction"))
      {
        N.eV("includelineitems", "false");
      }
      if (TextHelpers.oG(query))
      {
        throw QbErrors.n("500", "Unknown {0}. Please set one of the following: {1}.", new object[]{"ObjectType", "KnownList, KnownTransaction, LineItem, List, or Transaction"});
      }
      // Each queryid keeps the value first produced by p.ki, so repeated calls with the same
      // queryid send the same connectionguid.
      string sessionTicket = (String)c.dB("queryid");
      if (!com.ContainsKey(sessionTicket))
        com.j(sessionTicket, p.ki());

      N.eV("connectionguid", sessionTicket);

      con.Clear();
      // Unlike the other sends, this one goes through Hu with an extra NamedValues from c.dg().
      c.Hu(u.c(query), N, this, c.dg());
      if (!TextHelpers.oG(coq))
      {
        coq = coq.ToLower();
      }
      // A count query reads the count column from the first response only and writes it through
      // SchemaHelpers.t into a single output row.
      if (query.Equals("qbGetCount"))
      {
        ResponseColumns qbXMLReader = (ResponseColumns)con.i(0);
        SchemaHelpers.t(countColumns, qbXMLReader.K("count"), r.dy());
        r.dx();
        return;
      }
      if (coo.Equals("List") || coo.Equals("Transaction") || coo.Equals("KnownList") || coo.Equals("KnownTransaction"))
      {
        // S handles the case where k, taken from the builder's Fj, has at least one entry;
        // otherwise i writes the rows.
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
          // j returns a next-page token for line items. Each non-empty token is sent back as
          // rows@next, with con cleared first, until j returns an empty token.
          string nextPage = j(coq, false);
          while (!TextHelpers.oG(nextPage))
          {

            N.eV("rows@next", nextPage);
            con.Clear();
            c.kI(u.c(query), N, this);
            nextPage = j(coq, false);
          }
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

    /// <summary>
    /// Each response is reduced to its column reader before it is stored, so con holds
    /// ResponseColumns that the count and paging code casts back.
    /// </summary>
    public void py(NamedValues d)
    {
      ResponseColumns reader = ((ResponseValues)d).c();
      con.Add(reader);
    }
  }
}
