/*
 * Extension methods that keep synchronization metadata on a DataTable in its ExtendedProperties.
 * Each setter has a matching getter. Table properties are stored under "CloudConnector."-prefixed
 * keys through two private generic helpers, and getters return a default when the key is absent.
 * Queued uploads are kept separately as a list under an unprefixed key. Mandatory-field detection
 * reads a flag on individual columns instead.
 */
using Syrilix.Common;
using Syrilix.CloudConnector.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    public static class CloudConnectorDataTableExtender
    {
        /// <summary>
        /// Combined with a property name as "CloudConnector.&lt;name&gt;", for example
        /// "CloudConnector.ForceOverwrite", to form the extended-property key.
        /// </summary>
        private const string PROPERTY_PREFIX = "CloudConnector";

        #region Property names

        private const string CHANGE_DETECTION_PROPERTY = "ChangeDetectionField";
        private const string METABASE_MANDATORY_PROPERTY = "MetabaseMandatoryField";
        private const string LOCALE_PROPERTY = "Locale";
        private const string CONFLICT_MARK_FIELD_PROPERTY = "ConflictRoleField";
        private const string CONNECTION_DEFINITION_PRIMARY_KEY_PROPERTY = "ConnectionDefinitionPrimaryKey";
        private const string CONNECTION_ORIGINAL_PRIMARY_KEY_PROPERTY = "ConnectionOriginalPrimaryKey";
        private const string SCHEMA_WAS_MODIFIED_PROPERTY = "SchemaWasModified";
        private const string FORCE_OVERWRITE_PROPERTY = "ForceOverwrite";
        private const string WRITE_ONLY_TABLE_PROPERTY = "WriteOnlyTable";
        private const string QUEUED_UPLOADS_PROPERTY = "QueuedUploads";

        #endregion Property names

        /// <summary>
        /// Falls back to the table's own Locale when no locale was stored with SetLocale.
        /// </summary>
        public static CultureInfo GetLocale(this DataTable table)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            return GetCloudConnectorProperty(table, LOCALE_PROPERTY, table.Locale);
        }

        public static DataColumn AddInternalColumn(this DataTable table, string columnName, Type type)
        {
            DataColumn column = new DataColumn(columnName, type);
            AddInternalColumn(table, column);

            return column;
        }

        /// <summary>
        /// The column is added to the table first and only then marked internal through
        /// SetInternal.
        /// </summary>
        public static void AddInternalColumn(this DataTable table, DataColumn column)
        {
            table.Columns.Add(column);
            column.SetInternal();
        }

        public static void SetSchemaModified(this DataTable table)
        {
            table.SetCloudConnectorProperty(SCHEMA_WAS_MODIFIED_PROPERTY, true);
        }

        public static bool WasSchemaModified(this DataTable table)
        {
            return table.GetCloudConnectorProperty(SCHEMA_WAS_MODIFIED_PROPERTY, false);
        }

        public static void SetWriteOnly(this DataTable table)
        {
            table.SetCloudConnectorProperty(WRITE_ONLY_TABLE_PROPERTY, true);
        }

        public static bool IsWriteOnly(this DataTable table)
        {
            return table.GetCloudConnectorProperty(WRITE_ONLY_TABLE_PROPERTY, false);
        }

        public static bool IsForceOverwriteEnabled(this DataTable table)
        {
            return table.GetCloudConnectorProperty(FORCE_OVERWRITE_PROPERTY, false);
        }

        public static string GetChangeDetectionField(this DataTable table)
        {
            return table.GetCloudConnectorProperty(CHANGE_DETECTION_PROPERTY, string.Empty);
        }

        /// <summary>
        /// Reads a per-column flag named "MetabaseMandatoryField", not a table property. The query
        /// is lazy, so it reflects the columns present when it is enumerated.
        /// </summary>
        public static IEnumerable<DataColumn> GetMetabaseMandatoryFields(this DataTable table)
        {
            ErrorHandling.CheckForNull(nameof(table), table);

            IEnumerable<DataColumn> metabaseMandatoryColumns = table.Columns
                .Cast<DataColumn>()
                .Where(x => x.HasFlag(METABASE_MANDATORY_PROPERTY));

            return metabaseMandatoryColumns;
        }

        /// <summary>
        /// The list is created on the first call and reused afterwards. Each call appends one entry
        /// tying a row and column name to the stream source whose content is to be uploaded.
        /// </summary>
        public static void QueueForUpload(this DataTable table, DataRow row, string columnName, IStreamSource streamSource)
        {
            PropertyCollection tableExtendedProperties = table.ExtendedProperties;

            if (!tableExtendedProperties.ContainsKey(QUEUED_UPLOADS_PROPERTY))
            {
                tableExtendedProperties.Add(QUEUED_UPLOADS_PROPERTY, new List<QueuedUpload>());
            }

            ((IList<QueuedUpload>)tableExtendedProperties[QUEUED_UPLOADS_PROPERTY]).Add(new QueuedUpload
            {
                Row = row,
                ColumnName = columnName,
                StreamSource = streamSource
            });
        }

        /// <summary>
        /// When nothing was queued this returns a new empty list that is not stored on the table,
        /// so adding to it does not queue anything.
        /// </summary>
        public static IList<QueuedUpload> QueuedUploads(this DataTable table)
        {
            PropertyCollection tableExtendedProperties = table.ExtendedProperties;
            if (!tableExtendedProperties.ContainsKey(QUEUED_UPLOADS_PROPERTY))
            {
                return new List<QueuedUpload>();
            }

            return (IList<QueuedUpload>)tableExtendedProperties[QUEUED_UPLOADS_PROPERTY];
        }

        public static void EnableForceOverwrite(this DataTable table)
        {
            table.SetCloudConnectorProperty(FORCE_OVERWRITE_PROPERTY, true);
        }

        public static string GetConflictRoleField(this DataTable table)
        {
            return table.GetCloudConnectorProperty(CONFLICT_MARK_FIELD_PROPERTY, string.Empty);
        }

        public static void SetConflictRoleField(this DataTable table, string value)
        {
            table.SetCloudConnectorProperty(CONFLICT_MARK_FIELD_PROPERTY, value);
        }

        public static void SetLocale(this DataTable table, CultureInfo value)
        {
            table.SetCloudConnectorProperty(LOCALE_PROPERTY, value);
        }

        public static void SetChangeDetectionField(this DataTable table, string value)
        {
            table.SetCloudConnectorProperty(CHANGE_DETECTION_PROPERTY, value);
        }

        public static void SetConnectionDefinitionPrimaryKey(this DataTable table, string[] value)
        {
            table.SetCloudConnectorProperty(CONNECTION_DEFINITION_PRIMARY_KEY_PROPERTY, value);
        }

        /// <summary>
        /// Returns an empty array when no key was set, so callers can enumerate the result without
        /// a null check.
        /// </summary>
        public static string[] GetConnectionDefinitionPrimaryKey(this DataTable table)
        {
            return table.GetCloudConnectorProperty(CONNECTION_DEFINITION_PRIMARY_KEY_PROPERTY, new string[0]);
        }

        public static void SetConnectionOriginalPrimaryKey(this DataTable table, string[] value)
        {
            table.SetCloudConnectorProperty(CONNECTION_ORIGINAL_PRIMARY_KEY_PROPERTY, value);
        }

        public static string[] GetConnectionOriginalPrimaryKey(this DataTable table)
        {
            return table.GetCloudConnectorProperty(CONNECTION_ORIGINAL_PRIMARY_KEY_PROPERTY, new string[0]);
        }

        /// <summary>
        /// Both helpers build the key the same way, so a value written by a setter is found by the
        /// matching getter.
        /// </summary>
        private static void SetCloudConnectorProperty<T>(this DataTable table, string propertyName, T value)
        {
            table.SetExtendedProperty(PROPERTY_PREFIX + "." + propertyName, value);
        }

        private static T GetCloudConnectorProperty<T>(this DataTable table, string propertyName, T defaultValue)
        {
            return table.GetExtendedProperty(PROPERTY_PREFIX + "." + propertyName, defaultValue);
        }
    }

    /// <summary>
    /// One pending upload: the row and column it belongs to and the source supplying its data.
    /// </summary>
    public class QueuedUpload
    {
        public DataRow Row { get; set; }
        public string ColumnName { get; set; }
        public IStreamSource StreamSource { get; set; }
    }
}
