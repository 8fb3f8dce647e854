/*
 * Converts a DataTable's column layout to and from JSON Schema draft-04 text, and maps a
 * connection direction string to and from the directions of its left and right entities. GetSchema
 * walks the columns and asks GetPropertySchema for each property: enum columns become string
 * lists, and other types are described through JsonSchemaTypeDescription, with AddProperty
 * dropping absent keys. FillSchema does the reverse, rebuilding the columns from the properties
 * and resolving each type with JsonSchemaTypeDescription.FindType. The two entity helpers mirror
 * each other: "LeftToRight" makes the left entity the source and the right entity the destination.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Syrilix.Common;
    using Syrilix.Common.Interfaces;
    using Syrilix.Data.Synchronization.Common;
    using Newtonsoft.Json.Linq;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Linq;

    #endregion

    public static partial class ModelUtility
    {
        /// <summary>
        /// Returns the schema as JSON text: one entry under "properties" per column in column
        /// order, plus a "required" array.
        /// </summary>
        public static string GetSchema(this global::System.Data.DataTable table)
        {
            var schema =
                new JObject
                {
                    { "$schema", "http://json-schema.org/draft-04/schema" },
                    { "type", "object" }
                };

            // The title is written only for named tables, and FillSchema never reads it back, so
            // the table name does not survive a round trip.
            if (!string.IsNullOrEmpty(table.TableName))
            {
                schema.Add("title", table.TableName);
            }

            var propertiesSchema = new JObject();
            var requiredProperties = new List<string>();

            foreach (DataColumn column in table.Columns)
            {
                propertiesSchema.Add(column.ColumnName, GetPropertySchema(column));

                // Columns that reject DBNull are listed as required; when every column is
                // nullable, an empty array is still written.
                if (!column.AllowDBNull)
                {
                    requiredProperties.Add(column.ColumnName);
                }
            }

            schema.Add("properties", propertiesSchema);
            schema.Add("required", JToken.FromObject(requiredProperties.ToArray()));

            return schema.ToString();
        }

        public static void FillSchema(this global::System.Data.DataTable table, string schemaString)
        {
            // Existing columns are discarded, so the table ends up with exactly the columns the
            // schema's "properties" object lists.
            table.Columns.Clear();

            JObject schema = JObject.Parse(schemaString);

            IEnumerable<JProperty> propertySchemas = schema["properties"].Value<JObject>().Properties();

            foreach (JProperty propertySchema in propertySchemas)
            {
                // Add() creates a column with a generated name, which is replaced by the property
                // name just below.
                DataColumn column = table.Columns.Add();
                JToken schemaDefinition = propertySchema.Value;

                column.ColumnName = propertySchema.Name;

                // Optional key; null when the schema omits it, in which case FindType works from
                // the JSON Schema keys alone.
                var netTypeName = schemaDefinition["netTypeName"]?.Value<string>();

                column.DataType = JsonSchemaTypeDescription.FindType(
                    GetValue(schemaDefinition, "type"),
                    GetValue(schemaDefinition, "format"),
                    GetValue(schemaDefinition, "minimum"),
                    GetValue(schemaDefinition, "maximum"),
                    GetValue(schemaDefinition, "maxLength"),
                    netTypeName);

                column.ReadOnly = schemaDefinition["readOnly"]?.Value<bool>() ?? false;
                // With no "required" array the chain yields null and the column stays nullable.
                // Otherwise the match ignores case, so required ["Id"] makes a property named "id"
                // non-nullable.
                column.AllowDBNull = !(schema["required"]?.Values<string>()?.Contains(propertySchema.Name, StringComparer.CurrentCultureIgnoreCase)) ?? true;

                if (schemaDefinition["displayName"] != null)
                {
                    column.Caption = schemaDefinition["displayName"].Value<string>();
                }

                // The extended property is set only when the key is present, so a schema without
                // it leaves the column with no such entry.
                if (schemaDefinition["excludeFromAutoMapping"] != null)
                {
                    column.ExtendedProperties["excludeFromAutoMapping"] = schemaDefinition["excludeFromAutoMapping"].Value<bool>();
                }

                if (!string.IsNullOrEmpty(netTypeName))
                {
                    column.ExtendedProperties["OriginalTypeName"] = netTypeName;
                }
            }
        }

        /// <summary>
        /// Enum columns take a separate path that emits only the member names, with no format,
        /// range or netTypeName.
        /// </summary>
        private static JObject GetPropertySchema(DataColumn column)
        {
            if (column.DataType.IsEnum)
            {
                var enumSchema = new JObject
                {
                    { "type", "string" },
                    { "enum", new JArray(Enum.GetNames(column.DataType)) }
                };

                if (column.ReadOnly)
                {
                    enumSchema.Add("readOnly", true);
                }

                // Caption falls back to the column name when unset, so displayName is written only
                // for a caption that differs from the name ignoring case.
                if (!string.IsNullOrEmpty(column.Caption) && !column.Caption.EqualsIgnoreCase(column.ColumnName))
                {
                    enumSchema.Add("displayName", column.Caption);
                }

                // The stored value is cast to bool. Only true is emitted, so on the way back a
                // false flag reads the same as an absent one.
                if (column.ExtendedProperties.ContainsKey("excludeFromAutoMapping")
                    && ((bool)column.ExtendedProperties["excludeFromAutoMapping"]))
                {
                    enumSchema.Add("excludeFromAutoMapping", true);
                }

                return enumSchema;
            }

            JsonSchemaTypeDescription typeDescription = JsonSchemaTypeDescription.Get(column.DataType);

            var propertySchema =
                new JObject
                {
                    { "type", typeDescription.Type }
                };

            AddProperty(propertySchema, "format", typeDescription.Format);
            AddProperty(propertySchema, "minimum", typeDescription.Minimum);
            AddProperty(propertySchema, "maximum", typeDescription.Maximum);
            AddProperty(propertySchema, "maxLength", typeDescription.MaxLength);
            AddProperty(propertySchema, "netTypeName", typeDescription.NetTypeName);

            if (column.ReadOnly)
            {
                propertySchema.Add("readOnly", true);
            }

            if (!string.IsNullOrEmpty(column.Caption) && !column.Caption.EqualsIgnoreCase(column.ColumnName))
            {
                propertySchema.Add("displayName", column.Caption);
            }

            if (column.ExtendedProperties.ContainsKey("excludeFromAutoMapping")
                && ((bool)column.ExtendedProperties["excludeFromAutoMapping"]))
            {
                propertySchema.Add("excludeFromAutoMapping", true);
            }

            return propertySchema;
        }

        /// <summary>
        /// Keys whose description value is a null reference are left out instead of being written
        /// as JSON null.
        /// </summary>
        private static void AddProperty(JObject propertySchema, string propertyName, JToken propertyValue)
        {
            if (propertyValue == null)
            {
                return;
            }

            propertySchema.Add(propertyName, propertyValue);
        }

        /// <summary>
        /// Source gives "LeftToRight" and Destination gives "RightToLeft". Any other value, such as
        /// Bidirectional, falls through to "TwoWay".
        /// </summary>
        public static string GetConnectionDirectionFromLeftEntity(EntityDirection entityDirection)
        {
            ErrorHandling.CheckForNull(nameof(entityDirection), entityDirection);

            switch (entityDirection)
            {
                case EntityDirection.Source:
                    return "LeftToRight";
                case EntityDirection.Destination:
                    return "RightToLeft";
                default:
                    return "TwoWay";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "lefttoright", "TwoWay" or any unknown string all
        /// yield Bidirectional.
        /// </summary>
        public static EntityDirection GetLeftEntityDirection(string connectionDirection)
        {
            ErrorHandling.CheckForNull(nameof(connectionDirection), connectionDirection);

            switch (connectionDirection)
            {
                case "LeftToRight":
                    return EntityDirection.Source;
                case "RightToLeft":
                    return EntityDirection.Destination;
                default:
                    return EntityDirection.Bidirectional;
            }
        }

        /// <summary>
        /// The mirror of GetLeftEntityDirection: for "LeftToRight" the right entity is the
        /// destination.
        /// </summary>
        public static EntityDirection GetRightEntityDirection(string connectionDirection)
        {
            ErrorHandling.CheckForNull(nameof(connectionDirection), connectionDirection);

            switch (connectionDirection)
            {
                case "LeftToRight":
                    return EntityDirection.Destination;
                case "RightToLeft":
                    return EntityDirection.Source;
                default:
                    return EntityDirection.Bidirectional;
            }
        }
    }
}
