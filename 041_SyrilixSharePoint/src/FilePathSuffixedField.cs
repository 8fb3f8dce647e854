using System;
using System.IO;
using System.Text.RegularExpressions;
using Syrilix.NamingEnforcing;
using Syrilix.CloudConnector.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Exposes the conflict suffix captured by FileNameSuffixRegex from the file path as its own
    /// field.
    /// </summary>
    internal class FilePathSuffixedField : FieldDefinition
    {
        private readonly FilePathField _filePathField;

        public FilePathSuffixedField(FilePathField filePathField)
        {
            _filePathField = filePathField;
        }

        /// <summary>
        /// Gets the type of the data this fieldDefinition converts.
        /// </summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get { return typeof (string); }
        }

        /// <summary>
        /// Gets the name of the internal SharePoint field that is synchronized to this fieldDefinition.
        /// </summary>
        /// <value>The name of the share point.</value>
        public override string Name
        {
            get { return "ConflictRole"; }
        }

        /// <summary>
        /// Gets the value from the source element.
        /// </summary>
        /// <param name="listItem">The source element from which the value should be obtained.</param>
        /// <returns>The value contained in the source element.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A null path becomes empty, so the regex never sees null.
            var path = _filePathField.GetValue(listItem) as string ?? String.Empty;
            var match = Constants.FileNameSuffixRegex.Match(path);
            if (match.Success)
            {
                // Group 1 holds the suffix value; when there is no match the field reads as empty.
                return match.Groups[1].Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Determines whether the source element has been initially loaded from SharePoint.
        /// This method can be used to determine whether the Get method will return useful data or not.
        /// </summary>
        /// <param name="listItem">The source element to check.</param>
        /// <returns><c>true</c> if the source element contains data from the SharePoint; otherwise, <c>false</c>.</returns>
        public override bool IsLoaded(Microsoft.SharePoint.Client.ListItem listItem)
        {
            return _filePathField.IsLoaded(listItem);
        }

        /// <summary>
        /// Sets the specified value to the field.
        /// </summary>
        /// <param name="listItem">The source element to which the value should be set.</param>
        /// <param name="value">The value that should be set. Must be the same type as <see cref="P:Syrilix.SyncEngine.FieldDefinition.DataType" />.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            var path = _filePathField.GetValue(listItem) as string ?? String.Empty;
            // Any earlier suffix is removed first so suffixes never pile up.
            path = Constants.FileNameSuffixRegex.Replace(path, String.Empty);

            var allowedLength = VersionDependentSharePointApi.GetMaxNameLength(listItem.Context.ServerLibraryVersion);

            var extraStr = string.Empty;

            if (!string.IsNullOrEmpty(value as string))
            {
                // Null or empty values add nothing; the value "3" gives " (L2CC-3)", which is 9
                // characters.
                extraStr = string.Format(" (L2CC-{0})", value);
            }

            // The limit is cut by the suffix length so the name stays within the maximum once the
            // suffix is added. For example, a limit of 128 becomes 119 for " (L2CC-3)".
            allowedLength -= extraStr.Length;

            var trimmedPath = new FileNameWithExtensionLengthEnforcer(allowedLength, '/').Enforce(path, string.Empty);

            var filePath = FilePath.Create(trimmedPath, '/');

            // The suffix goes on the file name part of the path object.
            filePath.FileName += extraStr;

            _filePathField.SetValue(listItem, filePath.ToString());
        }
    }
}
