/*
 * Extension helpers on a client-side List that decide whether it is a document library, build its
 * absolute and server-relative URLs from the context URL and the root folder name, and get the
 * culture of the parent web's language.
 */
using System;
using System.Globalization;
using Syrilix.Common;
using Microsoft.SharePoint.Client;
using SP_BaseType = Microsoft.SharePoint.Client.BaseType;

namespace Syrilix.SharePoint
{
    internal static class ListExtension
    {
        public static string GetServerRelativeUrl(this List list)
        {
            // Keeps only the path of the absolute URL, so a list Tasks on a site at /site yields
            // /site/Lists/Tasks.
            return new System.Uri(GetFullUrl(list)).LocalPath;
        }

        public static string GetFullUrl(this List list)
        {
            var containerFolderName = string.Empty;
            if (!IsDocumentLibrary(list))
            {
                // Ordinary lists sit under a Lists segment, while libraries go directly under the
                // site URL.
                containerFolderName = @"Lists";
            }

            return _pathUtility.Combine(list.Context.Url, containerFolderName, GetRootFolderUrl(list));
        }

        public static bool IsDocumentLibrary(this List list)
        {
            // Either test is enough, so a template listed in SharePointLibraryTypes counts as a
            // library even if its base type differs.
            return Enum.IsDefined(typeof(SharePointLibraryTypes), list.BaseTemplate) || 
                list.BaseType == SP_BaseType.DocumentLibrary;
        }

        private static string GetRootFolderUrl(this List list)
        {
            return _pathUtility.GetLeafName(list.RootFolder.ServerRelativeUrl);
        }

        public static CultureInfo GetCulture(this List list)
        {
            // Language is a numeric culture identifier, and GetCultureInfo throws if it is not a
            // known culture.
            return CultureInfo.GetCultureInfo((int)list.ParentWeb.Language);
        }

        private static readonly PathUtility _pathUtility = PathUtility.Url;
    }
}
