/*
 * Resolves a list on a SharePoint web from a name that may be an id, a title, an XML-encoded title
 * or a root folder name, then loads the properties callers need. LoadList(string) first tries a
 * list id cached under the web URL and name. If that fails on the server, it drops the entry and
 * runs FindList, which tries each kind of lookup in turn and throws when none matches. The id
 * cache is static and shared by every instance behind a lock. _loadedLists keeps each list from
 * being queried twice within one search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    public class ListManager
    {
        /// <summary>
        /// A web URL U and list name "Tasks" give the cache key "U$$Tasks", so equal names on
        /// different webs stay apart.
        /// </summary>
        private const string URL_KEY_SEPARATOR = "$$";
        /// <summary>
        /// Maps a cache key to the list id as a string; access is always inside a lock because
        /// instances share it.
        /// </summary>
        private static readonly IDictionary<string, string> _listIdCache = new Dictionary<string, string>();
        private readonly SharePointClientContext _context;
        /// <summary>
        /// Lists whose properties were already fetched in the current search; LoadList(List) checks
        /// it before running a query.
        /// </summary>
        private readonly IList<List> _loadedLists = new List<List>();

        internal ListManager(SharePointClientContext context)
        {
            _context = context;
        }

        public ListManager(string url, IAuthentication authentication, int requestTimeout)
        {
            _context = new SharePointClientContext(url, new AuthenticationHandler(authentication), requestTimeout);
        }

        public List LoadList(string listName)
        {
            string key = _context.Url + URL_KEY_SEPARATOR + listName;

            string cachedId;
            bool found;
            // The lock covers only the dictionary lookup, not the server calls that follow.
            lock (_listIdCache)
            {
                found = _listIdCache.TryGetValue(key, out cachedId);
            }

            if (found)
            {
                var listId = new Guid(cachedId);
                List cachedList = _context.Web.Lists.GetById(listId);

                // A cached id may point to a list that no longer exists; a ServerException removes
                // the stale entry and falls through to a full search.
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
                        _listIdCache.Remove(key);
                    }
                }
            }

            // FindList throws when nothing matches, so only ids of found lists are cached.
            List result = FindList(listName);
            LoadAdditionalProperties(result);
            lock (_listIdCache)
            {
                _listIdCache[key] = result.Id.ToString();
            }
            return result;
        }

        /// <summary>
        /// Queues loads of content types, the root folder and its server-relative URL, the parent
        /// web and its language, then requests three named list properties.
        /// </summary>
        private static void LoadAdditionalProperties(List list)
        {
            list.Context.Load(list.ContentTypes);
            list.Context.Load(list.RootFolder);
            list.Context.Load(list.RootFolder, folder => folder.ServerRelativeUrl);
            list.Context.Load(list.ParentWeb);
            list.Context.Load(list.ParentWeb, web => web.Language);
            list.Retrieve("EffectiveBasePermissions", "BaseTemplate", "Title");
        }

        private List FindList(string listName)
        {
            // Cleared so each search queries its lists afresh instead of trusting objects from an
            // earlier call.
            _loadedLists.Clear();
            ListCollection lists = _context.Web.Lists;

            // A GUID name is tried as an id first; a server error only logs and moves on to the
            // title lookup.
            if (listName.IsGuid())
            {
                try
                {
                    var listId = new Guid(listName);
                    List list = lists.GetById(listId);
                    return LoadList(list);
                }
                catch (ServerException ex)
                {
                    Logger.Write(LoggingLevel.Debug, "List could not be found on web '{0}' by id '{1}' due to the following error: {2} Continuing access by title.", _context.Url, listName, ex.Message);
                }
            }

            Logger.Write(LoggingLevel.Debug, "Searching for list '{0}' in web '{1}'", listName, _context.Url);

            try
            {
                List list = lists.GetByTitle(listName);
                return LoadList(list);
            }
            catch (ServerException ex)
            {
                Logger.Write(LoggingLevel.Debug, "List could not be found on web '{0}' by title '{1}' due to the following error: {2} Continuing search by list-name.", _context.Url, listName, ex.Message);
            }

            // Fetches every list on the web so they can be matched by hand.
            _context.LoadAndExecute(lists);

            foreach (List list in lists)
            {
                if (!TryLoadList(list))
                    continue;

                if (list.Title.Equals(listName, StringComparison.CurrentCultureIgnoreCase))
                    return list;

                // DecodeName also matches encoded names, such as "My_x0020_List" against the title
                // "My List"; both comparisons ignore case.
                if (list.Title.Equals(XmlConvert.DecodeName(listName), StringComparison.CurrentCultureIgnoreCase))
                    return list;
            }

            Logger.Write(LoggingLevel.Debug, "List could not be found on web '{0}' by list-name '{1}'. Continuing search by root folder name.", _context.Url, listName);

            // Lists loaded in the first pass are found in _loadedLists, so this pass adds no
            // queries for them; folder names are compared case-sensitively.
            foreach (List list in lists)
            {
                if (!TryLoadList(list))
                    continue;

                if (list.RootFolder.Name == listName)
                    return list;

                if (list.RootFolder.Name == XmlConvert.DecodeName(listName))
                    return list;
            }

            throw ErrorHandling.CreateException(Texts.ListNotFoundErrorMessage, listName, _context.Url);
        }

        /// <summary>
        /// A list the server refuses to load is logged and skipped rather than ending the search.
        /// </summary>
        private bool TryLoadList(List list)
        {
            try
            {
                LoadList(list);
            }
            catch (ServerException ex)
            {
                Logger.Write(LoggingLevel.Debug, "Skipping the list '{0}' in web '{1}' due to the following error: {2}", list.Title, _context.Url, ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs one ExecuteQuery per list not yet loaded, fetching the list and its root folder
        /// together.
        /// </summary>
        private List LoadList(List list)
        {
            if (!_loadedLists.Contains(list))
            {
                _context.Load(list);
                _context.Load(list.RootFolder);
                _context.ExecuteQuery();
                _loadedLists.Add(list);
            }

            return list;
        }
    }
}
