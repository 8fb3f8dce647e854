using System;
using System.Net;
using System.Text;

namespace Syrilix.Web
{
    /// <summary>
    /// User name and password sign-in. A user given as "DOMAIN\user" is split into domain and user.
    /// "Basic" also sends the Authorization header with the first request instead of waiting for the
    /// server's challenge; any other name ("Windows") leaves the scheme to the server's challenge.
    /// </summary>
    public class BasicAuthentication : BaseAuthentication
    {
        public BasicAuthentication(string name, string user, string password)
        {
            Name = name;
            Password = password ?? string.Empty;
            User = user ?? string.Empty;
            Domain = string.Empty;

            var separator = User.IndexOf('\\');
            if (separator >= 0)
            {
                Domain = User.Substring(0, separator);
                User = User.Substring(separator + 1);
            }
        }

        public string Name { get; }

        public string User { get; }

        public string Password { get; }

        public string Domain { get; }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            authenticationData.Credentials = new NetworkCredential(User, Password, Domain);

            if (string.Equals(Name, "Basic", StringComparison.OrdinalIgnoreCase))
            {
                var userName = string.IsNullOrEmpty(Domain) ? User : Domain + "\\" + User;
                var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + Password));
                authenticationData.AddHeader("Authorization", "Basic " + token);
            }
        }

        public override string ToString()
        {
            return Name + "-authentication with user '" + User + "'";
        }
    }
}
