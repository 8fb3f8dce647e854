/*
 * Builds a DELETE URL from the datacenter, resource and id values, sends it with no body through
 * SendRequest and passes the reply to ParseResponse. Only a missing resource is rejected before
 * the request.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class DeleteRecordOperation : MailChimpApiBase, IRequest
  {
    public string GetOperationName()
    {
      string e = null;
      return e;
    }

    public void Execute(ExecutionContext context)
    {
      string resource = context.HZ("resource");
      if (StringUtil.oN(resource))
        throw new MailChimpException("MailChimpException", "No resource specified");

      string datacenter = context.HZ("datacenter");
      string id = context.HZ("id");
      // With resource 'lists' and id 'abc', the URL path ends in '/lists/abc' after the
      // datacenter-specific base.
      string resourceUrl = MailChimpApiBase.ApiBaseUrl.Replace("{dc}", datacenter) + "/" + resource + "/" + id;

      this.ParseResponse(this.SendRequest(context, resourceUrl, null, "DELETE"), context);
    }
  }
}
