/*
 * Response handler that collects response headers and passes the Content-Type value on to the JSON
 * reader. lT is called once per header. Headers other than Set-Cookie are stored under their
 * lower-cased name, and g returns that map.
 */
using System;

namespace djo250e
{
    internal sealed class GGK : ResponseHandler
    {
        private readonly JsonRowReader parser;
        private bool ignoreContentType;
        private readonly QxM<string, string> headers = new QxM<string, string>();

        public GGK(ynO request, JsonRowReader contentParser)
            : base(request)
        {
            parser = contentParser;
        }

        public void v(bool b)
        {
            ignoreContentType = b;
        }

        public override void lT(string name, string value)
        {
            base.lT(name, value);

            bool flag = TextUtil.au(name, "Set-Cookie");
            if (!flag)
            {
                // A repeated header name is stored as one comma-joined value. For example, Accept:
                // a followed by Accept: b gives accept = "a,b".
                flag = !headers.ContainsKey(name.ToLower());
                if (!flag)
                {
                    value = headers.N(name.ToLower()) + "," + value;
                }

                headers.w(name.ToLower(), value);
            }

            // Matching is case-sensitive, so only the exact name Content-Type is forwarded, and
            // only when a parser exists and ignoreContentType is false.
            flag = parser == null || ignoreContentType || !name.Equals("Content-Type");
            if (!flag)
            {
                parser.a(value);
            }
        }

        public QxM<string, string> g()
        {
            return headers;
        }
    }
}
