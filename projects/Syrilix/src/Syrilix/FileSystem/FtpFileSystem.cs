/*
 * Maps relative paths to FtpElements under one root URL without contacting the server. Whether an
 * element is a file or a folder depends only on which getter is called, and its size is passed as
 * null so it is fetched when first needed.
 */
using System.Net;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A folder on an FTP server. FTP keeps no creation time and dates cannot be set.
    /// </summary>
    public class FtpFileSystem : FileSystem
    {
        private readonly string _rootUrl;
        private readonly NetworkCredential _credentials;
        private readonly ChildRetrieval _childRetrieval;

        public FtpFileSystem(string rootUrl, NetworkCredential credentials, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
            : base(rootUrl, includeFolders, recursive)
        {
            _rootUrl = rootUrl;
            _credentials = credentials;
            _childRetrieval = childRetrieval;
        }

        /// <summary>
        /// Matches FtpElement: it has no creation time, and it ignores any date written to it.
        /// </summary>
        public override FieldAvailability GetCreatedAvailability() => FieldAvailability.None;

        public override FieldAvailability GetLastChangedAvailability() => FieldAvailability.ReadOnly;

        public override IElement GetDirectory(string relativePath) => new FtpElement(_credentials, _rootUrl, Combine(relativePath), true, null, _childRetrieval);

        public override IElement GetFile(string relativePath) => new FtpElement(_credentials, _rootUrl, Combine(relativePath), false, null, _childRetrieval);

        private string Combine(string relativePath)
        {
            relativePath = (relativePath ?? string.Empty).Replace('\\', '/').Trim('/');
            return relativePath.Length == 0 ? _rootUrl : _rootUrl + "/" + relativePath;
        }
    }
}
