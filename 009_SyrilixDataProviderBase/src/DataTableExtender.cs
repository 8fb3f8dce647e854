/*
 * Keeps a table's data-source primary key column names in DataTable.ExtendedProperties under one
 * fixed key, so the names travel with the table.
 */
using System.Collections.Generic;
using System.Data;
using Syrilix.Common;



namespace Syrilix.Data.ProviderBase
{
public static class DataTableExtender
{
    private const string EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY = "DataSourcePrimaryKey";

    public static void SetDataSourcePrimaryKey(this DataTable table, IEnumerable<string> value)
    {
        ErrorHandling.CheckForNull("table", table);

        // The value is stored as given, including null, and replaces any earlier entry.
        if (!table.ExtendedProperties.ContainsKey(EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY))
        {
            table.ExtendedProperties.Add(EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY, value);
        }
        else
        {
            table.ExtendedProperties[EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY] = value;
        }
    }

    public static IEnumerable<string> GetDataSourcePrimaryKey(this DataTable table)
    {
        ErrorHandling.CheckForNull("table", table);

        // Without a stored entry, an empty list is returned. A stored null comes back as null, and
        // a stored value that is not IEnumerable<string> makes the cast throw
        // InvalidCastException.
        if (!table.ExtendedProperties.ContainsKey(EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY))
        {
            return new List<string>();
        }

        return (IEnumerable<string>)table.ExtendedProperties[EXTENDED_PROPERTY_DATA_SOURCE_PRIMARY_KEY];
    }
}
}
