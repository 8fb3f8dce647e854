/*
 * Chooses the command object for a request. A non-null statement is routed by the type from
 * flags.B(), not from stmt, to the select, insert, update or delete command. With no statement, or
 * another type, the lowercased operationname picks a named operation, so GetOAuthAccessToken and
 * getoauthaccesstoken both reach wBm. Any other name throws SV.
 */
using EvdeFen.Sql;
using System;
using System.Data;

namespace quabera
{ 
  internal class wBp : QZA
  {
    #region QZA Interface Members

    public QZK xK(Km conn, EvdeFen.Sql.SqlParser stmt, QZJ flags)
    {
      if (stmt != null)
      {
        EvdeFen.Sql.StatementType type = flags.B().GetStatementType();

        if (type == EvdeFen.Sql.StatementType.SELECT)
        {
          return new wBe();
        }
        if (type == EvdeFen.Sql.StatementType.INSERT)
        {
          return new wBG();
        }
        if (type == EvdeFen.Sql.StatementType.UPDATE)
        {
          return new wxB();
        }
        if (type == EvdeFen.Sql.StatementType.DELETE)
        {
          return new wBi();
        }
      }

      string opname = CT.OH(flags.j().Mb("operationname"), "").ToLower();

      if (opname.Equals("testconnection"))
      {
        return new wBZ();
      }

      // Both OAuth operations share one command, which tells them apart itself.
      if (opname.Equals("getoauthaccesstoken") || opname.Equals("getoauthauthorizationurl"))
      {
        return new wBm();
      }

      if (opname.Equals("listtablesop"))
      {
        return new wBN();
      }

      if (opname.Equals("listtablecolumnsop"))
      {
        return new wBu();
      }

      if (opname.Equals("modifycontactgroupmembers"))
      {
        return new wBY();
      }

      if (opname.Equals("copyothercontactstomycontacts"))
      {
        return new wBF();
      }

      if (opname.Equals("updateordeletecontactphoto"))
      {
        return new wxx();
      }

      throw new SV("Could not execute operation.");
    }
    
    #endregion
  } // GoogleContactsCommandRouter
}
