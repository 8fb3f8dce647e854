namespace rto220B
{
    using System;

    internal class ListMembersOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listMembers(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listMembers(rto220B.NamedValueItem settings)
        {
            string url;
            string listId;
            string cursor;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/members.json";
            listId = this.b("list_id");
            cursor = TextHelpers.vD(this.b("nextpagetoken"), "-1");
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(listId))
            {
                parameters.P("list_id", listId);
            }
            if (!TextHelpers.lk(this.l.WD("include_entities")))
            {
                parameters.P("include_entities", this.l.WD("include_entities"));
            }
            parameters.P("cursor", cursor);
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
