namespace Syrilix.Data.Sdr.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Syrilix.Common;

    /// <summary>
    /// Provides extension methods for the <see cref="Schema"/> class.
    /// </summary>
    public static class SchemaExtensions
    {
        /// <summary>
        /// Ensures the schema contains a primary key and throws an exception otherwise.
        /// </summary>
        /// <param name="schema">The schema.</param>
        public static void EnsurePrimaryKey(this Schema schema)
        {
            if (!schema.KeyFields.Any())
            {
                throw ErrorHandling.CreateException("The schema does not contain any key-fields!");
            }
        }

        /// <summary>
        /// Adds a field with a specific name and type to the schema.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="name">The field's name.</param>
        /// <param name="type">The field's type.</param>
        public static void AddField(this Schema schema, string name, Type type)
        {
            schema.AddField(new Field(name, type));
        }

        /// <summary>
        /// Flattens the schema's structure by putting subschemas' fields in the recordset's and the respective subrecords' fields in the record's root level.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The flattened schema.</returns>
        public static Schema Flatten(this Schema schema, char fieldNameSeparator)
        {
            // KeyFields keep their original names even though nested key fields are renamed with
            // prefixes.
            var result = new Schema { KeyFields = schema.KeyFields, Culture = schema.Culture };
            Flatten(schema, result, string.Empty, fieldNameSeparator);
            return result;
        }

        /// <summary>
        /// Dynamically determines the key-field based on naming conventions. The following field-names are allowed: "Id", "Key", "Identifier" and "PrimaryKey".
        /// Depending on word order the first field-name found is returned.
        /// </summary>
        /// <param name="schema">The schema.</param>
        public static void AutoDetectKeyField(this Schema schema)
        {
            // Existing key fields are never replaced.
            if (schema.KeyFields.Any())
            {
                return;
            }

            // The order of this list sets priority: "Id" wins over "Key" when both exist.
            foreach (var keyFieldName in new[] { "Id", "Key", "Identifier", "PrimaryKey" })
            {
                var field = schema.Fields.FirstOrDefault(x => x.Name.EqualsIgnoreCase(keyFieldName));
                if (field != null)
                {
                    // The field's own spelling is stored, not the candidate name, since matching
                    // ignores case.
                    schema.KeyFields = new[] { field.Name };
                    break;
                }
            }
        }

        private static void Flatten(Schema sourceSchema, Schema targetSchema, string prefix, char separator)
        {
            foreach (var field in sourceSchema.Fields)
            {
                // A subschema contributes only its leaf fields, each prefixed with the joined
                // path, for example "A.B".
                if (field is Schema subSchema)
                {
                    Flatten(subSchema, targetSchema, prefix + field.Name + separator, separator);
                    continue;
                }

                // A clone is renamed so the source schema's fields keep their names.
                var flatField = field.Clone();
                flatField.Name = prefix + field.Name;
                targetSchema.AddField(flatField);
            }
        }

        /// <summary>
        /// Unflattens the schema's structure by putting fields in the respective subschemas determined by field-names that end with the specified <paramref name="fieldNameSeparator"/>.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="fieldNameSeparator">The character the field-names are joined by.</param>
        /// <returns>The schema in an unflattened state.</returns>
        public static Schema Unflatten(this Schema schema, char fieldNameSeparator)
        {
            var result = new Schema { KeyFields = schema.KeyFields, Culture = schema.Culture };
            var pathUtility = new PathUtility(pathSeparators: new[] { fieldNameSeparator });

            foreach (var field in schema.Fields)
            {
                var pathSegments = pathUtility.GetPathSegments(field.Name);
                AddField(result, field, pathSegments);
            }

            return result;
        }

        private static void AddField(Schema schema, IField field, IEnumerable<string> pathSegments)
        {
            pathSegments = pathSegments.ToList();
            var currentSegment = pathSegments.First();

            if (pathSegments.Count() == 1)
            {
                var newField = field.Clone();
                newField.Name = currentSegment;
                schema.AddField(newField);
                return;
            }

            // SingleOrDefault throws if two fields match ignoring case, and the cast throws if the
            // match is a plain field and not a SubSchema.
            var subSchema = (SubSchema)schema.Fields.SingleOrDefault(x => x.Name.EqualsIgnoreCase(currentSegment));

            if (subSchema == null)
            {
                subSchema = new SubSchema(currentSegment);
                schema.AddField(subSchema);
            }

            AddField(subSchema, field, pathSegments.Skip(1));
        }

        /// <summary>
        /// Creates a <see cref="Schema"/> based on the fields' names and types of a C# anonymous type.
        /// </summary>
        /// <param name="schemaObject">The C# anonymous type instance.</param>
        /// <returns>A schema representing the anonymous type.</returns>
        public static Schema Create(object schemaObject)
        {
            // Each property value must be a Type, such as new { Id = typeof(int) }; otherwise the
            // cast in ToDictionary throws.
            var nameTypeDictionary = schemaObject.ToDictionary<Type>();

            var result = new Schema();

            foreach (var keyValue in nameTypeDictionary)
            {
                result.AddField(keyValue.Key, keyValue.Value);
            }

            // The first property becomes the sole key field; an object with no properties makes
            // First throw.
            result.KeyFields = new[] { nameTypeDictionary.First().Key };
            return result;
        }
    }
}
