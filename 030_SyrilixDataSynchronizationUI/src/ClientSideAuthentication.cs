/*
 * Authenticates against a data provider described by a provider name and a connection string. The
 * string is parsed into a dictionary and the provider name is added under "ProviderInvariantName".
 * The injected factory then picks an authentication for that dictionary, or returns null if none
 * fits. Authenticate runs the chosen authentication on data built from the string's "Url" value.
 * NeedsClientAuthentication only asks whether the factory finds one.
 */
using Syrilix.Common;
using Syrilix.Web;
using System;

namespace Syrilix.Data.Synchronization.UI
{
	public class ClientSideAuthentication
	{
		private readonly IAuthenticationFactory _authentications;

		public ClientSideAuthentication(IAuthenticationFactory authentications) {
			_authentications = authentications;
		}

		public AuthenticationData Authenticate(string entityProviderInvariantName, string connectionString, bool forceRefresh) {
			var connectionStringParser = ConnectionStringParser.Parse(connectionString);
			var authenticationConnectionStringDictionary = connectionStringParser.AsDictionary();
			authenticationConnectionStringDictionary.Add("ProviderInvariantName", entityProviderInvariantName);
			var authentication = _authentications.Create(authenticationConnectionStringDictionary);
			if (authentication == null) {
				// Parse errors are not caught here, so an invalid connection string throws before
				// this check is reached.
				throw ErrorHandling.CreateException("No applicable client authentication found for provider '" + entityProviderInvariantName + "' with connection string '" + connectionString + "'!");
			}
			// A connection string without "Url" yields data built with an empty string.
			var authenticationData = new AuthenticationData(connectionStringParser.GetValue("Url", String.Empty));
			// The authentication fills the data object in place; forceRefresh is passed through
			// unchanged.
			authentication.Authenticate(authenticationData, forceRefresh);
			return authenticationData;
		}

		public bool NeedsClientAuthentication(string entityProviderInvariantName, string connectionString) {
			try {
				var authenticationConnectionStringDictionary = ConnectionStringParser.Parse(connectionString).AsDictionary();
				authenticationConnectionStringDictionary.Add("ProviderInvariantName", entityProviderInvariantName);
				return _authentications.Create(authenticationConnectionStringDictionary) != null;
			}
			catch (InvalidConnectionStringException) {
				return false;
			}
		}
	}
}
