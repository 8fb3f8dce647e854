/*
 * Reads records with one request whose shape depends on the transactional-API flag. Flagged
 * requests POST to the Mandrill base with optional post data. All others GET from the datacenter
 * URL, with an optional id segment and count, offset and fields query parameters. The reply goes
 * through SendRequest and ParseResponse.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class SelectRecordsOperation : MailChimpApiBase, IRequest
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

      string httpMethod = "GET";
      string resourceUrl = "";
      StringAccumulator query = new StringAccumulator();
      string postData = "";
      if (StringUtil.YY(context.HZ("usetransactionalapi"), false))
      {
        resourceUrl = MailChimpApiBase.MandrillBaseUrl + "/" + resource;
        httpMethod = "POST";
        if (!StringUtil.oN(context.HZ("postdata")))
          postData = context.HZ("postdata");
      }
      else
      {
        // Only this path needs a datacenter, because the Mandrill base URL has no {dc}
        // placeholder.
        if (StringUtil.oN(datacenter))
          throw new MailChimpException("MailChimp", "Connection Property: DataCenter is required.");

        // With datacenter 'us6', resource 'lists' and id '123', the path ends '/3.0/lists/123';
        // without an id it ends '/3.0/lists'.
        resourceUrl = MailChimpApiBase.ApiBaseUrl.Replace("{dc}", datacenter) + "/" + resource + (StringUtil.oN(id) ? "" : "/" + id);

        if (!StringUtil.oN(context.HZ("count")))
          query.JT("count=" + context.HZ("count"));
        if (!StringUtil.oN(context.HZ("offset")))
        {
          // The '&' goes in only when query.O() is positive, the same test that decides the '?'
          // prefix below.
          if (query.O() > 0)
            query.JT("&");
          query.JT("offset=" + context.HZ("offset"));
        }
        if (!StringUtil.oN(context.HZ("fields")))
        {
          if (query.O() > 0)
            query.JT("&");
          query.JT("fields=" + context.HZ("fields"));
        }
      }

      // The transactional path never touches query, so no query string is appended there.
      resourceUrl = resourceUrl + (query.O() > 0 ? "?" + query.ToString() : "");

      this.ParseResponse(this.SendRequest(context, resourceUrl, postData, httpMethod), context);
    }
  }
}
