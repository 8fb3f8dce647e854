/*
 * Builds the blob file system from configuration, with UserName and Password supplying the account
 * name and key. The client constructor contacts the service, so Create throws when the account or
 * container is unreachable; the OAuth callback is unused.
 */
using Syrilix.Data.Synchronization.Common;
using System;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> storeOAuthData)
        {
            var client = new AzureBlobStorageClient(configuration.Protocol, configuration.UserName, configuration.Password, configuration.EndpointSuffix, configuration.Container);
            return new AzureBlobStorageFileSystem(client, configuration.Path, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
