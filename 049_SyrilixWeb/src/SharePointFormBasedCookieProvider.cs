/*
 * Logs in to a SharePoint site's forms authentication web service with the stored user name and
 * password, and returns the cookies the login sets. Each call to Login builds a new service proxy
 * and cookie container, so no cookies carry over between calls. Any error code other than NoError
 * becomes an AuthenticationException.
 */
using System;
using System.Net;
using System.Security.Authentication;
using Syrilix.Web.Web_References.AuthenticationService;

namespace Syrilix.Web {
	public class SharePointFormBasedCookieProvider : ICookieProvider {
		private readonly string _password;
		private readonly string _userName;

		public SharePointFormBasedCookieProvider(string userName, string password) {
			_userName = userName;
			_password = password;
		}

		public CookieCollection Login(string targetUrl) {
			using (var svc = new global::Syrilix.Web.Web_References.AuthenticationService.Authentication()) {
				// The service path is appended directly, so a targetUrl ending in a slash gives a
				// doubled slash.
				svc.Url = targetUrl + "/_vti_bin/authentication.asmx";
				// The login response's cookies are collected here and read back on success.
				svc.CookieContainer = new CookieContainer();
				svc.AllowAutoRedirect = true;
				svc.PreAuthenticate = true;
				svc.Credentials = CredentialCache.DefaultCredentials;

				LoginResult loginResult = svc.Login(_userName, _password);
				if (loginResult.ErrorCode == LoginErrorCode.NoError) {
					// Returns only the cookies the container would send to targetUrl.
					return svc.CookieContainer.GetCookies(new Uri(targetUrl));
				}
				switch (loginResult.ErrorCode) {
					case LoginErrorCode.PasswordNotMatch:
						throw new AuthenticationException(string.Format("The SharePoint authentication service at '{0}' returned an error: Password do not match!", svc.Url));
					case LoginErrorCode.NotInFormsAuthenticationMode:
						// Makes one more service call to get the current mode for the error
						// message.
						AuthenticationMode mode = svc.Mode();
						throw new AuthenticationException(string.Format("The SharePoint authentication service at '{0}' returned an error: Not in forms authentication mode! Current mode is '{1}'", svc.Url, mode));
					default:
						throw new AuthenticationException(string.Format("The SharePoint authentication service at '{0}' returned an unknown error: {1}", svc.Url, loginResult.ErrorCode));
				}
			}
		}

		public override string ToString() {
			return string.Format("SharePoint forms-based authentication for user '{0}'", _userName);
		}
	}
}
