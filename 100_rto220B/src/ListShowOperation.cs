namespace rto220B
{
    using System;

    internal class ListShowOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.showList(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void showList(rto220B.dSB settings)
        {
            string url;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/show.json";
            parameters = new rto220B.dcZ();
            if (!GO.lk(this.b("id")))
            {
                parameters.P("list_id", this.b("id"));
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
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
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
