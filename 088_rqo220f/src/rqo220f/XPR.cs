/*
 * Renders query results as a JSON feed typed as a collection of output rows and sets a status code
 * on the context's "_response" object. Eo rebuilds the column map from the fields in buj.m. EV
 * either renders through the base class or reports 204. qt reports 400 or 200 depending on
 * failure.
 */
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
internal sealed class XPR : JsonFeedFormatter
{

  public XPR()
  {
  }

  public override void Eo(XQh context)
  {
	base.Eo(context);
	bun = false;
	// For example, bui "NS" and y "Orders" give "Collection(NS.OrdersOutput)".
	bum = "Collection(" + bui + "." + y + "Output)";
	if(buj != null)
	{
	  // Cleared first so a repeated Eo call keeps no columns from an earlier field list.
	  I.Clear();
	  for(int i = 0; i < buj.m.a(); i++)
	  {
		XfK field = (XfK)buj.m.N(i);
		string name = field.U;
		string label = field.o;
		// When oC flags the label, the field's U value is used as the label instead.
		if(StringUtil.oC(label))
		{
		  label = field.U;
		};
		string type = field.M;
		I.J(name.ToLower(), new ColumnInfo(label, type));
	  }
	}
  }

  public override void EV(XQh context)
  {
	  // With no fields and o not positive, only status 204 is set and the base rendering is
	  // skipped.
	  if(!X && buj != null && (buj.m == null || buj.m.a() == 0) && o <= 0)
	  {
		Xlj response = context.T("_response");
		if(response != null)
		{
		  response.wu("statuscode", ""+204);
		};
	  }
	  else
	  {
		  base.EV(context);
	  };
  }

  protected internal override void qt(XQh context, bool failed)
  {
	Xlj response = context.T("_response");
	if(response != null)
	{
	  if(failed)
	  {
		response.wu("statuscode", "400");
	  }
	  else
	  {
		response.wu("statuscode", "200");
	  }
	};
  }
}
}
