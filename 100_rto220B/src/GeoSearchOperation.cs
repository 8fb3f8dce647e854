namespace rto220B
{
    using System;

    internal class GeoSearchOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.IResponseRowHandler
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.searchPlaces(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void searchPlaces(rto220B.NamedValueItem settings)
        {
            string latitude;
            string longitude;
            string query;
            string ip;
            string granularity;
            string accuracy;
            string maxResults;
            string containedWithin;
            rto220B.OrderedNameMap parameters;
            string url;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            latitude = this.l.WD("Latitude");
            longitude = this.l.WD("Longitude");
            query = this.l.WD("query");
            ip = this.l.WD("ip");
            granularity = this.l.WD("granularity");
            accuracy = this.l.WD("accuracy");
            maxResults = this.l.WD("MaxResults");
            containedWithin = this.l.WD("ContainedWithin");
            if (TextHelpers.lk(ip) && TextHelpers.lk(query) && (TextHelpers.lk(latitude) || TextHelpers.lk(longitude)))
            {
                throw rto220B.ErrorMessages.b("Geo Search", "You must provide valid coordinates, IP address, query, or attributes.", new object[0]);
            }
            parameters = new rto220B.OrderedNameMap();
            url = "https://api.twitter.com/1.1/geo/search.json";
            if (!TextHelpers.lk(latitude))
            {
                parameters.P("lat", latitude);
            }
            if (!TextHelpers.lk(longitude))
            {
                parameters.P("long", longitude);
            }
            if (!TextHelpers.lk(query))
            {
                parameters.P("query", query);
            }
            if (!TextHelpers.lk(ip))
            {
                parameters.P("ip", ip);
            }
            if (!TextHelpers.lk(granularity))
            {
                parameters.P("granularity", granularity);
            }
            if (!TextHelpers.lk(accuracy))
            {
                parameters.P("accuracy", accuracy);
            }
            if (!TextHelpers.lk(maxResults))
            {
                parameters.P("max_results", maxResults);
            }
            if (!TextHelpers.lk(containedWithin))
            {
                parameters.P("contained_within", containedWithin);
            }
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, "/json/result/places", "json", null);
        }
        public void k(rto220B.OperationContext context)
        {
            rto220B.NamedValueItem row = context.WI();
            row.Jo("CountryCode", row.WA("country_code"));
            row.Jo("FullName", row.WA("full_name"));
            row.Jo("PlaceType", row.WA("place_type"));
            context.Wx();
        }
        public void s(rto220B.paJ<rto220B.NamedValueItem> rows)
        {
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
