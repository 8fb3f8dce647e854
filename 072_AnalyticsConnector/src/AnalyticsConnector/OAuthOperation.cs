/*
 * Dispatches an OAuth request to one of two handlers, chosen by the Operation parameter. It runs
 * the chosen handler through the context with itself as the callback. Execute stores the context
 * in Request, and HandleResponse later uses it to finish the call, so the callback must come after
 * Execute.
 */
using EvdeFen.Sql;
using System;
using System.Linq;

namespace AnalyticsConnector
{
    internal class OAuthOperation : IAnalyticsCommand, IOperationCallback
    {
        protected internal IExecutionContext Request;
        protected internal string operationName;
        public string GetDefaultOption()
        {
            string option = "";
            return option;
        }
        public void Execute(IExecutionContext context)
        {
            operationName = "";
            Request = context;
            JsonRecord parameters = context.mx();
            parameters.mT(context.mm());
            operationName = context.mI("Operation");
            IAnalyticsCommand handler;
            // Matching is exact and case-sensitive; any other name throws before credentials are
            // applied or a request is sent.
            if (operationName.Equals("googleauthGetOAuthAccessToken"))
            {
                handler = new ServiceAccountHandlerEntry();
            }
            else if (operationName.Equals("googleauthGetOAuthAuthorizationURL"))
            {
                handler = new OAuthAuthorizationUrlOperation();
            }
            else
            {
                throw LocalizedMessages.CreateException("OAuthException", "Unknown operation: {0}", new object[]
                {
                    operationName
                });
            }
            // PrepareRequest is virtual; the version here only adds credentials from the context.
            PrepareRequest(context, parameters);
            RequestHelper.F(parameters);
            try
            {
                context.bE(handler, parameters, (IOperationCallback)this);
            }
            catch (ApiException ex)
            {
                // A 401 in the exception text becomes a credentials message; every other
                // ApiException propagates as it was.
                if (ex.K().Contains("401 Unauthorized"))
                {
                    throw LocalizedMessages.CreateException("401", "Authorization process failed. Please check for missing or invalid OAuth credentials.", new object[0]);
                }
                throw ex;
            }
        }
        public void HandleResponse(JsonRecord response)
        {
            RequestHelper.g(response);
            Request.mU();
        }
        /// <summary>
        /// Overridable step run just before the handler is invoked; the base version copies
        /// credentials into the parameters.
        /// </summary>
        protected internal virtual void PrepareRequest(IExecutionContext context, JsonRecord parameters)
        {
            CredentialsHelper.X(context, parameters);
        }
    }
} // namespace AnalyticsConnector
