using System;
using System.ServiceModel;
using Syrilix.Common;

namespace Syrilix.Web {
	/// <summary>
	/// An authentication which retries the inner authentication. This is often the case with SharePoint 2010 clientauth.axd authentication, which has
	/// a tendency to submit a large amount of concurrent requests when authenticating.
	/// </summary>
	public class RetryingAuthentication : BaseAuthentication {
		/// <summary>
		/// Five seconds between attempts.
		/// </summary>
		private const int WAITING_PERIOD_IN_MS = 5000;

		private readonly IAuthentication _authentication;
		private readonly RetryingOperation _retryingOperation;

		/// <summary>
		/// Initializes a new instance of the <see cref="RetryingAuthentication"/> class.
		/// </summary>
		/// <param name="authentication">The authentication.</param>
		public RetryingAuthentication(IAuthentication authentication) {
			ErrorHandling.CheckForNull("authentication", authentication);
			// Nesting is refused so that attempts and waiting periods are not multiplied.
			if (authentication is RetryingAuthentication) {
				throw ErrorHandling.CreateException("Retrying a retrying authentication");
			}
			_authentication = authentication;
			_retryingOperation = new RetryingOperation();
			// Service faults are registered with a false flag, unlike network errors.
			_retryingOperation.AddException<FaultException>(false);
			_retryingOperation.AddNetworkExceptions();
			_retryingOperation.WaitingPeriod = WAITING_PERIOD_IN_MS;
		}

		/// <summary>
		/// Authenticates the specified authentication data.
		/// </summary>
		/// <param name="authenticationData">The authentication data.</param>
		/// <param name="forceNewAuth">if set to <c>true</c> a new cookie is retrieved.</param>
		public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth) {
			ErrorHandling.CheckForNull("authenticationData", authenticationData);

			string urlInformation = string.Empty;
			if (!string.IsNullOrEmpty(authenticationData.Url)) {
				Uri uri = new Uri(authenticationData.Url);
				string target = string.Format("{0}://{1}", uri.Scheme, uri.Host);
				urlInformation = string.Format(" on '{0}'", target);
			}
			string description = string.Format("{0}{1}", _authentication, urlInformation);
			// The description shows only scheme and host, so the path and query of the URL are
			// never logged.
			_retryingOperation.Execute(description, () => AuthenticateInternal(authenticationData, forceNewAuth));
		}

		/// <summary>
		/// Gets the scope identifier.
		/// </summary>
		/// <param name="authenticationData">The authentication data.</param>
		/// <returns></returns>
		public override object GetScopeIdentifier(AuthenticationData authenticationData) {
			return _authentication.GetScopeIdentifier(authenticationData);
		}

		#region Private and Protected Methods

		/// <summary>
		/// Authenticates the internal.
		/// </summary>
		/// <param name="authenticationData">The authentication data.</param>
		/// <param name="forceNewAuth">if set to <c>true</c> [force new auth].</param>
		private void AuthenticateInternal(AuthenticationData authenticationData, bool forceNewAuth) {
			// Each attempt works on a copy, so a failed attempt leaves no partial data behind;
			// results are merged back only after success.
			var newData = new AuthenticationData(authenticationData.Url);
			authenticationData.MergeTo(newData);
			_authentication.Authenticate(newData, forceNewAuth);
			newData.MergeTo(authenticationData);
		}

		#endregion

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return _authentication.ToString();
		}
	}
}
