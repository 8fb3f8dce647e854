using System;
using Syrilix.CloudConnector.Common;
using Microsoft.SharePoint.Client;
using System.IO;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Read-only field that exposes just the extension of a file item, and an empty string for
    /// folders.
    /// </summary>
    internal class FileExtensionField : FieldDefinition
    {
        private readonly List _list;
        private readonly string _folder;
        private readonly bool _unescapePaths;
        private readonly SharePointClientContext _context;
        private readonly PathUtility _pathUtility = PathUtility.Url;

        public FileExtensionField(SharePointClientContext context, List list, string folder, bool unescapePaths)
        {
            _list = list;
            _folder = folder;
            _unescapePaths = unescapePaths;
            _context = context;
        }

        /// <summary>
        /// Gets the type of the data this fieldDefinition converts.
        /// </summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the name of the internal SharePoint field that is synchronized to this fieldDefinition.
        /// </summary>
        /// <value>The name of the share point.</value>
        public override string Name
        {
            get { return "FileExtension"; }
        }

        /// <summary>
        /// Gets a value indicating whether the value of this FieldDefinition is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the value from the source element.
        /// </summary>
        /// <param name="listItem">The source element from which the value should be obtained.</param>
        /// <returns>The value contained in the source element.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A missing or non-string FileRef becomes empty, so the extension lookup below gets an
            // empty path.
            var fileRef = listItem["FileRef"] as string ?? string.Empty;
            // The Empty enforcer is used when unescaping is off, so UnescapeFile is called either
            // way.
            NamingRestrictionEnforcer unescaper = NamingRestrictionEnforcer.Empty;
            if (_unescapePaths)
            {
                // The enforcer is built from the server version, so its escape rules match that
                // server.
                unescaper = new SharePointNamingRestrictionEnforcer(_context.ServerLibraryVersion);
            }
            if (listItem.IsFolder())
            {
                return string.Empty;
            }
            // Path.GetExtension keeps the leading dot, giving ".docx" for "a.docx" and an empty
            // string when there is no dot.
            var extension = Path.GetExtension(_pathUtility.GetLeafName(fileRef));

            return unescaper.UnescapeFile(extension);
        }
    }
}
