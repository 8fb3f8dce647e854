using rqo220f;

namespace rqo220f
{
  // Replays a saved feed from the memory or disk cache.
  internal sealed class CachedFeedReplayer : XDf
  {
     
    private string url;
    private string path = "";
    private string baseUrl = "";
     
    public CachedFeedReplayer(string baseUrl) : base()
    {
      this.baseUrl = baseUrl;
    }
     
    public void Ex(string path)
    {
      this.path = path;
    }
     
    /// <summary>
    /// Push the items of the saved feed to the output.
    /// </summary>
    public void qE(XQh context, bool flag)
    {
      this.url = this.baseUrl + path;

      Xlc cache = null;
      XtS items = null;
      string file = "";
      int mode = 0;

      if (this.url.IndexOf("rsbcache://local/mem/") != -1)
      {
        items = (XtS) context.j.T(this.url);
      }
      else if (this.url.IndexOf("rsbcache://local/disk/") != -1)
      {
        file = TextHelpers.f(this.url, "rsbcache://local/disk/".Length);
        mode = Xlc.P;
        cache = new Xlc((string) context.cbt.J(), XfQ.VP(file));
        cache.n = XfQ.VP(file);
        cache.R = mode;
        cache.y = Xlc.cae;
        cache.f(context);
        items = cache.k();
      } // local files.
      else
      {
        throw new ScriptException("mirorel:saved_feed", "The URL specified '" + this.url + "', is not a valid MelmeTro saved feed URL.");
      }
      
      if (items != null)
      {
        if (items.a() > 0)
        {
          Xlj header = context.r();
          Xlj output = context.G();
          header.qK((Xlj) items.N(0), true);

          for (int i = 1; i < items.a(); i++)
          {
            Xlj entry = (Xlj) items.N(i);
            output.hw("*");
            output.qK(entry, true);
            context.NW(output);
          }
        }
      }
      else
      {
        throw new ScriptException("mirorel:saved_feed", "The feed '" + this.url + "' is not one of the saved feeds.");
      } // not in there.
    }
     
    public XQf Ed(XQh context)
    {
      throw new ScriptException("info_not_available", "Info is not available for cached calls.");
    }
  }
}
