/*
 * Creates a Dropbox-backed file system from a client built on the configuration's OAuth data, plus
 * its child-retrieval, folder-inclusion and recursion settings.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    public class DropboxFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> oauthRefreshAction)
        {
            var client = new DropboxClient(configuration.OAuthData);

            return new DropboxFileSystem(client, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
