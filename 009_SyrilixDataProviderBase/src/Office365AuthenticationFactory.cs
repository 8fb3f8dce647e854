/*
 * Builds Office 365 authentication from connection settings when Authentication equals office365
 * ignoring case, and returns null for any other or missing value. User and Password are then
 * mandatory; a missing one throws with the setting's name. The password is copied character by
 * character into a SecureString.
 */
using Syrilix.Common;
using Syrilix.Web;
using System.Collections.Generic;
using System.Security;

namespace Syrilix.Data.ProviderBase
{
    internal class Office365AuthenticationFactory : IAuthenticationFactory
    {
        private const string OFFICE_365_AUTHENTICATION = "office365";
        public IAuthentication Create(IDictionary<string, string> settings)
        {
            if (!settings.GetValue("Authentication", string.Empty).EqualsIgnoreCase(OFFICE_365_AUTHENTICATION))
            {
                return null;
            }

            string user = GetValue(settings, "User");
            string passwordValue = GetValue(settings, "Password");
            SecureString password = new SecureString();
            foreach (char c in passwordValue)
            {
                password.AppendChar(c);
            }
            return new Office365Authentication(user, password);
        }

        private static string GetValue(IDictionary<string, string> settings, string setting)
        {
            if (!settings.ContainsKey(setting))
            {
                throw ErrorHandling.CreateException($"The mandatory setting '{setting}' could not be found! Please check your connection string!");
            }
            return settings[setting];
        }
    }
}
