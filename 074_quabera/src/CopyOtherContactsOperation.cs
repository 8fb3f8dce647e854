using EvdeFen.Sql;
using System;

namespace quabera
{ 
  internal class CopyOtherContactsOperation : IStatementHandler
  {
    /// <summary>
    /// Runs the copy operation as a POST on otherContacts/{Id}, sending FieldsToCopy as copyMask
    /// and Sources as the first sources entry.
    /// </summary>
    public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser stmt, QZJ flags)
    {
      QOO p = flags.j();

      String id = p.Mb("Id");
      String fieldsToCopy = p.Mb("FieldsToCopy");
      String sources = p.Mb("Sources");

      String path = "otherContacts/" + id + ":copyOtherContactToMyContactsGroup";

      wV b = new wV();
      b.S("/json/copyMask", fieldsToCopy, Qu<QY>.Y);
      b.S("/json/sources[0]", sources, Qu<QY>.Y);

      ContactTableHelper.d(conn, p, path, "POST", b.ToString());
    }

    public void Vc(QFY qFY, QZJ flags)
    {
    }

    /// <summary>
    /// Filters are never pushed down for this operation.
    /// </summary>
    public bool iE(QZJ flags)
    {
      bool canFilter = false;

      return canFilter;
    }
  } // GoogleContactsCopyOtherContactsCommand
}
