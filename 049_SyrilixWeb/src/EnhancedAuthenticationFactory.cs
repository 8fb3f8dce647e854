/*
 * Builds one authentication from settings that may name several methods separated by commas. Each
 * name goes to the wrapped factory and gets a retrying wrapper. The results are chained in an
 * AuthenticationSequence under a CachedAuthentication whose timeout never exceeds one hour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web
{
    public class EnhancedAuthenticationFactory : IAuthenticationFactory
    {
        private readonly IAuthenticationFactory _authentications;
        private const string ANONYMOUS_AUTHENTICATION = "anonymous";
        /// <summary>
        /// A readonly instance field, not a constant; it is both the fallback timeout and the upper
        /// limit a configured timeout may take.
        /// </summary>
        private readonly TimeSpan DEFAULT_AUTHENTICATION_TIMEOUT = TimeSpan.FromHours(1);


        public EnhancedAuthenticationFactory(IAuthenticationFactory authentications)
        {
            _authentications = authentications;
        }


        public IAuthentication Create(IDictionary<string, string> settings)
        {
            var authenticationName = ANONYMOUS_AUTHENTICATION;

            if (settings.ContainsKey("Authentication"))
            {
                authenticationName = settings["Authentication"];
            }

            // Empty entries are dropped, so "basic,,windows" gives two names. Entries are not
            // trimmed, so spaces next to commas stay part of each name.
            var authenticationMethodNames = authenticationName.Split(
                new[] { "," }, 
                StringSplitOptions.RemoveEmptyEntries);

            return GetAuthentication(settings, authenticationMethodNames);
        }

        private IAuthentication GetAuthentication(IDictionary<string, string> settings, IEnumerable<string> authenticationMethodNames)
        {
            var authentications = authenticationMethodNames
                .Select(x => CreateAuthentication(settings, x))
                .ToList();

            var timeout = string.Empty;

            if (settings.ContainsKey("AuthenticationTimeout"))
            {
                timeout = settings["AuthenticationTimeout"];
            }

            var authenticationTimeout = DEFAULT_AUTHENTICATION_TIMEOUT;

            double timeoutInHours;

            // The timeout is in hours and parsed with the invariant culture. "0.5" gives 30
            // minutes. "2" is above the limit and leaves the one-hour default, as does a missing
            // or unparsable value.
            if (double.TryParse(timeout, NumberStyles.Any, CultureInfo.InvariantCulture, out timeoutInHours))
            {
                if (timeoutInHours <= DEFAULT_AUTHENTICATION_TIMEOUT.TotalHours)
                {
                    authenticationTimeout = TimeSpan.FromHours(timeoutInHours);
                }
            }

            return new CachedAuthentication(
                new AuthenticationSequence(authentications),
                authenticationTimeout);
        }

        private IAuthentication CreateAuthentication(IDictionary<string, string> settings, string authenticationName)
        {
            // Each method gets the settings with only its own name in the Authentication entry, so
            // the wrapped factory sees one method at a time.
            var authenticationSpecificSettings = 
                settings.ChangeValue("Authentication", authenticationName);

            var authentication =
                _authentications.Create(authenticationSpecificSettings);

            // The wrapped factory answers an unknown name with null; this turns it into an
            // exception naming the method.
            if (authentication == null)
            {
                throw ErrorHandling.CreateException(
                    $"Authentication method '{authenticationName}' could not be found!");
            }

            return GetRetryingAuthentication(authentication);
        }

        private static IAuthentication GetRetryingAuthentication(IAuthentication authentication)
        {
            // An authentication that is already a RetryingAuthentication is returned as is, so
            // retries are not nested.
            return authentication is RetryingAuthentication ?
                authentication :
                new RetryingAuthentication(authentication);
        }
    }
}
