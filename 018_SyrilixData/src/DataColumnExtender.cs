/*
 * Extension methods on DataColumn that keep per-column flags and a list of relation ids in the
 * column's ExtendedProperties, give a column a default value that fits its type and nullability,
 * and copy a column with its settings. Flags are stored as true and read back by checking both
 * that the key exists and that its value is true, so a key that was never set reads as false. The
 * skip list is kept as one semicolon-separated string: AddRowToBeSkippedOnReadBack splits it,
 * drops duplicates and joins it again, GetRowsToBeSkippedOnReadBack splits it, and
 * ClearRowColumnsToBeSkippedOnReadBack resets it to an empty string, which reads back as an empty
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Syrilix.Common;
using Syrilix.Diagnostics;


namespace Syrilix.Data
{
    public static class DataColumnExtender
    {
        /// <summary>
        /// 38 characters is the length of a Guid written in its braced, hyphenated text form, so a
        /// shorter string column cannot hold one.
        /// </summary>
        private const int GUID_LENGTH = 38;
        /// <summary>
        /// DataColumn.MaxLength reports -1 when no length limit is set, so this value stands for an
        /// unlimited string column.
        /// </summary>
        private const int MAX_LENGTH = -1;
        private const string WAS_CONVERTED_FROM_BYTE_ARRAY = "WasConvertedFromByteArray";
        private const string ROWS_TO_BE_SKIPPED_ON_READBACK = "CloudConnector.RowsToBeSkippedOnReadBack";
        private const string INTERNAL_COLUMN = "CloudConnector.VirtualColumn";
        
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as Guid, or string with room for a
        /// Guid; e.g. a string column with MaxLength 36 gives false, while 38 or -1 gives true, and
        /// any other type gives false.
        /// </summary>
        public static bool IsGuidCompatible(this DataColumn key)
        {
            return key.DataType == typeof(Guid) || key.DataType == typeof(string) && (key.MaxLength == MAX_LENGTH || key.MaxLength >= GUID_LENGTH);
        }

        // Checks whether the column has the given flag
        public static bool HasFlag(this DataColumn column, string flag)
        {
            // Works for any key, including the ones set below; a key holding a value that is not a
            // bool makes the cast throw InvalidCastException instead of returning false.
            return column.ExtendedProperties.ContainsKey(flag) && (bool)column.ExtendedProperties[flag];
        }
        // Tags the data column to mark, that it has been converted from a byte array
        public static void SetWasConvertedFromByteArray(this DataColumn column)
        {
            // Setting the flag again only overwrites true with true.
            column.ExtendedProperties[WAS_CONVERTED_FROM_BYTE_ARRAY] = true;
        }

        // Tags the column to be an internal column that will not contain data from the target system and thus
        // is only used internally for storing some kind of meta data
        public static void SetInternal(this DataColumn column)
        {
            column.ExtendedProperties[INTERNAL_COLUMN] = true;
        }
        /// <summary>
        /// Reads the flag written by SetInternal; a column on which SetInternal was never called is
        /// not internal.
        /// </summary>
        public static bool IsInternal(this DataColumn column)
        {
            return column.ExtendedProperties.ContainsKey(INTERNAL_COLUMN) && (bool) column.ExtendedProperties[INTERNAL_COLUMN];
        }

        /// <summary>
        /// Checks if this column was converted from byte aray
        /// </summary>
        /// <returns>cloumn flag "WasConvertedFromByteArray"</returns>
        public static bool WasConvertedFromByteArray(this DataColumn column)
        {
            return column.ExtendedProperties.ContainsKey(WAS_CONVERTED_FROM_BYTE_ARRAY) && (bool)column.ExtendedProperties[WAS_CONVERTED_FROM_BYTE_ARRAY];
        }

        /// <summary>
        /// Assigns originalDefaultValue to the column, falling back to a type-based value from
        /// GetDefaultValue, or to DBNull for nullable columns, when the value is missing or cannot
        /// be converted; it throws only when neither fallback is possible.
        /// </summary>
        public static void AssignDefaultValue(this DataColumn column, object originalDefaultValue)
        {
            // Computed up front because it serves two paths: a missing default on a non-nullable
            // column, and a default that fails to convert.
            var defaultValue = GetDefaultValue(column.DataType);
            // A column that forbids DBNull cannot take null or DBNull as its default, so the type
            // fallback is used and a warning logged; a nullable column passes on to the assignment
            // below with the value as given.
            if ((originalDefaultValue == DBNull.Value || originalDefaultValue == null) && !column.AllowDBNull)
            {
                string defaultValueRemark = string.Format(Syrilix_Data_Texts.InvalidDefaultValueAssumedValueRemark, column.ColumnName, defaultValue);
                Logger.Write(LoggingLevel.Warning, Syrilix_Data_Texts.NoDefaultValueWarningMessage + defaultValueRemark, column.ColumnName, column.DataType);
                column.DefaultValue = defaultValue;
                return;
            }

            try
            {
                // The setter converts the value to the column's DataType; text that cannot be
                // parsed, such as "abc" for a DateTime column, throws FormatException, and only
                // that exception type is handled here.
                column.DefaultValue = originalDefaultValue;
            }
            catch (FormatException ex)
            {
                string errorMessage = string.Format(Syrilix_Data_Texts.InvalidDefaultValueWarningMessage,
                                                    originalDefaultValue, column.ColumnName, column.DataType,
                                                    ex.Message);
                // A nullable column simply gets no default when the given one cannot be converted.
                if (column.AllowDBNull)
                {
                    Logger.Write(LoggingLevel.Warning, errorMessage + Syrilix_Data_Texts.InvalidDefaultValueEmptyRemark,
                                 column.ColumnName);
                    column.DefaultValue = DBNull.Value;
                    return;
                }

                // For a non-nullable column the type fallback is used instead; e.g. a DateTime
                // column given "abc" ends up with DateTime.MinValue.
                if (defaultValue != DBNull.Value)
                {
                    Logger.Write(LoggingLevel.Warning,
                                 errorMessage + Syrilix_Data_Texts.InvalidDefaultValueAssumedValueRemark,
                                 column.ColumnName, defaultValue);
                    column.DefaultValue = defaultValue;
                    return;
                }

                // Reached only when the column is non-nullable and the fallback is DBNull, so no
                // usable default exists; the FormatException is kept as the inner exception.
                string message = String.Format(errorMessage + Syrilix_Data_Texts.InvalidDefaultValueErrorRemark, column.ColumnName);
                throw new ArgumentException(message, ex);
            }
        }


        /// <summary>
        /// Chooses a fallback value per type: empty string for string, DateTime.MinValue for
        /// DateTime, the GetDefaultValue extension for primitives, otherwise a new instance from
        /// the parameterless constructor, e.g. decimal, which is not primitive, yields 0 through
        /// Activator.
        /// </summary>
        private static object GetDefaultValue(Type type)
        {
            if (type == typeof (string))
            {
                return string.Empty;
            }

            if (type == typeof (DateTime))
            {
                return DateTime.MinValue;
            }

            if (type.IsPrimitive)
            {
                return type.GetDefaultValue();
            }

            try
            {
                // Only MissingMethodException, raised when the type has no parameterless
                // constructor, is caught; it falls through to the GetDefaultValue extension below.
                return Activator.CreateInstance(type);
            }
            catch (MissingMethodException)
            {
            }

            return type.GetDefaultValue();
        }


        public static void ClearRowColumnsToBeSkippedOnReadBack(this DataColumn column)
        {
            // Stores an empty string rather than removing the key; it reads back as an empty list
            // because empty entries are dropped on splitting.
            column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] = string.Empty;
        }


        /// <summary>
        /// Returns the metabase-ids of all relations of this column that shall be skipped on read back, 
        /// i.e. the dependent rows will not be queried for this column.
        /// </summary>
        public static List<string> GetRowsToBeSkippedOnReadBack(this DataColumn column)
        {
            // The cast yields null both when the key was never set and when the stored value is
            // not a string, and both give an empty list; e.g. "a;b;;c" gives a, b, c.
            var columnsAsString = column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] as string;
            if (columnsAsString != null)
            {
                return columnsAsString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Clears ReadOnly and returns a disposable whose callback sets the value captured here
        /// back; with nesting on a read-only column the outer call captures true and the inner
        /// false, so disposing inner then outer ends at true.
        /// </summary>
        public static IDisposable DisableReadOnly(this DataColumn column)
        {
            var originalReadOnly = column.ReadOnly;
            column.ReadOnly = false;
            return new CallbackDisposable(() => column.ReadOnly = originalReadOnly);
        }

        /// <summary>
        /// Adds a metabase-id of a relation to the list of relations of this column that shall be skipped on read back, 
        /// i.e. the dependent rows will not be queried for this column.
        /// </summary>
        public static void AddRowToBeSkippedOnReadBack(this DataColumn column, string metabaseId)
        {
            ErrorHandling.CheckForNull("column", column);
            ErrorHandling.CheckForNull("metabaseId", metabaseId);

            var tableNames = new List<string>();
            // Parses the stored list the same way GetRowsToBeSkippedOnReadBack does, starting from
            // an empty list when nothing is stored.
            var namesAsString = column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] as string;
            if (namesAsString != null)
            {
                tableNames = namesAsString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            // Keeps the list free of duplicates: with "A;B" stored, adding B leaves "A;B" and
            // adding C gives "A;B;C".
            if (!tableNames.Contains(metabaseId))
            {
                tableNames.Add(metabaseId);
            }

            // Ids are separated by ';', so an id containing ';' reads back as several ids; TrimEnd
            // also strips any semicolons the last id itself ends with.
            column.SetExtendedProperty(ROWS_TO_BE_SKIPPED_ON_READBACK,
                                       string.Join(";", tableNames.ToArray()).TrimEnd(';'));
        }


        /// <summary>
        /// Writes any value under the given key, overwriting what was stored there.
        /// </summary>
        private static void SetExtendedProperty<T>(this DataColumn column, string propertyName, T value)
        {
            var extendedProperties = column.ExtendedProperties;
            extendedProperties[propertyName] = value;
        }

        /// <summary>
        /// Is used to mark a column "invisible" for the auto mapping algorithm.
        /// Prevents this column from being match with a column of the target schema.
        /// </summary>
        public static bool ExcludeFromAutoMapping(this DataColumn column)
        {
            // Only the presence of the key counts, not its value, so a key stored with false still
            // excludes the column, unlike the flags read by HasFlag.
            return column.ExtendedProperties.Contains("excludeFromAutoMapping");
        }

        /// <summary>
        /// Builds a new column, attached to no table, with the listed settings and the extended
        /// properties of the source; the source column is not changed.
        /// </summary>
        public static DataColumn Clone(this DataColumn column)
        {
            ErrorHandling.CheckForNull("column", column);
            var newColumn = new DataColumn
                            {
                                AllowDBNull = column.AllowDBNull,
                                AutoIncrement = column.AutoIncrement,
                                AutoIncrementSeed = column.AutoIncrementSeed,
                                AutoIncrementStep = column.AutoIncrementStep,
                                Caption = column.Caption,
                                ColumnMapping = column.ColumnMapping,
                                ColumnName = column.ColumnName,
                                DataType = column.DataType,
                                DefaultValue = column.DefaultValue,
                                Expression = column.Expression,
                                MaxLength = column.MaxLength,
                                Namespace = column.Namespace,
                                Prefix = column.Prefix,
                                ReadOnly = column.ReadOnly,
                                Site = column.Site,
                                Unique = column.Unique
                            };

            if (column.DataType == typeof(DateTime))
            {
                newColumn.DateTimeMode = column.DateTimeMode;
            }

            // Entries are added key by key, so reference-type values end up shared between the
            // source and the clone rather than copied.
            foreach (DictionaryEntry item in column.ExtendedProperties)
            {
                newColumn.ExtendedProperties.Add(item.Key, item.Value);
            }

            return newColumn;
        }
    }
}
