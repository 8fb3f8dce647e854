/*
 * Splits a SharePoint page URL into a site address, list name, view name and folder path, with all
 * work done in the constructor. It strips the SharePoint 2013 start.aspx prefix, then branches on
 * whether the path has a whole "lists/" segment or, failing that, a "forms/" segment. When neither
 * yields a site address, the decoded input is used. The view comes from the ViewId query value or
 * an .aspx last segment, and the folder from the query string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    public class SharePointUrlParser
    {
        /// <summary>
        /// Uri.Segments keeps the trailing slash on each directory segment, so these match only a
        /// whole directory segment such as "Lists/", never a final segment without slash.
        /// </summary>
        private const string SP_URL_LIST_SEGMENT = "lists/";
        private const string SP_URL_FORM_SEGMENT = "forms/";
        private const string SP_2013_URL_REDUNDANT_PART = "/_layouts/15/start.aspx#/";

        private readonly PathUtility _pathUtility = PathUtility.Url;

        private readonly Uri _webUri;
        private readonly string _viewName;
        private readonly string _listName;

        public string SiteAddress { get; }
        public string ListName { get { return _listName ?? string.Empty; } }
        public string ViewName { get { return _viewName ?? string.Empty; } }
        public string FolderPath { get; private set; }

        public SharePointUrlParser(string webUri, string listParameterValue)
        {
            // Only a default: the lists and forms branches overwrite it with the name found in the
            // URL.
            _listName = string.IsNullOrWhiteSpace(listParameterValue) ? string.Empty : HttpUtility.UrlDecode(listParameterValue);
            _webUri = new Uri(Regex.Replace(webUri, SP_2013_URL_REDUNDANT_PART, "/", RegexOptions.IgnoreCase));

            var listSegmentFound = ContainsSegment(_webUri, SP_URL_LIST_SEGMENT);
            var formSegmentFound = ContainsSegment(_webUri, SP_URL_FORM_SEGMENT);

            var decodedCorrectlyEncodedWebUri = _webUri.GetLeftPart(UriPartial.Path);

            if (listSegmentFound)
            {
                SiteAddress = HttpUtility.UrlDecode(decodedCorrectlyEncodedWebUri.Substring(0, decodedCorrectlyEncodedWebUri.IndexOf(SP_URL_LIST_SEGMENT, StringComparison.InvariantCultureIgnoreCase)));
                var listSegmentIndex = _webUri.Segments.ToList().FindIndex(x => x.Equals(SP_URL_LIST_SEGMENT, StringComparison.InvariantCultureIgnoreCase));
                _listName = HttpUtility.UrlDecode(_webUri.Segments[listSegmentIndex + 1].Trim('/'));

                if (!string.IsNullOrWhiteSpace(listParameterValue) && !StringExtender.EqualsIgnoreCase(_listName, listParameterValue))
                {
                    Logger.Write(LoggingLevel.Information, "The Url contains a different list name than the 'List' parameter. The 'List' parameter is therefore ignored and the value '{0}' of the Url is taken to determine the list name.", _listName);
                }

                _viewName = GetViewName();
            }
            else if (formSegmentFound)
            {
                var formSegmentIndex = _webUri.Segments.ToList().FindLastIndex(x => x.Equals(SP_URL_FORM_SEGMENT, StringComparison.InvariantCultureIgnoreCase));

                if (formSegmentIndex != _webUri.Segments.Length -1)
                {
                    _listName = HttpUtility.UrlDecode(_webUri.Segments[formSegmentIndex - 1].Trim('/'));
                    SiteAddress = HttpUtility.UrlDecode(_webUri.GetLeftPart(UriPartial.Authority) + ConcatenateArray(_webUri.Segments, 0, formSegmentIndex - 1));
                    _viewName = GetViewName();
                }
            }

            if (SiteAddress == null || (!listSegmentFound && !formSegmentFound))
            {
                // Uses the original input rather than _webUri, so the start.aspx part stays in.
                SiteAddress = HttpUtility.UrlDecode(webUri);
            }

            // Must run after SiteAddress is set, because the folder path is built from it.
            SetFolderPath();
        }

        /// <summary>
        /// A ViewId query value wins; otherwise the decoded last segment is used only if it is an
        /// .aspx page, else the empty or whitespace ViewId result is returned.
        /// </summary>
        private string GetViewName()
        {
            var viewId = GetViewId();
            if (!string.IsNullOrWhiteSpace(viewId))
            {
                return viewId;
            }

            var viewName = HttpUtility.UrlDecode(_webUri.Segments.Last());
            if (!viewName.EndsWith(".aspx", StringComparison.CurrentCultureIgnoreCase))
            {
                return viewId;
            }

            return viewName;
        }

        private string GetViewId()
        {
            var query = HttpUtility.ParseQueryString(_webUri.Query);

            return query
                .AllKeys
                .Contains("ViewId", StringComparer.CurrentCultureIgnoreCase) 
                ? query["ViewId"] 
                : string.Empty;
        }

        /// <summary>
        /// id has priority over RootFolder; if both are present and differ, this is logged and id
        /// is used. With neither, FolderPath stays empty.
        /// </summary>
        private void SetFolderPath()
        {
            FolderPath = string.Empty;

            var query = HttpUtility.ParseQueryString(_webUri.Query);

            var folderPathFromIdParam = GetQueryParameterBasedPath("id", query);
            var folderPathFromRootFolderParam = GetQueryParameterBasedPath("RootFolder", query);

            if (!string.IsNullOrEmpty(folderPathFromIdParam) && !string.IsNullOrEmpty(folderPathFromRootFolderParam))
            {
                if (!folderPathFromIdParam.Equals(folderPathFromRootFolderParam))
                {
                    Logger.Write(LoggingLevel.Information, "The Url contains different values for 'id' and 'RootFolder' parameter. The 'RootFolder' parameter is therefore ignored and the value '{0}' of the 'id' parameter is taken to determine the root folder.", query["id"]);
                }

                FolderPath = folderPathFromIdParam;

                return;
            }

            if (!string.IsNullOrEmpty(folderPathFromIdParam))
            {
                FolderPath = folderPathFromIdParam;

                return;
            }

            if (!string.IsNullOrEmpty(folderPathFromRootFolderParam))
            {
                FolderPath = folderPathFromRootFolderParam;
            }
        }

        private string GetQueryParameterBasedPath(string queryParameter, NameValueCollection query)
        {
            if (!query.AllKeys.Contains(queryParameter, StringComparer.CurrentCultureIgnoreCase))
            {
                return string.Empty;
            }

            // Each step feeds the next: merge with SiteAddress, remove the SiteAddress prefix,
            // then drop the first remaining segment.
            var mergedPath = _pathUtility.Merge(SiteAddress, query[queryParameter]);
            var folderPath = _pathUtility.RemoveSubPathFromStart(SiteAddress, mergedPath);
            folderPath = _pathUtility.RemoveFirstSegment(folderPath);

            return folderPath;
        }

        private bool ContainsSegment(Uri webUri, string part)
        {
            var isPart = webUri.Segments.Contains(part, StringComparer.CurrentCultureIgnoreCase);

            return isPart;
        }

        /// <summary>
        /// Joins entries from fromIndex up to but not including toIndex, skipping indexes past the
        /// end; 0 to 3 over "/", "sites/", "a/" gives "/sites/a/".
        /// </summary>
        private static string ConcatenateArray(IList<string> array, int fromIndex, int toIndex)
        {
            var segmentsText = new StringBuilder();

            for (var index = fromIndex; index < toIndex; index++)
            {
                if (array.Count > index)
                {
                    segmentsText.Append(array[index]);
                }
            }

            return segmentsText.ToString();
        }
    }
}
