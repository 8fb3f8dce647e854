/*
 * Checks that the credentials work by running a one-record SelectRecordsOperation against the
 * lists resource, then reports success. It copies the request parameters with connection
 * properties. It rejects a request with neither an API key nor a token, and a key without a dash
 * when no datacenter is given. It then fills in the resource, xpath, column and count values that
 * the select reads.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class TestConnectionOperation : MailChimpRequestBase, IRequest
  {
    public void Execute(ExecutionContext context)
    {
      request = context.gM();
      ConnectionParameterBuilder.ApplyConnectionProperties(context, request);

      string sApiKey = request.gg("apikey");

      if (StringUtil.oN(sApiKey) && StringUtil.oN(request.gg("oauthaccesstoken")))
        throw new MailChimpException("MailChimpError", "An OAuth Access Token or API Key are required for all requests to MailChimp.");

      // A key containing '-' passes without a datacenter. For example, 'abc-us6' passes, while
      // 'abc' with no datacenter is rejected.
      if (sApiKey != null && sApiKey.IndexOf('-') == -1 && StringUtil.oN(request.gg("datacenter")))
        throw new MailChimpException("MailChimpError", "The API Key or Datacenter must be specified in order to connect to MailChimp.");

      // These values feed ParseResponse and SelectRecordsOperation: column xpath 'id' maps to
      // column 'id', and count '1' is sent as count=1 in the query string.
      request.og("resource", "lists");
      request.og("xpath", "lists");
      request.og("fields", "lists.id");
      request.og("columns", "id");
      request.og("columnxpaths", "id");
      request.og("aggregates", "");
      request.og("aggregatexpaths", "");

      request.og("count", "1");

      try
      {
        context.ni((IRequest)new SelectRecordsOperation(), request);
        context.nM("success", "true");
        context.gu();
      }
      catch (MailChimpException ex)
      {
        // Failures of type MailChimpException are rewrapped as TestConnectionException with the
        // same message; other exception types pass through unchanged.
        throw new MailChimpException("TestConnectionException", ex.Message);
      }
    }

    public string GetOperationName()
    {
      string e = null;
      return e;
    }
  }
}
