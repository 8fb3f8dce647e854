using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// Creates the file system of a local (or mounted network) folder.
    /// </summary>
    public class FileSystemFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> saveOAuthData)
        {
            return new LocalFileSystem(configuration.Path, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
