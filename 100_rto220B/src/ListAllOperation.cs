namespace rto220B
{
    using System;

    internal class ListAllOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listAll(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listAll(rto220B.NamedValueItem settings)
        {
            string url;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/list.json";
            if (TextHelpers.lk(this.b("subscriber_screen_name")) && TextHelpers.lk(this.b("subscriber_id")) && (TextHelpers.lk(this.l.WD("token")) || TextHelpers.lk(this.l.WD("secret_key"))))
            {
                throw rto220B.ErrorMessages.b("List All", "Either a screen name or user Id must be specified to call this operation with app-only authentication.", new object[0]);
            }
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.b("subscriber_id")))
            {
                parameters.P("user_id", this.b("subscriber_id"));
            }
            if (!TextHelpers.lk(this.b("subscriber_screen_name")))
            {
                parameters.P("screen_name", this.b("subscriber_screen_name"));
            }
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.V(response, "/json", client.U());
        }
        public string tp()
        {
            rto220B.TextBuilder builder = new rto220B.TextBuilder();
            string result = "";
            return result;
        }
    }
}
