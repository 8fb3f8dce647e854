using System;
using System.IO;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// A file or folder on its way to (or out of) the library: the outcome of its last attempt, the item ID it
    /// got, and how often it failed.
    /// </summary>
    public class UploadState
    {
        private readonly FileSystemElement _element;

        private UploadState(FileSystemElement element, int id)
        {
            _element = element;
            Id = id;
        }

        public static UploadState Create(FileSystemElement element, int id = -1) => new UploadState(element, id);

        public string Path => _element.Path;
        public long Size => _element.Size;
        public int Id { get; private set; }
        public bool Success { get; private set; }
        public Exception Error { get; private set; }
        public int ErrorCount { get; private set; }

        public Stream Open() => _element.Open();

        public void Succeed(int id)
        {
            Id = id;
            Success = true;
            Error = null;
        }

        public void Fail(Exception error)
        {
            Success = false;
            Error = error;
            ErrorCount++;
        }

        public override string ToString() => _element.ToString();
    }
}
