/*
 * Wraps another authentication and keeps the AuthenticationData it produced in a cache shared by
 * all instances, keyed by the wrapped scope identifier. A cached entry is reused unless a new
 * login is forced, the entry is missing or expired, or one of its cookies has expired. In those
 * cases the wrapped authentication runs and a copy of its result is stored. Either way, the cached
 * data is then merged into the caller's data.
 */
using System;
using System.Linq;
using System.Net;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class CachedAuthentication : BaseAuthentication
    {
        /// <summary>
        /// Static and created by the first constructor call, so entries outlive any single
        /// instance, and wrappers with the same scope identifier share results.
        /// </summary>
        private static Cache<object, AuthenticationData> _cache;

        private readonly TimeSpan _expiration;
        private readonly IAuthentication _authentication;       

        public static void ClearCache()
        {
            if (_cache != null)
            {
                _cache.Reset();
            }
        }

        public CachedAuthentication(IAuthentication authentication) : this(authentication, TimeSpan.MaxValue)
        {
        }

        public CachedAuthentication(IAuthentication authentication, TimeSpan cacheExpiration)
        {
            ErrorHandling.CheckForNull(nameof(authentication), authentication);

            // Zero is accepted; only negative spans are rejected.
            if (cacheExpiration.TotalMilliseconds < 0)
            {
                throw ErrorHandling.CreateException("The cache-expiration cannot be negative!");
            }

            if (_cache == null)
            {
                _cache = new Cache<object, AuthenticationData>();
            }

            _expiration     = cacheExpiration;

            // A wrapped cached authentication would report the same scope identifier and use the
            // same static cache.
            if (authentication is CachedAuthentication)
            {
                throw ErrorHandling.CreateException("Caching a cached authentication is not allowed!");
            }

            _authentication = authentication;
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            object cacheKey = _authentication.GetScopeIdentifier(authenticationData);
            if (!ValidUpToDateAuthenticationDataExists(cacheKey, forceNewAuth))
            {
                RetrieveAuthenticationData(authenticationData, forceNewAuth, cacheKey);
            }

            // After a retrieval the caller's data already holds the result. Merging the cached
            // entry back in makes both paths end the same way.
            _cache.Get(cacheKey).MergeTo(authenticationData);
        }

        public override object GetScopeIdentifier(AuthenticationData authenticationData)
        {
            return _authentication.GetScopeIdentifier(authenticationData);
        }

        public override string ToString()
        {
            return _authentication.ToString();
        }

        private void RetrieveAuthenticationData(AuthenticationData authenticationData, bool forceNewAuth, object cacheKey)
        {                                                           
            Logger.Write(LoggingLevel.Information, "Executing authentication for '{0}'.", cacheKey);            
            
            _authentication.Authenticate(authenticationData, forceNewAuth);
            // The cached entry is a separate AuthenticationData filled by merging, so the caller's
            // own object is not what gets stored.
            AuthenticationData cachedAuthentication = new AuthenticationData(authenticationData.Url);                        
            authenticationData.MergeTo(cachedAuthentication);
            _cache.Set(cacheKey, cachedAuthentication, _expiration);
        }

        /// <summary>
        /// Checks run in a fixed order: forced refresh, then presence in the cache, then cookie
        /// expiry. IsExpired only chooses which log message is written.
        /// </summary>
        private static bool ValidUpToDateAuthenticationDataExists(object cacheKey, bool forceNewAuth)
        {
            if (forceNewAuth)
            {
                Logger.Write(LoggingLevel.Information, "Cache for authentication '{0}' is forced to be updated.", cacheKey);

                return false;
            }

            if (!_cache.Contains(cacheKey))
            {
                if (_cache.IsExpired(cacheKey))
                {
                    Logger.Write(LoggingLevel.Information, "Cache for authentication '{0}' is expired.", cacheKey);
                }
                else
                {
                    Logger.Write(LoggingLevel.Information, "Cache doesn´t contain authentication '{0}'", cacheKey);
                }

                return false;
            }

            // A single expired cookie is enough to discard the whole cached entry.
            Cookie expiredCookie = _cache.Get(cacheKey).Cookies.FirstOrDefault(x => x.Expired);
            if (expiredCookie != null)
            {
                Logger.Write(LoggingLevel.Information, "Cache contains authentication '{0}', but the cookie '{1}' is expired.", cacheKey, expiredCookie.Name);
                return false;
            }

            return true;
        }
    }
}
