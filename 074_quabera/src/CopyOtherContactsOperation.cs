/*
 * Copies one other-contact into the user's own contacts. It reads Id, FieldsToCopy and Sources
 * from the operation context and POSTs a JSON body to
 * otherContacts/{id}:copyOtherContactToMyContactsGroup, with FieldsToCopy as copyMask and Sources
 * as the first sources entry.
 */
using EvdeFen.Sql;
using System;

namespace quabera
{ 
  internal class CopyOtherContactsOperation : IStatementHandler
  {
    public void xF(ContactsConnection conn, EvdeFen.Sql.SqlParser stmt, StatementFlags flags)
    {
      OperationContext p = flags.j();

      String id = p.Mb("Id");
      String fieldsToCopy = p.Mb("FieldsToCopy");
      String sources = p.Mb("Sources");

      String path = "otherContacts/" + id + ":copyOtherContactToMyContactsGroup";

      JsonBodyBuilder b = new JsonBodyBuilder();
      b.S("/json/copyMask", fieldsToCopy, Qu<BodyValueKind>.Y);
      b.S("/json/sources[0]", sources, Qu<BodyValueKind>.Y);

      ContactTableHelper.d(conn, p, path, "POST", b.ToString());
    }

    public void Vc(CommandIterator qFY, StatementFlags flags)
    {
    }

    /// <summary>
    /// This operation never accepts filters, so false is returned whatever the flags hold.
    /// </summary>
    public bool iE(StatementFlags flags)
    {
      bool canFilter = false;

      return canFilter;
    }
  } // GoogleContactsCopyOtherContactsCommand
}
