namespace rto220B
{
    using System;

    internal class ListMembershipsOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.listMemberships(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void listMemberships(rto220B.NamedValueItem settings)
        {
            string url;
            string cursor;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/memberships.json";
            cursor = TextHelpers.vD(this.b("nextpagetoken"), "-1");
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.b("member_id")))
            {
                parameters.P("user_id", this.b("member_id"));
            }
            if (!TextHelpers.lk(this.b("member_screen_name")))
            {
                parameters.P("screen_name", this.b("member_screen_name"));
            }
            if (!TextHelpers.lk(this.b("filter_to_owned_lists")))
            {
                parameters.P("filter_to_owned_lists", this.b("filter_to_owned_lists"));
            }
            parameters.P("cursor", cursor);
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.V(response, "/json/lists", client.U());
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
