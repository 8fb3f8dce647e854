using rqo220f;

namespace rqo220f
{
  /// <summary>
  /// Defines the break tag and its api:break variant.
  /// </summary>
  internal sealed class BreakKeyword : KeywordBase
  {
     
    private XhY element;
    private string tagName = null;

    internal static XQi w = new XQi(
      /* name       */ "break",
      /* mirorel tag    */ "mirorel:break",
      /* api tag    */ "api:break",
      /* arc tag    */ "arc:break",
      /* protected  */ new string[0]);

     
    public BreakKeyword(XhY node) : base()
    {
      element = node;
      this.tagName = w.k(node);

      if (node.l != null && node.l.a() > 0)
      {
        throw new ScriptElementException(this.hV(), this.hV() + " should not have any attributes.", element);
      }
    }

    public void Es(XQh context)
    {
      context.NC(element.N);
      context.M(this);
      
      try
      {
        throw new BreakException(element); // Cause the loop to exit.
      }
      finally
      {
        context.Q(this);
      }
    }

    public string hV()
    {
      string name = this.tagName;
      return name;
    }

    public void En(Xff writer)
    {
      if (writer is XfP)
      {
        WriteCode((XfP) writer);
      }
      else
      {
        writer.i(this.hV());
      }
      
    }

    private void WriteCode(XfP writer)
    {
      if (element != null)
      {
        writer.v(element).v();
      }

      writer.T("throw new MIRORELBreakException(null)").H();
    }
  }
}
