namespace rto220B
{
    using System;

    internal class GeoReverseGeocodeOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.IResponseRowHandler
	{
        private string latitude;
        private string longitude;
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.reverseGeocode(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void reverseGeocode(rto220B.NamedValueItem settings)
        {
            this.n();
            this.V("Latitude");
            this.V("Longitude");
            this.latitude = this.l.WD("Latitude");
            this.longitude = this.l.WD("Longitude");
            string granularity = this.l.WD("granularity");
            string accuracy = this.l.WD("accuracy");
            string maxResults = this.l.WD("MaxResults");
            string url = "https://api.twitter.com/1.1/geo/reverse_geocode.json";
            rto220B.OrderedNameMap parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.latitude))
            {
                parameters.P("lat", this.latitude);
            }
            if (!TextHelpers.lk(this.longitude))
            {
                parameters.P("long", this.longitude);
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
            rto220B.RequestSettings connection = new rto220B.RequestSettings(settings);
            rto220B.HttpRequestClient client = new rto220B.HttpRequestClient(connection);
            string response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, "/json/result/places", "json", this);
        }
        public string tp()
        {
            string result = "";
            return result;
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
    }
}
