/*
 * Builds a FileSystem for a given system type from a root path and connection string options. Get
 * reads the options with their defaults and resolves OAuth tokens, falling back to saved ones for
 * providers with default credentials. It packs everything into a FileSystemConfiguration and hands
 * it to the factory registered for the type. For those same providers it also passes a callback
 * that stores new OAuth data through AuthenticationPersistence under the provider name and user.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
	internal static class FileSystemFactory
	{
		/// <summary>
		/// One factory per supported system type; a type missing from this table, such as
		/// Unspecified, cannot be built.
		/// </summary>
		private static readonly Dictionary<SystemType, IFileSystemFactory> _factories
			= new Dictionary<SystemType, IFileSystemFactory>
			{
				{SystemType.Ftp, new FtpFileSystemFactory()},
				{SystemType.Dropbox, new DropboxFileSystemFactory()},
				{SystemType.GoogleDrive, new GoogleDriveFileSystemFactory()},
				{SystemType.AzureBlobStorage, new AzureBlobStorageFileSystemFactory()},
				{SystemType.Box, new BoxFileSystemFactory()},
				{SystemType.FileSystem, new FileSystemFileSystemFactory()}
			};

		/// <summary>
		/// Only these three providers have default credentials; other types neither load stored
		/// tokens nor save new ones.
		/// </summary>
		private static readonly Dictionary<SystemType, ProviderDefaultCredentials> _systemDefaultCredentials = new Dictionary<SystemType, ProviderDefaultCredentials>
		{
			[SystemType.Dropbox] = new ProviderDefaultCredentials("Syrilix.Dropbox.Provider", "<DROPBOX_CLIENT_ID>", "<DROPBOX_CLIENT_SECRET>", true),
			[SystemType.GoogleDrive] = new ProviderDefaultCredentials("Syrilix.GoogleDrive.Provider", "<GOOGLE_CLIENT_ID>", "<GOOGLE_CLIENT_SECRET>", false),
			[SystemType.Box] = new ProviderDefaultCredentials("Syrilix.Box.Provider", "<BOX_CLIENT_ID>", "<BOX_CLIENT_SECRET>", false)
		};

		public static FileSystem Get(SystemType systemType, string rootPath, ConnectionStringParser parser)
		{
			if (systemType == SystemType.Unspecified)
			{
				var Exception = ErrorHandling.CreateException("The system type is unspecified!");
				throw Exception;
			}

			// Option values are compared exactly. Only "Hidden" turns on hidden files, and only
			// "Recursive" (also the default for FileGetMode) turns on recursion; any other
			// spelling or case means off.
			var showHiddenFiles = (parser.GetValue("FilesToInclude", "Visible") == "Hidden");
			// bool.Parse accepts only "true" or "false", ignoring case and surrounding white
			// space, and throws FormatException on anything else; IncludeFolders below behaves the
			// same.
			var retrieveDirectorySizes = bool.Parse(parser.GetValue("IncludeDirectorySize", "false"));
			var filenameFilter = parser.GetValue("FilenameFilter", "*");

			// Since the Common-Controls call the parser with this syntax (with two-arguments) I have to keep this syntax.
			// To determine if a string is empty, we can use string.Empty directly
			var refreshToken = parser.GetValue("RefreshToken", string.Empty);
			var accessToken = parser.GetValue("AccessToken", string.Empty);
			var clientId = parser.GetValue("ClientId", string.Empty);
			var clientSecret = parser.GetValue("ClientSecret", string.Empty);

			var userName = parser.GetValue("User", string.Empty);

			var oAuthData = GetOAuthData(systemType, userName, refreshToken, clientId, clientSecret, accessToken);
			
			var childRetrieval = new ChildRetrieval
			{
				Filter = filenameFilter,
				IncludeHidden = showHiddenFiles,
				RetrieveDirectorySizes = retrieveDirectorySizes
			};

			var configuration = new FileSystemConfiguration
			{
				Path = rootPath,
				UserName = userName,
				Password = parser.GetValue("Password", string.Empty),
				IncludeFolders = bool.Parse(parser.GetValue("IncludeFolders", "true")),
				Recursive = (parser.GetValue("FileGetMode", "Recursive") == "Recursive"),
				Protocol = parser.GetValue("DefaultEndpointsProtocol", string.Empty),
				EndpointSuffix = parser.GetValue("EndpointSuffix", string.Empty),
				Container = parser.GetValue("Collection", string.Empty),
				ChildRetrieval = childRetrieval,
				OAuthData = oAuthData
			};

			if (!_factories.TryGetValue(systemType, out var Factory))
			{
				var exception = ErrorHandling.CreateException($"Could not find factory for system type '{systemType}'!");

				throw exception;
			}

			// Types without default credentials get a callback that does nothing.
			var newOAuthDataAction = new Action<OAuthData>(_ => { });
			if (_systemDefaultCredentials.TryGetValue(systemType, out var defaultCredential))
			{
				newOAuthDataAction = (newOAuthData) => AuthenticationPersistence.SaveOAuthData(defaultCredential.ProviderInvariantName, "", userName, newOAuthData);
			}

			var fileSystem = Factory.Create(configuration, newOAuthDataAction);

			return fileSystem;
		}

		private static OAuthData GetOAuthData(SystemType systemType, string userName, string refreshToken, string clientId, string clientSecret, string accessToken)
		{
			var oAuthData = new OAuthData(clientId, clientSecret, accessToken, refreshToken);

			// If the given app or refresh token are missing, we can just reuse the one that we used last time
			if (string.IsNullOrWhiteSpace(refreshToken) == false || _systemDefaultCredentials.TryGetValue(systemType, out var defaultCredential) == false)
			{
				return oAuthData;
			}

			var loadedOAuthData = AuthenticationPersistence.LoadOAuthData(defaultCredential.ProviderInvariantName, "", userName);

			return oAuthData.Merge(loadedOAuthData);
		}
	}
}
