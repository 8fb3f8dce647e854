using System;
using System.Linq;

namespace Syrilix.SharePoint
{
    /// <summary>Fields that only site collection administrators may write: the creation and change stamps.</summary>
    internal static class SharePointFieldConfiguration
    {
        private static readonly string[] _onlySiteCollectionAdminWriteable = { "Created", "Modified", "Author", "Editor" };

        public static bool IsOnlySiteCollectionAdminWriteable(string fieldName)
        {
            return _onlySiteCollectionAdminWriteable.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
        }
    }
}
