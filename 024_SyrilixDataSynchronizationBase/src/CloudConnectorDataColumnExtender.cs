using System.Data;
using Syrilix.Data.Synchronization.Persistence;

namespace Syrilix.Data.Synchronization.Base
{
    public static class CloudConnectorDataColumnExtender
    {
        /// <summary>
        /// Marker keys stored in DataColumn.ExtendedProperties. Changing them breaks recognition of
        /// columns that were tagged earlier.
        /// </summary>
        private const string READ_ONLY_ROW_INDICATING_COLUMN = "CloudConnector.ReadOnlyRowIndicator";
        private const string ORIGINAL_NAME_PROPERTY = "CloudConnector.OriginalName";

        public static void SetReadOnlyRowIndicator(this DataColumn column)
        {
            column.ExtendedProperties[READ_ONLY_ROW_INDICATING_COLUMN] = true;
        }

        public static bool IsReadOnlyRowIndicator(this DataColumn column)
        {
            // Only the presence of the key matters. Its stored value is never read.
            return column.ExtendedProperties.ContainsKey(READ_ONLY_ROW_INDICATING_COLUMN);
        }

        /// <summary>
        ///     Stores the specified name for the column within the ExtendedProperties.
        /// </summary>
        public static void SetOriginalName(this DataColumn column, string name)
        {
            column.ExtendedProperties[ORIGINAL_NAME_PROPERTY] = name;
        }

        /// <summary>
        ///     Gets the specified name for the column if it was stored via SetOriginalName. Otherwise returns the common column
        ///     name.
        /// </summary>
        public static string GetOriginalName(this DataColumn column)
        {
            var extendedProperties = column.ExtendedProperties;

            if (extendedProperties.ContainsKey(ORIGINAL_NAME_PROPERTY))
            {
                // Returns null if something other than a string was stored under the key.
                return extendedProperties[ORIGINAL_NAME_PROPERTY] as string;
            }

            return column.ColumnName;
        }
    }
}
