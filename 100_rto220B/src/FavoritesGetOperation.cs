namespace rto220B
{
    using System;

    internal class FavoritesGetOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.IResponseRowHandler
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listFavorites(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listFavorites(rto220B.NamedValueItem settings)
        {
            string url;
            bool includeEntities;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/favorites/list.json";
            includeEntities = TextHelpers.vx(this.b("include_entities"), false);
            parameters = new rto220B.OrderedNameMap();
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
            if (!TextHelpers.lk(this.b("From_User")))
            {
                parameters.P("user_screen_name", this.b("From_User"));
            }
            parameters.P("include_entities", includeEntities + "");
            parameters.P("tweet_mode", "extended");
            parameters.P("count", "200");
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
