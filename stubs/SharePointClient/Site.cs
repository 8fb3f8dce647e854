// Stand-in for the site objects of Microsoft.SharePoint.Client (web, lists, items, fields, files, folders), working on LocalSite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// Imitates the client objects of a SharePoint site over an in-memory LocalSite store. Each
    /// object holds either a lookup delegate or a server-relative path. Its properties read through
    /// to the store every time they are accessed, instead of returning values fetched by an earlier
    /// request. Changes are queued on the context with AddQuery and applied to the store when the
    /// request executes.
    /// </summary>
    public enum BaseType { UnspecifiedBaseType = -1, GenericList = 0, DocumentLibrary = 1, Unused = 2, DiscussionBoard = 3, Survey = 4, Issue = 5 }
    public enum FileSystemObjectType { Invalid = -1, File = 0, Folder = 1, Web = 2 }
    public enum CheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }
    public enum MoveOperations { None = 0, Overwrite = 1, AllowBrokenThickets = 8, BypassApprovePermission = 64 }
    public enum FieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8,
        Number = 9, Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15, GridChoice = 16,
        Calculated = 17, File = 18, Attachments = 19, User = 20, Recurrence = 21, CrossProjectLink = 22, ModStat = 23,
        Error = 24, ContentTypeId = 25, PageSeparator = 26, ThreadIndex = 27, WorkflowStatus = 28, AllDayEvent = 29,
        WorkflowEventType = 30, Geolocation = 31, OutcomeChoice = 32
    }
    public enum PermissionKind
    {
        EmptyMask = 0, ViewListItems = 1, AddListItems = 2, EditListItems = 3, DeleteListItems = 4, ApproveItems = 5,
        OpenItems = 6, ViewVersions = 7, DeleteVersions = 8, CancelCheckout = 9, ManagePersonalViews = 10, ManageLists = 12,
        ViewFormPages = 13, Open = 17, ViewPages = 18, AddAndCustomizePages = 19, ManagePermissions = 25, ManageWeb = 31,
        FullMask = 65
    }

    public class BasePermissions
    {
        private readonly HashSet<PermissionKind> _kinds;
        public BasePermissions(IEnumerable<PermissionKind> kinds) { _kinds = new HashSet<PermissionKind>(kinds); }
        public bool Has(PermissionKind kind) => _kinds.Contains(PermissionKind.FullMask) || _kinds.Contains(kind);
    }

    public class ResourcePath
    {
        private ResourcePath(string decodedUrl) { DecodedUrl = decodedUrl; }
        public string DecodedUrl { get; }
        public static ResourcePath FromDecodedUrl(string decodedUrl) => new ResourcePath(decodedUrl);
        public override string ToString() => DecodedUrl;
    }

    public class Site : ClientObject
    {
        public Site(ClientRuntimeContext context) : base(context) { }
        /// <summary>
        /// Only the single web held by the store can be opened, and any other ID throws. The
        /// library can open any web in the site collection by its ID.
        /// </summary>
        public Web OpenWebById(Guid webId)
        {
            if (webId != Store.Id) throw LocalSite.NotFound("Web '" + webId + "'");
            return ((ClientContext)Context).Web;
        }
    }

    public class Web : ClientObject
    {
        public Web(ClientRuntimeContext context) : base(context) { }

        public Guid Id => Store.Id;
        public string Title => Store.Title;
        public string Url => Store.Url;
        public string ServerRelativeUrl => Store.ServerRelativeUrl == "" ? "/" : Store.ServerRelativeUrl;
        public uint Language => Store.Language;
        public ListCollection Lists => new ListCollection(Context);
        public User CurrentUser => new User(Context, () => Store.CurrentUser);
        public GroupCollection SiteGroups => new GroupCollection(Context);
        public PropertyValues AllProperties => new PropertyValues(Context, Store.Properties);
        /// <summary>
        /// The permission sets are fixed: a site admin gets FullMask, and anyone else gets exactly
        /// the four list-item kinds. The library instead reports the user's actual rights from
        /// their role assignments.
        /// </summary>
        public BasePermissions EffectiveBasePermissions => new BasePermissions(Store.CurrentUser.IsSiteAdmin ? new[] { PermissionKind.FullMask } : new[] { PermissionKind.ViewListItems, PermissionKind.AddListItems, PermissionKind.EditListItems, PermissionKind.DeleteListItems });

        /// <summary>The users of the site as a list whose items carry the login name under "Name".</summary>
        public List SiteUserInfoList => new List(Context, () => UserInfoList());

        private LocalList UserInfoList()
        {
            var list = new LocalList(Store, "User Information List", false);
            list.AddField("Name", FieldType.Text);
            foreach (var user in Store.Users)
            {
                var item = list.Add(null, null, false, new Dictionary<string, object> { { "Title", user.Title }, { "Name", user.LoginName } });
                list.Items.Remove(item);
                item.Id = user.Id;
                item.Values["ID"] = user.Id;
                list.Items.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Only users already in the store are looked up, matched by full login name, by the part
        /// after a '|' or '\\', or by title. No user is ever added, and an unmatched name throws
        /// when the user's data is read. The library's EnsureUser also adds a valid user to the
        /// site when they are not there yet.
        /// </summary>
        public User EnsureUser(string logonName)
        {
            return new User(Context, () => Store.Users.FirstOrDefault(u =>
                u.LoginName.Equals(logonName, StringComparison.OrdinalIgnoreCase)
                || u.LoginName.EndsWith("|" + logonName, StringComparison.OrdinalIgnoreCase)
                || u.LoginName.EndsWith("\\" + logonName, StringComparison.OrdinalIgnoreCase)
                || u.Title.Equals(logonName, StringComparison.OrdinalIgnoreCase)));
        }

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => new File(Context, serverRelativeUrl);
        public File GetFileByServerRelativePath(ResourcePath path) => new File(Context, path.DecodedUrl);
        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl) => new Folder(Context, serverRelativeUrl);
        public Folder GetFolderByServerRelativePath(ResourcePath path) => new Folder(Context, path.DecodedUrl);

        /// <summary>
        /// Queues an empty action, so nothing is saved here. In the library, Update sends the web's
        /// pending changes to the server.
        /// </summary>
        public void Update()
        {
            Context.AddQuery(() => { });
        }

        public override string ToString() => Store.Url;
    }

    public class PropertyValues : ClientObject
    {
        private readonly Dictionary<string, object> _values;
        public PropertyValues(ClientRuntimeContext context, Dictionary<string, object> values) : base(context) { _values = values; }
        public Dictionary<string, object> FieldValues => _values;
        public object this[string name]
        {
            get => _values.TryGetValue(name, out var value) ? value : null;
            // Writes straight into the store's own property dictionary, with no Update or execute
            // needed. The library saves property bag changes only through Update and an executed
            // request.
            set => _values[name] = value;
        }
    }

    public class User : ClientObject
    {
        private readonly Func<LocalPrincipal> _resolve;
        internal User(ClientRuntimeContext context, Func<LocalPrincipal> resolve) : base(context) { _resolve = resolve; }
        private LocalPrincipal Data => _resolve() ?? throw new ServerException("The specified user could not be found.", -2146232832, "Microsoft.SharePoint.SPException");
        internal override void Refresh() { var unused = Data; }
        public int Id => Data.Id;
        public string Title => Data.Title;
        public string LoginName => Data.LoginName;
        public bool IsSiteAdmin => Data.IsSiteAdmin;
    }

    public class Group : ClientObject
    {
        private readonly Func<LocalPrincipal> _resolve;
        internal Group(ClientRuntimeContext context, Func<LocalPrincipal> resolve) : base(context) { _resolve = resolve; }
        private LocalPrincipal Data => _resolve() ?? throw new ServerException("Group cannot be found.", -2146232832, "Microsoft.SharePoint.SPException");
        internal override void Refresh() { var unused = Data; }
        public int Id => Data.Id;
        public string Title => Data.Title;
    }

    public class GroupCollection : ClientObjectCollection<Group>
    {
        public GroupCollection(ClientRuntimeContext context) : base(context) { }
        protected override IEnumerable<Group> Resolve() => Store.Groups.Select(g => new Group(Context, () => g));
        public Group GetByName(string name) => new Group(Context, () => Store.Groups.FirstOrDefault(g => g.Title.Equals(name, StringComparison.OrdinalIgnoreCase)));
        public Group GetById(int id) => new Group(Context, () => Store.Groups.FirstOrDefault(g => g.Id == id));
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        public ListCollection(ClientRuntimeContext context) : base(context) { }
        protected override IEnumerable<List> Resolve() => Store.Lists.Select(l => new List(Context, () => l));
        public List GetById(Guid id) => new List(Context, () => Store.Lists.FirstOrDefault(l => l.Id == id));
        public List GetByTitle(string title) => new List(Context, () => Store.Lists.FirstOrDefault(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase)));
    }

    public class ContentType : ClientObject
    {
        internal ContentType(ClientRuntimeContext context, string id, string name) : base(context) { StringId = id; Name = name; }
        public string StringId { get; }
        public ContentTypeId Id => new ContentTypeId(StringId);
        public string Name { get; }
        public override string ToString() => Name;
    }

    public class ContentTypeId
    {
        private readonly string _value;
        internal ContentTypeId(string value) { _value = value; }
        public string StringValue => _value;
        public override string ToString() => _value;
    }

    public class ContentTypeCollection : ClientObjectCollection<ContentType>
    {
        private readonly List _list;
        internal ContentTypeCollection(List list) : base(list.Context) { _list = list; }
        /// <summary>
        /// Always yields the same two content types: Document or Item depending on the base type,
        /// plus Folder. The library returns the list's actual content types.
        /// </summary>
        protected override IEnumerable<ContentType> Resolve()
        {
            yield return new ContentType(Context, _list.BaseType == BaseType.DocumentLibrary ? "0x0101" : "0x01", _list.BaseType == BaseType.DocumentLibrary ? "Document" : "Item");
            yield return new ContentType(Context, "0x0120", "Folder");
        }
    }

    public class List : ClientObject
    {
        private readonly Func<LocalList> _resolve;
        private LocalList _data;

        internal List(ClientRuntimeContext context, Func<LocalList> resolve) : base(context) { _resolve = resolve; }

        internal LocalList Data => _data ?? (_data = _resolve() ?? throw new ServerException("List does not exist.\n\nThe page you selected contains a list that does not exist.  It may have been deleted by another user.", -2130575322, "System.ArgumentException"));
        internal override void Refresh() { var unused = Data; }

        public Guid Id => Data.Id;
        public string Title => Data.Title;
        public BaseType BaseType => Data.BaseType;
        public int BaseTemplate => Data.BaseTemplate;
        public bool ForceCheckout => Data.ForceCheckout;
        public int ItemCount => Data.Items.Count;
        public string ParentWebUrl => Store.ServerRelativeUrl == "" ? "/" : Store.ServerRelativeUrl;
        public Web ParentWeb => ((ClientContext)Context).Web;
        public Folder RootFolder => new Folder(Context, null, this);
        public FieldCollection Fields => new FieldCollection(this);
        public ContentTypeCollection ContentTypes => new ContentTypeCollection(this);
        public BasePermissions EffectiveBasePermissions => ParentWeb.EffectiveBasePermissions;

        public ListItemCollection GetItems(CamlQuery query) => new ListItemCollection(this, query);
        public ListItem GetItemById(int id) => new ListItem(this, () => Data.Find(id), id);

        public ListItem AddItem(ListItemCreationInformation parameters)
        {
            return ListItem.CreateNew(this, parameters.FolderUrl, parameters.LeafName, parameters.UnderlyingObjectType == FileSystemObjectType.Folder);
        }

        public ListItem AddItemUsingPath(ListItemCreationInformationUsingPath parameters)
        {
            return ListItem.CreateNew(this, parameters.FolderPath?.DecodedUrl, parameters.LeafName?.DecodedUrl, parameters.UnderlyingObjectType == FileSystemObjectType.Folder);
        }

        public void Update()
        {
            Context.AddQuery(Refresh);
        }
    }

    public class ListItemCreationInformation
    {
        public FileSystemObjectType UnderlyingObjectType { get; set; } = FileSystemObjectType.File;
        public string FolderUrl { get; set; }
        public string LeafName { get; set; }
    }

    public class ListItemCreationInformationUsingPath
    {
        public FileSystemObjectType UnderlyingObjectType { get; set; } = FileSystemObjectType.File;
        public ResourcePath FolderPath { get; set; }
        public ResourcePath LeafName { get; set; }
    }

    /// <summary>
    /// An item: its values are read from the store when loaded; values set through the indexer are written by
    /// Update when the request executes (a new item is created then and gets its ID).
    /// </summary>
    public class ListItem : ClientObject
    {
        private readonly Func<LocalItem> _resolve;
        private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
        private Dictionary<string, object> _values;
        private LocalItem _data;
        private int _id;
        private Func<LocalItem> _create;

        internal ListItem(List list, Func<LocalItem> resolve, int id = 0) : base(list.Context)
        {
            ParentList = list;
            _resolve = resolve;
            _id = id;
        }

        internal static ListItem CreateNew(List list, string folderUrl, string leafName, bool isFolder)
        {
            ListItem item = null;
            item = new ListItem(list, () => item._data);
            item._create = () => list.Data.Add(folderUrl, leafName, isFolder);
            return item;
        }

        internal LocalItem Data
        {
            get
            {
                if (_data == null)
                {
                    _data = _resolve() ?? throw new ServerException("Item does not exist. It may have been deleted by another user.", -2130575338, "Microsoft.SharePoint.SPException");
                    _id = _data.Id;
                }
                return _data;
            }
        }

        internal override void Refresh()
        {
            var data = Data;
            _values = new Dictionary<string, object>(data.Values);
            foreach (var change in _changes) _values[change.Key] = change.Value;
        }

        public List ParentList { get; }
        public int Id => _id != 0 ? _id : Data.Id;
        public FileSystemObjectType FileSystemObjectType => Data.IsFolder ? FileSystemObjectType.Folder : FileSystemObjectType.File;

        public Dictionary<string, object> FieldValues
        {
            get
            {
                if (_values == null)
                {
                    if (_create != null && _data == null) return new Dictionary<string, object>(_changes);
                    Refresh();
                }
                return _values;
            }
        }

        public FieldStringValues FieldValuesAsText => new FieldStringValues(Context, FieldValues.ToDictionary(x => x.Key, x => (object)FieldStringValues.AsText(x.Value)));

        public object this[string fieldName]
        {
            get => FieldValues.TryGetValue(fieldName, out var value) ? value : null;
            set
            {
                _changes[fieldName] = value;
                if (_values != null) _values[fieldName] = value;
            }
        }

        public File File => new File(Context, () => (string)Data.Values["FileRef"]);
        public Folder Folder => new Folder(Context, () => (string)Data.Values["FileRef"]);

        public void Update()
        {
            Context.AddQuery(() =>
            {
                if (_data == null && _create != null) _data = _create();
                var changes = new Dictionary<string, object>(_changes);
                _changes.Clear();
                ParentList.Data.Write(Data, changes);
                _id = _data.Id;
                _values = new Dictionary<string, object>(_data.Values);
            });
        }

        /// <summary>
        /// Both just run Update. In the library, SystemUpdate leaves Modified and Editor unchanged
        /// and creates no version, and UpdateOverwriteVersion saves without creating another
        /// version.
        /// </summary>
        public void SystemUpdate() => Update();
        public void UpdateOverwriteVersion() => Update();

        public void DeleteObject()
        {
            Context.AddQuery(() => ParentList.Data.Delete(Data));
        }
    }

    public class FieldStringValues : ClientObject
    {
        internal FieldStringValues(ClientRuntimeContext context, Dictionary<string, object> values) : base(context) { FieldValues = values; }
        public Dictionary<string, object> FieldValues { get; }
        public string this[string fieldName] => FieldValues.TryGetValue(fieldName, out var value) ? (string)value : null;

        /// <summary>
        /// Formats values locally with the invariant culture; for example, a URL becomes "url,
        /// description" and a lookup becomes its lookup value. The library returns text formatted
        /// by the server.
        /// </summary>
        internal static string AsText(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case FieldLookupValue lookup: return lookup.LookupValue;
                case FieldUrlValue url: return url.Url + ", " + url.Description;
                case DateTime date: return date.ToString("g", System.Globalization.CultureInfo.InvariantCulture);
                case string[] values: return string.Join("; ", values);
                case FieldLookupValue[] lookups: return string.Join("; ", lookups.Select(x => x.LookupValue));
                default: return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    public class ListItemCollectionPosition
    {
        public string PagingInfo { get; set; }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }
        public ListItemCollectionPosition ListItemCollectionPosition { get; set; }
        public bool DatesInUtc { get; set; } = true;

        public static CamlQuery CreateAllItemsQuery() => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query></Query></View>" };
        /// <summary>
        /// The viewFields argument is ignored, so no ViewFields element is written. The library's
        /// overload lists those fields in the view.
        /// </summary>
        public static CamlQuery CreateAllItemsQuery(int rowLimit, params string[] viewFields) => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><RowLimit>" + rowLimit + "</RowLimit></View>" };
    }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        private readonly List _list;
        private readonly CamlQuery _query;

        internal ListItemCollection(List list, CamlQuery query) : base(list.Context)
        {
            _list = list;
            _query = query;
        }

        public ListItemCollectionPosition ListItemCollectionPosition { get; private set; }

        protected override IEnumerable<ListItem> Resolve()
        {
            var data = _list.Data;
            var page = CamlEvaluator.Select(data, _query, out var next);
            ListItemCollectionPosition = next == null ? null : new ListItemCollectionPosition { PagingInfo = next };
            return page.Select(localItem =>
            {
                var item = new ListItem(_list, () => localItem);
                item.Refresh();
                return item;
            }).ToList();
        }
    }

    public class FileCreationInformation
    {
        public string Url { get; set; }
        public bool Overwrite { get; set; }
        public Stream ContentStream { get; set; }
        public byte[] Content { get; set; }
    }

    public class FileCollectionAddParameters
    {
        public bool Overwrite { get; set; }
    }

    public class Folder : ClientObject
    {
        private readonly Func<string> _url;

        internal Folder(ClientRuntimeContext context, string serverRelativeUrl, List rootOf = null) : base(context)
        {
            _url = rootOf != null ? (Func<string>)(() => rootOf.Data.RootFolderUrl) : () => LocalSite.NormalizePath(serverRelativeUrl);
        }

        internal Folder(ClientRuntimeContext context, Func<string> url) : base(context) { _url = url; }

        internal string Path => _url();
        internal LocalList OwnerList => Store.FindListByFolder(Path);

        public bool Exists
        {
            get
            {
                var list = OwnerList;
                return list != null && (Path.Equals(list.RootFolderUrl, StringComparison.OrdinalIgnoreCase) || list.FindByPath(Path)?.IsFolder == true);
            }
        }

        internal override void Refresh()
        {
            if (!Exists) throw LocalSite.NotFound("Folder '" + Path + "'");
        }

        public string ServerRelativeUrl => Path;
        public string Name => Path.Substring(Path.LastIndexOf('/') + 1);
        public FolderCollection Folders => new FolderCollection(this);
        public FileCollection Files => new FileCollection(this);
        public ListItem ListItemAllFields => new ListItem(new List(Context, () => OwnerList), () => OwnerList?.FindByPath(Path));
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        private readonly Folder _parent;
        internal FolderCollection(Folder parent) : base(parent.Context) { _parent = parent; }
        protected override IEnumerable<Folder> Resolve()
        {
            var list = _parent.OwnerList;
            if (list == null) throw LocalSite.NotFound("Folder '" + _parent.Path + "'");
            return list.Items.Where(i => i.IsFolder && string.Equals(i.DirRef, _parent.Path, StringComparison.OrdinalIgnoreCase))
                .Select(i => new Folder(Context, i.FileRef)).ToList();
        }
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        private readonly Folder _folder;
        internal FileCollection(Folder folder) : base(folder.Context) { _folder = folder; }

        protected override IEnumerable<File> Resolve()
        {
            var list = _folder.OwnerList;
            if (list == null) throw LocalSite.NotFound("Folder '" + _folder.Path + "'");
            return list.Items.Where(i => !i.IsFolder && string.Equals(i.DirRef, _folder.Path, StringComparison.OrdinalIgnoreCase))
                .Select(i => new File(Context, i.FileRef)).ToList();
        }

        private string Resolve(string url)
        {
            if (url.StartsWith("/") || url.Contains("://"))
                return LocalSite.NormalizePath(url);
            // A path that names the library itself is taken as server-relative even without its leading slash.
            var asServerRelative = LocalSite.NormalizePath(url);
            var root = _folder.OwnerList?.RootFolderUrl;
            return root != null && asServerRelative.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase) ? asServerRelative : _folder.Path + "/" + url;
        }

        public File Add(FileCreationInformation parameters)
        {
            var content = parameters.Content ?? ReadAll(parameters.ContentStream);
            return Add(parameters.Url, parameters.Overwrite, content);
        }

        public File AddUsingPath(ResourcePath path, FileCollectionAddParameters parameters, Stream contentStream)
        {
            return Add(path.DecodedUrl, parameters.Overwrite, ReadAll(contentStream));
        }

        private File Add(string url, bool overwrite, byte[] content)
        {
            var file = new File(Context, Resolve(url));
            Context.AddQuery(() => file.Write(content, overwrite));
            return file;
        }

        internal static byte[] ReadAll(Stream stream)
        {
            if (stream == null) return new byte[0];
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }

    /// <summary>A file in a document library; chunked uploads collect their chunks on the site until FinishUpload.</summary>
    public class File : ClientObject
    {
        private readonly Func<string> _url;

        internal File(ClientRuntimeContext context, string serverRelativeUrl) : base(context)
        {
            var path = LocalSite.NormalizePath(serverRelativeUrl);
            _url = () => path;
        }

        internal File(ClientRuntimeContext context, Func<string> url) : base(context) { _url = url; }

        private string Path => _url();
        private LocalList OwnerList => Store.FindListByFolder(Path) ?? throw LocalSite.NotFound("File '" + Path + "'");
        private LocalItem Data => OwnerList.FindByPath(Path) ?? throw LocalSite.NotFound("File '" + Path + "'");

        internal override void Refresh() { var unused = Data; }
        internal void Write(byte[] content, bool overwrite) => OwnerList.WriteFile(Path, content, overwrite);

        public bool Exists => Store.FindListByFolder(Path)?.FindByPath(Path) != null;
        public string Name => Path.Substring(Path.LastIndexOf('/') + 1);
        public string ServerRelativeUrl => Path;
        public ResourcePath ServerRelativePath => ResourcePath.FromDecodedUrl(Path);
        /// <summary>
        /// Derived rather than stored: the first 12 bytes of the list ID followed by the 4 bytes of
        /// the item ID. As a result, item 7 of a given list always yields the same GUID, whereas
        /// the library keeps a separate stored GUID for each file.
        /// </summary>
        public Guid UniqueId => new Guid(OwnerList.Id.ToByteArray().Take(12).Concat(BitConverter.GetBytes(Data.Id)).ToArray());
        public long Length => (Data.Content ?? new byte[0]).LongLength;
        public ListItem ListItemAllFields => new ListItem(new List(Context, () => OwnerList), () => Data);

        public ClientResult<Stream> OpenBinaryStream()
        {
            var result = new ClientResult<Stream>();
            Context.AddQuery(() => result.Value = new MemoryStream(Data.Content ?? new byte[0], false));
            return result;
        }

        public ClientResult<long> StartUpload(Guid uploadId, Stream stream)
        {
            var result = new ClientResult<long>();
            Context.AddQuery(() =>
            {
                var unused = Data;
                var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                Store.Uploads[uploadId] = buffer;
                result.Value = buffer.Length;
            });
            return result;
        }

        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            var result = new ClientResult<long>();
            Context.AddQuery(() => result.Value = Append(uploadId, fileOffset, stream).Length);
            return result;
        }

        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            Context.AddQuery(() =>
            {
                var buffer = Append(uploadId, fileOffset, stream);
                Store.Uploads.Remove(uploadId);
                Write(buffer.ToArray(), true);
            });
            return this;
        }

        private MemoryStream Append(Guid uploadId, long fileOffset, Stream stream)
        {
            if (!Store.Uploads.TryGetValue(uploadId, out var buffer))
                throw new ServerException("The upload session '" + uploadId + "' was not found.", -2130575338, "Microsoft.SharePoint.SPException");
            if (buffer.Length != fileOffset)
                throw new ServerException("The offset " + fileOffset + " does not match the uploaded length " + buffer.Length + ".", -2147024809, "System.ArgumentException");
            stream.CopyTo(buffer);
            return buffer;
        }

        public void MoveTo(string newUrl, MoveOperations flags)
        {
            Context.AddQuery(() => Move(LocalSite.NormalizePath(newUrl), flags));
        }

        public void MoveToUsingPath(ResourcePath newPath, MoveOperations flags) => MoveTo(newPath.DecodedUrl, flags);

        /// <summary>
        /// Of the flags, only Overwrite is acted on, whereas the library also honours the other
        /// flags. The move writes the content at the target, copies every writable field value
        /// except FileLeafRef onto it, and then deletes the source item.
        /// </summary>
        private void Move(string target, MoveOperations flags)
        {
            var item = Data;
            var list = OwnerList;
            var content = item.Content;
            var values = item.Values.Where(v => list.FindField(v.Key)?.ReadOnly == false && v.Key != "FileLeafRef").ToDictionary(v => v.Key, v => v.Value);
            var moved = list.WriteFile(target, content, (flags & MoveOperations.Overwrite) != 0);
            list.Write(moved, values);
            list.Delete(item);
        }

        public void CheckOut()
        {
            Context.AddQuery(() => Data.Values["CheckoutUser"] = new FieldUserValue { LookupId = Store.CurrentUser.Id, LookupValue = Store.CurrentUser.Title });
        }

        /// <summary>
        /// The comment and the check-in type are ignored, so no version is recorded. The only
        /// effect is removing the checkout marker, and it throws only when the list forces
        /// checkout. The library stores the comment and creates a minor or major version.
        /// </summary>
        public void CheckIn(string comment, CheckinType checkInType)
        {
            Context.AddQuery(() =>
            {
                if (!Data.Values.Remove("CheckoutUser") && OwnerList.ForceCheckout)
                    throw new ServerException("The file " + Path + " is not checked out.", -2130575306, "Microsoft.SharePoint.SPException");
            });
        }

        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            var path = LocalSite.NormalizePath(serverRelativeUrl);
            lock (context.Store)
            {
                var list = context.Store.FindListByFolder(path) ?? throw new System.Net.WebException("The remote server returned an error: (404) Not Found.");
                list.WriteFile(path, FileCollection.ReadAll(stream), overwriteIfExists);
            }
        }
    }
}
