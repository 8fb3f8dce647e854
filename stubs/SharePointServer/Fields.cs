// Stand-in for Microsoft.SharePoint fields (columns) and their value types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// In-memory column classes and the stored text forms of lookup, user and hyperlink values. A
    /// list's SPFieldCollection creates typed fields through Create, which picks the subclass by
    /// SPFieldType, and finds them by internal name, then title, or by Guid. SchemaXml is rebuilt
    /// from a few properties on every read rather than stored.
    /// </summary>
    public enum SPFieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8,
        Number = 9, Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15, GridChoice = 16,
        Calculated = 17, File = 18, Attachments = 19, User = 20, Recurrence = 21, CrossProjectLink = 22, ModStat = 23,
        Error = 24, ContentTypeId = 25, PageSeparator = 26, ThreadIndex = 27, WorkflowStatus = 28, AllDayEvent = 29,
        WorkflowEventType = 30, Geolocation = 31, OutcomeChoice = 32, MaxItems = 33
    }

    public enum SPNumberFormatTypes { Automatic = -1, NoDecimal = 0, OneDecimal = 1, TwoDecimals = 2, ThreeDecimals = 3, FourDecimals = 4, FiveDecimals = 5 }
    public enum SPDateTimeFieldFormatType { DateOnly = 0, DateTime = 1 }
    public enum SPRichTextMode { Compatible = 0, FullHtml = 1, HtmlAsXml = 2, ThemeHtml = 3 }
    public enum SPFieldUserSelectionMode { PeopleOnly = 0, PeopleAndGroups = 1 }
    public enum SPUrlFieldFormatType { Hyperlink = 0, Image = 1 }

    /// <summary>A column of a list. The Type decides the value kind; SchemaXml is built from the properties.</summary>
    public class SPField
    {
        public SPField(SPFieldCollection fields, string fieldName) : this(fields, SPFieldType.Text, fieldName, fieldName) { }

        public SPField(SPFieldCollection fields, SPFieldType type, string internalName, string title)
        {
            ParentList = fields?.List; Type = type; InternalName = internalName; StaticName = internalName; Title = title;
        }

        public Guid Id { get; set; } = Guid.NewGuid();
        public string InternalName { get; internal set; }
        public string StaticName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public SPFieldType Type { get; set; }
        public virtual string TypeAsString => Type.ToString();
        /// <summary>
        /// Returns the enum name, whereas SharePoint gives a localized type name for display.
        /// </summary>
        public string TypeDisplayName => Type.ToString();
        public bool ReadOnlyField { get; set; }
        public bool Hidden { get; set; }
        public bool Required { get; set; }
        public bool Indexed { get; set; }
        public bool EnforceUniqueValues { get; set; }
        public bool Sealed { get; set; }
        /// <summary>
        /// Here CanBeDeleted and FromBaseType both just mirror ReadOnlyField; in SharePoint they
        /// are separate properties with their own meaning.
        /// </summary>
        public bool CanBeDeleted => !ReadOnlyField;
        public bool FromBaseType => ReadOnlyField;
        public string DefaultValue { get; set; }
        public string DefaultFormula { get; set; }
        public string Group { get; set; }
        public SPList ParentList { get; internal set; }
        /// <summary>
        /// Only ID, Type, Name, StaticName, DisplayName and Required are written, while
        /// SharePoint's field schema also carries the field's other settings such as Hidden,
        /// Description or choices.
        /// </summary>
        public string SchemaXml => new XElement("Field", new XAttribute("ID", Id.ToString("B")), new XAttribute("Type", TypeAsString),
            new XAttribute("Name", InternalName), new XAttribute("StaticName", StaticName), new XAttribute("DisplayName", Title ?? InternalName),
            new XAttribute("Required", Required ? "TRUE" : "FALSE")).ToString(SaveOptions.DisableFormatting);

        public virtual WebControls.BaseFieldControl FieldRenderingControl => new WebControls.BaseFieldControl { Field = this };
        public virtual object GetFieldValue(string value) => value;
        public virtual string GetFieldValueAsText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        public virtual string GetValidatedString(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
        /// <summary>
        /// Does nothing in this stub, whereas SharePoint saves changed field settings to the
        /// content database; here edits take effect at once on the shared object.
        /// </summary>
        public void Update() { }
        public void Update(bool pushChangesToLists) { }
        public void Delete() { ParentList?.Fields.Remove(this); }
    }

    public class SPFieldText : SPField
    {
        public SPFieldText(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Text, internalName, title) { }
        public int MaxLength { get; set; } = 255;
    }

    public class SPFieldMultiLineText : SPField
    {
        public SPFieldMultiLineText(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Note, internalName, title) { }
        public int NumberOfLines { get; set; } = 6;
        public bool RichText { get; set; }
        public SPRichTextMode RichTextMode { get; set; }
        public bool IsolateStyles { get; set; }
        public bool AppendOnly { get; set; }
    }

    public class SPFieldBoolean : SPField
    {
        public SPFieldBoolean(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Boolean, internalName, title) { }
    }

    public class SPFieldNumber : SPField
    {
        public SPFieldNumber(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Number, internalName, title) { }
        internal SPFieldNumber(SPFieldCollection fields, SPFieldType type, string internalName, string title) : base(fields, type, internalName, title) { }
        public SPNumberFormatTypes DisplayFormat { get; set; } = SPNumberFormatTypes.Automatic;
        public bool ShowAsPercentage { get; set; }
        public double MinimumValue { get; set; } = double.MinValue;
        public double MaximumValue { get; set; } = double.MaxValue;
        public override object GetFieldValue(string value) => string.IsNullOrEmpty(value) ? null : (object)double.Parse(value, CultureInfo.InvariantCulture);
    }

    public class SPFieldCurrency : SPFieldNumber
    {
        public SPFieldCurrency(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Currency, internalName, title) { }
        public int CurrencyLocaleId { get; set; } = 1033;
    }

    public class SPFieldDateTime : SPField
    {
        public SPFieldDateTime(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.DateTime, internalName, title) { }
        public SPDateTimeFieldFormatType DisplayFormat { get; set; } = SPDateTimeFieldFormatType.DateTime;
    }

    public class SPFieldMultiChoice : SPField
    {
        public SPFieldMultiChoice(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.MultiChoice, internalName, title) { }
        protected SPFieldMultiChoice(SPFieldCollection fields, SPFieldType type, string internalName, string title) : base(fields, type, internalName, title) { }
        public StringCollection Choices { get; } = new StringCollection();
        public void AddChoice(string choice) { Choices.Add(choice); }
    }

    public class SPFieldChoice : SPFieldMultiChoice
    {
        public SPFieldChoice(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Choice, internalName, title) { }
    }

    public class SPFieldUrl : SPField
    {
        public SPFieldUrl(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.URL, internalName, title) { }
        public SPUrlFieldFormatType DisplayFormat { get; set; }
    }

    public class SPFieldLookup : SPField
    {
        public SPFieldLookup(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.Lookup, internalName, title) { }
        protected SPFieldLookup(SPFieldCollection fields, SPFieldType type, string internalName, string title) : base(fields, type, internalName, title) { }
        public bool AllowMultipleValues { get; set; }
        public string LookupList { get; set; }
        public string LookupField { get; set; } = "Title";
        public Guid LookupWebId { get; set; }
    }

    public class SPFieldUser : SPFieldLookup
    {
        public SPFieldUser(SPFieldCollection fields, string internalName, string title) : base(fields, SPFieldType.User, internalName, title) { }
        public SPFieldUserSelectionMode SelectionMode { get; set; }
    }

    /// <summary>"id;#value", the stored form of a lookup.</summary>
    public class SPFieldLookupValue
    {
        public SPFieldLookupValue() { }
        public SPFieldLookupValue(int lookupId, string lookupValue) { LookupId = lookupId; LookupValue = lookupValue; }
        public SPFieldLookupValue(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            int separator = fieldValue.IndexOf(";#", StringComparison.Ordinal);
            if (separator < 0)
            {
                if (!int.TryParse(fieldValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int id)) throw new ArgumentException("Invalid lookup value: " + fieldValue);
                LookupId = id;
                return;
            }
            if (!int.TryParse(fieldValue.Substring(0, separator), NumberStyles.Integer, CultureInfo.InvariantCulture, out int lookupId)) throw new ArgumentException("Invalid lookup value: " + fieldValue);
            LookupId = lookupId;
            LookupValue = fieldValue.Substring(separator + 2);
        }
        public int LookupId { get; protected set; }
        public string LookupValue { get; protected set; }
        public override string ToString() => LookupId + ";#" + LookupValue;
    }

    public class SPFieldLookupValueCollection : List<SPFieldLookupValue>
    {
        public SPFieldLookupValueCollection() { }
        public SPFieldLookupValueCollection(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            var parts = fieldValue.Split(new[] { ";#" }, StringSplitOptions.None);
            for (int i = 0; i + 1 < parts.Length; i += 2) Add(new SPFieldLookupValue(parts[i] + ";#" + parts[i + 1]));
        }
        public override string ToString() => string.Join(";#", this.Select(v => v.ToString()));
    }

    /// <summary>A user or group in a user field: "id;#login". A login alone is resolved through the web's users.</summary>
    public class SPFieldUserValue : SPFieldLookupValue
    {
        private readonly SPWeb _web;
        public SPFieldUserValue(SPWeb web, int lookupId, string lookupValue) : base(lookupId, lookupValue) { _web = web; }
        public SPFieldUserValue(SPWeb web, string fieldValue) : base(fieldValue != null && fieldValue.Contains(";#") ? fieldValue : null)
        {
            _web = web;
            if (fieldValue != null && !fieldValue.Contains(";#"))
            {
                var user = web.SiteUsers.Users.FirstOrDefault(u => string.Equals(u.LoginName, fieldValue, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Name, fieldValue, StringComparison.OrdinalIgnoreCase));
                if (user != null) { LookupId = user.ID; LookupValue = user.LoginName; }
                else LookupValue = fieldValue;
            }
        }
        public SPUser User => _web.SiteUsers.Users.FirstOrDefault(u => u.ID == LookupId);
    }

    public class SPFieldUserValueCollection : List<SPFieldUserValue>
    {
        public SPFieldUserValueCollection() { }
        public SPFieldUserValueCollection(SPWeb web, string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            var parts = fieldValue.Split(new[] { ";#" }, StringSplitOptions.None);
            for (int i = 0; i + 1 < parts.Length; i += 2) Add(new SPFieldUserValue(web, parts[i] + ";#" + parts[i + 1]));
        }
        public override string ToString() => string.Join(";#", this.Select(v => v.ToString()));
    }

    /// <summary>"url, description", the stored form of a hyperlink.</summary>
    public class SPFieldUrlValue
    {
        public SPFieldUrlValue() { }
        public SPFieldUrlValue(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            int separator = fieldValue.IndexOf(", ", StringComparison.Ordinal);
            Url = separator < 0 ? fieldValue : fieldValue.Substring(0, separator);
            Description = separator < 0 ? fieldValue : fieldValue.Substring(separator + 2);
        }
        public string Url { get; set; }
        public string Description { get; set; }
        public override string ToString() => Url + ", " + Description;
    }

    public class SPFieldCollection : IEnumerable
    {
        private readonly List<SPField> _fields = new List<SPField>();
        internal SPFieldCollection(SPList list) { List = list; }
        public SPList List { get; }
        public int Count => _fields.Count;

        internal void AddBuiltIn(SPField field) { field.ParentList = List; _fields.Add(field); }
        internal void Remove(SPField field) { _fields.Remove(field); }

        internal SPField TryGet(string name) => _fields.FirstOrDefault(f => string.Equals(f.InternalName, name, StringComparison.OrdinalIgnoreCase))
            ?? _fields.FirstOrDefault(f => string.Equals(f.Title, name, StringComparison.OrdinalIgnoreCase));

        public SPField this[string displayName] => TryGet(displayName) ?? throw new ArgumentException("Value does not fall within the expected range.");
        public SPField this[Guid id] => _fields.FirstOrDefault(f => f.Id == id) ?? throw new ArgumentException("Value does not fall within the expected range.");
        public SPField this[int index] => _fields[index];

        public bool ContainsField(string name) => TryGet(name) != null;
        public bool ContainsFieldWithStaticName(string staticName) => _fields.Any(f => string.Equals(f.StaticName, staticName, StringComparison.OrdinalIgnoreCase));
        public bool Contains(Guid id) => _fields.Any(f => f.Id == id);
        public SPField GetField(string name) => this[name];
        public SPField GetFieldByInternalName(string internalName) => _fields.FirstOrDefault(f => string.Equals(f.InternalName, internalName, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("Field with internal name '" + internalName + "' not found.");

        public SPField CreateNewField(string typeName, string displayName)
        {
            var type = (SPFieldType)Enum.Parse(typeof(SPFieldType), typeName, true);
            return Create(type, displayName, displayName);
        }

        internal SPField Create(SPFieldType type, string internalName, string title)
        {
            switch (type)
            {
                case SPFieldType.Text: return new SPFieldText(this, internalName, title);
                case SPFieldType.Note: return new SPFieldMultiLineText(this, internalName, title);
                case SPFieldType.Boolean: return new SPFieldBoolean(this, internalName, title);
                case SPFieldType.Number: return new SPFieldNumber(this, internalName, title);
                case SPFieldType.Integer: return new SPFieldNumber(this, SPFieldType.Integer, internalName, title);
                case SPFieldType.Currency: return new SPFieldCurrency(this, internalName, title);
                case SPFieldType.DateTime: return new SPFieldDateTime(this, internalName, title);
                case SPFieldType.Choice: return new SPFieldChoice(this, internalName, title);
                case SPFieldType.MultiChoice: return new SPFieldMultiChoice(this, internalName, title);
                case SPFieldType.URL: return new SPFieldUrl(this, internalName, title);
                case SPFieldType.Lookup: return new SPFieldLookup(this, internalName, title);
                case SPFieldType.User: return new SPFieldUser(this, internalName, title);
                default: return new SPField(this, type, internalName, title);
            }
        }

        /// <summary>Adds a column; the internal name is the display name with the characters SharePoint encodes replaced by _xHHHH_.</summary>
        public string Add(string displayName, SPFieldType type, bool required)
        {
            var field = Create(type, EncodeName(displayName), displayName);
            field.Required = required;
            AddBuiltIn(field);
            return field.InternalName;
        }

        public string Add(SPField field)
        {
            if (string.IsNullOrEmpty(field.InternalName) || ContainsField(field.InternalName)) field.InternalName = EncodeName(field.Title);
            AddBuiltIn(field);
            return field.InternalName;
        }

        public string AddFieldAsXml(string schemaXml)
        {
            var xml = XElement.Parse(schemaXml);
            string name = (string)xml.Attribute("Name") ?? (string)xml.Attribute("DisplayName");
            var type = (SPFieldType)Enum.Parse(typeof(SPFieldType), (string)xml.Attribute("Type") ?? "Text", true);
            var field = Create(type, name, (string)xml.Attribute("DisplayName") ?? name);
            field.Required = string.Equals((string)xml.Attribute("Required"), "TRUE", StringComparison.OrdinalIgnoreCase);
            AddBuiltIn(field);
            return field.InternalName;
        }

        public void Delete(string internalName) { _fields.Remove(GetFieldByInternalName(internalName)); }

        internal static string EncodeName(string displayName)
        {
            var builder = new System.Text.StringBuilder();
            foreach (char c in displayName)
            {
                if (char.IsLetterOrDigit(c) && c < 128 || c == '_') builder.Append(c);
                else builder.Append("_x").Append(((int)c).ToString("x4")).Append('_');
            }
            var name = builder.ToString();
            return name.Length > 32 ? name.Substring(0, 32) : name;
        }

        public IEnumerator GetEnumerator() => _fields.ToList().GetEnumerator();
    }
}
