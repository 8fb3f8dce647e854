/*
 * Splits a connection-string Url value into separate feed URLs, always producing at least one
 * entry.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Rss
{
  public class UrlListParser
  {
    private const string URL_REGEX = @"(?<url>\w+://((?!\s*,\s*\w+://).)+)";
    private readonly IList<string> _urls = new List<string>();

    public UrlListParser(string fullUrlList)
    {
      ErrorHandling.CheckForNull("fullUrlList", fullUrlList);

      // An empty setting becomes a single empty URL, not an empty list.
      if (fullUrlList == string.Empty)
      {
        _urls.Add(string.Empty);
        return;
      }

      MatchCollection matchCollection = Regex.Matches(fullUrlList, URL_REGEX);
      if (matchCollection.Count == 0)
      {
        _urls.Add(fullUrlList);
        return;
      }

      foreach (Match match in matchCollection)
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
