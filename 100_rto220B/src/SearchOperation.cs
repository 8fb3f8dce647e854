namespace rto220B
{
    using System;

    internal class SearchOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.IResponseRowHandler
	{
        public void tD(rto220B.OperationContext context)
        {
            this.l = context;
            try
            {
                this.searchTweets(this.l.WW());
            }
            catch (System.Exception ex)
            {
                throw new rto220B.OperationException(TextHelpers.JA(ex));
            }
        }
        private void searchTweets(rto220B.NamedValueItem settings)
        {
            string searchTerms;
            string includeEntities;
            string minId;
            string maxId;
            string until;
            string geocode;
            string showUser;
            string resultType;
            string locale;
            string lang;
            string envType;
            string devEnvironment;
            rto220B.OrderedNameMap parameters;
            string urlFormat;
            string url;
            string rootPath;
            rto220B.RequestSettings connection;
            rto220B.HttpRequestClient client;
            string response;
            this.n();
            this.V("searchterms");
            searchTerms = this.b("searchterms");
            includeEntities = this.l.WD("include_entities");
            minId = this.b("min_id");
            maxId = this.b("max_id");
            until = this.l.WD("until");
            geocode = this.b("geocode");
            showUser = TextHelpers.vD(this.l.WD("show_user"), "false");
            resultType = TextHelpers.vD(this.b("result_type"), "mixed");
            locale = this.l.WD("locale");
            lang = this.b("lang");
            envType = this.b("EnvType");
            devEnvironment = this.b("DevEnvironment");
            parameters = new rto220B.OrderedNameMap();
            if (!TextHelpers.lk(devEnvironment))
            {
                urlFormat = "https://api.twitter.com/1.1/tweets/search/{0}/{1}.json";
                url = rto220B.TextHelpers.TR(urlFormat, new String[] {
                    envType, 
                    devEnvironment
                });
                if (!TextHelpers.lk(searchTerms))
                {
                    parameters.P("query", searchTerms);
                }
                if (TextHelpers.vs(this.l.WD("ispremiumtwitter"), "true"))
                {
                    parameters.P("maxResults", this.l.WD("StreamPageSize"));
                }
                if (!TextHelpers.lk(this.b("nextpagetoken")))
                {
                    parameters.P("next", this.b("nextpagetoken"));
                }
                rootPath = "/json/results";
            }
            else
            {
                url = "https://api.twitter.com/1.1/search/tweets.json";
                rootPath = "/json/statuses";
                if (!TextHelpers.lk(searchTerms))
                {
                    parameters.P("q", searchTerms);
                }
                if (!TextHelpers.lk(includeEntities))
                {
                    parameters.P("include_entities", includeEntities);
                }
                if (!TextHelpers.lk(minId))
                {
                    parameters.P("since_id", minId);
                }
                if (!TextHelpers.lk(this.b("nextpagetoken")))
                {
                    parameters.P("max_id", this.b("nextpagetoken"));
                }
                else if (!TextHelpers.lk(maxId))
                {
                    parameters.P("max_id", maxId);
                }
                if (!TextHelpers.lk(until))
                {
                    parameters.P("until", until);
                }
                if (!TextHelpers.lk(geocode))
                {
                    parameters.P("geocode", geocode);
                }
                if (!TextHelpers.lk(locale))
                {
                    parameters.P("locale", locale);
                }
                if (!TextHelpers.lk(lang))
                {
                    parameters.P("lang", lang);
                }
                parameters.P("show_user", showUser);
                parameters.P("result_type", resultType);
                parameters.P("tweet_mode", "extended");
                parameters.P("count", "100");
            }
            connection = new rto220B.RequestSettings(settings);
            client = new rto220B.HttpRequestClient(connection);
            response = this.n(client, connection, settings, "GET", url, parameters, null);
            this.H(response, rootPath, client.U(), this);
        }
        public string tp()
        {
            string result = "";
            return result;
        }
        public void k(rto220B.OperationContext context)
        {
            context.WI().Jo("nextpage", (TextHelpers.vv(context.WI().WA("id"), 0) - 1) + "");
            context.Wx();
        }
        public void s(rto220B.paJ<rto220B.NamedValueItem> rows)
        {
        }
    }
}
