// Stand-in for Microsoft.SharePoint (server object model): site collections, webs, lists, items and fields held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPException : Exception
    {
        public SPException() { }
        public SPException(string message) : base(message) { }
        public SPException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class SPUserToken { public string LoginName { get; set; } }

    public class SPPrincipal
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string LoginName { get; set; }
    }

    public class SPUser : SPPrincipal
    {
        public string Email { get; set; }
        public bool IsSiteAdmin { get; set; }
        public SPUserToken UserToken => new SPUserToken { LoginName = LoginName };
    }

    public class SPGroup : SPPrincipal { }

    public class SPUserCollection : IEnumerable<SPUser>
    {
        internal readonly List<SPUser> Users = new List<SPUser>();
        public int Count => Users.Count;
        public SPUser this[string loginName] => Users.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase)) ?? throw new SPException("User cannot be found.");
        public SPUser GetByID(int id) => Users.FirstOrDefault(u => u.ID == id) ?? throw new SPException("User cannot be found.");
        public IEnumerator<SPUser> GetEnumerator() => Users.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SPGroupCollection : IEnumerable<SPGroup>
    {
        internal readonly List<SPGroup> Groups = new List<SPGroup>();
        public SPGroup this[string name] => Groups.FirstOrDefault(g => g.Name == name) ?? throw new SPException("Group cannot be found.");
        public IEnumerator<SPGroup> GetEnumerator() => Groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Flags]
    public enum SPBasePermissions : ulong
    {
        EmptyMask = 0, ViewListItems = 1, AddListItems = 2, EditListItems = 4, DeleteListItems = 8,
        ManageLists = 0x800, FullMask = ulong.MaxValue
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();
        /// <summary>
        /// The delegate runs directly under the caller's identity, unlike SharePoint, which runs it
        /// as the application pool account with full control.
        /// </summary>
        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode) { secureCode(); }
    }

    public class SPRegionalSettings
    {
        public uint LocaleId { get; set; } = 1033;
        public uint Time24 { get; set; }
        public SPTimeZone TimeZone { get; } = new SPTimeZone();
    }

    public class SPTimeZone
    {
        /// <summary>
        /// These convert with the server machine's time zone, unlike SharePoint, which uses the
        /// time zone set in the web's regional settings.
        /// </summary>
        public DateTime UTCToLocalTime(DateTime date) => date.ToLocalTime();
        public DateTime LocalTimeToUTC(DateTime date) => date.ToUniversalTime();
    }

    /// <summary>
    /// Update stores nothing in this stub. In SharePoint it writes the property bag back to the
    /// content database.
    /// </summary>
    public class SPPropertyBag : Hashtable { public void Update() { } }

    /// <summary>A site collection; every one opened by id or URL is looked up in the in-memory farm.</summary>
    public class SPSite : IDisposable
    {
        internal static readonly List<SPSite> All = new List<SPSite>();
        private SPWeb _rootWeb;

        /// <summary>Creates a new site collection in memory (what the host does when a site is provisioned).</summary>
        public static SPSite Create(string url, string title, SPWebApplication webApplication = null)
        {
            var site = new SPSite { ID = Guid.NewGuid(), Url = url.TrimEnd('/'), WebApplication = webApplication ?? SPAdministrationWebApplication.Local };
            site._rootWeb = new SPWeb(site, null, title, site.Url);
            site.AllWebs.Add(site._rootWeb);
            site.Features.Owner = site;
            All.Add(site);
            site.WebApplication.Sites.Add(site);
            return site;
        }

        private SPSite() { }

        /// <summary>
        /// Opening a site gives new web objects over the same stored webs: like the real object model, each
        /// holds its own copy of the property bag, stored back by SPWeb.Update().
        /// </summary>
        private SPSite(SPSite source)
        {
            ID = source.ID; Url = source.Url; WebApplication = source.WebApplication;
            Features = source.Features; SystemAccount = source.SystemAccount;
            AllWebs = source.AllWebs.Select(w => w.OpenCopy(this)).ToList();
            _rootWeb = AllWebs[0];
        }

        public SPSite(Guid id) : this(All.FirstOrDefault(s => s.ID == id) ?? throw new System.IO.FileNotFoundException("The site with the id " + id + " could not be found.")) { }
        /// <summary>
        /// The token is ignored, so the site opens exactly as SPSite(Guid) would. SharePoint
        /// instead opens it with that user's identity and permissions.
        /// </summary>
        public SPSite(Guid id, SPUserToken token) : this(id) { }
        public SPSite(string requestUrl) : this(All.Where(s => requestUrl.TrimEnd('/').StartsWith(s.Url, StringComparison.OrdinalIgnoreCase)).OrderByDescending(s => s.Url.Length).FirstOrDefault()
            ?? throw new System.IO.FileNotFoundException("The Web application at " + requestUrl + " could not be found.")) { }

        public Guid ID { get; private set; }
        public string Url { get; private set; }
        public SPWebApplication WebApplication { get; private set; }
        public SPWeb RootWeb => _rootWeb;
        public SPFeatureCollection Features { get; private set; } = new SPFeatureCollection();
        public List<SPWeb> AllWebs { get; private set; } = new List<SPWeb>();
        public SPUser SystemAccount { get; private set; } = new SPUser { ID = 1073741823, LoginName = "SHAREPOINT\\system", Name = "System Account" };
        public SPUserToken SystemAccountToken => SystemAccount.UserToken;
        public bool CatchAccessDeniedException { get; set; } = true;
        public Workflow.SPWorkflowManager WorkflowManager => _rootWeb.WorkflowManager;

        public SPWeb OpenWeb() => _rootWeb;
        public SPWeb OpenWeb(Guid id) => AllWebs.FirstOrDefault(w => w.ID == id) ?? throw new System.IO.FileNotFoundException("The web with the id " + id + " could not be found.");
        public SPWeb OpenWeb(string url) => AllWebs.FirstOrDefault(w => w.Url.EndsWith(url.TrimEnd('/'), StringComparison.OrdinalIgnoreCase)) ?? _rootWeb;

        /// <summary>
        /// Dispose frees nothing here. In SharePoint, disposing releases the site's unmanaged
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public class SPWeb : IDisposable
    {
        private readonly Hashtable _storedProperties;

        private SPWeb(SPWeb stored, SPSite site)
        {
            Site = site; ParentWeb = stored.ParentWeb; Title = stored.Title; Url = stored.Url; ID = stored.ID; WebTemplate = stored.WebTemplate;
            Lists = stored.Lists; CurrentUser = stored.CurrentUser; SiteUsers = stored.SiteUsers; Groups = stored.Groups;
            RegionalSettings = stored.RegionalSettings; Features = stored.Features; EventReceivers = stored.EventReceivers;
            WorkflowManager = stored.WorkflowManager; Language = stored.Language;
            _storedProperties = stored._storedProperties;
            AllProperties = new Hashtable(_storedProperties);
        }

        internal SPWeb OpenCopy(SPSite site) => new SPWeb(this, site);

        internal SPWeb(SPSite site, SPWeb parent, string title, string url)
        {
            _storedProperties = new Hashtable();
            AllProperties = new Hashtable();
            Site = site; ParentWeb = parent; Title = title; Url = url; ID = Guid.NewGuid();
            Lists = new SPListCollection(this);
            CurrentUser = site.SystemAccount;
            SiteUsers.Users.Add(site.SystemAccount);
        }

        public Guid ID { get; }
        public string Title { get; set; }
        public string Url { get; }
        public string ServerRelativeUrl => new Uri(Url).AbsolutePath;
        public string WebTemplate { get; set; } = "STS";
        public uint Language { get; set; } = 1033;
        public CultureInfo Locale => new CultureInfo((int)RegionalSettings.LocaleId);
        public SPSite Site { get; }
        public SPWeb ParentWeb { get; }
        public bool IsRootWeb => ParentWeb == null;
        public SPListCollection Lists { get; }
        public SPUser CurrentUser { get; set; }
        public SPUserCollection SiteUsers { get; } = new SPUserCollection();
        public SPGroupCollection Groups { get; } = new SPGroupCollection();
        public SPGroupCollection SiteGroups => Groups;
        public SPRegionalSettings RegionalSettings { get; } = new SPRegionalSettings();
        public bool AllowUnsafeUpdates { get; set; }
        public Hashtable AllProperties { get; }
        public SPPropertyBag Properties { get; } = new SPPropertyBag();
        public SPFeatureCollection Features { get; } = new SPFeatureCollection();
        public SPEventReceiverDefinitionCollection EventReceivers { get; } = new SPEventReceiverDefinitionCollection();
        /// <summary>
        /// This is settable here and starts as FullMask, so every DoesUserHavePermissions check
        /// passes by default. In SharePoint it is read-only and comes from the current user's
        /// rights.
        /// </summary>
        public SPBasePermissions EffectiveBasePermissions { get; set; } = SPBasePermissions.FullMask;
        /// <summary>
        /// This is fixed at true. In SharePoint it reports whether the web is actually stored.
        /// </summary>
        public bool Exists => true;
        public Workflow.SPWorkflowManager WorkflowManager { get; } = new Workflow.SPWorkflowManager();

        public SPWeb AddSubWeb(string name, string title)
        {
            var web = new SPWeb(Site, this, title, Url + "/" + name);
            Site.AllWebs.Add(web);
            return web;
        }

        public bool DoesUserHavePermissions(SPBasePermissions permissions) => (EffectiveBasePermissions & permissions) == permissions;

        public SPUser EnsureUser(string loginName)
        {
            var user = SiteUsers.Users.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new SPUser { ID = SiteUsers.Users.Count + 1, LoginName = loginName, Name = loginName.Split('\\').Last() };
                SiteUsers.Users.Add(user);
            }
            return user;
        }

        public SPList GetList(string serverRelativeUrl) => Lists.Cast<SPList>().FirstOrDefault(l => serverRelativeUrl.TrimEnd('/').EndsWith("/" + l.RootFolder.Name, StringComparison.OrdinalIgnoreCase))
            ?? throw new System.IO.FileNotFoundException("List not found: " + serverRelativeUrl);

        /// <summary>Runs a CAML batch (ows:Batch with Method/SetList/SetVar) against the web's lists and returns the Results XML.</summary>
        public string ProcessBatchData(string batchXml) => BatchProcessor.Process(this, batchXml);

        /// <summary>Stores the web's property bag.</summary>
        public void Update()
        {
            _storedProperties.Clear();
            foreach (DictionaryEntry entry in AllProperties) _storedProperties[entry.Key] = entry.Value;
        }

        public void Dispose() { }
    }
}
