using EvdeFen.Sql;

namespace quabera
{ 
  internal class RequestBuilderFactory : RequestBuilderFactoryBase
  {
    protected internal override QZQ Vd(GO a, EvdeFen.Sql.SqlStatement b)
    {
      QZQ c = new ContactsRequestBuilder(b, a);

      return c;
    }

    /// <summary>
    /// Sets paging for Id lookups on tables outside ContactTableHelper.k: GroupMembers uses mode F, the rest use
    /// mode o with 50 as the value.
    /// </summary>
    protected internal override object xl(string a, string b)
    {
      int c = -1;
      QTx.qf d = QTx.qf.f;
      object r;

      if (!CT.Xt(ContactTableHelper.k, a, true) && CT.Og(b, "Id"))
      {
        if (CT.Og(a, "GroupMembers"))
        {
          d = QTx.qf.F;
        }
        else
        {
          d = QTx.qf.o;
          c = 50;
        }
      }

      r = new QTx(d, c);

      return r;
    }
  }
}
