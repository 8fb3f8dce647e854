namespace rto220B
{
    using System;

    internal class FavoritesGetOperation : rto220B.OperationBase, rto220B.Um, rto220B.dF
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listFavorites(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listFavorites(rto220B.dSB settings)
        {
            string url;
            bool includeEntities;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/favorites/list.json";
            includeEntities = GO.vx(this.b("include_entities"), false);
            parameters = new rto220B.dcZ();
            if (!GO.lk(this.b("min_id")))
            {
                parameters.P("since_id", this.b("min_id"));
            }
            if (!GO.lk(this.b("nextpagetoken")))
            {
                parameters.P("max_id", this.b("nextpagetoken"));
            }
            else if (!GO.lk(this.b("max_id")))
            {
                parameters.P("max_id", this.b("max_id"));
            }
            if (!GO.lk(this.b("From_User")))
            {
                parameters.P("user_screen_name", this.b("From_User"));
            }
            parameters.P("include_entities", includeEntities + "");
            parameters.P("tweet_mode", "extended");
            parameters.P("count", "200");
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, "/json", client.U(), this);
        }
        public string tp()
        {
            string result = "";
            return result;
        }
        public void k(rto220B.dFT context)
        {
            context.WI().Jo("nextpage", (GO.vv(context.WI().WA("id"), 0) - 1) + "");
            context.Wx();
        }
        public void s(rto220B.paJ<rto220B.dSB> rows)
        {
        }
    }
}
