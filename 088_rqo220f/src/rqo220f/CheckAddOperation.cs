using System;
using System.Data.Common;
using System.Security;
using System.Security.Cryptography;
namespace rqo220f{
internal class CheckAddOperation : CheckOperationBase, IQbOperation
{
  public void pz(OperationItem context)
  {
    CheckComponent request = new CheckComponent(context);
    try
    {
      this.ProcessCheckAdd(context, request);
    }
    catch (System.Exception ex)
    {
      throw new OperationException(ex);
    }
  }
  public string uB()
  {
    string title = "";
    return title;
  }
  private void ProcessCheckAdd(OperationItem context, CheckComponent request)
  {
    base.c(context, request);
    this.Z(context, "CheckAdd", null);
    // The request is sent only when StringUtil.oC returns true for the "writetofile" setting; otherwise it
    // is marked full and passed to Wf.
    bool flag = !StringUtil.oC(context.Ez("writetofile"));
    if (!flag)
    {
      try
      {
        this.H(context, request);
      }
      catch (System.Exception ex)
      {
        throw new OperationException(ex);
      }
      finally
      {
        // This runs even when H throws, so the request is logged after a failed send too.
        this.Z(context, null, request.Rq());
      }
      // These steps run only after H returns without throwing.
      this.Kh(context, "CheckAdd", null);
      this.N(context, request);
      this.O(context, request);
    }
    else
    {
      request.Rj("FullRequest=True");
      base.Wf(context, request.Rq());
    }
  }
  protected internal override int Rt()
  {
    int result = 0;
    return result;
  }
}
}
