using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.Extensions
{
    internal static class SchemaExtensions
    {
        /// <summary>
        /// Ensures the specified schema contains a primary key field.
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
        /// Adds the instance of the specified 'DataType' to the the specified schema.
        /// </summary>
        public static void AddField(this Schema schema, string name, Type type)
        {
            schema.AddField(new Field(name, type));
        }

        /// <summary>
        /// Creates a copy of the current schema including flattened sub-schema.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="fieldNameSeparator">The 'field name separator' which is used to split a field's path into its parts.</param>
        /// <returns>The new schema instance.</returns>
        public static Schema Flatten(this Schema schema, char fieldNameSeparator)
        {
            // Key fields and culture are carried over unchanged, so key names must already be
            // top-level names for them to match flattened columns.
            var result = new Schema()
            {
                KeyFields = schema.KeyFields,
                Culture = schema.Culture
            };

            Flatten(schema, result, string.Empty, fieldNameSeparator);
            return result;
        }

        /// <summary>
        /// Tries to detect the key field by common names.
        /// </summary>
        /// <param name="schema">The schema.</param>
        public static void AutoDetectKeyField(this Schema schema)
        {
            // Existing key fields always win; detection only runs on a schema with none.
            if (schema.KeyFields.Any())
            {
                return;
            }

            var keyFieldNameDefinitions = new string[]
            {
                "Id", "Key", "Identifier", "PrimaryKey"
            };

            // Names are tried in this order and the first match, ignoring case, becomes the single
            // key field; no match leaves the schema keyless.
            foreach(var keyFieldName in keyFieldNameDefinitions)
            {
                var keyField = schema.Fields.FirstOrDefault(x => x.Name.EqualsIgnoreCase(keyFieldName));

                if (keyField != null)
                {
                    schema.KeyFields = new string[] { keyField.Name };
                    return;
                }
            }
        }

        /// <summary>
        /// Sub-schemas are walked recursively with the accumulated prefix; for example field "City"
        /// inside "Address" with separator '/' becomes "Address/City".
        /// </summary>
        private static void Flatten(Schema sourceSchema, Schema targetSchema, string prefix, char separator)
        {
            foreach (var field in sourceSchema.Fields)
            {
                var schema = field as Schema;

                if (schema != null)
                {
                    Flatten(schema, targetSchema, prefix + field.Name + separator, separator);
                }
                else
                {
                    var clone = field.Clone();
                    clone.Name = prefix + field.Name;
                    targetSchema.AddField(clone);
                }
            }
        }

        public static Schema Unflatten(this Schema schema, char fieldNameSeparator)
        {
            var result = new Schema()
            {
                KeyFields = schema.KeyFields,
                Culture = schema.Culture
            };

            var pathUtility = new PathUtility(false, false, false, true, new[] { fieldNameSeparator });

            foreach (var field in schema.Fields)
            {
                var fieldNameSegments = pathUtility.GetPathSegments(field.Name);
                AddField(result, field, fieldNameSegments);
            }

            return result;
        }

        /// <summary>
        /// One call per path segment: the last segment names the cloned field, earlier segments
        /// find or create the sub-schema it lives in.
        /// </summary>
        private static void AddField(Schema schema, IField field, IEnumerable<string> pathSegments)
        {
            pathSegments = pathSegments.ToList();

            // Retrieve the field's name
            var currentSegment = pathSegments.First();

            // Is this the last path segment?
            if (pathSegments.Count() == 1)
            {
                // Set the data and add it to the current schema
                var clone = field.Clone();
                clone.Name = currentSegment;
                schema.AddField(clone);
            }
            else
            {
                // Find the sub-schema which holds the field
                var subSchema = (SubSchema)schema.Fields.SingleOrDefault(x => x.Name.EqualsIgnoreCase(currentSegment));

                // If sub-schema with the given name was not found we create a new one
                if (subSchema == null)
                {
                    subSchema = new SubSchema(currentSegment);
                    schema.AddField(subSchema);
                }

                // Add the field and remove the first segment
                AddField(subSchema, field, pathSegments.Skip(1));
            }
        }

        /// <summary>
        /// The first entry of the schema object becomes the key field, so an empty schema object
        /// makes First throw.
        /// </summary>
        public static Schema Create(object schemaObject)
        {
            var schemaDictionary = CommonFunctions.ToDictionary<Type>(schemaObject);
            var result = new Schema();

            foreach(var schemaItem in schemaDictionary)
            {
                result.AddField(schemaItem.Key, schemaItem.Value);
            }

            result.KeyFields = new string[] { schemaDictionary.First().Key };

            return result;
        }
    }
}
