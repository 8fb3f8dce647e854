/*
 * Runs the request named by the operationname input with N as its parameters through Ng, after
 * passing the name to p.W; a QbException is handed to j.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using bao220o.rD;

namespace bao220o
{
  internal class PassthroughOperation : TableOperationBase, IQbOperation
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      b(c);
      try
      {
        ExecuteOperation(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }

    public void ExecuteOperation(OperationContext c)
    {
      string operationName = c.Oz("operationname");
      p.W(ln.bhd, operationName);
	  // For qbSearchEntities only, parseXML is set to "false" and pagesize to "0" before sending.
	  if (operationName.Equals("qbSearchEntities")) {
		N.eV("parseXML", "false");
		N.eV("pagesize", "0");
	  }
      con.Clear();
      c.Ng(u.c(operationName), N);
    }

    public string pu()
    {
      string bgE = "";
      return bgE; 
    }
  }
}
