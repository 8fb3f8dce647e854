namespace Syrilix.FileSystem
{
    /// <summary>
    /// The provider's message texts; each is a composite format string.
    /// </summary>
    internal static class Syrilix_FileSystem_Provider_Texts
    {
        /// <summary>{0}: the root path.</summary>
        internal static string InvalidPathErrorMessage => "The path '{0}' does not exist or is not accessible!";

        /// <summary>{0}: the index asked for, {1}: the number of columns.</summary>
        internal static string InvalidIndexErrorMessage => "The column index {0} is out of range; there are {1} columns.";

        /// <summary>{0}: the folder path, {1}: what it still holds (e.g. "2 files and 1 folder").</summary>
        internal static string CannotDeleteFolderThatContainsFiles => "The folder '{0}' cannot be deleted, because it still contains {1}.";
    }
}
