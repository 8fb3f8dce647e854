/*
 * Maps .NET types to JSON schema type descriptors (type, format, bounds, max length) and back
 * again. Both directions read one lazily built static table. Get looks up a descriptor by .NET
 * type and otherwise falls back to a string with format dotNetType that carries the full type
 * name. FindType first matches all five schema attributes, then the schema type alone, and
 * otherwise resolves a recorded .NET type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;


namespace Syrilix.Data.Synchronization.Api.Common
{
    /// <summary>
    /// See http://tools.ietf.org/html/draft-fge-json-schema-validation-00#section-5.21
    /// and http://tools.ietf.org/html/draft-zyp-json-schema-03#section-5.23
    /// </summary>
    class JsonSchemaTypeDescription
    {
        public string Type { get; private set; }

        public string Format { get; private set; }

        public string Minimum { get; private set; }

        public string Maximum { get; private set; }

        public string MaxLength { get; private set; }

        public string NetTypeName { get; private set; }

        public Type NetType { get; private set; }

        /// <summary>
        /// The cached table is null until GetTypeDescriptions first runs, and its order matters
        /// because every lookup takes the first match.
        /// </summary>
        static IEnumerable<JsonSchemaTypeDescription> _typeDescriptions;

        public static JsonSchemaTypeDescription Get(Type type)
        {
            // Matching uses exact Type equality, so a nullable int or a subclass has no entry of
            // its own and gets the fallback.
            var result = GetTypeDescriptions()
                .FirstOrDefault(x => x.NetType == type);
            // For a Guid, this yields type string, format dotNetType and NetTypeName System.Guid,
            // which FindType later resolves through that name.
            if (result == null)
                result = new JsonSchemaTypeDescription
                {
                    NetType = type,
                    Type = "string",
                    Format = "dotNetType",
                    NetTypeName = type.FullName
                };
            return result;
        }

        static IEnumerable<JsonSchemaTypeDescription> GetTypeDescriptions()
        {
            if (_typeDescriptions == null)
            {
                // Many entries share a schema type. String, char, DateTime and byte[] are all
                // string, and eight entries are integer. These are told apart only by format,
                // bounds and max length.
                _typeDescriptions = new[]
                {
                    new JsonSchemaTypeDescription {NetType = typeof (string), Type = "string"},
                    new JsonSchemaTypeDescription {NetType = typeof (int), Type = "integer", Format = "int32"},
                    new JsonSchemaTypeDescription {NetType = typeof (float), Type = "number", Format = "float"},
                    new JsonSchemaTypeDescription
                    {
                        NetType = typeof (bool),
                        Type = "boolean",
                    },
                    new JsonSchemaTypeDescription
                    {
                        NetType = typeof (DateTime),
                        Type = "string",
                        Format = "date-time",
                    },
                    new JsonSchemaTypeDescription {NetType = typeof (byte), Type = "integer", Minimum = "0", Maximum = "255"},
                    new JsonSchemaTypeDescription {NetType = typeof (sbyte), Type = "integer", Minimum = "-128", Maximum = "127"},
                    new JsonSchemaTypeDescription {NetType = typeof (long), Type = "integer", Format = "int64"},
                    new JsonSchemaTypeDescription {NetType = typeof (uint), Type = "integer", Minimum = "0", Maximum = uint.MaxValue.ToString()},
                    new JsonSchemaTypeDescription {NetType = typeof (ulong), Type = "integer", Minimum = "0", Maximum = ulong.MaxValue.ToString()},
                    new JsonSchemaTypeDescription {NetType = typeof (decimal), Type = "number", Format = "decimal"},
                    new JsonSchemaTypeDescription {NetType = typeof (char), Type = "string", MaxLength = "1"},
                    new JsonSchemaTypeDescription {NetType = typeof (double), Type = "number", Format = "double"},
                    new JsonSchemaTypeDescription {NetType = typeof (byte[]), Type = "string", Format = "byte"},
                    new JsonSchemaTypeDescription
                    {
                        NetType = typeof (short),
                        Type = "integer",
                        Minimum = ((short) -32768).ToString(),
                        Maximum = ((short) 32767).ToString()
                    },
                    new JsonSchemaTypeDescription
                    {
                        NetType = typeof (ushort),
                        Type = "integer",
                        Minimum = ((ushort) 0).ToString(),
                        Maximum = ((ushort) 65535).ToString()
                    },
                    new JsonSchemaTypeDescription {NetType = typeof (object), Type = "object"}
                };
            }
            return _typeDescriptions;
        }

        public static Type FindType(string type, string format, string minimum, string maximum, string maxLength, string netTypeName)
        {
            var typeDesciptions = GetTypeDescriptions().ToArray();
            // All five attributes must be equal, and null only equals null. So integer with format
            // int32 and no bounds returns int, while integer with minimum 0 and maximum 255
            // returns byte.
            var result = typeDesciptions.FirstOrDefault(x => x.Type == type
                && x.Format == format
                && x.Minimum == minimum
                && x.Maximum == maximum
                && x.MaxLength == maxLength);
            if (result != null)
                return result.NetType;

            if (string.IsNullOrEmpty(netTypeName))
            {                
                // When only the type is compared, the earliest entry wins. String yields string,
                // integer yields int, and number yields float.
                result = typeDesciptions.FirstOrDefault(x=> x.Type == type);
                if(result != null)
                    return result.NetType;

                // This is reached when the schema type is not in the table at all and no .NET name
                // was given, for example the type array.
                throw ErrorHandling.CreateException(string.Format("Could not determine .NET-type for Json-property of type '{0}' with format '{1}'!", type, format));
            }

            try
            {
                return AppDomain.CurrentDomain.FindType(netTypeName);
            }
            catch (TypeLoadException)
            {
                // A named type that fails to load becomes object rather than failing the whole
                // lookup.
                return typeof(object);
            }
        }
    }
}
