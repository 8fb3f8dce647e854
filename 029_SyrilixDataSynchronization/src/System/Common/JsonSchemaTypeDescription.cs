/*
 * Maps .NET types to JSON Schema type, format and range keywords, and back again. Get looks up a
 * type in a fixed, lazily built table, and for a type not in the table returns a string
 * description with format dotNetType and the type's full name. FindType reverses this in three
 * steps. It first tries an exact match on all five keywords, then a match on type alone when no
 * .NET name is given, and finally loads the named type.
 */
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.System.Common
{
	internal class JsonSchemaTypeDescription
	{
		public string Type { get; private set; }
		public string Format { get; private set; }
		public string Minimum { get; private set; }
		public string Maximum { get; private set; }
		public string MaxLength { get; private set; }
		public string NetTypeName { get; private set; }
		public Type NetType { get; private set; }

		/// <summary>
		/// The table is built once on first use, and its order matters because FindType takes the
		/// first match.
		/// </summary>
		private static IEnumerable<JsonSchemaTypeDescription> _typeDescriptions;

		public static JsonSchemaTypeDescription Get(Type type)
		{
			var typeDescriptions = GetTypeDescriptions();
			// Matching is by type identity; for example, System.Guid has no entry and gives type
			// string, format dotNetType and netTypeName "System.Guid".
			var description = typeDescriptions.FirstOrDefault(x => x.NetType == type);
			if (description == null)
			{
				description = new JsonSchemaTypeDescription
				{
					NetType = type,
					Type = "string",
					Format = "dotNetType",
					NetTypeName = type.FullName
				};
			}

			return description;
		}

		private static IEnumerable<JsonSchemaTypeDescription> GetTypeDescriptions()
		{
			if (_typeDescriptions == null)
			{
				_typeDescriptions = new[]
				{
					new JsonSchemaTypeDescription { NetType = typeof(string), Type = "string" },
					new JsonSchemaTypeDescription { NetType = typeof(int), Type = "integer", Format = "int32" },
					new JsonSchemaTypeDescription { NetType = typeof(float), Type = "number", Format = "float" },
					new JsonSchemaTypeDescription { NetType = typeof(bool), Type = "boolean" },
					new JsonSchemaTypeDescription { NetType = typeof(DateTime), Type = "string", Format = "date-time" },
					new JsonSchemaTypeDescription { NetType = typeof(byte), Type = "integer", Minimum = "0", Maximum = "255" },
					new JsonSchemaTypeDescription { NetType = typeof(sbyte), Type = "integer", Minimum = "-128", Maximum = "127" },
					new JsonSchemaTypeDescription { NetType = typeof(long), Type = "integer", Format = "int64" },
					new JsonSchemaTypeDescription { NetType = typeof(uint), Type = "integer", Minimum = "0", Maximum = uint.MaxValue.ToString() },
					new JsonSchemaTypeDescription { NetType = typeof(ulong), Type = "integer", Minimum = "0", Maximum = ulong.MaxValue.ToString() },
					new JsonSchemaTypeDescription { NetType = typeof(decimal), Type = "number", Format = "decimal" },
					new JsonSchemaTypeDescription { NetType = typeof(char), Type = "string", MaxLength = "1" },
					new JsonSchemaTypeDescription { NetType = typeof(double), Type = "number", Format = "double" },
					new JsonSchemaTypeDescription { NetType = typeof(byte[]), Type = "string", Format = "byte" },
					new JsonSchemaTypeDescription { NetType = typeof(short), Type = "integer", Minimum = short.MinValue.ToString(), Maximum = short.MaxValue.ToString() },
					new JsonSchemaTypeDescription { NetType = typeof(ushort), Type = "integer", Minimum = ushort.MinValue.ToString(), Maximum = ushort.MaxValue.ToString() },
					new JsonSchemaTypeDescription { NetType = typeof(object), Type = "object" }
				};
			}

			return _typeDescriptions;
		}

		public static Type FindType(string type, string format, string minimum, string maximum, string maxLength, string netTypeName)
		{
			var typeDescriptions = GetTypeDescriptions().ToArray();
			// Missing keywords arrive as null and must match null. For example, integer with
			// minimum "0", maximum "255" and no format gives byte, while integer with format int32
			// gives int.
			var typeDescription = typeDescriptions.FirstOrDefault(x => x.Type == type && x.Format == format && x.Minimum == minimum && x.Maximum == maximum && x.MaxLength == maxLength);

			if (typeDescription != null)
			{
				return typeDescription.NetType;
			}

			if (string.IsNullOrEmpty(netTypeName))
			{
				// Without a .NET name, the first entry of the same type wins, so integer with an
				// unknown format gives int; a type with no entry at all, such as "array", throws.
				typeDescription = typeDescriptions.FirstOrDefault(x => x.Type == type);
				if (typeDescription != null)
				{
					return typeDescription.NetType;
				}

				throw ErrorHandling.CreateException($"Could not determine .NET-type for Json-property of type '{type}' with format '{format}'!");
			}

			try
			{
				// A name that cannot be loaded yields object instead of failing.
				return AppDomain.CurrentDomain.FindType(netTypeName);
			}
			catch (TypeLoadException)
			{
				return typeof(object);
			}
		}
	}
}
