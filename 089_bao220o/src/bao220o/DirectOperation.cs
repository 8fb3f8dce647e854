/*
 * After calling W and b, hands N straight to a DirectRequestOperation through Ng; unlike the other
 * operations here, a QbException is not caught.
 */
using System.Data.Common;
using EvdeFen.Sql;
using bao220o.rD;

namespace bao220o
{
  internal class DirectOperation : TableOperationBase, IQbOperation
  {
    public void rz(OperationContext c)
    {
      W(c);
      b(c);
      Execute(c);
    }

    public void Execute(OperationContext c)
    {
      c.Ng(new DirectRequestOperation(), N);
    }

    public string pu()
    {
      string bgE = "";
      return bgE;
    }
  }
}
