namespace Syrilix.SharePoint
{
    using Common;
    using Diagnostics;
    using Microsoft.SharePoint.Client;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Xml;
    using Web;

    /// <summary>
    /// Implements the logic for retrieving SharePoint lists with all required properties based on both
    /// names of lists or guids.
    /// </summary>
    internal class ListManager
    {
        #region Cache
        private const string URL_KEY_SEPARATOR = "$$";
        /// <summary>
        /// Static, so the cache is shared by every instance and context in the process. It is keyed
        /// by web url plus list name, and the separator keeps the two parts apart.
        /// </summary>
        private static readonly IDictionary<string, string> _listIdCache = new Dictionary<string, string>();
        #endregion

        #region Fields
        private readonly SharePointClientContext _context;
        /// <summary>
        /// Lists already fetched by FindList, kept so that each list is queried only once per
        /// search.
        /// </summary>
        private readonly IList<Microsoft.SharePoint.Client.List> _loadedLists = new List<Microsoft.SharePoint.Client.List>();
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates an object of type <see cref="ListManager"/>.
        /// </summary>
        /// <param name="context">Is the SharePoint client context instance.</param>
        internal ListManager(SharePointClientContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Instantiates an object of the type <see cref="ListManager"/>.
        /// </summary>
        /// <param name="url">Is the url of the SharePoint web.</param>
        /// <param name="authentication">Is an implementation of the interface <see cref="IAuthentication"/>.</param>
        /// <param name="requestTimeout">Is the timeout for communications with SharePoint server.</param>
        public ListManager(string url, IAuthentication authentication, int requestTimeout)
        {
            _context = new SharePointClientContext(url, new AuthenticationHandler(authentication), requestTimeout);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads an existing SharePoint list. The list can be addressed either by its name or by its guid.
        /// </summary>
        /// <param name="listName">Is the name of the list which should be retrieved. It can be the name or the registered guid of the list.</param>
        /// <returns>Returns the SharePoint list retrieved from the SharePoint using the corresponding url and name or guid.</returns>
        public Microsoft.SharePoint.Client.List LoadList(string listName)
        {
            // The key includes the web url because the same list name can stand for different
            // lists on different webs.
            var cacheKey = _context.Url + URL_KEY_SEPARATOR + listName;
            string cachedId;
            bool found;
            lock (_listIdCache)
            {
                found = _listIdCache.TryGetValue(cacheKey, out cachedId);
            }
            if (found)
            {
                // A cached id that now fails to load, for example because the list was deleted,
                // drops the entry and falls through to a full search.
                var listId = new Guid(cachedId);
                var cachedList = _context.Web.Lists.GetById(listId);

                try
                {
                    LoadList(cachedList);
                    LoadAdditionalProperties(cachedList);
                    return cachedList;
                }
                catch (ServerException)
                {
                    lock (_listIdCache)
                    {
                        _listIdCache.Remove(cacheKey);
                    }
                }
            }
            var list = FindList(listName);
            LoadAdditionalProperties(list);
            // The id is stored only after the search succeeds; failed searches throw and are never
            // cached.
            lock (_listIdCache)
            {
                _listIdCache[cacheKey] = list.Id.ToString();
            }
            return list;
        }

        /// <summary>
        /// Loads additional properties for the given SharePoint list.
        /// </summary>
        /// <param name="list">Is the SharePoint list for which additional properties should be retrieved.</param>
        private static void LoadAdditionalProperties(Microsoft.SharePoint.Client.List list)
        {
            list.Context.Load(list.ContentTypes);
            list.Context.Load(list.RootFolder);

            // Load the properties of the folder including the unique id. Needs to be loaded seperately since it is not part of the default properties.
            list.Context.Load(list.RootFolder, folder => folder.ServerRelativeUrl);

            list.Context.Load(list.ParentWeb);
            list.Context.Load(list.ParentWeb, web => web.Language);

            // Retrieve queues these properties; the query below runs them with the loads above in the same request.
            list.Retrieve(
                "EffectiveBasePermissions",
                "BaseTemplate",
                "Title"); // BaseTemplate is necessary to recognize lookup lists
            list.Context.ExecuteQuery();
        }

        /// <summary>
        /// Loads the list by its name or guid.
        /// </summary>
        /// <param name="listName">Is the name or registered guid of the list which is to be retrieved.</param>
        /// <returns>Returns the SharePoint retrieved by the SharePoint  name or the registered guide.</returns>
        private Microsoft.SharePoint.Client.List FindList(string listName)
        {
            // Cleared so that lists loaded during an earlier search are fetched again.
            _loadedLists.Clear();

            var lists = _context.Web.Lists;

            // First try to load the list by its guid. 
            if (listName.IsGuid())
            {
                // GetById fails only when the query runs, so the ServerException is caught around
                // LoadList.
                try
                {
                    var id = new Guid(listName);
                    var list = lists.GetById(id);
                    return LoadList(list);
                }
                catch (ServerException exception)
                {
                    Logger.Write(LoggingLevel.Verbose, "List could not be found on web '{0}' by id '{1}' due to the following error: {2} Continuing access by title.", _context.Url, listName, exception.Message);
                }
            }

            // If this was not successful try to load the list by its title or encoded title. 
            Logger.Write(LoggingLevel.Verbose, "Searching for list '{0}' in web '{1}'", listName, _context.Url);

            // The title lookup throws a ServerException when no list has that title, which leads
            // on to the slower scans below.
            try
            {
                var list = lists.GetByTitle(listName);
                return LoadList(list);
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Verbose, "List could not be found on web '{0}' by title '{1}' due to the following error: {2} Continuing search by list-name.", _context.Url, listName, exception.Message);
            }

            // If the list could not be found by its title or its encoded title try to load the list
            // by its list-name or by the encoded list-name. 
            _context.LoadAndExecute(lists);

            // The following code tries to retrieve the list via the list-name instead of the title. 
            // When loading all lists the following error can be thrown by Sharepoint when trying to access certain lists, e.g. the Workflow_x0020_History list. 
            // Microsoft.SharePoint.Client.ServerException !!Type 'Microsoft.SharePoint.Taxonomy.TaxonomyField' in assembly 'Microsoft.SharePoint.Taxonomy, Version=15.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c' is not marked as serializable.
            foreach (var eachList in lists)
            {
                // Lists that fail to load are skipped rather than ending the scan. Titles are
                // compared ignoring case, both raw and XML-decoded, so "My_x0020_List" matches "My
                // List".
                if (TryLoadList(eachList) && (eachList.Title.Equals(listName, StringComparison.CurrentCultureIgnoreCase) || eachList.Title.Equals(XmlConvert.DecodeName(listName), StringComparison.CurrentCultureIgnoreCase)))
                {
                    return eachList;
                }
            }

            // When trying to retrieve a localized list by its list-name (because the list could not be retrieved by the title, see above) the list retrieval fails.
            // To solve this a loop over all lists and check if the root folder name (which is equal to the list-name) is equal to the decoded list name.
            // If so this is the list to retrieve. 
            // Therefore the decoded list name is used.
            Logger.Write(LoggingLevel.Verbose, "List could not be found on web '{0}' by list-name '{1}'. Continuing search by root folder name.", _context.Url, listName);
            foreach (var eachList in lists)
            {
                // Root folder names are compared case-sensitively, raw and decoded.
                if (TryLoadList(eachList) && (eachList.RootFolder.Name == listName || eachList.RootFolder.Name == XmlConvert.DecodeName(listName)))
                {
                    return eachList;
                }
            }

            // Nothing found. So we need to throw an exception.
            throw ErrorHandling.CreateException(Texts.ListNotFoundErrorMessage, listName, _context.Url);
        }

        /// <summary>
        /// Tries to load the given list. If an exception is thrown the exception is
        /// catched and it is checked if the exception was due to an error when loading the
        /// list.
        /// </summary>
        /// <param name="list">The list to load.</param>
        /// <returns><value>True</value> if the list was loaded successfully otherwise <value>false</value>.</returns>
        private bool TryLoadList(Microsoft.SharePoint.Client.List list)
        {
            try
            {
                LoadList(list);
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Verbose, "Skipping the list '{0}' in web '{1}' due to the following error: {2}", list.Title, _context.Url, exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the given list.
        /// </summary>
        /// <param name="list">Is the SharePoint object which is to be loaded.</param>
        /// <returns>Returns the loaded SharePoint list.</returns>
        private Microsoft.SharePoint.Client.List LoadList(Microsoft.SharePoint.Client.List list)
        {
            // Each load costs one ExecuteQuery round trip; the check stops the same list from
            // being loaded twice in one search.
            if (!_loadedLists.Contains(list))
            {
                _context.Load(list);
                _context.Load(list.RootFolder);
                _context.ExecuteQuery();

                _loadedLists.Add(list);
            }

            return list;
        }
        #endregion
    }
}
