namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    /// <summary>Base of the stored field mapping (MappingXml holds all of its behaviour).</summary>
    public abstract class FieldMappingXml
    {
    }
}
