/*
 * Stream source tied to a file name. Open always returns a new empty memory stream, and Length is
 * never set, so it stays 0. The string form is the fixed text Binary, and parsing stores the input
 * as the file name.
 */
using System.IO;
using Syrilix.CloudConnector.Common;
using Syrilix.Common.Interfaces;

namespace Syrilix.Data.Synchronization.Base
{
    public class FileReference : IStreamSource, ISaveAsString, IFileReference
    {
        public FileReference()
        {
        }

        public FileReference(string fileName)
        {
            FileName = fileName;
        }

        private string FileName { get; set; }

        public long Length { get; private set; }

        public Stream Open()
        {
            return new MemoryStream();
        }

        public string ToStringRepresentation()
        {
            return "Binary";
        }

        public void FromStringRepresentation(string data)
        {
            FileName = data;
        }
    }
}
