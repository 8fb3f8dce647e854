/*
 * Stores refresh tokens per user and site through a persistence handler, alongside a primary token
 * given at construction. AddToken loads all persisted values, sets the token and its creation time
 * under the site's root URL, and saves the whole set back. GetTokens collects the token for the
 * exact URL, the one for the root URL and the primary token, and returns their values newest
 * first.
 */
using System;
using System.Globalization;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Web
{
    public class RefreshTokenStorage : ITokenStorage
    {
        private const string REFRESH_TOKEN_SETTING = "RefreshToken";
        private const string REFRESH_TOKEN_CREATION_DATE_SETTING = "RefreshTokenCreationDate";
        
        private readonly IPersistenceHandler _persistenceHandler;
        private readonly string _userId;
        private readonly string _primaryRefreshToken;
        private readonly string _primaryRefreshTokenCreationDate;
        
        public RefreshTokenStorage(
            string userId,
            string primaryRefreshToken,
            string primaryRefreshTokenCreationDate,
            IPersistenceHandlerFactory persistenceHandlerFactory)
        {
            _userId = userId;
            _primaryRefreshToken = primaryRefreshToken;
            _primaryRefreshTokenCreationDate = primaryRefreshTokenCreationDate;
            _persistenceHandler = persistenceHandlerFactory.Create("MicrosoftRefreshToken");
        }

        public void AddToken(string url, string token)
        {
            var rootUrl = GetRootUrl(url);
            // Everything is loaded and saved back, so entries for other URLs and users survive
            // when this one is written.
            var persistedValues = ReadPersistedValues();
            
            WriteValue(persistedValues, rootUrl, REFRESH_TOKEN_SETTING, token);
            
            WriteValue(
                persistedValues, rootUrl, REFRESH_TOKEN_CREATION_DATE_SETTING, 
                DateTime.Now.ToString(CultureInfo.InvariantCulture));

            _persistenceHandler.Save(persistedValues.ToList());
        }

        public string[] GetTokens(string url)
        {
            var refreshTokens = new System.Collections.Generic.List<RefreshToken>();
            var persistedValues = ReadPersistedValues();

            var rootUrl = GetRootUrl(url);

            // No creation date is read for a token under the full URL, so it gets
            // DateTime.MinValue and sorts behind any dated token.
            var tokenOfDomain = ReadValue(persistedValues, url, REFRESH_TOKEN_SETTING);
            if (!string.IsNullOrWhiteSpace(tokenOfDomain))
            {
                refreshTokens.Add(new RefreshToken(tokenOfDomain));
            }

            var tokenOfRootUrl = ReadValue(persistedValues, rootUrl, REFRESH_TOKEN_SETTING);
            var createOfRootUrl = ReadValue(persistedValues, rootUrl, REFRESH_TOKEN_CREATION_DATE_SETTING);
            if (!string.IsNullOrWhiteSpace(tokenOfRootUrl))
            {
                refreshTokens.Add(RefreshToken.Parse(tokenOfRootUrl, createOfRootUrl));
            }

            // The primary token is always appended, with its creation string parsed the same way
            // as stored ones.
            refreshTokens.Add(RefreshToken.Parse(_primaryRefreshToken, _primaryRefreshTokenCreationDate));

            // The sort is newest first and stable, so equal dates keep the order added above. A
            // root token written after the primary token's creation date is tried first, and
            // undated tokens stay in full-URL, root, primary order.
            return refreshTokens
                .OrderByDescending(x => x.Created)
                .Select(x => x.Value)
                .ToArray();
        }

        private System.Collections.Generic.Dictionary<ScopedKey, object> ReadPersistedValues()
        {
            // When the store holds duplicate keys, the first value is kept; LoadSafely gets an
            // empty list as its fallback.
            return _persistenceHandler
                .LoadSafely(new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<ScopedKey, object>>())
                .GroupBy(x => x.Key)
                .Select(x => x.First())
                .ToDictionary(x => x.Key, x => x.Value);
        }

        private static string GetRootUrl(string fullUrl)
        {
            var uri = new Uri(fullUrl);
            return uri.GetComponents(UriComponents.Scheme | UriComponents.Host,
                UriFormat.Unescaped);
        }

        private void WriteValue(System.Collections.Generic.Dictionary<ScopedKey, object> persistedValues, string url, string setting, string value)
        {
            var scopedKey = GetScopedKey(url, setting);
            persistedValues[scopedKey] = value;
        }

        private string ReadValue(System.Collections.Generic.Dictionary<ScopedKey, object> persistedValues, string url, string setting)
        {
            var scopedKey = GetScopedKey(url, setting);

            // A missing key gives an empty string and a non-string value gives null; callers treat
            // both as no token.
            return persistedValues.ContainsKey(scopedKey) ? 
                persistedValues[scopedKey] as string : 
                string.Empty;
        }

        private ScopedKey GetScopedKey(string url, string setting)
        {
            // The scope combines the URL and the user id, so different users or sites do not share
            // an entry.
            return new ScopedKey($"{url};'MicrosoftRefreshToken' with '[user, {_userId}]'", setting);
        }

        private class RefreshToken
        {
            public string Value { get; set; }
            public DateTime Created { get; set; }

            public RefreshToken(string value) : this(DateTime.MinValue, value)
            {
            }

            private RefreshToken(DateTime created, string value)
            {
                Value = value;
                Created = created;
            }

            /// <summary>
            /// A missing or unparsable creation string gives DateTime.MinValue, so that token sorts
            /// last.
            /// </summary>
            public static RefreshToken Parse(string token, string creationDateStr)
            {
                if (!DateTime.TryParse(
                    creationDateStr, 
                    CultureInfo.InvariantCulture, 
                    DateTimeStyles.None, 
                    out DateTime creationDate))
                {
                    return new RefreshToken(token);
                }

                return new RefreshToken(creationDate, token);
            }
        }
    }
}
