namespace rto220B
{
    using System;

    internal class ListSubscribersOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listSubscribers(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listSubscribers(rto220B.NamedValueItem settings)
        {
            string url;
            string listId;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/subscribers.json";
            listId = this.b("list_id");
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(listId))
            {
                parameters.P("list_id", listId);
            }
            if (!TextHelpers.lk(this.b("nextpagetoken")))
            {
                parameters.P("cursor", this.b("nextpagetoken"));
            }
            else
            {
                parameters.P("cursor", "-1");
            }
            if (!TextHelpers.lk(this.l.WD("include_entities")))
            {
                parameters.P("include_entities", this.l.WD("include_entities"));
            }
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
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
