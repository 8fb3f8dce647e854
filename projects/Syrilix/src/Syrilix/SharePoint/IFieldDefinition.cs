using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>A column of a SharePoint list as the provider shows it, and how its value is read from and written to an item.</summary>
    public interface IFieldDefinition
    {
        Type DataType { get; }
        string Name { get; }
        string DisplayName { get; }
        string InternalName { get; }
        object DefaultValue { get; }
        bool ExcludeFromAutomapping { get; }
        bool IsUnique { get; }
        bool IsHidden { get; }
        bool IsExcluded { get; }
        bool IsVirtual { get; }
        int MaxLength { get; }
        bool IsReadOnly { get; }
        bool IsRequired { get; }
        object GetValue(SharePointListItemChangeTracker listItem);
        void SetValue(SharePointListItemChangeTracker listItem, object value);
        bool IsLoaded(ListItem listItem);
    }
}
