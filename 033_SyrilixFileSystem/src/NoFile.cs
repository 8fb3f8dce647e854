/*
 * Provides zero-length content, as an empty stream, for rows that carry no file content.
 */
using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    internal class NoFile : IStreamSource
    {
        public long Length => 0;

        public Stream Open()
        {
            return new MemoryStream();
        }
    }
}
