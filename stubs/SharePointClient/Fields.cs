// Stand-in for the fields and field values of Microsoft.SharePoint.Client, and the CAML queries that select items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public class Field : ClientObject
    {
        internal Field(ClientRuntimeContext context, LocalField data) : base(context) { Data = data; }
        internal LocalField Data { get; }

        internal static Field Create(ClientRuntimeContext context, LocalField data)
        {
            switch (data.Type)
            {
                case FieldType.User: return new FieldUser(context, data);
                case FieldType.Lookup: return new FieldLookup(context, data);
                case FieldType.Choice: return new FieldChoice(context, data);
                case FieldType.MultiChoice: return new FieldMultiChoice(context, data);
                case FieldType.Text: return new FieldText(context, data);
                case FieldType.Note: return new FieldMultiLineText(context, data);
                case FieldType.Number: return new FieldNumber(context, data);
                case FieldType.Currency: return new FieldCurrency(context, data);
                case FieldType.DateTime: return new FieldDateTime(context, data);
                case FieldType.URL: return new FieldUrl(context, data);
                case FieldType.Calculated: return new FieldCalculated(context, data);
                case FieldType.Computed: return new FieldComputed(context, data);
                case FieldType.Guid: return new FieldGuid(context, data);
                case FieldType.Invalid when data.TypeAsString != null && data.TypeAsString.StartsWith("TaxonomyFieldType"):
                    return new Taxonomy.TaxonomyField(context, data);
                default: return new Field(context, data);
            }
        }

        public Guid Id => Data.Id;
        public string InternalName => Data.InternalName;
        /// <summary>
        /// StaticName is always the internal name here, whereas SharePoint keeps StaticName as a
        /// separate property of the field that can differ from InternalName.
        /// </summary>
        public string StaticName => Data.InternalName;
        public string Title => Data.Title;
        public string TypeAsString => Data.TypeAsString;
        public FieldType FieldTypeKind => Data.Type;
        public bool ReadOnlyField => Data.ReadOnly;
        public bool Hidden => Data.Hidden;
        public bool Required => Data.Required;
        public bool FromBaseType => Data.FromBaseType;
        public string DefaultValue => Data.DefaultValue;
        /// <summary>
        /// The group is chosen from FromBaseType alone here; SharePoint returns the group stored
        /// with the field.
        /// </summary>
        public string Group => Data.FromBaseType ? "_Hidden" : "Custom Columns";

        public string SchemaXml
        {
            get
            {
                if (Data.SchemaXml != null) return Data.SchemaXml;
                var schema = new XElement("Field",
                    new XAttribute("ID", "{" + Data.Id + "}"), new XAttribute("Name", Data.InternalName),
                    new XAttribute("StaticName", Data.InternalName), new XAttribute("DisplayName", Data.Title),
                    new XAttribute("Type", Data.TypeAsString), new XAttribute("Required", Data.Required ? "TRUE" : "FALSE"),
                    new XAttribute("ReadOnly", Data.ReadOnly ? "TRUE" : "FALSE"));
                if (Data.Type == FieldType.Text) schema.Add(new XAttribute("MaxLength", Data.MaxLength));
                if (Data.LookupList != null) schema.Add(new XAttribute("List", Data.LookupList), new XAttribute("ShowField", Data.LookupField));
                if (Data.AllowMultipleValues) schema.Add(new XAttribute("Mult", "TRUE"));
                if (Data.TermSetId != Guid.Empty)
                {
                    schema.Add(new XAttribute("ShowField", "Term" + Data.Lcid));
                    schema.Add(new XElement("Customization", new XElement("ArrayOfProperty",
                        Property("SspId", Data.SspId), Property("TermSetId", Data.TermSetId), Property("TextField", Data.TextField))));
                }
                return schema.ToString(SaveOptions.DisableFormatting);
            }
        }

        private static XElement Property(string name, Guid value) => new XElement("Property", new XElement("Name", name), new XElement("Value", value.ToString()));
    }

    public class FieldText : Field { internal FieldText(ClientRuntimeContext c, LocalField d) : base(c, d) { } public int MaxLength => Data.MaxLength; }
    public class FieldMultiLineText : Field { internal FieldMultiLineText(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldNumber : Field { internal FieldNumber(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldCurrency : FieldNumber { internal FieldCurrency(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldDateTime : Field { internal FieldDateTime(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldUrl : Field { internal FieldUrl(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldCalculated : Field { internal FieldCalculated(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldComputed : Field { internal FieldComputed(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldGuid : Field { internal FieldGuid(ClientRuntimeContext c, LocalField d) : base(c, d) { } }
    public class FieldMultiChoice : Field { internal FieldMultiChoice(ClientRuntimeContext c, LocalField d) : base(c, d) { } public string[] Choices => Data.Choices; }
    public class FieldChoice : FieldMultiChoice { internal FieldChoice(ClientRuntimeContext c, LocalField d) : base(c, d) { } }

    public class FieldLookup : Field
    {
        internal FieldLookup(ClientRuntimeContext c, LocalField d) : base(c, d) { }
        public string LookupList => Data.LookupList;
        public string LookupField => Data.LookupField;
        public Guid LookupWebId => Store.Id;
        public bool AllowMultipleValues => Data.AllowMultipleValues;
    }

    public class FieldUser : FieldLookup { internal FieldUser(ClientRuntimeContext c, LocalField d) : base(c, d) { } }

    public class FieldCollection : ClientObjectCollection<Field>
    {
        private readonly List _list;
        internal FieldCollection(List list) : base(list.Context) { _list = list; }
        protected override IEnumerable<Field> Resolve() => _list.Data.Fields.Select(f => Field.Create(Context, f)).ToList();

        public Field GetByInternalNameOrTitle(string name)
        {
            // A missing column throws at this call here, whereas the SharePoint client returns a
            // field object and reports the error only when ExecuteQuery runs.
            return Field.Create(Context, _list.Data.FindField(name) ?? throw new ServerException("Column '" + name + "' does not exist. It may have been deleted by another user.", -2147024809, "System.ArgumentException"));
        }

        public Field GetById(Guid id)
        {
            // As with GetByInternalNameOrTitle, an unknown ID fails at this call here rather than
            // at ExecuteQuery as in SharePoint.
            return Field.Create(Context, _list.Data.Fields.FirstOrDefault(f => f.Id == id) ?? throw new ServerException("Invalid field name. {" + id + "}", -2147024809, "System.ArgumentException"));
        }
    }

    public class FieldLookupValue
    {
        public int LookupId { get; set; }
        public string LookupValue { get; set; }
    }

    public class FieldUserValue : FieldLookupValue
    {
        public string Email { get; set; }
        public static FieldUserValue FromUser(string userName) => new FieldUserValue { LookupId = -1, LookupValue = userName };
    }

    public class FieldUrlValue
    {
        public string Url { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Selects the items of a list that a CAML view (scope, folder, where, row limit, paging) names.</summary>
    internal static class CamlEvaluator
    {
        public static List<LocalItem> Select(LocalList list, CamlQuery query, out string nextPage)
        {
            var view = string.IsNullOrEmpty(query?.ViewXml) ? new XElement("View") : XElement.Parse(query.ViewXml);
            var scope = (string)view.Attribute("Scope") ?? "";
            var folder = LocalSite.NormalizePath(string.IsNullOrEmpty(query?.FolderServerRelativeUrl) ? list.RootFolderUrl : query.FolderServerRelativeUrl);
            var where = view.Descendants("Where").FirstOrDefault()?.Elements().FirstOrDefault();
            var rowLimitText = view.Element("RowLimit")?.Value;
            var rowLimit = string.IsNullOrWhiteSpace(rowLimitText) ? int.MaxValue : int.Parse(rowLimitText.Trim(), CultureInfo.InvariantCulture);
            var afterId = 0;
            var paging = query?.ListItemCollectionPosition?.PagingInfo;
            if (!string.IsNullOrEmpty(paging))
            {
                var part = paging.Split('&').FirstOrDefault(p => p.StartsWith("p_ID="));
                if (part != null) afterId = int.Parse(part.Substring(5), CultureInfo.InvariantCulture);
            }

            // Items come back in ID order only, because the view's OrderBy is not read; SharePoint
            // sorts by the view's OrderBy.
            var selected = list.Items
                .Where(i => InScope(i, folder, scope))
                .Where(i => where == null || Matches(list, i, where))
                .Where(i => i.Id > afterId)
                .OrderBy(i => i.Id)
                .ToList();
            var page = selected.Take(rowLimit).ToList();
            // The position string carries only the last ID; SharePoint's paging info also holds
            // the sort field values of the last row.
            nextPage = selected.Count > page.Count ? "Paged=TRUE&p_ID=" + page.Last().Id : null;
            return page;
        }

        private static bool InScope(LocalItem item, string folder, string scope)
        {
            var under = item.FileRef.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
            var direct = string.Equals(item.DirRef, folder, StringComparison.OrdinalIgnoreCase);
            switch (scope)
            {
                case "RecursiveAll": return under;
                case "Recursive": return under && !item.IsFolder;
                case "FilesOnly": return direct && !item.IsFolder;
                default: return direct;
            }
        }

        private static bool Matches(LocalList list, LocalItem item, XElement condition)
        {
            var name = condition.Name.LocalName;
            // And and Or take any number of child conditions here, while CAML on SharePoint allows
            // exactly two under each.
            if (name == "And") return condition.Elements().All(c => Matches(list, item, c));
            if (name == "Or") return condition.Elements().Any(c => Matches(list, item, c));

            var fieldRef = condition.Element("FieldRef");
            var fieldName = (string)fieldRef?.Attribute("Name");
            var byId = string.Equals((string)fieldRef?.Attribute("LookupId"), "TRUE", StringComparison.OrdinalIgnoreCase);
            var actual = fieldName == null ? null : Text(list.FindField(fieldName) == null ? null : (item.Values.TryGetValue(list.FindField(fieldName).InternalName, out var v) ? v : null), byId);
            var expected = condition.Element("Value")?.Value;
            switch (name)
            {
                case "IsNull": return string.IsNullOrEmpty(actual);
                case "IsNotNull": return !string.IsNullOrEmpty(actual);
                case "Eq": return Compare(actual, expected) == 0;
                case "Neq": return Compare(actual, expected) != 0;
                case "Gt": return Compare(actual, expected) > 0;
                case "Geq": return Compare(actual, expected) >= 0;
                case "Lt": return Compare(actual, expected) < 0;
                case "Leq": return Compare(actual, expected) <= 0;
                case "Contains": return actual != null && expected != null && actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
                case "BeginsWith": return actual != null && expected != null && actual.StartsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "In": return condition.Element("Values")?.Elements("Value").Any(e => Compare(actual, e.Value) == 0) == true;
                // Elements that SharePoint supports but this stub does not, such as Includes or
                // DateRangesOverlap, end here with an error.
                default: throw new ServerException("Cannot complete this action. The CAML element '" + name + "' is not supported.", -2130575340, "Microsoft.SharePoint.SPException");
            }
        }

        private static string Text(object value, bool byId)
        {
            switch (value)
            {
                case null: return null;
                case FieldLookupValue lookup: return byId ? lookup.LookupId.ToString(CultureInfo.InvariantCulture) : lookup.LookupValue;
                case DateTime date: return date.ToString("s", CultureInfo.InvariantCulture);
                case bool flag: return flag ? "1" : "0";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static int Compare(string actual, string expected)
        {
            if (actual == null || expected == null) return actual == null ? (expected == null ? 0 : -1) : 1;
            // Values are tried as numbers, then as dates, then as text, whatever the Value
            // element's Type attribute says; SharePoint compares by that declared type.
            if (double.TryParse(actual, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) && double.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out var b))
                return a.CompareTo(b);
            if (DateTime.TryParse(actual, CultureInfo.InvariantCulture, DateTimeStyles.None, out var da) && DateTime.TryParse(expected, CultureInfo.InvariantCulture, DateTimeStyles.None, out var db))
                return da.CompareTo(db);
            return string.Compare(actual, expected, StringComparison.OrdinalIgnoreCase);
        }
    }
}
