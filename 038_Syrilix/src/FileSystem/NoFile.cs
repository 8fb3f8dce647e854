/*
 * Stands for missing file content: empty name, zero size, and a new empty stream on each Open.
 */
using System.IO;
using Syrilix.Common.Interfaces;

namespace Syrilix.FileSystem
{
    class NoFile : IFileReference
    {
        public string FileName
        {
            get { return string.Empty; }
        }

        public long FileSize
        {
            get { return 0; }
        }

        public Stream Open()
        {
            return new MemoryStream();
        }
    }
}
