using System.IO;

namespace Syrilix.SharePoint
{
    /// <summary>Puts a file's content at a path of a document library and returns the path it was stored under.</summary>
    internal interface IUploader
    {
        string UploadFile(string filePath, Stream fileContents);
    }
}
