namespace rto220B
{
    using System;

    internal class FavoritesCreateOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.createFavorite(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void createFavorite(rto220B.NamedValueItem settings)
        {
            rto220B.OrderedNameMap parameters = new rto220B.OrderedNameMap();
            string url;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            this.V("id");
            url = "https://api.twitter.com/1.1/favorites/create.json";
            parameters.P("id", this.b("id"));
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "POST", url, parameters, null);
            this.V(response, "/json", client.U());
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
