using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;

namespace djo250e
{
  internal class yVM : yVE, yVh, ry
  {
    private readonly yVh inner;
    private readonly ynO context;

    public yVM(yVh p, ynO p_CONTEXT)
    {
      this.inner = p;
      this.context = p_CONTEXT;
    }

    public void VW(ynD entry)
    {
      this.inner.VW(entry);
    }

    public yFF VV(ynD entry)
    {
      return this.inner.VV(entry);
    }

    public void ro()
    {
      this.inner.ro();
    }

    public bool Vj(ynD entry)
    {
      return this.inner.Vj(entry);
    }

    public void oT(ynD source, ynD target)
    {
      if (source.P())
      {
        bool flag = wI.aW(this.context.H("IncludeSubdirectories"), false);
        int num = wI.aS(this.context.H("DirectoryRetrievalDepth"), -1);
        jjh<ynD> e;
        try
        {
          this.context.vY().sY("DirectoryRetrievalDepth", "-1");
          this.context.vY().sY("IncludeSubdirectories", "true");
          e = this.inner.VV(source);
        }
        finally
        {
          this.context.vY().sY("IncludeSubdirectories", "" + (object) flag);
          this.context.vY().sY("DirectoryRetrievalDepth", "" + (object) num);
        }
        if (e != null)
        {
          int length = source.N().Length;
          foreach (ynD child in e)
          {
            if (child.B())
            {
              string p_NAME = wI.EQ(target.N() + "/" + source.F() + "/" + child.N().Substring(length), "\\/+", "/");
              if (p_NAME.EndsWith("/"))
                p_NAME = QzS.v(p_NAME, 0, p_NAME.Length - 1);
              this.inner.oT(child, new ynD(this.context.O(), p_NAME, child.F(), child.B()));
            }
          }
        }
      }
      else
      {
        string S_PATH = target.N();
        if (!S_PATH.EndsWith("/"))
          S_PATH += "/";
        string p_NAME = S_PATH + source.F();
        this.inner.oT(source, new ynD(this.context.O(), p_NAME, source.F(), target.B()));
      }
    }

    public void oY(ynD source, ynD target)
    {
      this.inner.oY(source, target);
    }

    public void on(ynD entry, QVS stream)
    {
      this.inner.on(entry, stream);
    }

    public void IK()
    {
      this.inner.IK();
    }

    public yVh rK()
    {
      return this.inner;
    }
  }
}
