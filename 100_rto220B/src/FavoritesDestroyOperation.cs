namespace rto220B
{
    using System;

    internal class FavoritesDestroyOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.destroyFavorite(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void destroyFavorite(rto220B.dSB settings)
        {
            rto220B.dcZ parameters = new rto220B.dcZ();
            string url;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            this.V("id");
            url = "https://api.twitter.com/1.1/favorites/destroy.json";
            parameters.P("id", this.b("id"));
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
            response = this.n(client, connection, settings, "POST", url, parameters, null);
            this.V(response, "/json", client.U());
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
