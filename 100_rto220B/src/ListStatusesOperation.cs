namespace rto220B
{
    using System;

    internal class ListStatusesOperation : rto220B.OperationBase, rto220B.Um, rto220B.dF
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listStatuses(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listStatuses(rto220B.dSB settings)
        {
            string url;
            bool includeRetweets;
            bool includeEntities;
            bool trimUser;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/statuses.json";
            includeRetweets = GO.vx(this.b("include_retweets"), true);
            includeEntities = GO.vx(this.l.WD("include_entities"), false);
            trimUser = GO.vx(this.l.WD("trim_user"), false);
            parameters = new rto220B.dcZ();
            if (!GO.lk(this.b("list_id")))
            {
                parameters.P("list_id", this.b("list_id"));
            }
            if (!GO.lk(this.b("slug")))
            {
                parameters.P("slug", this.b("slug"));
            }
            if (!GO.lk(this.b("owner_user_id")))
            {
                parameters.P("owner_id", this.b("owner_user_id"));
            }
            if (!GO.lk(this.b("owner_screen_name")))
            {
                parameters.P("owner_screen_name", this.b("owner_screen_name"));
            }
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
            if (trimUser)
            {
                parameters.P("trim_user", "true");
            }
            if (includeEntities)
            {
                parameters.P("include_entities", includeEntities + "");
            }
            if (!includeRetweets)
            {
                parameters.P("include_rts", includeRetweets + "");
            }
            parameters.P("tweet_mode", "extended");
            parameters.P("count", "400");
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
