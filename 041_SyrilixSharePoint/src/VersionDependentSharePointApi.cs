using System.Linq;
using Microsoft.SharePoint.Client;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Provides a centralized location for the abstraction over the differences between the SharePoint versions.
    /// </summary>
    public static class VersionDependentSharePointApi
    {
        /// <summary>
        /// Order here does not matter; GetApi sorts by MinVersion. Each MinVersion should stay
        /// distinct so that the highest match is unambiguous.
        /// </summary>
        private static readonly IEnumerable<IVersionDependentSharePointApi> _availableApis = new IVersionDependentSharePointApi[]
        {
            new SharePoint2016Api(),
            new SharePointOnlineApi(),
            new SharePointApi2013(),
            new SharePointApiBefore2013() 
        };

        /// <summary>
        /// Adds the File.
        /// </summary>
        /// <param name="list">The current list</param>
        /// <param name="path">The relative path to the folder where the file should be created</param>
        /// <param name="content">The filestream where the file can be obtained</param>
        public static void AddFile(List list, string path, Stream content)
        {
            // The variant is chosen from the server library version reported by the list's
            // context.
            GetApi(list.Context.ServerLibraryVersion).AddFile(list, path, content);
        }

        /// <summary>
        /// Adds the folder.
        /// </summary>
        /// <param name="list">The list to which the folder should be added.</param>
        /// <param name="absoluteParentPath">The (absolute) path to the parent folder</param>
        /// <param name="folderName">The folders name</param>
        /// <returns>A ListItem that represents the folder</returns>
        public static Microsoft.SharePoint.Client.ListItem AddFolder(List list, string absoluteParentPath, string folderName)
        {
            return GetApi(list.Context.ServerLibraryVersion).AddFolder(list, absoluteParentPath, folderName);
        }

        /// <summary>
        /// Gets the part of the url that is important for calculating the maximal url length.
        /// </summary>
        /// <param name="sharePointVersion">The share point version.</param>
        /// <param name="url">The current url.</param>
        /// <returns>The part of the url that is important for calculating the maximal url length.</returns>
        public static string GetUrlPartSignificantForMaxLength(System.Version sharePointVersion, string url)
        {
            // The part taken depends on the version, so length checks must pass the same version
            // used for the limits.
            return GetApi(sharePointVersion).GetUrlPartSignificantForMaxLength(url);
        }

        /// <summary>
        /// Returns the variant with the highest MinVersion not above the version. For example,
        /// 16.0.8405.1236 or later gives the Online variant and 15.0.x gives the 2013 variant. Last
        /// throws when no MinVersion is at or below the version, for example a null version or one
        /// below every entry.
        /// </summary>
        public static IVersionDependentSharePointApi GetApi(System.Version version)
        {
            // Where runs before OrderBy, so only matching variants are sorted and Last takes the
            // highest of them.
            return _availableApis.Where(x => version >= x.MinVersion).OrderBy(x => x.MinVersion).Last();
        }

        public static bool UploadFilesViaHttp(System.Version version, long fileSize)
        {
            return GetApi(version).UploadFilesViaHttp(fileSize);
        }

        public static bool DownloadFilesViaDownloadAspx(System.Version version, long fileSize)
        {
            return GetApi(version).DownloadFilesViaDownloadAspx(fileSize);
        }

        public static Microsoft.SharePoint.Client.File GetFile(Microsoft.SharePoint.Client.ClientContext context, string fileRef)
        {
            // Goes through the context overload, which reads ServerLibraryVersion.
            return GetApi(context).GetFile(context, fileRef);
        }

        public static ListItem AddItem(List list, string itemPath)
        {
            return GetApi(list).AddItem(list, itemPath);
        }

        public static void MoveTo(Microsoft.SharePoint.Client.File file, string targetPath)
        {
            // The version comes from the file's own context, so the file must belong to a context
            // whose version is set.
            GetApi(file).MoveTo(file, targetPath);
        }

        public static Folder GetFolder(Microsoft.SharePoint.Client.Web web, string url)
        {
            return GetApi(web).GetFolder(web, url);
        }

        /// <summary>
        /// Gets the maximum name length in the share point version.
        /// Based on https://support.office.com/en-us/article/invalid-file-names-and-file-types-in-onedrive-and-sharepoint-64883a5d-228e-48f5-b3d2-eb39e07630fa?CorrelationId=5075f2b5-1d4f-46d2-9001-f096b6d85c91&ui=en-US&rs=en-US&ad=US#TOCTNTL045
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>The maximum name length for a file URL, including the domain.</returns>
        public static int GetMaxNameLength(System.Version version)
        {
            // Both limits are read from the same selected variant, so a version change moves both
            // together.
            return GetApi(version).MaxNameLength;
        }

        /// <summary>
        /// Gets the maximum url length in the share point version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>The maximum file name and path length for a file.</returns>
        public static int GetMaxUrlLength(System.Version version)
        {
            return GetApi(version).MaxUrlLength;
        }

        public static IVersionDependentSharePointApi GetApi(ClientRuntimeContext context)
        {
            // Needs ServerLibraryVersion to be set on the context, which normally happens after a
            // request has run.
            return GetApi(context.ServerLibraryVersion);
        }

        public static IVersionDependentSharePointApi GetApi(ClientObject clientObject)
        {
            // A ClientObject overload, so lists, files and webs resolve through their owning
            // context.
            return GetApi(clientObject.Context.ServerLibraryVersion);
        }

        /// <summary>
        /// Determines whether [supports fast file upload] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        public static bool SupportsFastFileUpload(System.Version version)
        {
            // Returns only the selected variant's flag; fileSize is not considered here.
            return GetApi(version).SupportsFastFileUpload;
        }

        /// <summary>
        /// Allowses all file types.
        /// #Ticket 71324
        /// </summary>
        /// <param name="version">The version.</param>
        public static bool AllowsAllFileTypes(System.Version version)
        {
            return GetApi(version).AllowsAllFileTypes;
        }

        public static bool CanWriteToCreatedAndModified(System.Version version)
        {
            // True from version 15.0 onward unless a newer variant overrides it.
            return GetApi(version).CanWriteToCreatedAndModified;
        }
    }
}
