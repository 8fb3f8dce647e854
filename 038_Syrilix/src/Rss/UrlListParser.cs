using System.Collections.Generic;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Rss
{
    internal class UrlListParser
    {
        private const string URL_REGEX = @"(?<url>\w+://((?!\s*,\s*\w+://).)+)";
        private readonly IList<string> _urls = new List<string>();
        public UrlListParser ( string fullUrlList ) {
            ErrorHandling.CheckForNull("fullUrlList",fullUrlList);
            // An empty value gives one empty entry, so the list is never empty.
            if (fullUrlList == string.Empty)
            {
                _urls.Add(string.Empty);
                return;
            }
            var urlMatches = Regex.Matches(fullUrlList,URL_REGEX);
            // Input with no scheme, such as "feed.xml", is kept whole as a single entry.
            if (urlMatches.Count == 0){
                _urls.Add(fullUrlList);
                return;
            }
            foreach (Match match in urlMatches)
            {
                _urls.Add(match.Groups["url"].Value);
            }
           
        }

        public IEnumerable<string> Urls
        {
            get { return _urls; }
        }
    }
}
