namespace Syrilix.SharePoint
{
    using Microsoft.SharePoint.Client;
    using System;

    /// <summary>
    /// Contains the logic for converting SharePoint fields from classes to SharePoint list items and back.
    /// </summary>
    internal abstract class FieldDefinition : IFieldDefinition
    {
        #region Properties
        /// <summary>
        /// Gets the data type which should be converted.
        /// </summary>
        public abstract Type DataType { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public virtual object DefaultValue
        {
            // Null is the fallback value returned when a field is absent from an item.
            get { return null; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public virtual string DisplayName
        {
            // DisplayName and InternalName both default to Name, so subclasses that override only
            // Name use it for all three.
            get { return Name; }
        }

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the internal name.
        /// </summary>
        public virtual string InternalName
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets a value indicating whether the convertion should be excluded from the auto mapping process.
        /// </summary>
        public virtual bool ExcludeFromAutomapping
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the property has to be excluded.
        /// </summary>
        public virtual bool IsExcluded
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the property is hidden.
        /// </summary>
        public virtual bool IsHidden
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the property value is unique.
        /// </summary>
        public virtual bool IsUnique
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the field is virtual or not.
        /// </summary>
        public virtual bool IsVirtual
        {
            // Fields are virtual unless a subclass says otherwise; ReplacementFieldDefinition
            // seals this to false.
            get { return true; }
        }

        /// <summary>
        /// Gets the maximum length of property.
        /// </summary>
        public virtual int MaxLength
        {
            // -1 means no length limit.
            get { return -1; }
        }

        /// <summary>
        /// Gets a value indicating whether the property is read only.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the property is required.
        /// </summary>
        public virtual bool IsRequired
        {
            get { return false; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the value from the list item.
        /// </summary>
        /// <param name="listItem">Is the list item where the value will be retrieved from.</param>
        /// <returns>Returns the value from the list item.</returns>
        public abstract object GetValue(SharePointListItemChangeTracker listItem);

        /// <summary>
        /// Sets the value to the list item.
        /// </summary>
        /// <param name="listItem">Is the list item to which the value will be set.</param>
        /// <param name="value">Is the value to set.</param>
        public virtual void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
        }

        /// <summary>
        /// Check if SharePoint field is loaded for the given list item.
        /// </summary>
        /// <param name="listItem">List item containing field and values.</param>
        /// <returns><value>True</value> if field is present.</returns>
        public virtual bool IsLoaded(ListItem listItem)
        {
            // Virtual fields have no backing column, so by default they always count as loaded.
            return true;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }
}
