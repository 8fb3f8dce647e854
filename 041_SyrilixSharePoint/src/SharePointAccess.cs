/*
 * Opens a SharePoint site and reads one of its lists. Connect builds a connected client context
 * through SharePointContextFactory and a ListManager over it, and only then marks the instance
 * connected. ReadList and GetServerLibraryVersion refuse to work before that. ReadList loads the
 * named list to learn whether it is a document library or a plain list, rejects a kind the caller
 * does not support, and hands the shared context and every option to a new SharePointList.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Syrilix.Web;
using Syrilix.Data;
namespace Syrilix.SharePoint
{
    public sealed class SharePointAccess
    {
        public SharePointList ReadList(
            string listName,
            string viewName,
            int listThrottlingLimit,
            string scope,
            string folder,
            bool autoZipping,
            IEnumerable<string> neverBlockedExtensions,
            bool autoRenaming,
            SupportedRecordTypes supportedRecordTypes)
        {
            ErrorHandling.CheckForNull("listName", listName);
            ErrorHandling.CheckForNull("viewName", viewName);
            ErrorHandling.CheckForNull("scope", scope);

            // Null was rejected above; here an empty list name is rejected too, while an empty
            // view name or scope still passes.
            if (string.IsNullOrEmpty(listName))
            {
                throw new ArgumentOutOfRangeException("listName", "This parameter can not be emtpy!");
            }
            // Must run before DetermineListType, because _listManager is only assigned in Connect.
            CheckConnection();

            ListType listType = DetermineListType(listName);
            EnsureListTypeIsSupported(listType, supportedRecordTypes);

            return new SharePointList(_context, listName, viewName, listThrottlingLimit, folder, scope, autoZipping, neverBlockedExtensions, autoRenaming)
            {
                ListType = listType
            };

        }

        /// <summary>
        /// Only the SupportedRecordTypes value that names the opposite kind rejects:
        /// DocumentLibraries rejects a list and Lists rejects a library, while any other value
        /// accepts both.
        /// </summary>
        private static void EnsureListTypeIsSupported(ListType listType, SupportedRecordTypes supportedRecordTypes)
        {
            if (listType == ListType.List)
            {
                if (supportedRecordTypes == SupportedRecordTypes.DocumentLibraries)
                {
                    throw ErrorHandling.CreateException("The provider only supports SharePoint document libraries, not SharePoint lists!");
                }
            }
            else // it's a document library
            {
                if (supportedRecordTypes == SupportedRecordTypes.Lists)
                {
                    throw ErrorHandling.CreateException("The provider only supports SharePoint lists, not SharePoint document libraries!");
                }
            }
        }

        private void CheckConnection()
        {
            if (!_connected)
            {
                throw ErrorHandling.CreateException(Texts.NotConnectedErrorMessage);
            }
        }

        /// <summary>
        /// Loads the list through the ListManager on every call and does no connection check of its
        /// own, so Connect must have succeeded first.
        /// </summary>
        public ListType DetermineListType(string listName)
        {
            var list = _listManager.LoadList(listName);
            return list.IsDocumentLibrary()
                       ? ListType.DocumentLibrary
                       : ListType.List;
        }

        /// <summary>
        /// Retrieves the version of the underlying Sharepoint Client runtime library that the client context uses.
        /// </summary>
        public Version GetServerLibraryVersion()
        {
            CheckConnection();
            return _context.ServerLibraryVersion;
        }

        public void Connect(string sharePointUrl, IHttpWebRequestAuthentication authentication, int requestTimeout)
        {
            ErrorHandling.CheckForNull("sharePointUrl", sharePointUrl);
            ErrorHandling.CheckForNull("authentication", authentication);
            // If Create throws, the previous context, list manager and connected flag stay as they
            // were.
            _context = SharePointContextFactory.Create(sharePointUrl, authentication, requestTimeout);
            _listManager = new ListManager(_context);
            _connected = true;
        }

        private bool _connected;
        private SharePointClientContext _context;
        private ListManager _listManager;
    }
}
