using System;
using Syrilix.CloudConnector.Common;
using Microsoft.SharePoint.Client;
using System.IO;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Read-only field that gives a file's name without its extension, or a folder's leaf name
    /// after unescaping.
    /// </summary>
    internal class FileNameField : FieldDefinition
    {
        private readonly List _list;
        private readonly string _folder;
        private readonly bool _unescapePaths;
        private readonly SharePointClientContext _context;
        private readonly PathUtility _pathUtility = PathUtility.Url;

        public FileNameField(SharePointClientContext context, List list, string folder, bool unescapePaths)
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
            get { return "FileName"; }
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
            var fileRef = listItem["FileRef"] as string ?? string.Empty;
            var listServerRelativeUrl = _list.RootFolder.ServerRelativeUrl;
            // The sync root is the list root folder plus the configured subfolder; subPath is
            // relative to it.
            var folderServerRelativeUrl = _pathUtility.Combine(listServerRelativeUrl, _folder);
            var subPath = _pathUtility.RemoveSubPathFromStart(folderServerRelativeUrl, fileRef);
            NamingRestrictionEnforcer unescaper = NamingRestrictionEnforcer.Empty;
            if (_unescapePaths)
            {
                unescaper = new SharePointNamingRestrictionEnforcer(_context.ServerLibraryVersion);
            }

            if (listItem.IsFolder())
            {
                // Folders are unescaped on the relative subPath before the leaf is taken.
                var path = unescaper.UnescapeFolder(subPath);
                return _pathUtility.GetLeafName(path);
            }
            // Files are read straight from FileRef; "report.v2.docx" gives "report.v2" because
            // only the last extension is dropped.
            var fileName = Path.GetFileNameWithoutExtension(_pathUtility.GetLeafName(fileRef));

            return unescaper.UnescapeFile(fileName);
        }
    }
}
