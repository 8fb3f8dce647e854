using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web {
	/// <summary>
	/// Token-based authentication which uses cookies.
	/// </summary>
	public class TokenAuthentication : BaseAuthentication {
		#region Constants

		/// <summary>
		/// The file search pattern.
		/// </summary>
		private const string FILE_SEARCH_PATTERN = "*.auth";

		#endregion

		#region Private and Protected Members

		/// <summary>
		/// The cookie path to read cookies from.
		/// </summary>
		private readonly string _cookiePath;

		/// <summary>
		/// The tokens to be used for authentication.
		/// </summary>
		private List<AuthenticationToken> _tokens;

		/// <summary>
		/// True if the tokens have been loaded already.
		/// </summary>
		private bool _tokensRead;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TokenAuthentication"/> class.
		/// </summary>
		/// <param name="cookiePath">The cookie path.</param>
		public TokenAuthentication(string cookiePath) {
			_cookiePath = cookiePath;
		}

		private IEnumerable<AuthenticationToken> Tokens {
			get {
				if (_tokens == null) {
					LoadTokens();
				}
				return _tokens;
			}
		}

		/// <summary>
		/// Authenticates the specified authentication data.
		/// </summary>
		/// <param name="authenticationData">The authentication data.</param>
		/// <param name="forceNewAuth">Force the creation of new cookies.</param>
		public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth) {
			ErrorHandling.CheckForNull("authenticationData", authenticationData);
			try {
				// Refresh failures are logged and the stored cookies are used as they are.
				RefreshExpiredTokens();
			} catch (Exception ex) {
				Logger.Write(LoggingLevel.Warning, "The cookies could not be refreshed due to the following error: {0}", ex.Message);
			}

			foreach (Cookie cookie in GetCookies()) {
				authenticationData.AddCookie(cookie);
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return string.Format("Token Authentication with token '{0}'", _cookiePath);
		}

		/// <summary>
		/// Refreshes the expired tokens.
		/// </summary>
		private void RefreshExpiredTokens() {
			foreach (AuthenticationToken token in Tokens) {
				token.Refresh();
			}
		}

		/// <summary>
		/// Gets the cookies.
		/// </summary>
		/// <returns></returns>
		private IEnumerable<Cookie> GetCookies() {
			// Tokens are read from disk once; later calls reuse them, so new or removed token
			// files go unnoticed by this instance.
			LoadTokens();
			return Tokens.SelectMany(token => token.Cookies.Cast<Cookie>());
		}

		/// <summary>
		/// Gets the cookie container.
		/// </summary>
		/// <returns></returns>
		public CookieContainer GetCookieContainer() {
			var container = new CookieContainer();
			foreach (Cookie cookie in GetCookies()) {
				container.Add(cookie);
			}
			return container;
		}

		/// <summary>
		/// Loads the tokens.
		/// </summary>
		private void LoadTokens() {
			if (_tokensRead) {
				return;
			}

			var directory = new DirectoryInfo(_cookiePath);
			_tokens = new List<AuthenticationToken>();
			// Only files ending ".auth" directly in the folder are read; a missing folder throws.
			foreach (AuthenticationToken token in directory.GetFiles(FILE_SEARCH_PATTERN).Select(fileInfo => AuthenticationToken.Load(fileInfo.FullName))) {
				_tokens.Add(token);
			}
			_tokensRead = true;
		}
	}
}
