/*
 * Stores synchronization settings in a DataTable's ExtendedProperties, each under a fixed key: the
 * locale, the change-detection field name and the conflict-role field name. Getters fall back to a
 * default when the key is absent, so unset field names come back as an empty string and an unset
 * locale as the table's own Locale. Helpers also select columns flagged as mandatory for the
 * metabase and copy a row's values into a new row of a given table.
 */
namespace Syrilix.Data.Synchronization.Base
{
   using global::System;
   using global::System.Collections.Generic;
   using global::System.Data;
   using global::System.Linq;
   using global::System.Globalization;
   using Syrilix.Common;

   internal static class DataTableExtender
   {
      private const string CHANGE_DETECTION_PROPERTY_NAME   = "CloudConnector.ChangeDetectionField";
      private const string METABASE_MANDATORY_PROPERTY      = "CloudConnector.MetabaseMandatoryField";
      private const string LOCALE_PROPERTY_NAME             = "CloudConnector.Locale";
      private const string CONFLICT_MARK_FIELD_PROPERTY_NAME= "CloudConnector.ConflictRoleField";

      public static CultureInfo GetLocale(this DataTable table)
      {
         ErrorHandling.CheckForNull("table", table);
         return GetExtendedProperty(table, LOCALE_PROPERTY_NAME, table.Locale);
      }

      /// <summary>
      /// The stored value is cast to T, so a value of another type throws InvalidCastException, and
      /// a stored null comes back as null rather than as the default.
      /// </summary>
      private static T GetExtendedProperty<T>(this DataTable table, string propertyName, T defaultValue)
      {
         var properties = table.ExtendedProperties;
         if (!properties.Contains(propertyName))
         {
            return defaultValue;
         }
         return (T)properties[propertyName];
      }

      public static bool HasLocale(this DataTable table)
      {
         ErrorHandling.CheckForNull("table", table);
         // Returns true even when the stored locale is null, in which case GetLocale returns null
         // instead of the table's Locale.
         return table.ExtendedProperties.ContainsKey(LOCALE_PROPERTY_NAME);
      }

      public static string GetChangeDetectionField(this DataTable table)
      {
         ErrorHandling.CheckForNull("table", table);
         return GetExtendedProperty(table, CHANGE_DETECTION_PROPERTY_NAME, string.Empty);
      }

      public static IEnumerable<DataColumn> GetMetabaseMandatoryFields(this DataTable table)
      {
         ErrorHandling.CheckForNull("table", table);
         // The query is lazy: columns are filtered when the result is enumerated, not when this
         // method is called.
         return table
            .Columns
            .Cast<DataColumn>()
            .Where(x => x.HasFlag(METABASE_MANDATORY_PROPERTY));
      }

      public static string GetConflictRoleField(this DataTable table)
      {
         ErrorHandling.CheckForNull("table", table);
         return GetExtendedProperty(table, CONFLICT_MARK_FIELD_PROPERTY_NAME, string.Empty);
      }

      public static void SetConflictRoleField(this DataTable table, string value)
      {
         ErrorHandling.CheckForNull("table", table);
         // Overwrites any earlier value under the same key.
         table.ExtendedProperties[CONFLICT_MARK_FIELD_PROPERTY_NAME] = value;
      }

      public static void SetLocale(this DataTable table, CultureInfo locale)
      {
         ErrorHandling.CheckForNull("table", table);
         table.ExtendedProperties[LOCALE_PROPERTY_NAME] = locale;
      }

      public static void SetChangeDetectionField(this DataTable table, string value)
      {
         ErrorHandling.CheckForNull("table", table);
         table.ExtendedProperties[CHANGE_DETECTION_PROPERTY_NAME] = value;
      }

      public static DataRow CloneRow(this DataTable table, DataRow row)
      {
         ErrorHandling.CheckForNull("table", table);
         ErrorHandling.CheckForNull("row", row);
         var resultRow = table.NewRow();
         // Values are copied by position, so both tables need the same column count and order. The
         // new row stays detached until the caller adds it to the table.
         resultRow.ItemArray = (object[])row.ItemArray.Clone();
         return resultRow;
      }
   }
}
