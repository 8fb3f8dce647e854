using System;
using System.Net;

namespace Syrilix.Web
{
	/// <summary>
	/// Provides cookie-based authentication by analyzing IE cookies.
	/// </summary>
	internal class IeCookieProvider : ICookieProvider
	{
		private readonly TokenAuthentication _authentication;

		public IeCookieProvider(string cookiePath)
		{
			_authentication = new TokenAuthentication(cookiePath);
		}

		/// <summary>
		/// Returns only the cookies that the container would send to the given URL; targetUrl must
		/// be an absolute URI.
		/// </summary>
		public CookieCollection Login(string targetUrl)
		{
			var cookieContainer = _authentication.GetCookieContainer();
			return cookieContainer.GetCookies(new Uri(targetUrl));
		}

		/// <summary>
		/// Display name shown for this provider.
		/// </summary>
		public override string ToString()
		{
			return "IE-Cookie Authentication (Cookie-Manager)";
		}
	}
}
