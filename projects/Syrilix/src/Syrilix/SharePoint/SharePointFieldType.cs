namespace Syrilix.SharePoint
{
    /// <summary>
    /// The kinds of SharePoint fields: the client library's field kinds (parsed by name from them) and
    /// ManagedMetadata for taxonomy fields.
    /// </summary>
    public enum SharePointFieldType
    {
        Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed,
        Threading, Guid, MultiChoice, GridChoice, Calculated, File, Attachments, User, Recurrence, CrossProjectLink,
        ModStat, Error, ContentTypeId, PageSeparator, ThreadIndex, WorkflowStatus, AllDayEvent, WorkflowEventType,
        Geolocation, OutcomeChoice, MaxItems, ManagedMetadata
    }
}
