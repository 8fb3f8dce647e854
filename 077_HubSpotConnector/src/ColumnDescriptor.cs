/*
 * Holds the metadata of one column as public fields, each read through a getter method and, for
 * some, written through a setter method that touches the very same field, plus a
 * ConnectionProperties map for extra key/value settings. The class is also its own IComparer, so
 * an instance can be handed to a sort over descriptors. In that order, pinned columns come first,
 * and then the lowercased names are compared through StringHelper.mb.
 */
namespace HubSpotConnector {
    using System;
    using System.Collections;

    /// <summary>
    /// Compare never reads the comparer instance's own fields, so any descriptor, even one built
    /// with just a name, works as the comparer.
    /// </summary>
    internal class ColumnDescriptor : IComparer {
        /// <summary>
        /// Nullable, unlike the other flags, so it can stay unset; it starts out null and has a
        /// getter but no setter method.
        /// </summary>
        public bool? IsOptional;
        /// <summary>
        /// Decides the first step of Compare, ahead of any name ordering.
        /// </summary>
        public bool IsPinned = false;

        public bool IsRequired = false;

        public bool IsUnique = false;

        public bool IsIndexed = false;

        public bool IsReadOnly = false;

        public string Description = "";

        public string DefaultValue = "";

        public string Caption = "";

        public string Name = "";

        /// <summary>
        /// Defaults to "string" rather than empty, so a descriptor built with either constructor
        /// already has a type name.
        /// </summary>
        public string TypeName = "string";

        public string Format = "";

        public bool IsNullable = false;

        public string Collation = "";

        public string Comment = "";

        public string SqlText = "";

        public string Source = "";

        public string Tag = "";

        public string Unit = "";

        public string Prefix = "";

        /// <summary>
        /// Stays -1 until SetPosition or a direct write assigns a place.
        /// </summary>
        public int Position = -1;

        /// <summary>
        /// Created with the instance, so GetExtras returns a map even before AddExtra is called.
        /// </summary>
        private ConnectionProperties extras = new ConnectionProperties();

        public ColumnDescriptor(string name) {
            this.Name = name;
        }

        /// <summary>
        /// Fills only name, caption, description and default value; every other field keeps its
        /// declared default.
        /// </summary>
        public ColumnDescriptor(string name, string caption, string description, string defaultValue) {
            this.Name = name;

            this.DefaultValue = defaultValue;

            this.Description = description;

            this.Caption = caption;
        }

        public string GetSource() {
            string value = Source;

            return value;
        }

        public void SetSource(string value) {
            this.Source = value;
        }

        public bool IsPinnedValue() {
            bool value = IsPinned;

            return value;
        }

        public bool GetIsRequired() {
            bool value = IsRequired;

            return value;
        }

        public bool GetIsUnique() {
            bool value = IsUnique;

            return value;
        }

        public string GetTag() {
            string value = Tag;

            return value;
        }

        public bool GetIsIndexed() {
            bool value = IsIndexed;

            return value;
        }

        public string GetName() {
            string value = Name;

            return value;
        }

        public void SetName(string value) {
            this.Name = value;
        }

        public string GetDescription() {
            string value = Description;

            return value;
        }

        public void SetDescription(string value) {
            this.Description = value;
        }

        public string GetDefaultValue() {
            string value = DefaultValue;

            return value;
        }

        public void SetDefaultValue(string value) {
            this.DefaultValue = value;
        }

        public string GetCaption() {
            string value = Caption;

            return value;
        }

        public void SetCaption(string value) {
            this.Caption = value;
        }

        public string GetTypeName() {
            string value = TypeName;

            return value;
        }

        public void SetTypeName(string value) {
            this.TypeName = value;
        }

        public string GetFormat() {
            string value = Format;

            return value;
        }

        public void SetFormat(string value) {
            this.Format = value;
        }

        public bool GetIsNullable() {
            bool value = IsNullable;

            return value;
        }

        public void SetIsNullable(bool value) {
            this.IsNullable = value;
        }

        public string GetCollation() {
            string value = Collation;

            return value;
        }

        public string GetComment() {
            string value = Comment;

            return value;
        }

        public string GetSqlText() {
            string value = SqlText;

            return value;
        }

        public void SetSqlText(string value) {
            this.SqlText = value;
        }

        public int GetPosition() {
            int value = Position;

            return value;
        }

        public void SetPosition(int value) {
            this.Position = value;
        }

        public bool GetIsReadOnly() {
            bool value = IsReadOnly;

            return value;
        }

        public bool? GetIsOptional() {
            bool? value = IsOptional;

            return value;
        }

        public string GetUnit() {
            string value = Unit;

            return value;
        }

        public string GetPrefix() {
            string value = Prefix;

            return value;
        }

        public ConnectionProperties GetExtras() {
            ConnectionProperties value = extras;

            return value;
        }

        /// <summary>
        /// Stores the pair through extras.o, first creating the map again should the field have
        /// become null.
        /// </summary>
        public void AddExtra(string key, string value) {
            if (extras == null) {
                extras = new ConnectionProperties();
            }

            extras.o(key, value);
        }

        /// <summary>
        /// Returns null when the key is absent; otherwise the stored value is cast to string.
        /// </summary>
        public string GetExtra(string key) {
            string value = extras.ContainsKey(key) ? (string) extras.k(key) : null;

            return value;
        }

        /// <summary>
        /// Gives 0 when either argument is null or not a ColumnDescriptor, so such items compare
        /// equal to everything. A pinned descriptor sorts before an unpinned one whatever the
        /// names: pinned "Zeta" against unpinned "alpha" returns -1. Only when both are pinned or
        /// both unpinned do the names decide, and StringHelper.mb's result is returned as is.
        /// </summary>
        public int Compare(object first, object second) {
            if (first == null || second == null || !(first is ColumnDescriptor) || !(second is ColumnDescriptor)) {
                return 0;
            }

            ColumnDescriptor left = (ColumnDescriptor) first;

            ColumnDescriptor right = (ColumnDescriptor) second;

            if (left.IsPinned && !right.IsPinned) {
                return -1;
            }

            if (!left.IsPinned && right.IsPinned) {
                return 1;
            }

            // Lowercasing both names makes "Email" and "email" reach StringHelper.mb as the same
            // text.
            string leftName = left.GetName().ToLower();

            string rightName = right.GetName().ToLower();

            int result = StringHelper.mb(leftName, rightName);

            return result;
        }
    }
}
