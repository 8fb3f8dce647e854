namespace rto220B
{
    using System;

    internal class ListAllOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listAll(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listAll(rto220B.dSB settings)
        {
            string url;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/list.json";
            if (GO.lk(this.b("subscriber_screen_name")) && GO.lk(this.b("subscriber_id")) && (GO.lk(this.l.WD("token")) || GO.lk(this.l.WD("secret_key"))))
            {
                throw rto220B.ErrorMessages.b("List All", "Either a screen name or user Id must be specified to call this operation with app-only authentication.", new object[0]);
            }
            parameters = new rto220B.dcZ();
            if (!GO.lk(this.b("subscriber_id")))
            {
                parameters.P("user_id", this.b("subscriber_id"));
            }
            if (!GO.lk(this.b("subscriber_screen_name")))
            {
                parameters.P("screen_name", this.b("subscriber_screen_name"));
            }
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.V(response, "/json", client.U());
        }
        public string tp()
        {
            rto220B.dqx builder = new rto220B.dqx();
            string result = "";
            return result;
        }
    }
}
