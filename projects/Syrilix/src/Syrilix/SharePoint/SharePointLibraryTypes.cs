namespace Syrilix.SharePoint
{
    /// <summary>The list templates (BaseTemplate numbers) that are document libraries.</summary>
    public enum SharePointLibraryTypes
    {
        DocumentLibrary = 101,
        XmlFormLibrary = 115,
        PictureLibrary = 109,
        WebPageLibrary = 119,
        DataConnectionLibrary = 130,
        HelpLibrary = 151,
        MySiteDocumentLibrary = 700,
        AssetLibrary = 851
    }
}
