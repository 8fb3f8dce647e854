using System;
using System.Xml.XPath;
using EvdeFen.Sql;

namespace cg190q
{
    internal class JsonRequest : IYouTubeOperation, IResponseReceiver, IStatusReceiver
    {
        public static string v = "application/json";
        private JsonResponseReader jsonParser = null;
        private HttpRequestClient httpClient = null;
        private RequestSettings requestSettings = null;
        private Exception callbackError = null;
        private TextDecoder responseDecoder = new TextDecoder();

        public void I(OperationContext context)
        {
            requestSettings = new RequestSettings(context.OU());
            httpClient = new HttpRequestClient(requestSettings);
            requestSettings.j(v);
            requestSettings.sC(v);
            httpClient.q(this);
            string accessToken = context.ON("oauthaccesstoken");
            // A 500 error is thrown when TextHelpers.tk returns true for the value read from
            // oauthaccesstoken; otherwise "Bearer " followed by that value is handed to
            // requestSettings.sf.
            bool K = !TextHelpers.tk(accessToken);
            if (!K)
            {
                throw ErrorMessages.b("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
            }
            requestSettings.sf("Bearer " + accessToken);
            // r and the data callback both use jsonParser, which stays null until this line, so
            // the parser is set up before M is called.
            this.jsonParser = new JsonResponseReader(context);
            this.jsonParser.oo(false);
            this.jsonParser.P(false);
            this.jsonParser.oY("json");
            this.jsonParser.o(true);
            this.jsonParser.i(ReadPairs(context, "aggregatexpaths", "aggregatenames"));
            // Besides the pairs named by the elementmap parameters, three fixed paths under /json
            // are mapped to names wrapped in double underscores. This gives the page size, total
            // count and next page token names of their own next to the item mapping under
            // /json/items/.
            AVV elementMap = ReadPairs(context, "elementmap:path", "elementmap:name");
            elementMap.u("/json/pageInfo/resultsPerPage", "__resultsPerPage__");
            elementMap.u("/json/pageInfo/totalResults", "__totalResults__");
            elementMap.u("/json/nextPageToken", "__nextPageToken__");
            jsonParser.v(elementMap, "/json/items/", true);
            httpClient.d(context.ON("postdata"));
            try {
                httpClient.M(context.ON("requesttype"));
            } finally {
                httpClient.y();
            }

            // callbackError is checked only after y has run. An RQ is rethrown unchanged, and any
            // other exception is wrapped into a new error with code ExecRequest whose message is
            // built from TextHelpers.ga of that exception.
            K = callbackError == null;
            if (!K)
            {
                K = !(callbackError is RQ);
                if (K)
                {
                    throw ErrorMessages.b("ExecRequest", TextHelpers.ga(callbackError));
                }
                else
                {
                    throw (RQ)callbackError;
                }
            }
            this.jsonParser.v();
        }
        /// <summary>
        /// Walks indexes from 0 up to the count context.OK gives for keyParameter. At each index it
        /// adds the values context.SO gives for keyParameter and for valueParameter, so the two
        /// parameters form a list of pairs read in step.
        /// </summary>
        private AVV ReadPairs(OperationContext context, string keyParameter, string valueParameter)
        {
            AVV pairs = new AVV();
            int index = 0;
            while (index < context.OK(keyParameter))
            {
                pairs.u(context.SO(keyParameter, index), context.SO(valueParameter, index));
                index++;
            }
            AVV result = pairs;
            return result;
        }
        public string C()
        {
            string result = "";
            return result;
        }
        public void p(int code, string text)
        {

        }
        public void K(string name, int code, string text)
        {

        }
        public void g(int code, string text)
        {

        }
        public void N(int code)
        {

        }
        public void y(int code, string text)
        {

        }
        public void r(string headerName, string headerValue)
        {
            bool K = !TextHelpers.ED(headerName, "Content-Type");
            if (!K)
            {
                this.jsonParser.q(headerValue);
            }
        }
        public void N(int code, string first, string second)
        {

        }
        public void e(string text, bool[] flags)
        {

        }
        public void U(string first, string second, string third, string fourth, string fifth, bool flag)
        {

        }
        public void C(byte[] data, string first, string second, string third, bool[] flags)
        {

        }
        public void O(string text)
        {

        }
        public void p(int code)
        {

        }
        public void O(string text, int code, string detail)
        {

        }
        public void C(int kind, long position, int length, byte[] data)
        {
            bool K = kind != 1;
            if (!K)
            {
                try
                {
                    this.responseDecoder.G(data);
                    this.jsonParser.Y(this.responseDecoder.f());
                }
                catch (Exception ex)
                {
                    this.callbackError = ex;
                }
            }
        }
    }
}
