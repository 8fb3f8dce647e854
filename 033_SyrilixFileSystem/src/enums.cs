/*
 * Lists field access levels and storage system kinds. Unspecified is zero, so it is the enum's
 * default value.
 */
namespace Syrilix.FileSystem
{
    public enum FieldAvailability
    {
        Full,
        ReadOnly,
        None
    }

    public enum SystemType
    {
        Unspecified,
        FileSystem,
        Ftp,
        Dropbox,
        GoogleDrive,
        AzureBlobStorage,
        Box
    }
}
