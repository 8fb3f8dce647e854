/*
 * Stores OAuth credentials per provider, URL and user in JSON files under an authentication
 * directory. The directory is resolved from configuration on every access. Each load or save
 * builds a fresh persistence handler through GetHandlerFactory, which ensures the Persistence
 * subdirectory exists first. All entries share one store per provider. A scope string from
 * GetScope separates connections. Saving reads the whole store, overwrites this scope's four
 * values and writes everything back, so entries of other scopes are kept. LoadOAuthData needs all
 * four values to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Web;
using ConfigurationUtility = Syrilix.CloudConnector.Common.ConfigurationUtility;

namespace Syrilix.Data.Synchronization.Common
{
	public static class AuthenticationPersistence
	{
		/// <summary>
		/// Fallback root under the machine-wide common application data folder, used only when
		/// neither the DataDirectory setting nor the AuthenticationDefinitionPath setting gives a
		/// path.
		/// </summary>
		private static readonly string _defaultApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Syrilix Cloud Connector");
		public static string AuthenticationsPath
		{
			get { return GetAuthenticationsPath(); }
		}

		/// <summary>
		/// A non-blank DataDirectory setting wins and gets "Authentication" appended. Otherwise the
		/// AuthenticationDefinitionPath setting is used as given, with the common application data
		/// default. Nothing is cached, so a configuration change takes effect on the next access.
		/// </summary>
		private static string GetAuthenticationsPath()
		{
			string defaultPath = Path.Combine(_defaultApplicationDataPath, "Authentication");
			string dataDirectoryPath = ConfigurationUtility.GetAppSetting<string>("DataDirectory", string.Empty);
			if (!string.IsNullOrWhiteSpace(dataDirectoryPath))
				return Path.Combine(dataDirectoryPath, "Authentication");
			else
				return ConfigurationUtility.GetConfigurationSetting(string.Empty, "AuthenticationDefinitionPath", defaultPath);
		}

		private static string PersistencePath
		{
			get { return Path.Combine(AuthenticationsPath, "Persistence"); }
		}

		public static IPersistenceHandlerFactory GetHandlerFactory()
		{
			// Creating the directory up front means the sub-path file system below always has an
			// existing root, even on the first save.
			if (!Directory.Exists(PersistencePath))
				Directory.CreateDirectory(PersistencePath);

			// The file systems are stacked: the sub-path layer confines access to PersistencePath
			// and delegates through the logging layer to the base file system. The factory stores
			// data in files with the ".storage" extension.
			SafeIOFileSystem ioFileSystem = new SafeIOFileSystem();
			LoggingFileSystem loggingFileSystem = new LoggingFileSystem(ioFileSystem);
			SubPathFileSystem fileSystem = new SubPathFileSystem(loggingFileSystem, PersistencePath);

			return new JsonFilePersistenceFactory(fileSystem, ".storage");
		}

		public static IDictionary<string, string> Load(string providerInvariantName, string url, string user)
		{
			string scope = GetScope(providerInvariantName, url, user);
			return LoadPersistedValues(providerInvariantName, scope);
		}

		public static void SaveOAuthData(string providerInvariantName, string url, string user, OAuthData oAuthData)
		{
			string scope = GetScope(providerInvariantName, url, user);
			Dictionary<string, string> oAuthValues = new Dictionary<string, string>{
				{ "ClientId", oAuthData.ClientId },
				{ "ClientSecret", oAuthData.ClientSecret },
				{ "AccessToken", oAuthData.AccessToken },
				{ "RefreshToken", oAuthData.RefreshToken },
				};
			SavePersistedValues(providerInvariantName, scope, oAuthValues);
		}

		public static OAuthData LoadOAuthData(string providerInvariantName, string url, string user)
		{
			IDictionary<string, string> values = Load(providerInvariantName, url, user);

			return new OAuthData(
				GetValue(values, "ClientId"),
				GetValue(values, "ClientSecret"),
				GetValue(values, "AccessToken"),
				GetValue(values, "RefreshToken")
			);
		}

		private static string GetValue(IDictionary<string, string> values, string key)
		{
			// A scope that was never saved has no "ClientId" entry, so LoadOAuthData throws here
			// rather than returning empty credentials.
			if (!values.ContainsKey(key))
				throw ErrorHandling.CreateException("Could not find expected persisted authentication value '{0}'!", key);

			return values[key];
		}

		private static IDictionary<string, string> LoadPersistedValues(string providerInvariantName, string scope)
		{
			// Each provider invariant name gets its own handler. Entries of all scopes are loaded,
			// and only those whose scope matches (case-insensitive, current culture) are kept.
			// Null values become empty strings, and two entries with the same local name in one
			// scope would make ToDictionary throw.
			IPersistenceHandler persistencyHandler = GetHandlerFactory().Create(providerInvariantName);
			return persistencyHandler.LoadSafely(new List<KeyValuePair<ScopedKey, object>>())
				.Where(x => x.Key.Scope.Equals(scope, StringComparison.CurrentCultureIgnoreCase))
				.ToDictionary(x => x.Key.LocalName, x => x.Value?.ToString() ?? string.Empty);
		}

		private static void SavePersistedValues(string providerInvariantName, string scope, IDictionary<string, string> values)
		{
			IPersistenceHandler persistencyHandler = GetHandlerFactory().Create(providerInvariantName);

			// The full store is read first because Save writes the whole list. Writing only this
			// scope's values would drop every other scope's entries.
			IDictionary<ScopedKey, string> allValues = persistencyHandler
				.LoadSafely(new List<KeyValuePair<ScopedKey, object>>())
				.ToDictionary(x => x.Key, x => x.Value?.ToString() ?? string.Empty);

			foreach (string propertyName in values.Keys)
			{
				ScopedKey key = new ScopedKey(scope, propertyName);
				allValues[key] = values[propertyName];
			}

			persistencyHandler.Save(allValues.ToList());
		}

		/// <summary>
		/// With url "U", provider "P" and user "bob" the scope is "U;'P' with '[user, bob]'". With
		/// a null or empty user it is just "U;'P'".
		/// </summary>
		private static string GetScope(string providerInvariantName, string url, string user)
		{
			if (!String.IsNullOrEmpty(user))
			{
				user = " with '[user, " + user + "]'";
			}
			return url + ";'" + providerInvariantName + "'" + user;
		}
	}
}
