/*
 * Sends a POST to a MailChimp resource and hands the reply to the shared ParseResponse. Both a
 * resource and post data must be present, or a MailChimpException is raised before any request
 * goes out.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class CreateRecordOperation : MailChimpApiBase, IRequest
  {
    public string GetOperationName()
    {
      string e = null;
      return e;
    }

    public void Execute(ExecutionContext context)
    {
      String resource = context.HZ("resource");
      if (StringUtil.oN(resource))
        throw new MailChimpException("MailChimpException", "No resource specified");

      string datacenter = context.HZ("datacenter");
      // The {dc} placeholder takes the datacenter value, for example us6, and then '/' and the
      // resource name, for example 'lists', are appended.
      string resourceUrl = MailChimpApiBase.ApiBaseUrl.Replace("{dc}", datacenter) + "/" + resource;

      string postData = context.HZ("postdata");
      if (StringUtil.oN(postData))
        throw new MailChimpException("MailChimpError", "No post data specified");

      this.ParseResponse(this.SendRequest(context, resourceUrl, postData, "POST"), context);
    }
  }
}
