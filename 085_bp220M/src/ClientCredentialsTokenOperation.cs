/*
 * Obtains an OAuth access token through the client-credentials grant. qT posts
 * 'grant_type=client_credentials' to the 'access_token_url' input with a Basic header built from
 * client_id and client_secret, then parses the JSON answer, and B copies its fields into named
 * outputs.
 */
namespace bp220M
{


    internal class ClientCredentialsTokenOperation : IOperation, IRowHandler
    {


        public void qT(OperationContext context)
        {
            HttpRequestSettings settings = new HttpRequestSettings(context.HD());
            settings.nG(true);
            settings.nQ(true);
            settings.PE().Add("access_token");
            HttpRequestClient client = new HttpRequestClient(settings);

            // Ad.vc is applied to 'client_id:client_secret' to form the Basic credential.
            string credentials = Ad.vc(context.Hm("client_id") + ":" + context.Hm("client_secret"));
            settings.nj("Basic " + credentials);

            settings.yp(context.Hm("access_token_url"));
            client.w("grant_type=client_credentials");

            string response = "";
            try
            {
                response = new HttpRequestSender().W(client);
            }
            finally
            {
                client.v();
            }

            JsonResponseParser parser = new JsonResponseParser(context);
            parser.g(this);
            parser.S(response);
        }

        public void B(OperationContext context)
        {
            ScriptItem item = context.HJ();
            context.sn("OAuthAccessToken", item.HF("access_token"));
            // Both token outputs receive the 'access_token' value.
            context.sn("OAuthRefreshToken", item.HF("access_token"));
            context.sn("ExpiresIn", item.HF("expires_in"));
            context.Hr();
        }

        public void W(vbm<ScriptItem> items)
        {
        }

        public string qX()
        {
            string result = null;
            return result;
        }
    }
}
