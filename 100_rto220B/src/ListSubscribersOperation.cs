namespace rto220B
{
    using System;

    internal class ListSubscribersOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listSubscribers(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listSubscribers(rto220B.dSB settings)
        {
            string url;
            string listId;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/subscribers.json";
            listId = this.b("list_id");
            parameters = new rto220B.dcZ();
            if (!GO.lk(listId))
            {
                parameters.P("list_id", listId);
            }
            if (!GO.lk(this.b("nextpagetoken")))
            {
                parameters.P("cursor", this.b("nextpagetoken"));
            }
            else
            {
                parameters.P("cursor", "-1");
            }
            if (!GO.lk(this.l.WD("include_entities")))
            {
                parameters.P("include_entities", this.l.WD("include_entities"));
            }
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.V(response, "/json/users", client.U());
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
