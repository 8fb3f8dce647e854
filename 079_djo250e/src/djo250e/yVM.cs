/*
 * Wraps another IFileStore and passes every call straight to it, except oT, which rebuilds the
 * target path before passing it on. When source.P() holds, oT lists the source through the inner
 * store with recursive listing forced on in the shared ynO settings. It then forwards each listed
 * entry whose B() is true under a path rebuilt beneath the target. Otherwise it forwards the
 * source once, under target.N() joined with source.F(). rK exposes the wrapped store.
 */
using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;

namespace djo250e
{
  internal class yVM : yVE, IFileStore, ry
  {
    private readonly IFileStore inner;
    private readonly ynO context;

    public yVM(IFileStore p, ynO p_CONTEXT)
    {
      this.inner = p;
      this.context = p_CONTEXT;
    }

    public void VW(StorageEntry entry)
    {
      this.inner.VW(entry);
    }

    public yFF VV(StorageEntry entry)
    {
      return this.inner.VV(entry);
    }

    public void ro()
    {
      this.inner.ro();
    }

    public bool Vj(StorageEntry entry)
    {
      return this.inner.Vj(entry);
    }

    public void oT(StorageEntry source, StorageEntry target)
    {
      if (source.P())
      {
        // The current values are read first so the finally block can restore them even if the
        // listing throws.
        bool flag = TextUtil.aW(this.context.H("IncludeSubdirectories"), false);
        int num = TextUtil.aS(this.context.H("DirectoryRetrievalDepth"), -1);
        jjh<StorageEntry> e;
        try
        {
          // Depth -1 with IncludeSubdirectories true asks the inner VV for the whole tree below
          // source, not just its direct children.
          this.context.vY().sY("DirectoryRetrievalDepth", "-1");
          this.context.vY().sY("IncludeSubdirectories", "true");
          e = this.inner.VV(source);
        }
        finally
        {
          this.context.vY().sY("IncludeSubdirectories", "" + flag);
          this.context.vY().sY("DirectoryRetrievalDepth", "" + num);
        }
        if (e != null)
        {
          int length = source.N().Length;
          foreach (StorageEntry child in e)
          {
            if (child.B())
            {
              // Example: target.N() "/dst", source.F() "src", source.N() "/a/src" (length 6) and
              // child "/a/src/x/f.txt" join to "/dst/src//x/f.txt". That string is then passed to
              // TextUtil.EQ with a pattern for runs of "/" and "/" as the replacement.
              string p_NAME = TextUtil.EQ(target.N() + "/" + source.F() + "/" + child.N().Substring(length), "\\/+", "/");
              if (p_NAME.EndsWith("/"))
                p_NAME = QzS.v(p_NAME, 0, p_NAME.Length - 1);
              this.inner.oT(child, new StorageEntry(this.context.O(), p_NAME, child.F(), child.B()));
            }
          }
        }
      }
      else
      {
        string S_PATH = target.N();
        // A separator is added only when missing, so "/dst" and "/dst/" both give "/dst/" plus the
        // name.
        if (!S_PATH.EndsWith("/"))
          S_PATH += "/";
        string p_NAME = S_PATH + source.F();
        // Unlike the per-child branch, the new entry takes B() from target rather than from the
        // source.
        this.inner.oT(source, new StorageEntry(this.context.O(), p_NAME, source.F(), target.B()));
      }
    }

    public void oY(StorageEntry source, StorageEntry target)
    {
      this.inner.oY(source, target);
    }

    public void on(StorageEntry entry, QVS stream)
    {
      this.inner.on(entry, stream);
    }

    public void IK()
    {
      this.inner.IK();
    }

    public IFileStore rK()
    {
      return this.inner;
    }
  }
}
