namespace Syrilix.Data.Sdr.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides extension methods for the <see cref="RecordSet"/> class.
    /// </summary>
    public static class RecordSetExtensions
    {
        /// <summary>
        /// Creates a <see cref="RecordSet"/> with a specified schema using a C# anonymous type.
        /// </summary>
        /// <param name="schemaObject">The C# anonymous type instance.</param>
        /// <param name="recordObjects">An array of C# anonymous type instances.</param>
        /// <returns>A record set representing the anonymous type including having added the collection of anonymous types as records.</returns>
        public static RecordSet Create(object schemaObject, IEnumerable<IEnumerable<object>> recordObjects)
        {
            // The first property of the schema object becomes the key field.
            var result = new RecordSet(SchemaExtensions.Create(schemaObject));

            foreach (var recordObject in recordObjects)
            {
                result.AddRecord(recordObject);
            }

            return result;
        }

        /// <summary>
        /// Adds a record to the recordset based on its schema's sequence of fields.
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        /// <param name="values">An enumeration of values in a sequence which is relative to the schema's sequence of fields.</param>
        public static void AddRecord(this RecordSet recordSet, IEnumerable<object> values)
        {
            // Materialized so that Count and ElementAt inside the loop do not re-enumerate the
            // source.
            values = values.ToArray();
            var fieldNames = recordSet.Schema.Fields.Select(x => x.Name).ToArray();
            var record = new Record();

            for (var index = 0; index < values.Count(); index++)
            {
                // Values are matched to fields by position; more values than schema fields makes
                // ElementAt throw, and fewer leaves the trailing fields out of the record.
                record.Add(fieldNames.ElementAt(index), values.ElementAt(index));
            }

            recordSet.AddRecord(record);
        }

        /// <summary>
        /// Converts its own record values to the schema's fields' types (relative to the culture specified in the schema).
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        public static void ConvertValuesToSchema(this RecordSet recordSet)
        {
            foreach (var record in recordSet)
            {
                // Each record is converted in place against the same schema, including its
                // culture.
                record.Convert(recordSet.Schema);
            }
        }

        /// <summary>
        /// Renames fields that have aliases and a structure of fields previously mapped of the specified <paramref name="recordSet"/>.
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        public static void ResolveAliases(this RecordSet recordSet)
        {
            var fieldsWithAliases = recordSet.Schema.Fields.Where(x => !string.IsNullOrEmpty(x.Alias));

            foreach (var field in fieldsWithAliases)
            {
                foreach (var record in recordSet)
                {
                    // Snapshot of the names; this check is case-sensitive, while RenameField uses
                    // Contains.
                    var recordFieldNames = record.FieldNames.ToArray();
                    // A record that already has the real name keeps it, and the alias field stays
                    // as it is.
                    if (recordFieldNames.Contains(field.Alias) && !recordFieldNames.Contains(field.Name))
                    {
                        record.RenameField(field.Alias, field.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Renames a field of a recordset including the corresponding schema-field.
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public static void RenameField(this RecordSet recordSet, string oldName, string newName)
        {
            // The schema field is renamed first; the indexer result is used without a null check,
            // so an unknown name fails before any record changes.
            recordSet.Schema[oldName].Name = newName;
            ((IEnumerable<Record>)recordSet).RenameField(oldName, newName);
        }

        /// <summary>
        /// Renames a field of a collection of records.
        /// </summary>
        /// <param name="records">The record collection.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public static void RenameField(this IEnumerable<Record> records, string oldName, string newName)
        {
            foreach (var record in records)
            {
                record.RenameField(oldName, newName);
            }
        }

        /// <summary>
        /// Removes a field from all records of a collection.
        /// </summary>
        /// <param name="records">The record collection.</param>
        /// <param name="fieldName">The name of the field.</param>
        public static void RemoveField(this IEnumerable<Record> records, string fieldName)
        {
            foreach (var record in records)
            {
                // Records without the field are skipped, so the removal works on mixed
                // collections.
                if (record.Contains(fieldName))
                {
                    record.Remove(fieldName);
                }
            }
        }

        /// <summary>
        /// Maps an existing field of all records of a collection to a target-field.
        /// </summary>
        /// <param name="records">The record collection.</param>
        /// <param name="sourcePath">The source's path.</param>
        /// <param name="targetFieldName">The name of the target-field</param>
        public static void MapField(this IEnumerable<Record> records, string sourcePath, string targetFieldName)
        {
            foreach (var record in records)
            {
                record.MapField(sourcePath, targetFieldName);
            }
        }

        /// <summary>
        /// Sets the value of a specific field if existing for all records of a record collection.
        /// </summary>
        /// <param name="records">The record collection.</param>
        /// <param name="fieldName">The field-name.</param>
        /// <param name="value">The value to be set.</param>
        public static void SetFieldValueForAll(this IEnumerable<Record> records, string fieldName, object value)
        {
            foreach (var record in records)
            {
                // Only records that already have the field are changed; no field is ever added.
                if (record.FieldExists(fieldName))
                {
                    record[fieldName] = value;
                }
            }
        }

        /// <summary>
        /// Flattens the record set's structure by putting subrecords' fields in the records' and the respective subschemas' fields in the schema's root level.
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The flattened record set.</returns>
        public static RecordSet Flatten(this RecordSet recordSet, char fieldNameSeparator)
        {
            var result = new RecordSet();

            // Without a schema the result keeps the empty default RecordSet, and only the records
            // are flattened.
            if (recordSet.Schema != null)
            {
                result = new RecordSet(recordSet.Schema.Flatten(fieldNameSeparator));
            }

            // Each record is flattened separately, so the same collection-truncation rule applies
            // to every record.
            result.AddRecords(recordSet.Select(x => x.Flatten(fieldNameSeparator)));

            return result;
        }

        /// <summary>
        /// Unflattens the record set's structure by putting fields in the respective subrecords and subschemas determined by field-names that end with the specified <paramref name="fieldNameSeparator"/>.
        /// </summary>
        /// <param name="recordSet">The record set.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The record set in an unflattened state.</returns>
        public static RecordSet Unflatten(this RecordSet recordSet, char fieldNameSeparator)
        {
            var result = new RecordSet();

            // Mirrors Flatten: the schema is unflattened only when one exists.
            if (recordSet.Schema != null)
            {
                result = new RecordSet(recordSet.Schema.Unflatten(fieldNameSeparator));
            }

            result.AddRecords(recordSet.Select(x => x.Unflatten(fieldNameSeparator)));

            return result;
        }
    }
}
