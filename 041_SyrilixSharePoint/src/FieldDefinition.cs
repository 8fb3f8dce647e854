/*
 * Abstract base for field definitions: subclasses supply the data type, Name and how a value is
 * read from a list item. The other members are defaults that subclasses override as needed. By
 * default a field is virtual, optional, not unique, not hidden, writable, has a MaxLength of -1,
 * and uses Name as both display and internal name.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal abstract class FieldDefinition : IFieldDefinition
    {
        public abstract Type DataType { get; }

        public abstract string Name { get; }

        public abstract object GetValue(SharePointListItemChangeTracker listItem);

        public virtual object DefaultValue
        {
            get { return null; }
        }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        public virtual string InternalName
        {
            get { return Name; }
        }

        public virtual bool ExcludeFromAutomapping
        {
            get { return false; }
        }

        public virtual bool IsUnique
        {
            get { return false; }
        }

        public virtual bool IsHidden
        {
            get { return false; }
        }

        public virtual bool IsExcluded
        {
            get { return false; }
        }

        /// <summary>
        /// ReplacementFieldDefinition seals this to false for fields backed by a real column.
        /// </summary>
        public virtual bool IsVirtual
        {
            get { return true; }
        }

        public virtual int MaxLength
        {
            get { return -1; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual bool IsRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Does nothing by default, so a subclass that does not override it ignores assigned
        /// values.
        /// </summary>
        public virtual void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
        }

        /// <summary>
        /// Always true here; ReplacementFieldDefinition instead checks the item's loaded field
        /// values.
        /// </summary>
        public virtual bool IsLoaded(ListItem listItem)
        {
            return true;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
