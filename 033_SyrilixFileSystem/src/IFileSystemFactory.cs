/*
 * Builds a FileSystem from a configuration, with a callback that receives OAuth data to save.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
    public interface IFileSystemFactory
    {
        FileSystem Create(FileSystemConfiguration configuration, Action<OAuthData> saveOAuthData);
    }
}
