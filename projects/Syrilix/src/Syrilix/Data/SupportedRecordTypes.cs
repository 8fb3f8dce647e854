namespace Syrilix.Data
{
    /// <summary>
    /// Which kinds of records a provider serves: document libraries, lists, or both.
    /// </summary>
    public enum SupportedRecordTypes
    {
        All,
        DocumentLibraries,
        Lists,
        // Names the providers use for the same settings.
        DocumentAndListItem = All,
        DocumentOnly = DocumentLibraries
    }
}
