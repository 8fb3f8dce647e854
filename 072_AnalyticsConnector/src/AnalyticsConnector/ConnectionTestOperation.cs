/*
 * Tests a connection by requiring an OAuth access token and then running one AccountsProvider
 * request against the management service, reporting success as "true". Any failure during the
 * request is rethrown as a TestConnectionException carrying the original message.
 */
using EvdeFen.Sql;
using System;

namespace AnalyticsConnector
{
    internal class ConnectionTestOperation : AnalyticsTableBase, IAnalyticsCommand
    {
        public void Execute(IExecutionContext context)
        {
            cis = context.mx();
            CredentialsHelper.X(context, cis);
            // A missing access token fails before any request is made.
            if (ConnectionStringParser2.fS(cis.mP("oauthaccesstoken")))
            {
                throw LocalizedMessages.CreateException("TestConnectionException", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.", new object[0]);
            }
            try
            {
                // Sets the service parameter to management so the accounts request goes to that
                // service.
                cis.Em("service", "management");
                context.VN(new AccountsProvider(), cis);
                context.Vx("success", "true");
                context.mU();
            }
            catch (Exception ex)
            {
                throw LocalizedMessages.CreateException("TestConnectionException", "Connection failed: {0}", new object[]
                {
                    ex.Message
                });
            }
        }
        public string GetDefaultOption()
        {
            string option = "";
            return option;
        }
    }
} // namespace AnalyticsConnector
