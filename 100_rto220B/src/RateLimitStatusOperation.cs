namespace rto220B
{
    using System;

    internal class RateLimitStatusOperation : rto220B.OperationBase, rto220B.ITwitterOperation
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.getRateLimitStatus(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
            finally
            {
                this.json.Dispose();
            }
        }
        private void getRateLimitStatus(rto220B.NamedValueItem settings)
        {
            string url;
            rto220B.OrderedNameMap parameters;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            string contentType;
            bool parsed;
            this.n();
            url = "https://api.twitter.com/1.1/application/rate_limit_status.json";
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(this.b("resources")))
            {
                parameters.P("resources", this.b("resources"));
            }
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.u.n(client, connection, settings, "GET", url, parameters, this.l, false, null, true);
            contentType = client.U();
            if (!(TextHelpers.lk(contentType) || contentType.Contains("json")))
            {
                throw rto220B.FormattedErrors.u("500", "Invalid JSON markup. Expected json, but instead found [{0}].", new object[] {
                    contentType
                });
            }
            this.json.x("ReturnRawString=False");
            parsed = false;
            try
            {
                this.json.F(true);
                this.json.y(response);
                this.json.c("/json/resources");
                parsed = true;
            }
            catch (System.Exception)
            {
            }
            if (parsed)
            {
                this.readResources();
            }
        }
        private void readResources()
        {
            int resourceCount = this.json.y();
            for (int resource = 1; resource <= resourceCount; resource++)
            {
                this.json.c("/json/resources/[" + resource + "]");
                int requestCount = this.json.y();
                for (int request = 1; request <= requestCount; request++)
                {
                    this.readLimits("/json/resources/[" + resource + "]/[" + request + "]");
                    this.json.c("/json/resources/[" + resource + "]/[" + request + "]");
                    this.l.lA("api_request", this.json.q());
                    this.l.Wx();
                }
            }
        }
        protected internal void readLimits(string path)
        {
            string value = this.O(path + "/remaining", this.json);
            if (!value.Equals("null"))
            {
                this.l.lA("remaining_requests", value + "");
            }
            value = this.O(path + "/reset", this.json);
            if (!value.Equals("null"))
            {
                long seconds = long.Parse(value);
                System.DateTime resetTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                resetTime = resetTime.AddSeconds(seconds);
                this.l.lA("reset_time_seconds", value + "");
                this.l.lA("reset_time", resetTime.ToLocalTime().ToString());
            }
            value = this.O(path + "/limit", this.json);
            if (!value.Equals("null"))
            {
                this.l.lA("limit", value + "");
            }
        }
        public string tp()
        {
            string result = "";
            return result;
        }
        private rto220B.JsonPathReader json = new rto220B.JsonPathReader();
    }
}
