// Stand-in for Microsoft.SharePoint lists, items, fields and views, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// In-memory lists, list items, content types and views kept in plain collections under an
    /// SPWeb. Items get IDs from a per-list counter when first saved, and item values live in a
    /// dictionary keyed by field internal name. SPQuery filtering runs over those rows with a small
    /// CAML subset.
    /// </summary>
    public enum SPBaseType { UnspecifiedBaseType = -1, GenericList = 0, DocumentLibrary = 1, DiscussionBoard = 3, Survey = 4, Issue = 5 }
    public enum SPListTemplateType { InvalidType = -1, GenericList = 100, DocumentLibrary = 101, Events = 106, Tasks = 107, DiscussionBoard = 108 }
    public enum SPModerationStatusType { Approved = 0, Denied = 1, Pending = 2, Draft = 3, Scheduled = 4 }

    public class SPListCollection : IEnumerable
    {
        private readonly SPWeb _web;
        internal readonly List<SPList> Items = new List<SPList>();
        internal SPListCollection(SPWeb web) { _web = web; }
        public int Count => Items.Count;
        public SPList this[Guid id] => Items.FirstOrDefault(l => l.ID == id) ?? throw new SPException("List does not exist.");
        public SPList this[string title] => Items.FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("List '" + title + "' does not exist.");
        public SPList this[int index] => Items[index];
        public SPList TryGetList(string title) => Items.FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase));
        public SPList GetList(Guid id, bool fetchMetadata) => this[id];
        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            var list = templateType == SPListTemplateType.DocumentLibrary ? new SPDocumentLibrary(_web, title, description) : new SPList(_web, title, description, templateType);
            Items.Add(list);
            return list.ID;
        }
        public void Delete(Guid id) { Items.Remove(this[id]); }
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    public class SPFolder
    {
        public string Name { get; set; }
        public string ServerRelativeUrl { get; set; }
        public string Url => Name;
        public Hashtable Properties { get; } = new Hashtable();
        public void Update() { }
    }

    public class SPList
    {
        private int _nextId = 1;
        internal readonly List<SPListItem> Rows = new List<SPListItem>();

        internal SPList(SPWeb web, string title, string description, SPListTemplateType templateType)
        {
            ParentWeb = web; Title = title; Description = description; BaseTemplate = templateType; ID = Guid.NewGuid();
            BaseType = templateType == SPListTemplateType.DocumentLibrary ? SPBaseType.DocumentLibrary : SPBaseType.GenericList;
            RootFolder = new SPFolder { Name = "Lists/" + title.Replace(" ", string.Empty), ServerRelativeUrl = web.ServerRelativeUrl.TrimEnd('/') + "/Lists/" + title.Replace(" ", string.Empty) };
            Fields = new SPFieldCollection(this);
            Fields.AddBuiltIn(new SPField(Fields, SPFieldType.Counter, "ID", "ID") { ReadOnlyField = true, Id = SPBuiltInFieldId.ID });
            Fields.AddBuiltIn(new SPFieldText(Fields, "Title", "Title") { Id = SPBuiltInFieldId.Title });
            Fields.AddBuiltIn(new SPField(Fields, SPFieldType.DateTime, "Modified", "Modified") { ReadOnlyField = true, Id = SPBuiltInFieldId.Modified });
            Fields.AddBuiltIn(new SPField(Fields, SPFieldType.DateTime, "Created", "Created") { ReadOnlyField = true, Id = SPBuiltInFieldId.Created });
            Fields.AddBuiltIn(new SPField(Fields, SPFieldType.Attachments, "Attachments", "Attachments") { Id = SPBuiltInFieldId.Attachments });
            Views = new SPViewCollection(this);
        }

        public Guid ID { get; }
        public string Title { get; set; }
        public string Description { get; set; }
        public SPListTemplateType BaseTemplate { get; }
        public SPBaseType BaseType { get; }
        public SPWeb ParentWeb { get; }
        public string ParentWebUrl => ParentWeb.ServerRelativeUrl;
        public SPFolder RootFolder { get; }
        public SPFieldCollection Fields { get; }
        public SPViewCollection Views { get; }
        public SPView DefaultView => Views.Count > 0 ? Views[0] : null;
        public string DefaultViewUrl => RootFolder.ServerRelativeUrl + "/AllItems.aspx";
        public SPEventReceiverDefinitionCollection EventReceivers { get; } = new SPEventReceiverDefinitionCollection();
        public bool EnableAttachments { get; set; } = true;
        public bool EnableModeration { get; set; }
        public bool EnableVersioning { get; set; }
        public bool AllowDeletion { get; set; } = true;
        public bool Hidden { get; set; }
        public bool NoCrawl { get; set; }
        public bool OnQuickLaunch { get; set; }
        public SPBasePermissions EffectiveBasePermissions { get; set; } = SPBasePermissions.FullMask;
        public SPContentTypeCollection ContentTypes { get; } = new SPContentTypeCollection();
        public Workflow.SPWorkflowAssociationCollection WorkflowAssociations { get; } = new Workflow.SPWorkflowAssociationCollection();
        public int ItemCount => Rows.Count;
        public SPListItemCollection Items => new SPListItemCollection(this, Rows);

        public bool DoesUserHavePermissions(SPBasePermissions permissions) => (EffectiveBasePermissions & permissions) == permissions;

        public SPListItem AddItem() => new SPListItem(this, 0);

        internal void Save(SPListItem item)
        {
            if (item.ID == 0)
            {
                item.ID = _nextId++;
                item.Values["Created"] = DateTime.Now;
                Rows.Add(item);
            }
            item.Values["ID"] = item.ID;
            item.Values["Modified"] = DateTime.Now;
        }

        public SPListItem GetItemById(int id) => Rows.FirstOrDefault(r => r.ID == id) ?? throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
        public SPListItemCollection GetItems(SPQuery query) => new SPListItemCollection(this, query.Filter(Rows));
        /// <summary>
        /// The field names are ignored and all items are returned, whereas SharePoint limits the
        /// fields it loads.
        /// </summary>
        public SPListItemCollection GetItems(params string[] fields) => Items;

        /// <summary>
        /// Does nothing in this stub, whereas SharePoint saves changed list properties.
        /// </summary>
        public void Update() { }
        public void Update(bool forceUpdate) { }
        public void Delete() { ParentWeb.Lists.Items.Remove(this); }
    }

    public class SPContentTypeId
    {
        private readonly string _id;
        public SPContentTypeId(string id) { _id = id; }
        public bool IsChildOf(SPContentTypeId other) => _id.StartsWith(other._id, StringComparison.OrdinalIgnoreCase);
        public override string ToString() => _id;
    }

    public static class SPBuiltInContentTypeId
    {
        public static readonly SPContentTypeId Item = new SPContentTypeId("0x01");
        public static readonly SPContentTypeId Event = new SPContentTypeId("0x0102");
        public static readonly SPContentTypeId Document = new SPContentTypeId("0x0101");
    }

    public class SPContentType { public SPContentTypeId Id { get; set; } public string Name { get; set; } }
    public class SPContentTypeCollection : List<SPContentType>
    {
        /// <summary>The list's content type whose id is the given one or its nearest parent.</summary>
        public SPContentTypeId BestMatch(SPContentTypeId id) =>
            this.Where(c => id.IsChildOf(c.Id)).OrderByDescending(c => c.Id.ToString().Length).Select(c => c.Id).FirstOrDefault() ?? SPBuiltInContentTypeId.Item;
    }

    public class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(SPWeb web, string title, string description) : base(web, title, description, SPListTemplateType.DocumentLibrary) { }
    }

    public static class SPBuiltInFieldId
    {
        public static readonly Guid ID = new Guid("1d22ea11-1e32-424e-89ab-9fedbadb6ce1");
        public static readonly Guid Title = new Guid("fa564e0f-0c70-4ab9-b863-0177e6ddd247");
        public static readonly Guid Modified = new Guid("28cf69c5-fa48-462a-b5cd-27b6f9d2bd5f");
        public static readonly Guid Created = new Guid("8c06beca-0777-48f7-91c7-6da68bc07b69");
        public static readonly Guid Attachments = new Guid("67df98f4-9dec-48ff-a553-29bece9c5bf4");
        public static readonly Guid LinkTitleNoMenu = new Guid("bc91a437-52e7-49e1-8c4e-4698904b2b6d");
        public static readonly Guid ContentTypeId = new Guid("03e45e84-1992-4d42-9116-26f756012634");
    }

    public class SPListItem
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal SPListItem(SPList list, int id) { ParentList = list; ID = id; }

        public int ID { get; internal set; }
        public SPList ParentList { get; }
        public SPWeb Web => ParentList.ParentWeb;
        /// <summary>
        /// Taken from the list's first content type, whereas SharePoint reads the item's own stored
        /// content type id.
        /// </summary>
        public SPContentTypeId ContentTypeId => ParentList.ContentTypes.FirstOrDefault()?.Id ?? SPBuiltInContentTypeId.Item;
        public SPFieldCollection Fields => ParentList.Fields;
        public string Title => this["Title"] as string;
        public string Name => Title;
        public Guid UniqueId { get; } = Guid.NewGuid();
        public SPContentType ContentType => ParentList.ContentTypes.FirstOrDefault();
        public SPModerationInformation ModerationInformation { get; } = new SPModerationInformation();
        public SPAttachmentCollection Attachments { get; } = new SPAttachmentCollection();

        public object this[string fieldName]
        {
            get
            {
                var field = ParentList.Fields.TryGet(fieldName);
                if (field == null) throw new ArgumentException("Value does not fall within the expected range.");
                return Values.TryGetValue(field.InternalName, out var value) ? value : null;
            }
            set
            {
                var field = ParentList.Fields.TryGet(fieldName);
                if (field == null) throw new ArgumentException("Value does not fall within the expected range.");
                // As in SharePoint, a URL value is kept as its text "url, description".
                Values[field.InternalName] = value is SPFieldUrlValue url ? url.ToString() : value;
            }
        }

        public object this[Guid fieldId]
        {
            get => this[ParentList.Fields[fieldId].InternalName];
            set => this[ParentList.Fields[fieldId].InternalName] = value;
        }

        public object this[int index]
        {
            get => this[ParentList.Fields[index].InternalName];
            set => this[ParentList.Fields[index].InternalName] = value;
        }

        /// <summary>
        /// Returns the raw stored value, whereas SharePoint returns formatted display text.
        /// </summary>
        public object GetFormattedValue(string fieldName) => this[fieldName];

        /// <summary>Saves the item, firing the list's synchronous then asynchronous item receivers.</summary>
        public void Update() { SPEventManager.SaveItem(this, true); }
        public void SystemUpdate() { SPEventManager.SaveItem(this, false); }
        /// <summary>
        /// The incrementVersion argument is ignored.
        /// </summary>
        public void SystemUpdate(bool incrementVersion) { SPEventManager.SaveItem(this, false); }
        public void UpdateOverwriteVersion() { SPEventManager.SaveItem(this, false); }
        public void Delete() { SPEventManager.DeleteItem(this, true); }
        /// <summary>
        /// Deletes the item outright and returns nothing, whereas SharePoint moves it to the
        /// recycle bin and returns the recycle bin item's Guid.
        /// </summary>
        public void Recycle() { Delete(); }
    }

    public class SPAttachmentCollection : List<string>
    {
        public string UrlPrefix { get; set; } = string.Empty;
        /// <summary>
        /// Only the name is kept and the file bytes are dropped, whereas SharePoint stores the
        /// attachment content.
        /// </summary>
        public void Add(string name, byte[] data) { base.Add(name); }
        public void Delete(string name) { Remove(name); }
        public void DeleteNow(string name) { Remove(name); }
    }

    public class SPModerationInformation
    {
        public SPModerationStatusType Status { get; set; }
        public string Comment { get; set; }
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly List<SPListItem> _items;
        internal SPListItemCollection(SPList list, IEnumerable<SPListItem> items) { List = list; _items = items.ToList(); }
        public SPList List { get; }
        public int Count => _items.Count;
        public SPListItem this[int index] => _items[index];
        public SPListItem Add() => List.AddItem();
        public SPListItem GetItemById(int id) => List.GetItemById(id);
        public void Delete(int index) { _items[index].Delete(); _items.RemoveAt(index); }
        public void DeleteItemById(int id) { List.GetItemById(id).Delete(); _items.RemoveAll(i => i.ID == id); }
        public SPListItemCollectionPosition ListItemCollectionPosition { get; internal set; }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class SPListItemCollectionPosition { public string PagingInfo { get; set; } }

    /// <summary>
    /// A CAML query. The stand-in evaluates the Where clauses Eq, Neq, IsNull, IsNotNull, And and Or on
    /// FieldRef/Value, and RowLimit.
    /// </summary>
    public class SPQuery
    {
        public string Query { get; set; }
        public string ViewFields { get; set; }
        public uint RowLimit { get; set; }
        public bool ViewFieldsOnly { get; set; }
        public string ViewAttributes { get; set; }
        public SPListItemCollectionPosition ListItemCollectionPosition { get; set; }

        /// <summary>
        /// Only the first child of Where is evaluated; OrderBy, ViewFields and
        /// ListItemCollectionPosition are ignored here, whereas SharePoint sorts, trims fields and
        /// pages the results. Eq and Neq compare invariant text ignoring case rather than by field
        /// type.
        /// </summary>
        internal IEnumerable<SPListItem> Filter(IEnumerable<SPListItem> rows)
        {
            IEnumerable<SPListItem> result = rows;
            if (!string.IsNullOrWhiteSpace(Query))
            {
                var root = XElement.Parse("<Query>" + Query + "</Query>");
                var where = root.Element("Where");
                if (where != null && where.Elements().Any())
                    result = result.Where(r => Matches(r, where.Elements().First()));
            }
            if (RowLimit > 0) result = result.Take((int)RowLimit);
            return result.ToList();
        }

        private static bool Matches(SPListItem row, XElement condition)
        {
            string fieldName = condition.Element("FieldRef")?.Attribute("Name")?.Value;
            object value = fieldName != null && row.Fields.TryGet(fieldName) != null ? row[fieldName] : null;
            string expected = condition.Element("Value")?.Value;
            switch (condition.Name.LocalName)
            {
                case "And": return condition.Elements().All(c => Matches(row, c));
                case "Or": return condition.Elements().Any(c => Matches(row, c));
                case "Eq": return value != null && string.Equals(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), expected, StringComparison.OrdinalIgnoreCase);
                case "Neq": return value == null || !string.Equals(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), expected, StringComparison.OrdinalIgnoreCase);
                case "IsNull": return value == null || (value as string) == string.Empty;
                case "IsNotNull": return !(value == null || (value as string) == string.Empty);
                // CAML elements such as Gt, Lt, Contains or BeginsWith throw here, though
                // SharePoint supports them.
                default: throw new SPException("Unsupported CAML element: " + condition.Name.LocalName);
            }
        }
    }

    public class SPView
    {
        internal SPView(SPList list, string title) { ParentList = list; Title = title; }
        public Guid ID { get; } = Guid.NewGuid();
        public string Title { get; set; }
        public SPList ParentList { get; }
        public string Url => ParentList.RootFolder.ServerRelativeUrl + "/" + Title.Replace(" ", string.Empty) + ".aspx";
        public string ServerRelativeUrl => Url;
        public SPViewFieldCollection ViewFields { get; } = new SPViewFieldCollection();
        public string Query { get; set; }
        public uint RowLimit { get; set; } = 30;
        public bool DefaultView { get; set; }
        public void Update() { }
    }

    public class SPViewFieldCollection : IEnumerable
    {
        private readonly List<string> _names = new List<string>();
        public int Count => _names.Count;
        public bool Exists(string name) => _names.Contains(name, StringComparer.OrdinalIgnoreCase);
        public void Add(string name) { _names.Add(name); }
        public void Add(SPField field) { Add(field.InternalName); }
        public void Delete(string name) { _names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
        public void DeleteAll() { _names.Clear(); }
        public string SchemaXml => string.Concat(_names.Select(f => "<FieldRef Name=\"" + f + "\" />"));
        public IEnumerator GetEnumerator() => _names.GetEnumerator();
    }

    public class SPViewCollection : IEnumerable
    {
        private readonly SPList _list;
        private readonly List<SPView> _views = new List<SPView>();
        internal SPViewCollection(SPList list) { _list = list; _views.Add(new SPView(list, "All Items") { DefaultView = true }); }
        public int Count => _views.Count;
        public SPView this[int index] => _views[index];
        public SPView this[Guid id] => _views.First(v => v.ID == id);
        public SPView this[string title] => _views.First(v => v.Title == title);
        public IEnumerator GetEnumerator() => _views.GetEnumerator();
    }
}
