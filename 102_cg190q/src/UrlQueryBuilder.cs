/*
 * Appends query parameters to a URL. With no parameters the URL is returned as it is. Otherwise
 * "?" is added, or "&" when the URL already holds "?", followed by key=value pairs joined by "&".
 * Values are passed through TextHelpers.tl when encodeValues is set.
 */
using System;

using System.Linq;

using EvdeFen.Sql;

namespace cg190q {
    internal class UrlQueryBuilder {
        private readonly string url;
        private bool encodeValues;
        private ApJ<string, string> parameters;
        public override string ToString() {
            string result;
            if (parameters.x() == 0) {
                result = url;
            } else {
                ADp builder = new ADp(url);
                AVb keys = parameters.f();
                // Example: "search?part=id" with q mapped to cats gives "search?part=id&q=cats".
                builder.pr(url.Contains("?") ? "&" : "?");
                bool first = true;
                while (keys.pA()) {
                    string key = (string)keys.pw();
                    string value = parameters.k(key);
                    if (first) {
                        first = false;
                    } else {
                        builder.pr("&");
                    }
                    // Keys are written as they are, without encoding.
                    builder.pr(key);
                    builder.pr("=");
                    builder.pr(encodeValues ? TextHelpers.tl(value) : value);
                }
                result = builder.ToString();
            }
            return result;
        }
    }
}
