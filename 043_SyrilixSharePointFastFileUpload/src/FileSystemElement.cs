using System;
using System.IO;
using static Syrilix.Common.PathUtility;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Provides a base abstraction for all file system elements.
    /// </summary>
    public class FileSystemElement
    {
        #region fields

        private readonly Func<Stream> _streamSource;
        private string _path;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="streamSource">The function providing a new or existing file stream</param>
        /// <param name="size">The size of the file stream</param>
        public FileSystemElement(string path, Func<Stream> streamSource, long size)
        {
            _streamSource = streamSource;
            this.Path = path;
            // Stored as given and never checked against the stream, so zero or a negative value
            // makes HasContent false.
            this.Size = size;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the path of the element.
        /// </summary>
        public string Path
        {
            get { return _path; }
            // Every assignment, including the constructor's, stores the result of Url.Format, so
            // Path can differ from the string passed in.
            protected set { _path = Url.Format(value); }
        }

        /// <summary>
        /// Gets the size of the element.
        /// </summary>
        public long Size { get; }

        /// <summary>
        /// Gets whether the element has content.
        /// </summary>
        public bool HasContent => Size > 0;

        #endregion

        #region methods

        /// <summary>
        /// Opens the file stream.
        /// </summary>
        /// <returns>Returns a file stream</returns>
        public Stream Open()
        {
            // Nothing is cached: each call runs the source again. The constructor accepts null
            // here, which makes this throw NullReferenceException.
            return _streamSource.Invoke();
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// Returns a human-readable version of the element.
        /// </summary>
        /// <returns>Returns the path of the element</returns>
        public override string ToString()
        {
            return $"Item '{this.Path}'";
        }

        #endregion
    }
}
