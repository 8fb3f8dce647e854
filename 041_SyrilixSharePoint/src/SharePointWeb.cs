/*
 * Wraps a SharePoint web for the rest of the code. It answers lazily whether the current user is a
 * site administrator, reads and writes the web's property bag, and resolves user names, user ids
 * and lookup values through three expiring caches whose loaders fall back from users to groups.
 * The two user caches fill each other: resolving a name to an id also stores the id-to-name pair,
 * and the reverse. Load only queues requests, so the context must execute before Language, the
 * properties or IsUserSiteAdmin are read. Commit failures reported through IUpdateable are kept in
 * CommitError.
 */
using Syrilix.Common;

using Microsoft.SharePoint.Client;

using System;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal partial class SharePointWeb : IUpdateable, ILoadable
    {
        /// <summary>
        /// Cache lifetime in seconds, one hour; the lookup cache receives it as a TimeSpan.
        /// </summary>
        private const int CACHE_EXPIRATION = 3600;
        private readonly Cache<string, int> _userIdCache;
        private readonly Cache<int, string> _userNameCache;
        private readonly Cache<LookupIdentifier, int> _lookupIdCache;

        private readonly SharePointClientContext _context;
        private readonly Microsoft.SharePoint.Client.Web _web;

        /// <summary>
        /// _siteAdminHasBeenLoaded tells "not yet checked" apart from a stored false, so the check
        /// runs at most once per instance.
        /// </summary>
        private bool _isUserSiteAdmin;
        private bool _siteAdminHasBeenLoaded;

        internal SharePointWeb(SharePointClientContext context, Microsoft.SharePoint.Client.Web web)
        {
            _context = context;
            _web = web;

            _userIdCache = new Cache<string, int>(RetrieveUserId, CACHE_EXPIRATION);
            _userNameCache = new Cache<int, string>(RetrieveUserName, CACHE_EXPIRATION);
            _lookupIdCache = new Cache<LookupIdentifier, int>(RetrieveLookupId, TimeSpan.FromSeconds(CACHE_EXPIRATION), 10000);
        }

        public uint Language => _web.Language;

        public string Url => _web.ServerRelativeUrl;

        public bool IsUserSiteAdmin
        {
            get
            {
                if (!_siteAdminHasBeenLoaded)
                {
                    _isUserSiteAdmin = LoadIsUserSiteAdmin();
                    _siteAdminHasBeenLoaded = true;
                }

                return _isUserSiteAdmin;
            }
        }

        internal ListCollection Lists => _web.Lists;

        private Microsoft.SharePoint.Client.Web GetWebById(Guid webId)
        {
            if (_web.Id == webId)
                return _web;

            return _web.Context.Site.OpenWebById(webId);
        }

        /// <summary>
        /// Returns the id of the first item whose field text equals the lookup value, ignoring
        /// case, and caches that hit. With no match it logs and returns -1, which this method does
        /// not store.
        /// </summary>
        private int GetLookupIdFromItems(LookupIdentifier identifier, ListItemCollection items)
        {
            foreach (var item in items)
            {
                if (item[identifier.FieldName].ToString().EqualsIgnoreCase(identifier.LookupValue))
                {
                    _lookupIdCache.Set(identifier, item.Id);
                    return item.Id;
                }
            }

            Logger.Write(LoggingLevel.Verbose, Texts.LookupValueNotResolvedTraceMessage,
                _web.Context.Url, identifier.ListId, identifier.FieldName, identifier.LookupValue, "Lookup value not found");

            return -1;
        }

        /// <summary>
        /// Loader for the name-to-id cache; on success it also fills the reverse cache. A
        /// ServerException, such as a name that is no user, retries the name as a site group.
        /// </summary>
        private int RetrieveUserId(string userName)
        {
            try
            {
                var user = _web.EnsureUser(userName);

                _web.Context.Load(user);
                _web.Context.ExecuteQuery();

                _userNameCache.Set(user.Id, userName);

                return user.Id;
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Verbose, Texts.UserNameNotResolvedTraceMessage, userName, _web.Context.Url, exception.Message);

                return RetrieveGroupId(userName);
            }
        }

        /// <summary>
        /// On failure it logs a warning and returns -1, so a name that is neither a user nor a
        /// group resolves to -1.
        /// </summary>
        private int RetrieveGroupId(string groupName)
        {
            try
            {
                Group group = _web.SiteGroups.GetByName(groupName);
                _web.Context.Load(group);
                _web.Context.ExecuteQuery();

                int id = group.Id;
                _userNameCache.Set(id, groupName);
                return id;
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Warning, Texts.UserOrGroupNameNotResolvedWarningMessage, groupName
                    , _web.Context.Url, exception.Message);

                return -1;
            }
        }

        /// <summary>
        /// Loader for the id-to-name cache: reads the entry from the site user information list and
        /// normalizes it through GetUserName. The lowercased name is what goes into the name-to-id
        /// cache. A ServerException retries the id as a group id.
        /// </summary>
        private string RetrieveUserName(int userId)
        {
            try
            {
                var user = _web.SiteUserInfoList.GetItemById(userId);

                _context.LoadAndExecute(user);

                string userName = GetUserName(user);

                _userIdCache.Set(userName, userId);

                return userName;
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Verbose, Texts.UserIdNotResolvedTraceMessage
                    , userId, _web.Context.Url, exception.Message);

                return RetrieveGroupName(userId);
            }
        }

        /// <summary>
        /// The group title is cached and returned as it stands, not lowercased; a failure logs a
        /// warning and returns null.
        /// </summary>
        private string RetrieveGroupName(int groupId)
        {
            try
            {
                Group group = _web.SiteGroups.GetById(groupId);

                _context.LoadAndExecute(group);

                _userIdCache.Set(@group.Title, groupId);

                return @group.Title;
            }
            catch (ServerException exception)
            {
                Logger.Write(LoggingLevel.Warning, Texts.UserOrGroupIdNotResolvedWarningMessage
                    , groupId, _web.Context.Url, exception.Message);

                return null;
            }
        }

        /// <summary>
        /// Keeps the text after the last '|' and lowercases it, so "x|y|Name" gives "name". A null
        /// item gives an empty string.
        /// </summary>
        private static string GetUserName(ListItem item)
        {
            string lookupName = item != null ? (string)item["Name"] : string.Empty;

            // User names are always strings that follow the form 'Domain\Username'.
            if (lookupName.Contains("|"))
            {
                return lookupName.Substring(lookupName.LastIndexOf('|') + 1).ToLower();
            }

            return lookupName.ToLower();
        }

        /// <summary>
        /// If IsSiteAdmin was not loaded, reading it throws PropertyOrFieldNotInitializedException,
        /// and the answer then comes from comparing permissions.
        /// </summary>
        private bool LoadIsUserSiteAdmin()
        {
            var user = _web.CurrentUser;

            var userName = user.Title;

            Logger.Write(LoggingLevel.Verbose, "Determining if user '" + userName + "' is site-administrator...");

            try
            {
                if (user.IsSiteAdmin)
                {
                    Logger.Write(LoggingLevel.Verbose, "User '" + userName + "' is site-administrator.");

                    return true;
                }
            }
            catch (PropertyOrFieldNotInitializedException)
            {
                return LegacyLoadIsUserSiteAdmin();
            }

            Logger.Write(LoggingLevel.Verbose, "User '" + userName + "' is NOT site-administrator.");

            return false;
        }

        private bool LegacyLoadIsUserSiteAdmin()
        {
            // This is a legacy fallback: if the site defines new, unknown permissions or
            // removed permissions from the default permission set, we cannot evaluate the
            // user's role like this.

            foreach (PermissionKind permissionKind in Enum.GetValues(typeof(PermissionKind)))
            {
                // Every PermissionKind value except FullMask must be present in
                // EffectiveBasePermissions; the first missing one ends the check with false.
                if (permissionKind != PermissionKind.FullMask && _web.EffectiveBasePermissions.Has(permissionKind) == false)
                {
                    Logger.Write(LoggingLevel.Verbose, "User is NOT site-administrator since he does not have the permission '{0}'", permissionKind);

                    return false;
                }
            }

            Logger.Write(LoggingLevel.Verbose, "User is site-administrator.");

            return true;
        }

        public void Update()
        {
            _web.Update();
        }

        void IUpdateable.OnUpdateCommitted()
        {
        }

        /// <summary>
        /// CommitError is not cleared by a later successful commit, because OnUpdateCommitted does
        /// nothing.
        /// </summary>
        void IUpdateable.OnUpdateFailed(Exception ex)
        {
            CommitError = ex;
        }

        public Exception CommitError { get; private set; }

        /// <summary>
        /// EffectiveBasePermissions and Language are requested here because
        /// LegacyLoadIsUserSiteAdmin and the Language property read them.
        /// </summary>
        public void Load()
        {
            _web.Context.Load(_web);
            _web.Context.Load(_web.AllProperties);
            _web.Context.Load(_web.CurrentUser);
            _web.Retrieve("EffectiveBasePermissions", "Language");
        }

        public string GetUserName(int userId)
        {
            return _userNameCache.Get(userId);
        }

        public int GetUserId(string userName)
        {
            return _userIdCache.Get(userName);
        }

        public int GetLookupId(LookupSharePointFieldDefinition lookupField, string value)
        {
            return _lookupIdCache.Get(new LookupIdentifier(lookupField, value));
        }

        public object ReadProperty(string name)
        {
            return _web.AllProperties[name];
        }

        public bool HasProperty(string name)
        {
            return _web.AllProperties.FieldValues.ContainsKey(name);
        }

        public Folder GetFolder(string url)
        {
            return VersionDependentSharePointApi.GetFolder(_web, url);
        }

        public void WriteProperty(string name, object value)
        {
            _web.AllProperties[name] = value;
        }

        public override string ToString()
        {
            return _web.ToString();
        }

        public void Recover()
        {
        }
    }
}
