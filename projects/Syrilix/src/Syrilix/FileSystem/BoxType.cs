namespace Syrilix.FileSystem
{
    /// <summary>
    /// The kinds of Box items, named as the service's "type" values (matched ignoring case).
    /// </summary>
    public enum BoxType
    {
        File,
        Folder,
        Web_Link
    }
}
