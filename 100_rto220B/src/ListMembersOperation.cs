namespace rto220B
{
    using System;

    internal class ListMembersOperation : rto220B.OperationBase, rto220B.Um
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.listMembers(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void listMembers(rto220B.dSB settings)
        {
            string url;
            string listId;
            string cursor;
            rto220B.dcZ parameters;
            rto220B.dp connection;
            rto220B.pS client;
            string response;
            this.n();
            url = "https://api.twitter.com/1.1/lists/members.json";
            listId = this.b("list_id");
            cursor = GO.vD(this.b("nextpagetoken"), "-1");
            parameters = new rto220B.dcZ();
            if (!GO.lk(listId))
            {
                parameters.P("list_id", listId);
            }
            if (!GO.lk(this.l.WD("include_entities")))
            {
                parameters.P("include_entities", this.l.WD("include_entities"));
            }
            parameters.P("cursor", cursor);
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
