using System.Data.Common;
using EvdeFen.Sql;
using bao220o.rD;

namespace bao220o
{
  internal class DirectOperation : apZ, rS
  {
    public void rz(aCF c)
    {
      W(c);
      b(c);
      Execute(c);
    }

    public void Execute(aCF c)
    {
      c.Ng((rS)new TqH(), N);
    }

    public string pu()
    {
      string bgE = "";
      return bgE;
    }
  }
}
