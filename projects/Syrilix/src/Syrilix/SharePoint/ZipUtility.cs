using System.IO;
using System.IO.Compression;

namespace Syrilix.SharePoint
{
    /// <summary>Packs one file into a zip archive, as uploads of blocked file types are sent.</summary>
    internal static class ZipUtility
    {
        /// <summary>A readable stream, at its start, of a zip archive holding the content under the entry name.</summary>
        public static Stream Zip(string entryName, Stream content)
        {
            var result = new MemoryStream();
            using (var archive = new ZipArchive(result, ZipArchiveMode.Create, true))
            using (var entry = archive.CreateEntry(entryName).Open())
            {
                content.CopyTo(entry);
            }
            result.Position = 0;
            return result;
        }
    }
}
