/*
 * Holds cookie strings, a header dictionary and a scope identifier. Headers is created empty in
 * the constructor and cannot be replaced from outside.
 */
using System.Collections.Generic;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class Output
    {
        public string RequiredCookies { get; set; }
        public string OptionalCookies { get; set; }
        public Dictionary<string, string> Headers { get; private set; }
        public object ScopeIdentifier { get; set; }

        public Output()
        {
            Headers = new Dictionary<string, string>();
        }
    }
}
