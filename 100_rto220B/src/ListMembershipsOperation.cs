namespace rto220B
{
    using System;

    internal class ListMembershipsOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listMemberships(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listMemberships(rto220B.dSB settings)
        {
            string url;
            string cursor;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/memberships.json";
            cursor = GO.vD(this.b("nextpagetoken"), "-1");
            parameters = new rto220B.dcZ();
            if (!GO.lk(this.b("member_id")))
            {
                parameters.P("user_id", this.b("member_id"));
            }
            if (!GO.lk(this.b("member_screen_name")))
            {
                parameters.P("screen_name", this.b("member_screen_name"));
            }
            if (!GO.lk(this.b("filter_to_owned_lists")))
            {
                parameters.P("filter_to_owned_lists", this.b("filter_to_owned_lists"));
            }
            parameters.P("cursor", cursor);
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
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
