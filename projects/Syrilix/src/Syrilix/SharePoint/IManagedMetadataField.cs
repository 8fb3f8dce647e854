namespace Syrilix.SharePoint
{
    /// <summary>A managed metadata field, which comes with a hidden note field that holds its text.</summary>
    internal interface IManagedMetadataField
    {
        bool IsFieldMyRelatedNoteField(string fieldInternalName);
    }
}
