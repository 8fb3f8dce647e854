using System;
using System.Net;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// Creates the file system of a folder on an FTP server; the root path is an ftp:// address.
    /// </summary>
    public class FtpFileSystemFactory : IFileSystemFactory
    {
        public FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> saveOAuthData)
        {
            var credentials = new NetworkCredential(configuration.UserName, configuration.Password);
            return new FtpFileSystem(configuration.Path.TrimEnd('/'), credentials, configuration.ChildRetrieval, configuration.IncludeFolders, configuration.Recursive);
        }
    }
}
