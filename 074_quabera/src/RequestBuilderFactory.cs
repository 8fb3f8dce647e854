using EvdeFen.Sql;

namespace quabera
{ 
  internal class RequestBuilderFactory : RequestBuilderFactoryBase
  {
    protected internal override IRequestCapabilities Vd(TableColumns a, EvdeFen.Sql.SqlStatement b)
    {
      IRequestCapabilities c = new ContactsRequestBuilder(b, a);

      return c;
    }

    /// <summary>
    /// Sets paging for Id lookups on tables outside ContactTableHelper.k: GroupMembers uses mode F, the rest use
    /// mode o with 50 as the value.
    /// </summary>
    protected internal override object xl(string a, string b)
    {
      int c = -1;
      LookupPaging.qf d = LookupPaging.qf.f;
      object r;

      if (!CT.Xt(ContactTableHelper.k, a, true) && CT.Og(b, "Id"))
      {
        if (CT.Og(a, "GroupMembers"))
        {
          d = LookupPaging.qf.F;
        }
        else
        {
          d = LookupPaging.qf.o;
          c = 50;
        }
      }

      r = new LookupPaging(d, c);

      return r;
    }
  }
}
