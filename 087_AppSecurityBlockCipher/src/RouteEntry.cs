using System;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// Class used to store information on each Quandl Table discovered through the Quandl API
    /// </summary>
    internal sealed class RouteEntry
    {
        /// <summary>
        /// Raw schema table name
        /// </summary>
        public String Path;
        /// <summary>
        /// Raw schema database name
        /// </summary>
        public String Name;
        /// <summary>
        /// Raw schema name
        /// </summary>
        public String BaseUrl;
        /// <summary>
        /// Sanitized table name
        /// </summary>
        public String Alias;
        /// <summary>
        ///  Default class constructor
        /// </summary>
        public RouteEntry()
        {
            // Fields start empty rather than null so GetFullUrl can read BaseUrl.Length without a
            // null check.
            Path = "";
            Name = "";
            BaseUrl = "";
            Alias = "";
        }

        /// <summary>
        /// Class that store's each Quandl Table information
        /// </summary>
        /// <param name="t"> table name</param>
        public RouteEntry(string t)
        {
            Path = t;
            Name = "";
            BaseUrl = "";
            // With only a table name, the alias is the raw name and no base location is set.
            Alias = t;
        }

        /// <summary>
        /// Class that store's each Quandl Table information
        /// </summary>
        /// <param name="d">database name</param>
        /// <param name="t">table name (raw)</param>
        /// <param name="s">table schema (raw)</param>
        /// <param name="l">table name (sanitized)</param>
        public RouteEntry(string d, string t, string s, string l)
        {
            Path = t;
            Name = d;
            BaseUrl = s;
            Alias = l;
        }

        /// <summary>
        /// Compound value of table name defined as Table or Schema/Table
        /// </summary>
        /// <returns>table name (String)</returns>
        public string GetFullUrl()
        {
            // Example: BaseUrl "db", Path "t" gives "db/t"; BaseUrl "db/" gives "db/t" with no
            // doubled slash; an empty BaseUrl returns Path unchanged.
            string stringBuilder = Path;
            if (BaseUrl.Length > 0)
                if (!BaseUrl.EndsWith("/"))
                    stringBuilder = "/" + stringBuilder;
            stringBuilder = "" + BaseUrl + stringBuilder + "";
            return stringBuilder;
        }

        public bool Matches(string value)
        {
            // All three checks pass the entry's own value first and the requested location second,
            // so the argument order of UrlMatcher.IsMatch is the same for each check.
            bool b = UrlMatcher.IsMatch(Alias, value) || UrlMatcher.IsMatch(Path, value) || UrlMatcher.IsMatch(GetFullUrl(), value);
            return b;
        }

    }
}
