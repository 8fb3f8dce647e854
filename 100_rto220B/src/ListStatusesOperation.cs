namespace rto220B
{
    using System;

    internal class ListStatusesOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.IResponseRowHandler
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listStatuses(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listStatuses(rto220B.NamedValueItem settings)
        {
            string url;
            bool includeRetweets;
            bool includeEntities;
            bool trimUser;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/statuses.json";
            includeRetweets = TextHelpers.vx(this.b("include_retweets"), true);
            includeEntities = TextHelpers.vx(this.l.WD("include_entities"), false);
            trimUser = TextHelpers.vx(this.l.WD("trim_user"), false);
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.b("list_id")))
            {
                parameters.P("list_id", this.b("list_id"));
            }
            if (!TextHelpers.lk(this.b("slug")))
            {
                parameters.P("slug", this.b("slug"));
            }
            if (!TextHelpers.lk(this.b("owner_user_id")))
            {
                parameters.P("owner_id", this.b("owner_user_id"));
            }
            if (!TextHelpers.lk(this.b("owner_screen_name")))
            {
                parameters.P("owner_screen_name", this.b("owner_screen_name"));
            }
            if (!TextHelpers.lk(this.b("min_id")))
            {
                parameters.P("since_id", this.b("min_id"));
            }
            if (!TextHelpers.lk(this.b("nextpagetoken")))
            {
                parameters.P("max_id", this.b("nextpagetoken"));
            }
            else if (!TextHelpers.lk(this.b("max_id")))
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
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, "/json", client.U(), this);
        }
        public string tp()
        {
            string result = "";
            return result;
        }
        public void k(rto220B.OperationContext context)
        {
            context.WI().Jo("nextpage", (TextHelpers.vv(context.WI().WA("id"), 0) - 1) + "");
            context.Wx();
        }
        public void s(rto220B.paJ<rto220B.NamedValueItem> rows)
        {
        }
    }
}
