using System.Collections.Generic;
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
	/// <summary>
	/// Holds one cookie per name and one header per name. Url is set only by the constructor and
	/// stays null when the parameterless one is used.
	/// </summary>
	public class AuthenticationData
	{
		public string Url { get; }

		public ICredentials Credentials { get; set; }

		public IEnumerable<Cookie> Cookies => _cookies.Values;

		private readonly IDictionary<string, Cookie> _cookies = new Dictionary<string, Cookie>();
		private readonly IDictionary<string, string> _headers = new Dictionary<string, string>();

		public AuthenticationData()
		{
		}

		public AuthenticationData(string url)
		{
			Url = url;
		}

		public CookieContainer CreateCookieContainer()
		{
			var cookieContainer = new CookieContainer();
			foreach (var pair in _cookies)
			{
				var cookie = pair.Value;
				cookieContainer.Add(cookie);
			}

			return cookieContainer;
		}

		public WebHeaderCollection CreateHeaderCollection()
		{
			var headerCollection = new WebHeaderCollection();
			foreach (var pair in _headers)
			{
				headerCollection.Add(pair.Key, pair.Value);
			}

			return headerCollection;
		}

		public IDictionary<string, string> CreateHeaderDictionary()
		{
			return _headers.ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		/// <summary>
		/// Throws when a cookie with the same name is already held, so a repeated login must call
		/// Clear first.
		/// </summary>
		public void AddCookie(Cookie cookie)
		{
			if (_cookies.ContainsKey(cookie.Name))
			{
				throw ErrorHandling.CreateException("A cookie named '{0}' is already present!", cookie.Name);
			}

			_cookies.Add(cookie.Name, cookie);
		}

		public void AddHeader(string name, string value)
		{
			if (_headers.ContainsKey(name))
			{
				throw ErrorHandling.CreateException("A header named '{0}' is already present!", name);
			}

			_headers.Add(name, value);
		}

		/// <summary>
		/// Overwrites same-named cookies and headers in the target and keeps the target's own other
		/// entries. Null credentials leave the target's credentials untouched.
		/// </summary>
		public void MergeTo(AuthenticationData authenticationData)
		{
			if (Credentials != null)
			{
				authenticationData.Credentials = Credentials;
			}

			foreach (var pair in _cookies)
			{
				var oldCookie = pair.Value;
				// Copies only name, value, path, domain and expiry, so the target holds its own
				// cookie objects.
				var newCookie = new Cookie(oldCookie.Name, oldCookie.Value, oldCookie.Path, oldCookie.Domain)
				{
					Expires = oldCookie.Expires
				};

				authenticationData._cookies[oldCookie.Name] = newCookie;
			}

			foreach (var pair in _headers)
			{
				authenticationData._headers[pair.Key] = pair.Value;
			}
		}

		public void Clear()
		{
			_headers.Clear();
			_cookies.Clear();

			Credentials = null;
		}
	}
}
