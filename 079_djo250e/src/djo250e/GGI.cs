/*
 * Response handler for remote URIs. It keeps headers under lowercase names, joining repeated
 * values with commas, and keeps cookies by name. Unless ignoreContentType is set, it passes each
 * Content-Type header value to the reader it was given. GGV reads the collected headers through R
 * and the cookies through e.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal sealed class GGI : ResponseHandler
    {
        private readonly DocumentReaderBase JSONTransformer;
        private bool ignoreContentType;

        private readonly QxM<string, string> cookies = new QxM<string, string>();
        private readonly QxM<string, string> headers = new QxM<string, string>();

        public GGI(ynO accessor, DocumentReaderBase JSONTransformer) : base(accessor)
        {
            this.JSONTransformer = JSONTransformer;
        }

        public void H(bool flag)
        {
            ignoreContentType = flag;
        }

        /// <summary>
        /// Set-Cookie is left out of headers. Example: two "Accept" headers with values "a" and "b"
        /// are stored as "accept" = "a,b". Keys are lowercased to match GGV's lowercased header
        /// names.
        /// </summary>
        public override void lT(string s, string v)
        {
            base.lT(s, v);
            if (!s.au("Set-Cookie"))
            {
                if (headers.ContainsKey(s.ToLower()))
                {
                    v = headers.N(s.ToLower()) + "," + v;
                }
                headers.w(s.ToLower(), v);
            }

            // Content-Type goes to the reader through g, both when the handler holds a parser and
            // when it holds a transformer.
            if (JSONTransformer != null && !ignoreContentType && s.au("Content-Type"))
            {            
                JSONTransformer.g(v);
            }
        }

        /// <summary>
        /// Cookies are keyed by the name as given, not lowercased.
        /// </summary>
        public override void E(string s, string v, string s1, string s2, string s3, bool flag)
        {
            base.E(s, v, s1, s2, s3, flag);
            cookies.w(s, v);
        }


        public QxM<string, string> e()
        {
            return cookies;
        }

        public QxM<string, string> R()
        {
            return headers;
        }
    }
}
