namespace rto220B
{
    using System;

    internal class GeoSearchOperation : rto220B.OperationBase, rto220B.Um, rto220B.dF
	{
        public void tD(rto220B.dFT context)
        {
            this.l = context;
            try
            {
                this.searchPlaces(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.HZ(GO.JA(ex));
            }
        }
        private void searchPlaces(rto220B.dSB settings)
        {
            string latitude;
            string longitude;
            string query;
            string ip;
            string granularity;
            string accuracy;
            string maxResults;
            string containedWithin;
            rto220B.dcZ parameters;
            string url;
            rto220B.dp connection;
            rto220B.pS client;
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
            if (GO.lk(ip) && GO.lk(query) && (GO.lk(latitude) || GO.lk(longitude)))
            {
                throw rto220B.ErrorMessages.b("Geo Search", "You must provide valid coordinates, IP address, query, or attributes.", new object[0]);
            }
            parameters = new rto220B.dcZ();
            url = "https://api.twitter.com/1.1/geo/search.json";
            if (!GO.lk(latitude))
            {
                parameters.P("lat", latitude);
            }
            if (!GO.lk(longitude))
            {
                parameters.P("long", longitude);
            }
            if (!GO.lk(query))
            {
                parameters.P("query", query);
            }
            if (!GO.lk(ip))
            {
                parameters.P("ip", ip);
            }
            if (!GO.lk(granularity))
            {
                parameters.P("granularity", granularity);
            }
            if (!GO.lk(accuracy))
            {
                parameters.P("accuracy", accuracy);
            }
            if (!GO.lk(maxResults))
            {
                parameters.P("max_results", maxResults);
            }
            if (!GO.lk(containedWithin))
            {
                parameters.P("contained_within", containedWithin);
            }
            connection = new rto220B.dp(settings);
            client = new rto220B.pS(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, "/json/result/places", "json", null);
        }
        public void k(rto220B.dFT context)
        {
            rto220B.dSB row = context.WI();
            row.Jo("CountryCode", row.WA("country_code"));
            row.Jo("FullName", row.WA("full_name"));
            row.Jo("PlaceType", row.WA("place_type"));
            context.Wx();
        }
        public void s(rto220B.paJ<rto220B.dSB> rows)
        {
        }
        public string tp()
        {
            string result = "";
            return result;
        }
    }
}
