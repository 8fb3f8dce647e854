using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal static class AuthenticationFactoryExtender
    {
        /// <summary>
        /// Creates the authentication the settings name; settings that name none get the given default method.
        /// </summary>
        public static IAuthentication Create(this IAuthenticationFactory factory, IDictionary<string, string> settings, string defaultAuthenticationName)
        {
            if (!string.IsNullOrEmpty(defaultAuthenticationName) && !settings.ContainsKey("Authentication"))
            {
                settings = settings.ChangeValue("Authentication", defaultAuthenticationName);
            }

            return factory.Create(settings);
        }
    }
}
