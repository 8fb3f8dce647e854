using rqo220f;

using xqiq;

namespace rqo220f
{
  /// <summary>
  /// The alias keyword: evaluates each attribute into the output item and pushes it to the named feed.
  /// </summary>
  internal sealed class AliasKeyword : KeywordBase
  {
     
    private XhY element;
    private string tagName = null;
    protected internal vzS<string, Xlh> buv = new vzS<string, Xlh>();
    protected internal string S = "";

    internal static XQi y = new XQi(
      /* name       */ "alias",
      /* mirorel tag    */ null,
      /* api tag    */ null,
      /* arc tag    */ null,
      /* protected  */ new string[0]);

     
    public AliasKeyword(XhY node) : base()
    {
      element = node;
      tagName = y.k(node);

      S = (string)XQl.i().T(element.a());
      try {
        ValueWalker attributes = node.l.H();
        while (attributes.Io())
        {
          XhA attribute = (XhA) attributes.IV();
          string name = attribute.M();
          string value = attribute.Y();
          buv.T(name, new Xlh(value, element));
        }
      } catch (ScriptException error) {
        throw new ScriptElementException(tagName, "Unable to parse keyword: " + error.y(), element);
      }
    }

    public void Es(XQh context)
    {
      context.NC(element.N);
      context.M(this);
      try
      {
        J(this, context);
      }
      catch (ScriptException error)
      {
        context.f(this, error);
        throw;
      }
      finally
      {
        context.Q(this);
      }
    }

    /// <summary>
    /// Place the value of each attribute into the output item under its alias.
    /// </summary>
    public static void J(AliasKeyword keyword, XQh context)
    {
      Xlj input = context.X();
      Xlj output = context.D();
      ValueWalker names = StringUtil.RK<string, Xlh>(keyword.buv);

      while (names.Io())
      {
        string name = (string) names.IV();
        Xlh expression = keyword.buv.a(name);
        output.wu(name, expression.e(context));
      }
      output.hq(input);

      // Now, we have the output row, so we can write out the row.
      context.Q(keyword.S, output, (vKt) null, (Xlj) null, (Xlj) null);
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

     
    public string hV()
    {
      string name = this.tagName;
      return name;
    }

    private void WriteCode(XfP writer)
    {
      object[] values = new object[this.buv.v()*2 + 2];
      int index = 0;
      values[index++] = this.tagName;
      values[index++] = this.S;
      
      ValueWalker names = StringUtil.RK<string, Xlh>(this.buv);
      while (names.Io())
      {
        string name = (string)names.IV();
        string expression = this.buv.a(name).ToString();
        values[index++] = name;
        values[index++] = expression;
      }
      
      writer.T("MIRORELAliasKeyWord.Exec(");
      object[] arguments = new object[2];
      arguments[0] = this.hV();
      arguments[1] = values;
      writer.e("MIRORELAliasKeyWord", arguments).T(", ");
      writer.D().T(")").H();
    }
  }
}
