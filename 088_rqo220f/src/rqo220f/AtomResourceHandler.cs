using System;

using rqo220f;

namespace rqo220f
{
  /// <summary>
  /// Atom resource handler.
  /// </summary>
  internal sealed class AtomResourceHandler : XPA, vKt
  {

     
    private TextBuffer buffer = new TextBuffer();
    private bool headerWritten = false;
    private Xlj inputItem = null;
    public XDD L = null;
    public bool d = true;
    private XfM namespaceParser = new XfM();
    private NameMap namespaces = new NameMap();
    private XQf operationInfo = null;

    private void WriteHeader(XQh context, Xlj item)
    {
      headerWritten = true;
       
      buffer.Iu("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
      buffer.Iu("<feed xmlns=\"http://www.w3.org/2005/Atom\" ");
      buffer.Iu("");
      buffer.Iu("xmlns:dc=\"http://purl.org/dc/elements/1.1/\" ");
      namespaces.J("mirorel", "xmlns:mirorel=\"http://www.melmetro.com/ns?MirorelOps/v2/\"");
      buffer.Iu("xmlns:x=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\" ");
      namespaces.J("x", "xmlns:x=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\"");
      namespaces.J("dc", "xmlns:dc=\"http://purl.org/dc/elements/1.1/\"");
      
      if (context != null && (inputItem == null))
      {
        inputItem = context.O();
      }

      if (inputItem != null)
      {
        inputItem.wp("rss:generator", XfQ.T("MelmeTro - http://www.melmetro.com"));

        NameMap declarations = inputItem.hm();
        ValueWalker prefixes = XfQ.VU(declarations);

        while (prefixes.Io())
        {
          string prefix = (string) prefixes.IV();
          string uri = (string) declarations.T(prefix);
          namespaceParser.S(prefix, uri);
          if (namespaces.T(prefix) == null)
          {
            namespaces.J(prefix, namespaceParser.y);
            buffer.Iu(" " + namespaceParser.y);
          }
        }

        AddNamespaces(inputItem);
      }

      if (item != null)
      {
        AddNamespaces(item);
      }
      
      buffer.Iu(">");

      if (operationInfo != null)
      {
        buffer.Iu(operationInfo.M());
      }

      if (inputItem != null)
      {
        XtP writer = new XtP(namespaces, true, inputItem);
        writer.t = true;
        writer.cem = false;
        buffer.Iu(writer.v());
      }
      else
      {
        buffer.Iu("<generator uri=\"http://www.melmetro.com\" version=\"v2\">" + XfQ.T("MelmeTro - http://www.melmetro.com") + "</generator>");
      }
    }

    private void AddNamespaces(Xlj item)
    {
      XtS names = item.wC(null, false);

      for (int i = 0; i < names.a(); i++)
      {
        string name = (string) names.W(i);
        int colon;
        if ((colon = name.IndexOf(':')) != -1)
        {
          string prefix = TextHelpers.T(name, 0, colon);
          if (!(prefix.Equals("rss")) && (namespaces.T(prefix) == null))
          {
            string uri = item.hV(prefix);
            if (uri != null)
            {
              namespaceParser.S(prefix, uri);
              namespaces.J(prefix, namespaceParser.y);
              buffer.Iu(" " + namespaceParser.y);
            }
            else
            {
              namespaces.J(prefix, "xmlns:" + prefix + "=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\"");
              buffer.Iu(" xmlns:" + prefix + "=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\"");
            }
          }
        }
        else
        {
          if (namespaces.T("x") == null)
          {
            namespaces.J("x", "xmlns:x=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\"");
            buffer.Iu(" xmlns:x=\"http://www.melmetro.com/ns?MirorelOps/v2/anonymous/\"");
          }
        }
      }
    }

    public void pR(XQh context, Xlj item)
    {
      if (!headerWritten)
      {
        this.WriteHeader(context, item);
        headerWritten = true;
      }

      XtP writer = new XtP(namespaces, false, item);
      writer.t = true;
      buffer.Iu(writer.v());
      Flush(context);
    }

    public void EV(XQh context)
    {
      if (!headerWritten)
      {
        this.WriteHeader(context, null);
        headerWritten = true;
      }

      buffer.Iu("</feed>\n");
      Flush(context);
    }

    private void Flush(XQh context)
    {
      try
      {
        byte[] data = null;
        XDD output = L;
        data = Xhb.f(buffer.ToString());

        if ((output == null) && (context.cbq != null))
        {
          output = context.cbq;
        }

        if (output != null)
        {
          output.Em(data);
          output.hE();
        }

        buffer = new TextBuffer();
      }
      catch (Exception error)
      {
        throw new ScriptException("mirorel:atom_repsonse", "Unable to write an ATOM feed to the response stream." + "The write failed because of the following error." + XhM.Y(error));
      }
    }

    public void qq(XQh context, ScriptException error)
    {
      string message = "";
       
      message = message + error.y();
      if (!(headerWritten))
      {
        if ((context != null) && (inputItem == null))
        {
          inputItem = context.O();
        }

        if (inputItem != null)
        {
          inputItem.wu("rss:title", "Error code: " + error.y());
          inputItem.wu("rss:description", "Error : " + error.y());
        }

        this.WriteHeader(context, null);
        headerWritten = true;
      }

      buffer.Iu("<mirorel:ecode>" + XfQ.T(error.a()) + "</mirorel:ecode>");
      buffer.Iu("<mirorel:emessage>" + XfQ.T(message) + "</mirorel:emessage>");
      Flush(context);
    }

    public void Eo(XQh context)
    {
      if (inputItem == null)
      {
        inputItem = context.O();
      }

      if (context.cbl.n.e() > 0)
      {
        XMR operation = (XMR) context.cbl.n.J();
        if (operation != null)
        {
          operationInfo = operation.N();
        }
      }
      else
      {
        string name = inputItem.wA("_opname", false);
        if (name != null)
        {
          operationInfo = (XQf) context.cbl.w.T(name);
        }
      }
    }
  } // Atom formatter.
}
