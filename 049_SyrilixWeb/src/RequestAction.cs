using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web {
	/// <summary>
	/// A <see cref="RequestAction"/> stores the value of an issued http-request into the valuestore.
	/// </summary>
	public class RequestAction : IValueStoreAction {
		#region Constants

		/// <summary>
		/// With this <c>url</c> the last url can be referenced.
		/// </summary>
		private const string LINK_TO_LAST_PAGE = "#";
		/// <summary>
		/// The number of redirects followed in one redirect chain before the request fails.
		/// </summary>
		private const int MAXIMUM_AUTOMATIC_REDIRECTIONS = 50;

		#endregion

		#region Private and Protected Members

		/// <summary>
		/// Stores the headers that should be added to the request.
		/// </summary>
		private readonly IDictionary<string, string> _headers = new Dictionary<string, string>();
		/// <summary>
		/// Stores the cookies that should be added to the request.
		/// </summary>
		private readonly IDictionary<string, string> _cookies = new Dictionary<string, string>();
		/// <summary>
		/// Stores the host of the first request of the current redirect chain.
		/// </summary>
		private string _requestHost;
		/// <summary>
		/// Counts the redirects followed in the current redirect chain.
		/// </summary>
		private int _redirectCount;

		#endregion

		#region Public and Internal Members
		
		/// <summary>
		/// Gets or sets a value indicating whether the request action should automatically follow any redirect responses.
		/// </summary>
		/// <value>
		/// <c>true</c> if the request action should follow redirect responses; otherwise, <c>false</c>.
		/// </value>
		public bool AutoRedirect { get; set; } = true;

		#endregion

		#region IValueStoreAction Implementation

		/// <summary>
		/// When the value of the condition evaluates to true, the action will not be executed.
		/// </summary>
		/// <value>
		/// The condition.
		/// </value>
		public string Condition { get; set; }

		/// <summary>
		/// Gets or sets the url where the request should be sent to.
		/// </summary>
		/// <value>The url.</value>
		public string Url { get; set; }

		/// <summary>
		/// Gets or sets the body for the http request.
		/// </summary>
		/// <value>The body.</value>
		public string Body { get; set; }

		/// <summary>
		/// Gets or sets the HTTP method.
		/// </summary>
		/// <value>The method.</value>
		public string Method { get; set; }

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		public string Username { get; set; }

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets the domain.
		/// </summary>
		/// <value>The domain.</value>
		public string Domain { get; set; }

		/// <summary>
		/// The headers to be added to the request.
		/// </summary>
		public IEnumerable<string> HeaderNames {
			get { return _headers.Keys; }
		}

		/// <summary>
		/// The cookies to be added to the request.
		/// </summary>
		public IEnumerable<string> CookieNames {
			get { return _cookies.Keys; }
		}

		/// <summary>
		/// Gets the header value with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public string GetHeaderValue(string name) {
			return _headers[name];
		}

		/// <summary>
		/// Gets the cookie value with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public string GetCookieValue(string name) {
			return _cookies[name];
		}

		/// <summary>
		/// Adds the specified new header.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public void AddHeader(string name, string value) {
			_headers.Add(name, value);
		}

		/// <summary>
		/// Adds the specified new cookie.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public void AddCookie(string name, string value) {
			_cookies.Add(name, value);
		}

		/// <summary>
		/// Executes the action on the specified value store.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		public void Execute(IValueStore valueStore) {
			if (ValueStoreActionHelper.ConditionIsTrue(Condition)) {
				return;
			}

			if (string.IsNullOrEmpty(Method)) {
				// A missing method is set on this instance, so every later run and every redirect
				// reuse it even if Body changes.
				Method = string.IsNullOrEmpty(Body) ? "GET" : "POST";
			}

			// Stored cookies are combined with this action's own cookies, which take precedence on
			// a name clash.
			Execute(valueStore, new RequestData(Url, Method, Body, _headers, CombineExistingAndCustomCookies(valueStore, _cookies), GetCredentials(), false));

			// Redirects are followed here, not by the HTTP layer, since the request is always sent
			// with redirects off so each hop's cookies and response are stored.
			_requestHost = null;
			_redirectCount = 0;
			HandleAutoRedirect(valueStore);
		}

		#endregion

		#region Private

		/// <summary>
		/// Gets the credentials.
		/// </summary>
		/// <returns></returns>
		private ICredentials GetCredentials() {
			if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password)) {
				return new NetworkCredential(Username, Password, Domain);
			}
			return null;
		}

		/// <summary>
		/// Executes the specified value store.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		/// <param name="requestData">The request data.</param>
		private void Execute(IValueStore valueStore, RequestData requestData) {
			try {
				HttpWebResponse webresponse = ExecuteRequest(valueStore, requestData);
				// If the URL was not set, use the request URL since the URL of the response may be different.
				string url = GetUrlOrLinkToLastResponse(valueStore, requestData.Url);
				// An error response with a body is still stored as LastResponse; only failures
				// without any response are rethrown.
				valueStore.SetValue("LastResponse", new Response(webresponse, url));
				// Cookies are merged only on success; those set by an error response are not kept.
				UpdateCookies(valueStore, webresponse.Cookies);
			} catch (WebException wex) {
				HttpWebResponse errorResponse = wex.Response as HttpWebResponse;
				if (errorResponse == null) {
					throw;
				}
				string url = GetUrlOrLinkToLastResponse(valueStore, requestData.Url);
				valueStore.SetValue("LastResponse", new Response(errorResponse, url));
			}
		}

		private void UpdateCookies(IValueStore valueStore, System.Collections.IEnumerable newCookies) {
			if (newCookies == null) {
				return;
			}
			List<Cookie> existingCookies = GetExistingCookies(valueStore);
			foreach (Cookie cookie in newCookies) {
				// Names compare ignoring case, so a newer cookie replaces an older one of the same
				// name regardless of path or domain.
				existingCookies.RemoveAll(x => string.Equals(x.Name, cookie.Name, StringComparison.InvariantCultureIgnoreCase));
				existingCookies.Add(cookie);
			}
			valueStore.SetValue("Cookies", existingCookies);
		}

		/// <summary>
		/// Executes the request.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		/// <param name="requestData">The request data.</param>
		/// <returns></returns>
		private static HttpWebResponse ExecuteRequest(IValueStore valueStore, RequestData requestData) {
			AuthenticationData authData = valueStore.GetValue("AuthenticationData") as AuthenticationData;
			if (authData != null) {
				// Stored authentication data is the base and the request's own data is merged over
				// it.
				var newRequestData = new RequestData(authData);
				newRequestData.MergeFrom(requestData);
				requestData = newRequestData;
			}
			return RetryWebrequestWithTls12(GetUrlOrLinkToLastResponse(valueStore, requestData.Url), requestData);
		}

		/// <summary>
		/// Executes the web request.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="requestData">The request data.</param>
		/// <returns>The web response.</returns>
		private static HttpWebResponse RetryWebrequestWithTls12(string url, RequestData requestData) {
			return Http.ExecuteRequest(url, requestData.Method, requestData.Body, requestData.CreateCookieCollection(), requestData.Headers, requestData.AutoRedirect,
				requestData.Credentials ?? CredentialCache.DefaultCredentials);
		}

		/// <summary>
		/// Returns the specified url, or the original request url of the last response if the url links to the last page.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		/// <param name="url">The URL.</param>
		/// <returns>The resolved url.</returns>
		private static string GetUrlOrLinkToLastResponse(IValueStore valueStore, string url) {
			// "#" resolves to the original request URL of the last response, and fails if no
			// response has been stored yet.
			if (!string.Equals(url, LINK_TO_LAST_PAGE)) {
				return url;
			}
			if (!valueStore.Contains("LastResponse.OriginalRequestUrl")) {
				throw ErrorHandling.CreateException("Could not resolve link to last page (#) because the value store does not contain LastResponse.OriginalRequestUrl.");
			}
			return valueStore.GetValue("LastResponse.OriginalRequestUrl").ToString();
		}

		/// <summary>
		/// Handles the auto redirects
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		private void HandleAutoRedirect(IValueStore valueStore) {
			if (!AutoRedirect) {
				return;
			}
			if (!valueStore.Contains("LastResponse.Headers.Location")) {
				return;
			}

			object locationObject = valueStore.GetValue("LastResponse.Headers.Location");
			string location = locationObject?.ToString();
			if (string.IsNullOrEmpty(location)) {
				return;
			}

			if (_requestHost == null) {
				_requestHost = new Uri(valueStore.GetValue("LastResponse.Url").ToString()).Host;
			}

			string url = GetAutoRedirectUrl(valueStore, location);
			if (_redirectCount >= MAXIMUM_AUTOMATIC_REDIRECTIONS) {
				throw ErrorHandling.CreateException("Too many redirections for '{0}'.", url);
			}
			_redirectCount++;

			// Each hop resends the original method and body; headers, cookies and credentials are
			// only resent to the host of the first request, and another host gets only its own
			// stored cookies. The recursion ends when a response has no Location header, and a
			// redirect loop fails after MAXIMUM_AUTOMATIC_REDIRECTIONS hops.
			Uri targetUri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out targetUri) || string.Equals(targetUri.Host, _requestHost, StringComparison.OrdinalIgnoreCase)) {
				Execute(valueStore, new RequestData(url, Method, Body, _headers, CombineExistingAndCustomCookies(valueStore, _cookies), GetCredentials(), false));
			} else {
				string host = targetUri.Host;
				List<Cookie> hostCookies = GetExistingCookies(valueStore).Where(x => string.Equals(host, x.Domain.TrimStart('.'), StringComparison.OrdinalIgnoreCase)
					|| host.EndsWith("." + x.Domain.TrimStart('.'), StringComparison.OrdinalIgnoreCase)).ToList();
				Execute(valueStore, new RequestData(url, Method, Body, new Dictionary<string, string>(), hostCookies, new CredentialCache(), false));
			}

			HandleAutoRedirect(valueStore);
		}

		private static string GetAutoRedirectUrl(IValueStore valueStore, string location) {
			// A relative Location is resolved against scheme, host and port of the last response
			// URL only.
			Uri currentUri = new Uri(valueStore.GetValue("LastResponse.Url").ToString());
			string currentAuthority = currentUri.GetLeftPart(UriPartial.Authority);
			return Http.GetAbsoluteUrl(location, currentAuthority);
		}

		/// <summary>
		/// Gets the existing cookies.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		/// <returns></returns>
		private static List<Cookie> GetExistingCookies(IValueStore valueStore) {
			try {
				if (!valueStore.Contains("Cookies")) {
					return new List<Cookie>();
				}
				// A stored "Cookies" value of another type counts as no cookies.
				return (valueStore.GetValue("Cookies") as List<Cookie>) ?? new List<Cookie>();
			} catch (InvalidOperationException) {
				return new List<Cookie>();
			}
		}

		/// <summary>
		/// Combines the existing and custom cookies.
		/// </summary>
		/// <param name="valueStore">The value store.</param>
		/// <param name="customCookies">The custom cookies.</param>
		/// <returns></returns>
		private static List<Cookie> CombineExistingAndCustomCookies(IValueStore valueStore, IDictionary<string, string> customCookies) {
			List<Cookie> existingCookies = GetExistingCookies(valueStore);
			foreach (var keyValuePair in customCookies) {
				Cookie preExistingCookie = existingCookies.FirstOrDefault(x => x.Name.Equals(keyValuePair.Key, StringComparison.InvariantCultureIgnoreCase));
				if (preExistingCookie != null) {
					existingCookies.Remove(preExistingCookie);
				}
				existingCookies.Add(new Cookie(keyValuePair.Key, keyValuePair.Value));
			}
			return existingCookies;
		}

		#endregion
	}
}
