/*
 * Uploads a file in one request through VersionDependentSharePointApi.AddFile, executes the query
 * at once, and returns the path it was given.
 */
using System.IO;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class ContentStreamUploader : IUploader
    {
        private readonly List _list;

        public ContentStreamUploader(List list)
        {
            _list = list;
        }

        public string UploadFile(string filePath, Stream fileContents)
        {
            VersionDependentSharePointApi.AddFile(_list, filePath, fileContents);
            _list.Context.ExecuteQuery();
            return filePath;
        }
    }
}
