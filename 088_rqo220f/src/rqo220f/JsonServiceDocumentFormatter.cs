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
  internal sealed class JsonServiceDocumentFormatter : ServiceDocumentFormatter
  {
	private int entryCount = 0;

	public JsonServiceDocumentFormatter()
	{
	}

	public override void pR(XQh context, Xlj item)
	{
	  bool started = L;
	  if(!(started))
	  {
		S(context);
	  };
	  if(! (item == null || StringUtil.oC(item.O("odata:name")) || XfQ.f(item.O("odata:kind"), "FunctionImport")))
	  {
		if(entryCount > 0)
		{
		   bug.Iu(",");
		};
		if(this.K > XPS.m)
		{
		   bug.Iu("{\"name\":\"" + JsonEncoder.P(item.O("odata:name")) + "\",\"kind\":\"" + JsonEncoder.P(item.O("odata:kind")) + "\",\"url\":\"" + JsonEncoder.P(StringUtil.oQ(item.O("odata:name"))) + "\"}");
		}
		else
		{
		  if(this.K > XPS.bub)
		  {
			 bug.Iu("{\"name\":\"" + JsonEncoder.P(item.O("odata:name")) + "\",\"url\":\"" + JsonEncoder.P(StringUtil.oQ(item.O("odata:name"))) + "\"}");
		  }
		  else
		  {
			bug.Iu("\"" + JsonEncoder.P(StringUtil.oQ(item.O("odata:name"))) + "\"");			
		  }
		};
		entryCount++;
	  };

	  Eh(context);
	}

	protected internal override bool hw()
	{
	  bool result = true;
	  return result;
	}

	protected internal override string EE(XQh context)
	{
	  string contentType = "application/json;charset=utf-8";
	  return contentType;
	}

	protected internal override void ER(string title)
	{
		if(this.K >= XPS.buc)
		{
			bug.Iu("{\"@odata.context\":\"" + j + "$metadata\",\"value\":[");
		}
		else
		{
			if(this.K > XPS.bub)
			{
				bug.Iu("{\"odata.metadata\":\"" + j + "$metadata\",\"value\":[");
			}
			else
			{
				bug.Iu("{\r\n");
				bug.Iu("\"d\" : {\r\n");
				bug.Iu("\"EntitySets\" : [\r\n");
			}
		}
	}
	protected internal override void ht()
	{
		if(this.K > XPS.bub)
		{
			bug.Iu("]}");
		}
		else
		{
		   bug.Iu("\r\n]");
		   bug.Iu("\r\n}");
		   bug.Iu("\r\n}");
		}
	}
  }
}
