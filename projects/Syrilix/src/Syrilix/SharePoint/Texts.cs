/*
 * Holds the message texts as composite format strings. The {n} placeholders are filled in order by
 * the caller. Passing fewer arguments than the highest index needs makes string.Format throw a
 * FormatException.
 */
namespace Syrilix.SharePoint
{
    /// <summary>The messages of the SharePoint client; placeholders as their callers fill them.</summary>
    internal static class Texts
    {
        public const string AuthenticationInfoMessage = "Authentication: {0}";
        public const string ConnectingToSharePointMessage = "Connecting to SharePoint '{0}'...";
        public const string SuccessfullyConnectedMessage = "Successfully connected to SharePoint '{0}'.";
        /// <summary>
        /// Takes four arguments: the address, then the server's answer in {1} and {2}, then further
        /// text in {3}.
        /// </summary>
        public const string HttpConnectionErrorMessage = "Could not connect to SharePoint '{0}': the server answered {1} ({2}). {3}";
        /// <summary>
        /// Has no placeholders, so it can be used as it stands.
        /// </summary>
        public const string NotConnectedErrorMessage = "There is no connection to SharePoint. Connect first.";
        public const string ListNotFoundErrorMessage = "The list '{0}' was not found on the web '{1}'.";
        /// <summary>
        /// {0} is the item ID, {1} the list and {2} the web, in the same order as
        /// ListNotFoundErrorMessage after the ID.
        /// </summary>
        public const string ListItemNotFoundErrorMessage = "The item with ID {0} was not found in the list '{1}' of the web '{2}'.";
        /// <summary>
        /// {1} follows the quoted name with no space. ViewMessageFragment begins with a space and
        /// fits there; an empty string leaves only the name.
        /// </summary>
        public const string ReadingSharePointListMessage = "Reading the SharePoint list '{0}'{1}...";
        /// <summary>
        /// Uses the same {1} slot as ReadingSharePointListMessage.
        /// </summary>
        public const string ListDefinitionReadMessage = "The definition of the SharePoint list '{0}'{1} has been read.";
        public const string ViewMessageFragment = " (view '{0}')";
        public const string SharePointReservedFolderNameErrorMessage = "The path '{0}' contains a folder name that SharePoint reserves for itself.";
        /// <summary>
        /// {0} is the link as given and {1} the form it is written in.
        /// </summary>
        public const string InvalidUrlProtocolWarningMessage = "The link '{0}' has no protocol; it is written as '{1}'.";
        public const string TruncatedFieldNameWarningMessage = "The field name '{0}' is too long and has been shortened; its display name is '{1}'.";
        /// <summary>
        /// Five arguments; {4} takes the error after the colon, as do the last slots of the user
        /// and group messages below.
        /// </summary>
        public const string LookupValueNotResolvedTraceMessage = "The lookup value could not be resolved on '{0}' (list '{1}', field '{2}', value '{3}'): {4}";
        public const string UserNameNotResolvedTraceMessage = "The user '{0}' could not be resolved on '{1}': {2}";
        /// <summary>
        /// The ID variants differ from the name variants only in their wording.
        /// </summary>
        public const string UserIdNotResolvedTraceMessage = "The user with ID {0} could not be resolved on '{1}': {2}";
        public const string UserOrGroupNameNotResolvedWarningMessage = "Neither a user nor a group named '{0}' was found on '{1}': {2}";
        public const string UserOrGroupIdNotResolvedWarningMessage = "Neither a user nor a group with ID {0} was found on '{1}': {2}";
        public const string ReadManagedMetadataFieldSchemaErrorMessage = "The schema of the managed metadata field '{0}' could not be read.";
        public const string ErrorReadingManagedMetadataField = "The managed metadata field '{0}' could not be read.";
        public const string ReadMetadataValueErrorMessage = "A value of the managed metadata field '{0}' could not be read.";
        public const string CreateManagedMetadataValuePathErrorMessage = "The path of the term '{0}' could not be built.";
        /// <summary>
        /// {0} is the label, {1} its parent and {2} the field;
        /// MetadataValueWithLabelNotFoundErrorMessage uses the same order.
        /// </summary>
        public const string MetadataValueNotUniqueWarningMessage = "The term label '{0}' (parent '{1}') is not unique in the term set of the field '{2}'.";
        public const string MetadataValueWithLabelNotFoundErrorMessage = "No term with the label '{0}' (parent '{1}') was found in the term set of the field '{2}'.";
        /// <summary>
        /// {0} is the original file, {1} the stored name and {2} the reason.
        /// </summary>
        public const string FileHasBeenZippedOnUpload = "The file '{0}' was uploaded zipped as '{1}': {2}";
        public const string ErrorUrlForZippedFileCreation = "The URL '{0}' cannot be given the zip suffix '{1}'.";
        /// <summary>
        /// {0} is the entry count found.
        /// </summary>
        public const string ErrorWrongNumberOfEntriesInZipFile = "The zip file holds {0} entries instead of one ({1}).";
    }

    /// <summary>The messages of the SharePoint data provider.</summary>
    internal static class ProviderTexts
    {
        /// <summary>
        /// Has no placeholders.
        /// </summary>
        public const string AutoZippingNotSupportedWarningMessage = "AutoZipping is not supported by this SharePoint version and is switched off.";
        /// <summary>
        /// {1} takes the files the folder still holds.
        /// </summary>
        public const string CannotDeleteFolderThatContainsFiles = "The folder '{0}' cannot be deleted because it still contains files ({1}).";
        /// <summary>
        /// Has no placeholders.
        /// </summary>
        public const string DuplicateValuesForFilePath = "Several rows have the same value in the column 'FilePath'.";
        public const string InvalidConnectionTypeErrorMessage = "The connection of type '{0}' is not a SharePoint connection.";
        public const string InvalidUrlComponentErrorMessage = "The URL '{0}' is not a valid SharePoint address.";
        /// <summary>
        /// Has no placeholders.
        /// </summary>
        public const string NoTablesErrorMessage = "No tables were given to fill.";
    }
}
