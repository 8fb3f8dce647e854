using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// The content of a local file, opened only when read. A folder has no content.
    /// </summary>
    public class FileReference : IStreamSource, ISaveAsString
    {
        public FileReference(string fileName, bool isFolder, long length)
        {
            FileName = fileName;
            IsFolder = isFolder;
            Length = length;
        }

        /// <summary>The absolute path of the file.</summary>
        public string FileName { get; private set; }

        public bool IsFolder { get; }

        public long Length { get; }

        public Stream Open()
        {
            if (IsFolder)
            {
                return new MemoryStream();
            }

            return new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        public string ToStringRepresentation() => "Binary";

        public void FromStringRepresentation(string data)
        {
        }

        public override string ToString() => FileName;
    }
}
