/*
 * Extension methods on a client List that build its URL, tell document libraries from other lists,
 * and read the culture of its parent web.
 */
using System;
using System.Globalization;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
	internal static class ListExtender
	{
	    private static readonly PathUtility _pathUtility = PathUtility.Url;

        public static string GetServerRelativeUrl(this List list)
		{
            var url = new Uri(GetFullUrl(list));
            // LocalPath keeps only the unescaped path, dropping scheme and host.
            return url.LocalPath;
		}

        public static string GetFullUrl(this List list)
	    {
	        string baseFolder = string.Empty;
	        // Non-library lists get a "Lists" segment: a list whose root folder ends in Tasks
	        // gives site URL/Lists/Tasks, while a library gives site URL/leaf.
	        if (!IsDocumentLibrary(list))
	        {
                baseFolder = "Lists";
	        }

	        return _pathUtility.Combine(list.Context.Url, baseFolder, list.GetRootFolderUrl());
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
