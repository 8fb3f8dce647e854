/*
 * Reads a whole file from an IFileSystem as text, disposing both the stream and the reader.
 */
using System.IO;

namespace Syrilix.Common
{
    public static class FileSystemExtensions
    {
        public static string ReadAsString(this IFileSystem fileSystem, string path)
        {
            using (var read = fileSystem.Read(path))
            {
                using (var reader = new StreamReader(read))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
