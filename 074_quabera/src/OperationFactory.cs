/*
 * Picks the handler for a request. When a parsed statement is present, its type, read from flags,
 * selects the Select, Insert, Update or Delete handler. Otherwise, or for any other type, the
 * lower-cased operationname from the operation context selects one of the named operations. Both
 * OAuth names share one handler.
 */
using EvdeFen.Sql;
using System;
using System.Data;

namespace quabera
{ 
  internal class OperationFactory : IOperationFactory
  {
    #region IOperationFactory Interface Members

    public IStatementHandler xK(ContactsConnection conn, EvdeFen.Sql.SqlParser stmt, StatementFlags flags)
    {
      if (stmt != null)
      {
        EvdeFen.Sql.StatementType type = flags.B().GetStatementType();

        if (type == EvdeFen.Sql.StatementType.SELECT)
        {
          return new SelectOperation();
        }
        if (type == EvdeFen.Sql.StatementType.INSERT)
        {
          return new InsertOperation();
        }
        if (type == EvdeFen.Sql.StatementType.UPDATE)
        {
          return new UpdateOperation();
        }
        if (type == EvdeFen.Sql.StatementType.DELETE)
        {
          return new DeleteOperation();
        }
      }

      // A missing operationname becomes an empty string, which matches no name and so reaches the
      // final throw.
      string opname = CT.OH(flags.j().Mb("operationname"), "").ToLower();

      if (opname.Equals("testconnection"))
      {
        return new TestConnectionOperation();
      }

      if (opname.Equals("getoauthaccesstoken") || opname.Equals("getoauthauthorizationurl"))
      {
        return new OAuthTokenOperation();
      }

      if (opname.Equals("listtablesop"))
      {
        return new ListTablesOperation();
      }

      if (opname.Equals("listtablecolumnsop"))
      {
        return new ListTableColumnsOperation();
      }

      if (opname.Equals("modifycontactgroupmembers"))
      {
        return new ModifyGroupMembersOperation();
      }

      if (opname.Equals("copyothercontactstomycontacts"))
      {
        return new CopyOtherContactsOperation();
      }

      if (opname.Equals("updateordeletecontactphoto"))
      {
        return new ContactPhotoOperation();
      }

      throw new SV("Could not execute operation.");
    }
    
    #endregion
  } // GoogleContactsCommandRouter
}
