/*
 * Authenticates against SharePoint Online by getting an authentication cookie for the target URL
 * with the stored user name and password and adding it to the authentication data. An empty URL
 * does nothing.
 */
using System;
using System.Linq;
using System.Net;
using System.Security;
using Syrilix.Web;
using Microsoft.SharePoint.Client;

namespace Syrilix.Data.ProviderBase
{
	public class Office365Authentication : BaseAuthentication
	{
		private readonly string _username;
		private readonly SecureString _password;

		public Office365Authentication(string username, SecureString password)
		{
			_username = username;
			_password = password;
		}

		public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
		{
			if (string.IsNullOrEmpty(authenticationData.Url))
			{
				return;
			}

			SharePointOnlineCredentials cred = new SharePointOnlineCredentials(_username, _password);

			string authcookie = cred.GetAuthenticationCookie(new Uri(authenticationData.Url), true);

			var cookieParts = authcookie.Split("=".ToCharArray()).ToArray();
			// Splits at the first '=' only: 'n=a=b' gives the name 'n' and the value 'a=b'.
			authenticationData.AddCookie(new Cookie(cookieParts[0], authcookie.Substring(cookieParts[0].Length + 1)));
		}

		public override string ToString() => "Office365 authentication with user '" + _username + "'";
	}
}
