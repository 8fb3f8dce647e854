namespace Syrilix.SharePoint
{
    /// <summary>Whether a SharePoint list is a plain list or a document library; the callers use both sets of names.</summary>
    public enum ListType
    {
        List = 0,
        GenericList = List,
        DocumentLibrary = 1,
        Document = DocumentLibrary,
        Library = DocumentLibrary
    }
}
