namespace rto220B
{
    using System;

    internal class ListShowOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.showList(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void showList(rto220B.NamedValueItem settings)
        {
            string url;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/show.json";
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.b("id")))
            {
                parameters.P("list_id", this.b("id"));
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
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.V(response, "/json", client.U());
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
