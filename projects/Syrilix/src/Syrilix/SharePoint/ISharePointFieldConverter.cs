namespace Syrilix.SharePoint
{
    /// <summary>Converts a field's values between the connector's form and the SharePoint client's form.</summary>
    internal interface ISharePointFieldConverter
    {
        object ConvertToSharePoint(SharePointFieldDefinition field, object value);
        object ConvertFromSharePoint(SharePointFieldDefinition field, object value);
    }
}
