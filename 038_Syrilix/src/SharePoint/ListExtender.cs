/*
 * Extension methods that derive a list's URLs, kind and culture from its CSOM properties.
 * GetFullUrl joins three parts: the context URL, "Lists" for anything that is not a document
 * library, and the last segment of the root folder's server-relative URL. GetServerRelativeUrl
 * keeps only the path part of that result. IsDocumentLibrary accepts either a BaseTemplate defined
 * in SharePointLibraryTypes or a DocumentLibrary base type. GetCulture maps the parent web's
 * language ID to a CultureInfo.
 */
using System;
using System.Globalization;
using Microsoft.SharePoint.Client;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    internal static class ListExtender
    {
        private static readonly PathUtility _pathUtility = PathUtility.Url;

        public static string GetServerRelativeUrl(this List list)
        {
            return new Uri(GetFullUrl(list)).LocalPath;
        }

        public static string GetFullUrl(this List list)
        {
            var listFolder = string.Empty;
            if (!IsDocumentLibrary(list))
            {
                listFolder = "Lists";
            }

            return _pathUtility.Combine(list.Context.Url, listFolder, GetRootFolderUrl(list));
        }

        public static bool IsDocumentLibrary(this List list)
        {
            return Enum.IsDefined(typeof(SharePointLibraryTypes), list.BaseTemplate)
                || list.BaseType == BaseType.DocumentLibrary;
        }

        private static string GetRootFolderUrl(this List list)
        {
            return _pathUtility.GetLeafName(list.RootFolder.ServerRelativeUrl);
        }

        public static CultureInfo GetCulture(this List list)
        {
            return CultureInfo.GetCultureInfo((int)list.ParentWeb.Language);
        }
    }
}
