/*
 * Dispatches the two OAuth operations by name. mailchimpGetOAuthAccessToken runs
 * OAuthAccessTokenOperation, mailchimpGetUserAuthorizationURL runs OAuthAuthorizationUrlOperation,
 * and any other name is an error. It copies the request parameters and adds connection properties.
 * It then runs the chosen operation with itself as the response handler, so HandleRow sees each
 * returned row.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;


namespace MailChimpConnector
{
  internal class OAuthOperation : IRequest, IResponseHandler
  {
    /// <summary>
    /// Set in Execute and read in HandleRow, so Execute must run before any row is handled.
    /// </summary>
    protected internal ExecutionContext Context = null;
    protected internal string OperationName = "";

    public string GetOperationName()
    {
      string e = null;
      return e;
    }

    public void Execute(ExecutionContext context)
    {
      OperationName = "";
      this.Context = context;

      RequestParameters parameters = context.gM();
      parameters.gu(context.gg());

      // The comparisons below use string.Equals, which is exact and case-sensitive, so a name in
      // different letter case is rejected.
      OperationName = context.HZ("Operation");

      IRequest operation;
      if (!OperationName.Equals("mailchimpGetOAuthAccessToken"))
      {
        if (OperationName.Equals("mailchimpGetUserAuthorizationURL"))
          operation = new OAuthAuthorizationUrlOperation();
        else
          throw new MailChimpException("OAuthException", "Invalid operation name: [" + OperationName + "]");
      }
      else
        operation = new OAuthAccessTokenOperation();

      ConnectionParameterBuilder.ApplyConnectionProperties(context, parameters);
      context.Ro(operation, parameters, (IResponseHandler)this);
    }

    public void HandleRow(RequestParameters response)
    {
      // Exposes oauthtoken and refresh_token under the OAuthAccessToken and OAuthRefreshToken
      // names, with ExpiresIn always set to -1.
      response.og("OAuthAccessToken", response.gg("oauthtoken"));
      response.og("OAuthRefreshToken", response.gg("refresh_token"));
      response.og("ExpiresIn", "-1");
      this.Context.gu();
    }
  }
}
