// Stand-in for a SharePoint site: the in-memory store that a ClientContext for the site's address reads and writes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// One site per address (the connection string's URL). A test or a run fills it (lists, fields, users,
    /// term sets); the client objects read, write and upload into it when a query is executed.
    /// </summary>
    public class LocalSite
    {
        /// <summary>
        /// Sites live in a static map for the whole process, keyed by URL without a trailing slash
        /// and ignoring case. Every context for the same address therefore shares one store until
        /// Remove is called, whereas SharePoint keeps this data on the server.
        /// </summary>
        private static readonly Dictionary<string, LocalSite> _sites = new Dictionary<string, LocalSite>(StringComparer.OrdinalIgnoreCase);

        public static LocalSite For(string url)
        {
            var key = url.TrimEnd('/');
            lock (_sites)
            {
                if (!_sites.TryGetValue(key, out var site))
                    _sites[key] = site = new LocalSite(key);
                return site;
            }
        }

        public static void Remove(string url)
        {
            lock (_sites) _sites.Remove(url.TrimEnd('/'));
        }

        private LocalSite(string url)
        {
            Url = url;
            ServerRelativeUrl = new Uri(url).AbsolutePath.TrimEnd('/');
            // Every site starts with one site-admin user as the current user, which Add records as
            // Author and Editor; in SharePoint these come from the account the request runs as.
            CurrentUser = AddUser("i:0#.w|local\\admin", "Administrator", true);
        }

        public string Url { get; }
        public string ServerRelativeUrl { get; }
        public Guid Id { get; } = Guid.NewGuid();
        public string Title { get; set; } = "Local site";
        public uint Language { get; set; } = 1033;
        /// <summary>
        /// A fixed version unless a test sets it; ClientRuntimeContext reports it as both
        /// ServerLibraryVersion and ServerVersion, where SharePoint reports the server's real
        /// versions.
        /// </summary>
        public Version ServerLibraryVersion { get; set; } = new Version(16, 0, 8405, 1236);
        public List<LocalList> Lists { get; } = new List<LocalList>();
        public List<LocalPrincipal> Users { get; } = new List<LocalPrincipal>();
        public List<LocalPrincipal> Groups { get; } = new List<LocalPrincipal>();
        public LocalPrincipal CurrentUser { get; set; }
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public List<LocalTerm> Terms { get; } = new List<LocalTerm>();
        internal Dictionary<Guid, System.IO.MemoryStream> Uploads { get; } = new Dictionary<Guid, System.IO.MemoryStream>();
        private int _nextPrincipalId = 1;

        public LocalPrincipal AddUser(string loginName, string title, bool isSiteAdmin = false)
        {
            var user = new LocalPrincipal { Id = _nextPrincipalId++, LoginName = loginName, Title = title, IsSiteAdmin = isSiteAdmin };
            Users.Add(user);
            return user;
        }

        public LocalPrincipal AddGroup(string title)
        {
            var group = new LocalPrincipal { Id = _nextPrincipalId++, LoginName = title, Title = title };
            Groups.Add(group);
            return group;
        }

        public LocalList AddList(string title, bool documentLibrary = false)
        {
            var list = new LocalList(this, title, documentLibrary);
            Lists.Add(list);
            return list;
        }

        public LocalTerm AddTerm(Guid termSetId, string name, LocalTerm parent = null)
        {
            var term = new LocalTerm { Id = Guid.NewGuid(), TermSetId = termSetId, Name = name, Parent = parent };
            Terms.Add(term);
            return term;
        }

        public LocalList FindListByFolder(string serverRelativeUrl)
        {
            var path = NormalizePath(serverRelativeUrl);
            return Lists.FirstOrDefault(l => path.Equals(l.RootFolderUrl, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(l.RootFolderUrl + "/", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A server-relative path without trailing slash; absolute URLs are cut to their path.</summary>
        public static string NormalizePath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                url = new Uri(url).AbsolutePath;
            url = Uri.UnescapeDataString(url.Replace('\\', '/'));
            if (!url.StartsWith("/")) url = "/" + url;
            return url.Length > 1 ? url.TrimEnd('/') : url;
        }

        internal static ServerException NotFound(string what)
        {
            return new ServerException(what + " does not exist.", -2147024894, "System.IO.FileNotFoundException");
        }
    }

    public class LocalPrincipal
    {
        public int Id { get; set; }
        public string LoginName { get; set; }
        public string Title { get; set; }
        public bool IsSiteAdmin { get; set; }
    }

    public class LocalTerm
    {
        public Guid Id { get; set; }
        public Guid TermSetId { get; set; }
        public string Name { get; set; }
        public LocalTerm Parent { get; set; }
        public string PathOfTerm => Parent == null ? Name : Parent.PathOfTerm + ";" + Name;
    }

    public class LocalField
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string InternalName { get; set; }
        public string Title { get; set; }
        public FieldType Type { get; set; }
        public string TypeAsString { get; set; }
        public bool ReadOnly { get; set; }
        public bool Hidden { get; set; }
        public bool Required { get; set; }
        public bool FromBaseType { get; set; }
        public string DefaultValue { get; set; }
        public string[] Choices { get; set; } = new string[0];
        public string LookupList { get; set; }
        public string LookupField { get; set; } = "Title";
        public bool AllowMultipleValues { get; set; }
        public Guid TermSetId { get; set; }
        public Guid SspId { get; set; }
        public Guid TextField { get; set; }
        public int Lcid { get; set; } = 1033;
        public int MaxLength { get; set; } = 255;
        public string SchemaXml { get; set; }
    }

    public class LocalItem
    {
        public int Id { get; set; }
        public bool IsFolder { get; set; }
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
        public byte[] Content { get; set; }
        public string FileRef => (string)Values["FileRef"];
        public string DirRef => (string)Values["FileDirRef"];
    }

    public class LocalList
    {
        private int _nextId = 1;

        internal LocalList(LocalSite site, string title, bool documentLibrary)
        {
            Site = site;
            Title = title;
            BaseType = documentLibrary ? BaseType.DocumentLibrary : BaseType.GenericList;
            BaseTemplate = documentLibrary ? 101 : 100;
            RootFolderName = title.Replace(" ", "");
            // A new list gets only these base fields; a SharePoint list is created with many more.
            AddField("ID", FieldType.Counter, readOnly: true);
            AddField("Title", FieldType.Text, hidden: documentLibrary);
            AddField("Created", FieldType.DateTime, readOnly: true);
            AddField("Modified", FieldType.DateTime, readOnly: true);
            AddField("Author", FieldType.User, readOnly: true);
            AddField("Editor", FieldType.User, readOnly: true);
            AddField("FileRef", FieldType.Lookup, readOnly: true, hidden: true);
            AddField("FileDirRef", FieldType.Lookup, readOnly: true, hidden: true);
            AddField("FileLeafRef", FieldType.File, hidden: !documentLibrary);
            AddField("FSObjType", FieldType.Lookup, readOnly: true, hidden: true);
            AddField("ContentTypeId", FieldType.ContentTypeId, readOnly: true, hidden: true);
            foreach (var field in Fields) field.FromBaseType = true;
        }

        public LocalSite Site { get; }
        public Guid Id { get; } = Guid.NewGuid();
        public string Title { get; set; }
        public string RootFolderName { get; set; }
        public BaseType BaseType { get; set; }
        public int BaseTemplate { get; set; }
        public bool ForceCheckout { get; set; }
        public List<LocalField> Fields { get; } = new List<LocalField>();
        public List<LocalItem> Items { get; } = new List<LocalItem>();
        public string RootFolderUrl => Site.ServerRelativeUrl + (BaseType == BaseType.DocumentLibrary ? "/" : "/Lists/") + RootFolderName;

        public LocalField AddField(string internalName, FieldType type, bool readOnly = false, bool hidden = false, string title = null)
        {
            var field = new LocalField { InternalName = internalName, Title = title ?? internalName, Type = type, TypeAsString = type.ToString(), ReadOnly = readOnly, Hidden = hidden };
            Fields.Add(field);
            return field;
        }

        public LocalField FindField(string name)
        {
            return Fields.FirstOrDefault(f => f.InternalName == name) ?? Fields.FirstOrDefault(f => f.Title == name);
        }

        public LocalItem Find(int id) => Items.FirstOrDefault(i => i.Id == id);

        public LocalItem FindByPath(string serverRelativeUrl)
        {
            var path = LocalSite.NormalizePath(serverRelativeUrl);
            return Items.FirstOrDefault(i => string.Equals(i.FileRef, path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds an item (a list item, a file or a folder) under the given folder; the folder must exist.</summary>
        public LocalItem Add(string folderUrl, string leafName, bool isFolder, IDictionary<string, object> values = null)
        {
            var folder = LocalSite.NormalizePath(string.IsNullOrEmpty(folderUrl) ? RootFolderUrl : folderUrl);
            if (!folder.StartsWith(RootFolderUrl, StringComparison.OrdinalIgnoreCase))
                folder = RootFolderUrl + "/" + folder.TrimStart('/');
            if (!folder.Equals(RootFolderUrl, StringComparison.OrdinalIgnoreCase) && FindByPath(folder)?.IsFolder != true)
                throw LocalSite.NotFound("Folder '" + folder + "'");
            var id = _nextId++;
            if (string.IsNullOrEmpty(leafName)) leafName = id + "_.000";
            var fileRef = folder + "/" + leafName;
            if (FindByPath(fileRef) != null)
                throw new ServerException("A file or folder with the name " + fileRef + " already exists.", -2130575257, "Microsoft.SharePoint.SPException");
            var now = DateTime.UtcNow;
            var item = new LocalItem { Id = id, IsFolder = isFolder };
            item.Values["ID"] = id;
            item.Values["FileRef"] = fileRef;
            item.Values["FileDirRef"] = folder;
            item.Values["FileLeafRef"] = leafName;
            item.Values["FSObjType"] = isFolder ? "1" : "0";
            item.Values["ContentTypeId"] = isFolder ? "0x0120" : BaseType == BaseType.DocumentLibrary ? "0x0101" : "0x01";
            item.Values["Created"] = now;
            item.Values["Modified"] = now;
            var author = new FieldUserValue { LookupId = Site.CurrentUser.Id, LookupValue = Site.CurrentUser.Title };
            item.Values["Author"] = author;
            item.Values["Editor"] = author;
            if (values != null) Write(item, values);
            Items.Add(item);
            return item;
        }

        /// <summary>Writes field values; an unknown field is a server error, as on SharePoint.</summary>
        public void Write(LocalItem item, IDictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                if (FindField(pair.Key) == null)
                    throw new ServerException("Column '" + pair.Key + "' does not exist. It may have been deleted by another user.", -2147024809, "System.ArgumentException");
                var name = FindField(pair.Key).InternalName;
                if (name == "FileLeafRef" && pair.Value is string leaf && leaf != (string)item.Values["FileLeafRef"])
                    Rename(item, leaf);
                else
                    item.Values[name] = Resolve(FindField(pair.Key), pair.Value);
            }
            // Only Modified changes on a write here; SharePoint also sets Editor to the user who
            // made the change.
            item.Values["Modified"] = DateTime.UtcNow;
        }

        /// <summary>As the server does, a lookup or user value written by its ID is stored with the text it points to.</summary>
        private object Resolve(LocalField field, object value)
        {
            if (value is FieldLookupValue[] many)
                return many.Select(x => (FieldLookupValue)Resolve(field, x)).ToArray();
            if (!(value is FieldLookupValue lookup) || lookup.LookupId <= 0)
                return value;
            string text = null;
            if (field.Type == FieldType.User)
                text = Site.Users.Concat(Site.Groups).FirstOrDefault(u => u.Id == lookup.LookupId)?.Title;
            else if (field.LookupList != null)
            {
                var target = Site.Lists.FirstOrDefault(l => l.Id.ToString().Equals(field.LookupList.Trim('{', '}'), StringComparison.OrdinalIgnoreCase)
                                                         || l.Title.Equals(field.LookupList, StringComparison.OrdinalIgnoreCase));
                var targetItem = target?.Find(lookup.LookupId);
                if (targetItem != null && targetItem.Values.TryGetValue(field.LookupField, out var shown))
                    text = Convert.ToString(shown, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (text == null)
                throw new ServerException("Invalid lookup value: no item with ID " + lookup.LookupId + " for the field '" + field.InternalName + "'.", -2146232832, "Microsoft.SharePoint.SPException");
            return field.Type == FieldType.User ? new FieldUserValue { LookupId = lookup.LookupId, LookupValue = text } : new FieldLookupValue { LookupId = lookup.LookupId, LookupValue = text };
        }

        private void Rename(LocalItem item, string leaf)
        {
            var oldRef = item.FileRef;
            var newRef = item.DirRef + "/" + leaf;
            foreach (var child in Items.Where(i => i.FileRef.StartsWith(oldRef + "/", StringComparison.OrdinalIgnoreCase)))
            {
                child.Values["FileRef"] = newRef + child.FileRef.Substring(oldRef.Length);
                child.Values["FileDirRef"] = newRef + child.DirRef.Substring(oldRef.Length);
            }
            item.Values["FileRef"] = newRef;
            item.Values["FileLeafRef"] = leaf;
        }

        public void Delete(LocalItem item)
        {
            Items.RemoveAll(i => i == item || i.FileRef.StartsWith(item.FileRef + "/", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Writes a file's content, creating the file's item when it is missing or replacing it when overwrite is set.</summary>
        public LocalItem WriteFile(string serverRelativeUrl, byte[] content, bool overwrite)
        {
            var path = LocalSite.NormalizePath(serverRelativeUrl);
            var item = FindByPath(path);
            if (item != null && !overwrite)
                throw new ServerException("A file with the name " + path + " already exists.", -2130575257, "Microsoft.SharePoint.SPFileExistsException");
            if (item == null)
            {
                var slash = path.LastIndexOf('/');
                item = Add(path.Substring(0, slash), path.Substring(slash + 1), false);
            }
            item.Content = content;
            item.Values["File_x0020_Size"] = content.LongLength;
            item.Values["Modified"] = DateTime.UtcNow;
            return item;
        }
    }
}
