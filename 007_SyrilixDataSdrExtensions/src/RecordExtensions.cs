namespace Syrilix.Data.Sdr.Extensions
{
    using Syrilix.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides extension methods for the <see cref="Record"/> class.
    /// </summary>
    public static class RecordExtensions
    {
        /// <summary>
        /// Ensures the record contains all fields of the specified primary key and throws an exception in case it does not.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="key">The primary key.</param>
        public static void EnsurePrimaryKey(this Record record, IEnumerable<string> key)
        {
            var keyList = key.ToList();

            // An empty key list passes here, so the message below never runs with zero names,
            // which would make First throw.
            if (record.Contains(keyList))
            {
                return;
            }

            var keyNodes = keyList.Select(x => $"'{x}'");
            // The plural "s" and the human-readable list are used only for more than one field;
            // with a single field it reads, for example, "key-field 'Id'".
            throw ErrorHandling.CreateException(@$"The record does not contain the key-field{(keyList.Count > 1 ? "s" : string.Empty)} {(keyList.Count > 1 ? keyNodes.ToHumanReadable() : keyNodes.First())}!");
        }

        /// <summary>
        /// Determines whether a specified field exists in the record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <returns>
        /// True if the field exists; otherwise false.
        /// </returns>
        public static bool FieldExists(this Record record, string fieldName)
        {
            // Matching ignores case, so "id" finds a field named "Id", unlike the exact Contains
            // used in SetOrAddField.
            return record.FieldNames.Contains(fieldName, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Determines whether a record's fields are equal to a specified set of field-values of another record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="otherRecord">The other record the field-values are to be compared against.</param>
        /// <param name="fieldNames">The field names to be compared.</param>
        /// <returns>True if all fields are equal; otherwise false.</returns>
        public static bool EqualsByFields(this Record record, Record otherRecord, IEnumerable<string> fieldNames)
        {
            return fieldNames.All(x => record.IsFieldEqual(otherRecord, x));
        }

        /// <summary>
        /// Determines whether a field of the record is equal to the respective field of another record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="otherRecord">The other record the field-values are to be compared against.</param>
        /// <param name="fieldName">The field name to be compared.</param>
        /// <returns>True if field value is equal; otherwise false.</returns>
        public static bool IsFieldEqual(this Record record, Record otherRecord, string fieldName)
        {
            // A field missing on either side counts as unequal, even when it is missing on both.
            if (!record.FieldExists(fieldName))
            {
                return false;
            }
            if (!otherRecord.FieldExists(fieldName))
            {
                return false;
            }

            var value = record[fieldName];
            var otherValue = otherRecord[fieldName];

            // The Equals call yields a bool whenever value is non-null, so this branch is taken
            // for every non-null value; only a null value falls through.
            if (value?.Equals(otherValue) != null)
            {
                return value.Equals(otherValue);
            }

            // Two nulls count as equal, while a null against a non-null value does not.
            return otherValue == null;
        }

        /// <summary>
        /// Maps an existing field of a record to a target-field.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="sourcePath">The source's path.</param>
        /// <param name="targetFieldName">The name of the target-field.</param>
        public static void MapField(this Record record, string sourcePath, string targetFieldName)
        {
            if (record.TrySelectValue(sourcePath, out var value))
            {
                record.SetOrAddField(targetFieldName, value);
            }
        }

        /// <summary>
        /// Renames a field of a record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public static void RenameField(this Record record, string oldName, string newName)
        {
            // An existing target name is never overwritten, and a missing source name leaves the
            // record unchanged.
            if (record.Contains(newName))
            {
                return;
            }
            if (!record.Contains(oldName))
            {
                return;
            }

            var value = record[oldName];
            // The field is added under the new name before the old one is removed, so the value is
            // never absent from the record in between.
            record.Add(newName, value);
            record.Remove(oldName);
        }

        /// <summary>
        /// Determines whether a field of a record is not existing or its value empty.
        /// </summary>
        /// <typeparam name="T">The type of the field.</typeparam>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <returns>
        /// True if the field does not exist or its value is empty; otherwise false.
        /// </returns>
        public static bool IsFieldEmptyOrNotExisting<T>(this Record record, string fieldName)
        {
            if (!record.FieldExists(fieldName))
            {
                return true;
            }

            var value = record[fieldName];

            // For a reference type T, default(T) is null; for a value type it is the boxed
            // default, so 0 counts as empty when T is int.
            if (Equals(value, default(T)))
            {
                return true;
            }

            // An empty string also counts as empty, whatever T is.
            if (value is string stringValue && string.IsNullOrEmpty(stringValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the value of a field of a record or adds this field in case it's not existing.
        /// </summary>
        /// <typeparam name="T">The type of the field.</typeparam>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="value">The specified value.</param>
        public static void SetOrAddField<T>(this Record record, string fieldName, T value)
        {
            // This check is case-sensitive, so "id" against an existing "Id" goes to Add instead
            // of updating it.
            if (record.FieldNames.Contains(fieldName))
            {
                record[fieldName] = value;
                return;
            }

            record.Add(fieldName, value);
        }

        /// <summary>
        /// Sets the value of a field of a record or adds this field but just in case it's not existing or its value empty.
        /// </summary>
        /// <typeparam name="T">The type of the field.</typeparam>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="value">The specified value.</param>
        public static void SetOrAddFieldIfEmpty<T>(this Record record, string fieldName, T value)
        {
            if (!record.IsFieldEmptyOrNotExisting<T>(fieldName))
            {
                return;
            }

            record.SetOrAddField(fieldName, value);
        }

        /// <summary>
        /// Removes the fields with the specified names.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="fieldNames">The field-names.</param>
        public static void Remove(this Record record, IEnumerable<string> fieldNames)
        {
            foreach (var fieldName in fieldNames)
            {
                record.Remove(fieldName);
            }
        }

        /// <summary>
        /// Gets the value of a field of a record.
        /// </summary>
        /// <typeparam name="T">The type the value is to be converted to.</typeparam>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <returns>The value the field consists of.</returns>
        public static T GetFieldValue<T>(this Record record, string fieldName)
        {
            return record.GetFieldValue(fieldName, default(T));
        }

        /// <summary>
        /// Gets the value of a field of a record.
        /// </summary>
        /// <typeparam name="T">The type the value is to be converted to.</typeparam>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <param name="defaultValue">The default value in case the specified field is not contained in the record.</param>
        /// <returns>The value the field consists of.</returns>
        public static T GetFieldValue<T>(this Record record, string fieldName, T defaultValue)
        {
            // A missing field or a failed conversion both give defaultValue, so a caller cannot
            // tell the two apart.
            return record.Contains(fieldName) && ExtendedConvert.TryConvert<T>(record[fieldName], out var result) ? result! : defaultValue!;
        }

        /// <summary>
        /// Gets the value of a field of a record.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <param name="defaultValue">The default value in case the specified field is not contained in the record.</param>
        /// <returns>The value the field consists of.</returns>
        public static object GetFieldValue(this Record record, string fieldName, object defaultValue)
        {
            // Uses object as T, so the result is whatever TryConvert yields for object, or the
            // default.
            return record.GetFieldValue<object>(fieldName, defaultValue);
        }

        /// <summary>
        /// Converts a record to a dictionary.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <returns>The record as a dictionary.</returns>
        public static IDictionary<string, object> ToDictionary(this Record record)
        {
            var result = new Dictionary<string, object>();
            foreach (var fieldName in record.FieldNames)
            {
                // Dictionary.Add throws if two field names are equal under the default ordinal
                // comparer.
                result.Add(fieldName, record[fieldName]);
            }

            return result;
        }

        /// <summary>
        /// Flattens the record's structure by putting subrecords' fields in its root level.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The flattened record.</returns>
        public static Record Flatten(this Record record, char fieldNameSeparator)
        {
            var result = new Record();
            Flatten(record, result, string.Empty, fieldNameSeparator);
            return result;
        }

        /// <summary>
        /// Nested names build up the prefix; for example, field "A" holding subrecord field "B"
        /// with separator '.' becomes "A.B".
        /// </summary>
        private static void Flatten(Record sourceRecord, Record targetRecord, string prefix, char separator)
        {
            foreach (var fieldName in sourceRecord.FieldNames)
            {
                if (sourceRecord[fieldName] is Record subRecord)
                {
                    Flatten(subRecord, targetRecord, prefix + fieldName + separator, separator);
                    continue;
                }

                // Only the first subrecord of a collection is flattened, and the other elements
                // are dropped. An empty collection is copied as the plain value.
                if (sourceRecord[fieldName] is IEnumerable<Record> subRecords && subRecords.Any())
                {
                    Flatten(subRecords.First(), targetRecord, prefix + fieldName + separator, separator);
                    continue;
                }

                // The indexer assignment lets a later field with the same joined name overwrite an
                // earlier one.
                targetRecord[prefix + fieldName] = sourceRecord[fieldName];
            }
        }

        /// <summary>
        /// Unflattens the record's structure by putting fields in the respective subrecords determined by field-names that end with the specified <paramref name="fieldNameSeparator"/>.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The record in an unflattened state.</returns>
        public static Record Unflatten(this Record record, char fieldNameSeparator)
        {
            var result = new Record();
            var pathUtility = new PathUtility(pathSeparators: new[] { fieldNameSeparator });

            foreach (var fieldName in record.FieldNames)
            {
                // For example, with separator '.', "A.B" splits into "A" and "B", so "A" becomes a
                // subrecord holding field "B".
                var pathSegments = pathUtility.GetPathSegments(fieldName);
                AddValue(result, record[fieldName], pathSegments);
            }

            return result;
        }

        private static void AddValue(Record record, object value, IEnumerable<string> pathSegments)
        {
            // Materialized once so that First, Count and Skip do not enumerate the incoming
            // sequence several times.
            pathSegments = pathSegments.ToList();
            var currentSegment = pathSegments.First();

            if (pathSegments.Count() == 1)
            {
                record[currentSegment] = value;
                return;
            }

            // An existing subrecord is found ignoring case, so "a.x" and "A.y" end up in the same
            // subrecord.
            var recordFieldName = record.FieldNames.FirstOrDefault(x => x.EqualsIgnoreCase(currentSegment));
            Record subRecord;

            if (string.IsNullOrEmpty(recordFieldName))
            {
                subRecord = new Record();
                record[currentSegment] = subRecord;
            }
            else
            {
                // The cast throws if an earlier flat field already stored a non-record value under
                // this segment name.
                subRecord = (Record)record[recordFieldName];
            }

            AddValue(subRecord, value, pathSegments.Skip(1));
        }

        /// <summary>
        /// Selects a target-value using a source's path expression.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="sourcePath">The source's path.</param>
        /// <param name="value">The selected value.</param>
        /// <returns>True in case a value could be selected; otherwise false.</returns>
        public static bool TrySelectValue(this Record record, string sourcePath, out object value)
        {
            var pathUtility = PathUtility.Url;
            // Only the first URL-style segment is looked up at each level; the rest of the path is
            // resolved by recursion.
            var sourceNode = pathUtility.GetPathSegments(sourcePath).First();

            if (!record.Contains(sourceNode))
            {
                value = null;
                return false;
            }

            value = record[sourceNode];
            record = value as Record;
            // Stops at the first value that is not a record and returns it even if path segments
            // remain, or when no segments remain; otherwise descends with the first segment removed.
            var remainingPath = pathUtility.RemoveFirstSegment(sourcePath);
            return record == null || !pathUtility.GetPathSegments(remainingPath).Any()
                ? true
                : record.TrySelectValue(remainingPath, out value);
        }

        /// <summary>
        /// Creates a <see cref="Record"/> using a C# anonymous type.
        /// </summary>
        /// <param name="recordObject">The anonymous type instance</param>
        /// <returns>A record representing the anonymous type.</returns>
        public static Record Create(object recordObject)
        {
            // Property values are used as they are, giving one field for each property of the
            // object.
            return new Record(recordObject.ToDictionary<object>());
        }

        /// <summary>
        /// Merges its own fields to the target-record.
        /// </summary>
        /// <param name="sourceRecord">The record to be merged to the target.</param>
        /// <param name="targetRecord">The record to which values are to be merged.</param>
        public static void MergeTo(this Record sourceRecord, Record targetRecord)
        {
            foreach (var fieldName in sourceRecord.FieldNames)
            {
                // SetOrAddField updates fields that already exist and adds the rest; source values
                // always win.
                targetRecord.SetOrAddField(fieldName, sourceRecord[fieldName]);
            }
        }
    }
}
