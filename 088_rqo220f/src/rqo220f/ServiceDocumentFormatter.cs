using System;
using System.Runtime;

using rto220d;
using rto220i;
using rtu220d;
using rtu220i;
using rtx220i;
using rym220i;
using rzU220i;
using rzU220n;
using rzH220d;
using rzV220i;
using rzV220n;
using rzU220o;
using rzV220o;
using rzA220o;
using rzK220o;
using r_I220I;
using rAh220o;
using rAk220i;
using rzl220q;
using rAn220q;
using rzj220r;
using sli220i;
using sre220d;
using sre220n;
using r_8220I;
namespace rqo220f
{
  using System.Data.CData.QuickBooks;
	internal class ServiceDocumentFormatter : XPS
	{
		protected internal string j = "";

		public ServiceDocumentFormatter()
		{
		}

		public override void EV(XQh context)
		{
		  bool started = L;
		  if(!(started))
		  {
			S(context);
		  };
		  ht();
		  Eh(context);
		}

		public override void pR(XQh context, Xlj item)
		{
		  bool started = L;
		  if(!(started))
		  {
			S(context);
		  };
		  if(! (item == null || StringUtil.oC(item.O("odata:kind")) || StringUtil.oC(item.O("odata:name")) || !item.O("odata:kind").ToLower().Equals("entityset")))
		  {
			c(item.O("odata:name"));
		  }
		  else
		  {
			  if(! (item == null || StringUtil.oC(item.O("odata:kind")) || StringUtil.oC(item.O("odata:name")) || !item.O("odata:kind").ToLower().Equals("singleton") || this.K < XPS.buc))
			  {
				U("metadata:singleton", item.O("odata:name"));
			  }
		  };

		  Eh(context);
		}

	  	protected internal virtual void ER(string title)
	  	{
			bug.Iu("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n");
			bug.Iu("<service xml:base=\"");
			if (title == null) 
			{
				title = "Default";
			}
			bug.Iu(j);
			bug.Iu("\" ");
			bug.Iu("xmlns:atom=\"http://www.w3.org/2005/Atom\" ");
			bug.Iu("xmlns:app=\"http://www.w3.org/2007/app\" ");
			if(this.K >= XPS.buc)
			{
			  bug.Iu("xmlns:metadata=\"").Iu("http://docs.oasis-open.org/odata/ns/metadata").Iu("\" ");
			  bug.Iu("metadata:context=\"$metadata\" ");
			};
			bug.Iu("xmlns=\"http://www.w3.org/2007/app\">\r\n");

			bug.Iu(x + "<workspace>\r\n");
			bug.Iu(d + "<atom:title>" + title + "</atom:title>\r\n");
	  	}
		protected internal virtual void c(string name)
		{
		  U("collection", name);
		}

		protected internal virtual void U(string element, string name)
		{
			bug.Iu(d + "<" + element + " href=\"");
			bug.Iu(XfQ.T(name));
			bug.Iu("\">\r\n");
			bug.Iu(bue + "<atom:title>");
			 bug.Iu(XfQ.T(name));
			bug.Iu("</atom:title>\r\n");
			bug.Iu(d + "</" + element + ">\r\n");
		}
		protected internal virtual void ht()
		{
			bug.Iu(x + "</workspace>\r\n</service>\r\n");
		}

		protected internal void S(XQh context)
		{
		  L = true;
		  Xlj input = context.O();
		  j = input.O("rss:link");
		  if(! (input == null || input.O("odata:link") == null))
		  {
			j = input.O("odata:link");
			if (j == null)
			{
				j = "";
			}
			int index = j.IndexOf(".rsc");
			if(index > -1)
			{
			  j = TextHelpers.T(j, 0, index + 4) + "/";
			}
			string suffix = XMG.Iu(Xtl.Y());
			if(!(StringUtil.oC(suffix)))
			{
			  j = j + "@" + suffix + "/";
			}
		  }
		  ER(y);
		  Eh(context);
		}

		protected internal override string EE(XQh context)
		{
		  Xlj input = context.O();
		  string format = input.O("odata:format");
		  if(XfQ.D(format))
		  {
			string accept = context.T("").O("Accept");
			if(!XfQ.D(accept))
			{
			  if(accept.IndexOf("application/xml") > -1 || accept.IndexOf("application/atom+xml") > -1)
			  {
				return "application/xml;charset=utf-8";
			  }
			  else
			  {
				return "application/atomsvc+xml;charset=utf-8";
			  }
			}
			else
			{
			  return "application/atomsvc+xml;charset=utf-8";
			}
		  }
		  else
		  {
			  if(TextHelpers.P(format, "xml") || TextHelpers.P(format, "application/atom+xml"))
			  {
				return "application/xml;charset=utf-8";
			  }
			  else
			  {
				return "application/atomsvc+xml;charset=utf-8";
			  }
		  }
		}
	}
}
