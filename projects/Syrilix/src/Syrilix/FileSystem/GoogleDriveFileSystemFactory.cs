/*
 * Turns a file system configuration into a Google Drive file system. The stored OAuth client and
 * token values build the client, and the configured path and listing options are handed to the
 * file system.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    public class GoogleDriveFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> saveOAuthData)
        {
            var oAuthData = configuration.OAuthData;
            var client = new GoogleDriveClient(oAuthData.ClientId, oAuthData.ClientSecret, oAuthData.AccessToken, oAuthData.RefreshToken);

            return new GoogleDriveFileSystem(client, configuration.Path, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
