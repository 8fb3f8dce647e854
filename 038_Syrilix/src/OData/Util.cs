/*
 * Builds the key part of an OData entity URL from an entity's key fields, types and values. The
 * two public overloads collect names, types and values from either a schema and record or an OData
 * property description. They then hand them to one private builder. That builder quotes strings,
 * prefixes Guids below V4, and emits either a bare value for a single key or comma-joined
 * name=value pairs for a composite key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.OData
{
    internal static class Util
    {

        public static string GetIdString(Schema schema, Record record, ODataVersion version)
        {
            var fields = schema.KeyFields.ToArray();
            var types = fields.Select(x => schema[x].DataType).ToArray();
            var values = fields.Select(x => record[x]).ToArray();
            return GetIdString(fields, types, values, version);
        }

        public static string GetIdString(ODataProperty entity, object[] values)
        {
            var keyColumns = entity.KeyProperties.ToArray();
            // Single throws if no sub-property, or more than one, has the key's name.
            var types = keyColumns.Select(key => entity.SubProperties.Single(x => x.Name == key).Type).ToArray();
            // Always V4 here, so Guid keys are written bare.
            return GetIdString(keyColumns, types, values, ODataVersion.V4);
        }

        private static string GetIdString(IReadOnlyList<string> fieldNames, IReadOnlyList<Type> types, IReadOnlyList<object> values, ODataVersion version)
        {
            if(fieldNames.Count != types.Count)
                throw ErrorHandling.CreateException("The count of field names and types must be the same!");
            if(types.Count != values.Count)
                throw ErrorHandling.CreateException("The count of types and values must be the same!");

            var id = string.Empty;
            for (var i = 0; i < types.Count; i++)
            {
                var value = values[i];
                var type = types[i];
                if (type == typeof(String))
                {
                    // Embedded quotes are doubled, so O'Brien becomes 'O''Brien'; a null string
                    // value yields ''.
                    value = $"'{value?.ToString().Replace("'", "''")}'";
                }
                else if (type == typeof(Guid) && version < ODataVersion.V4)
                {
                    // Below V4 a Guid key is written as guid'...'; from V4 on it is written bare.
                    value = "guid'" + value + "'";
                }
                // A single key has no name prefix, so key Id=42 gives just 42.
                if (types.Count == 1) return value.ToString();
                id += $"{fieldNames[i]}={value},";
            }
            // Removes the trailing comma, so Id=1 and Name='a' give Id=1,Name='a'; an empty key
            // list returns an empty string.
            return id.TrimEnd(',');
        }
    }
}
