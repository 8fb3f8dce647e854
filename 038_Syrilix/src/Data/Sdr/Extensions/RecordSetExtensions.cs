/*
 * Builds and reshapes RecordSet instances: it creates one from a schema object and rows of values,
 * renames, removes, maps and sets fields, resolves aliases, and converts between nested and
 * separator-joined flat layouts. Set-wide operations change the schema first and then every
 * record, and Flatten/Unflatten build the new schema before converting each record with the same
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.Extensions
{
    internal static class RecordSetExtensions
    {
        /// <summary>
        /// The schema comes from SchemaExtensions.Create, which makes the first field the key. Each
        /// inner sequence then becomes one record, with its values matched to fields by position.
        /// </summary>
        public static RecordSet Create(object schemaObject, IEnumerable<IEnumerable<object>> recordObjects)
        {
            var result = new RecordSet(SchemaExtensions.Create(schemaObject));

            foreach (var recordObject in recordObjects)
                AddRecord(result, recordObject);

            return result;
        }

        public static void AddRecord(this RecordSet recordSet, IEnumerable<object> values)
        {
            // The values are materialized once so the repeated Count and ElementAt calls below do
            // not re-enumerate a lazy sequence.
            values = values.ToArray();
            var fieldNames = recordSet.Schema.Fields.Select(x => x.Name).ToArray();
            var record = new Record();

            // The loop runs over the values, not the fields. With fields Id and Name and values
            // (1), the record holds only Id = 1. More values than fields makes
            // fieldNames.ElementAt throw.
            for (int i = 0; i < values.Count(); i++)
            {
                record.Add(fieldNames.ElementAt(i), values.ElementAt(i));
            }

            recordSet.AddRecord(record);
        }

        public static void ConvertValuesToSchema(this RecordSet recordSet)
        {
            foreach (var record in recordSet)
            {
                record.Convert(recordSet.Schema);
            }
        }

        public static void ResolveAliases(this RecordSet recordSet)
        {
            // Only fields with an alias are visited. A record is renamed only when it holds the
            // alias and not yet the real name. The schema is not changed.
            foreach (var field in recordSet.Schema.Fields.Where(x => !string.IsNullOrEmpty(x.Alias)))
            {
                foreach (var record in recordSet)
                {
                    var fieldNames = record.FieldNames.ToArray();
                    if (fieldNames.Contains(field.Alias) && !fieldNames.Contains(field.Name))
                    {
                        record.RenameField(field.Alias, field.Name);
                    }
                }
            }
        }

        public static void RenameField(this RecordSet recordSet, string oldName, string newName)
        {
            recordSet.Schema[oldName].Name = newName;
            ((IEnumerable<Record>)recordSet).RenameField(oldName, newName);
        }

        public static void RenameField(this IEnumerable<Record> records, string oldName, string newName)
        {
            foreach (var record in records)
            {
                record.RenameField(oldName, newName);
            }
        }

        public static void RemoveField(this IEnumerable<Record> records, string fieldName)
        {
            foreach (var record in records)
            {
                if (record.Contains(fieldName))
                {
                    record.Remove(fieldName);
                }
            }
        }

        public static void MapField(this IEnumerable<Record> records, string sourcePath, string targetFieldName)
        {
            foreach (var record in records)
            {
                record.MapField(sourcePath, targetFieldName);
            }
        }

        public static void SetFieldValueForAll(this IEnumerable<Record> records, string fieldName, object value)
        {
            foreach (var record in records)
            {
                // Only records that already have the field are changed; the field is never added
                // to records that lack it.
                if (record.FieldExists(fieldName))
                {
                    record[fieldName] = value;
                }
            }
        }

        public static RecordSet Flatten(this RecordSet recordSet, char fieldNameSeparator)
        {
            // Without a schema, the result keeps the default-constructed RecordSet and only the
            // records are converted.
            var result = new RecordSet();

            if (recordSet.Schema != null)
            {
                result = new RecordSet(recordSet.Schema.Flatten(fieldNameSeparator));
            }

            result.AddRecords(recordSet.Select(x => x.Flatten(fieldNameSeparator)));

            return result;
        }

        public static RecordSet Unflatten(this RecordSet recordSet, char fieldNameSeparator)
        {
            var result = new RecordSet();

            if (recordSet.Schema != null)
            {
                result = new RecordSet(recordSet.Schema.Unflatten(fieldNameSeparator));
            }

            result.AddRecords(recordSet.Select(x => x.Unflatten(fieldNameSeparator)));

            return result;
        }
    }
}
