/*
 * Builds a BoxClient from the configured OAuth data and child options, with saveOAuthData
 * receiving refreshed tokens, then wraps it in a BoxFileSystem.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    public class BoxFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(
            FileSystemConfiguration configuration, 
            Action<OAuthData> saveOAuthData)
        {
            BoxClient client = new BoxClient(
                configuration.OAuthData,
                saveOAuthData, 
                configuration.ChildRetrieval);
            return new BoxFileSystem(client, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
