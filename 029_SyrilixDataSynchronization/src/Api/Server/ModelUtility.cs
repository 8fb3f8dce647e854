/*
 * Converts a DataTable's column layout to a JSON Schema (draft-04) string and back. GetSchema
 * walks the columns: each column becomes a property built by GetPropertySchema, and each column
 * that disallows nulls goes into "required". FillSchema reads that shape back into a table's
 * columns. It uses the type description's FindType to choose column types, and it keeps the
 * emitted netTypeName so that the types can be resolved again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.System.Common;
using Newtonsoft.Json.Linq;

namespace Syrilix.Data.Synchronization.Api.Server
{
	public static class ModelUtility
	{
		/// <summary>
		/// Read-only columns, captions that differ from the column name and a true
		/// "excludeFromAutoMapping" flag are also written into each property. "required" is always
		/// emitted, as an empty array when every column allows nulls.
		/// </summary>
		public static string GetSchema(this DataTable table)
		{
			var result = new JObject
			{
				{ "$schema", "http://json-schema.org/draft-04/schema" },
				{ "type", "object" }
			};

			if (!string.IsNullOrEmpty(table.TableName))
			{
				result.Add("title", table.TableName);
			}

			var properties = new JObject();
			var required = new List<string>();

			foreach (DataColumn column in table.Columns)
			{
				properties.Add(column.ColumnName, GetPropertySchema(column));

				if (!column.AllowDBNull)
				{
					required.Add(column.ColumnName);
				}
			}

			result.Add("properties", properties);
			result.Add("required", JToken.FromObject(required.ToArray()));

			return result.ToString();
		}

		/// <summary>
		/// Returns null when the property is absent or is not a plain JValue, so FindType gets null
		/// for a facet the schema left out.
		/// </summary>
		private static string GetValue(JToken properties, string propertyName)
		{
			var value = properties[propertyName] as JValue;
			var result = value?.Value?.ToString();

			return result;
		}

		private static JObject GetPropertySchema(DataColumn column)
		{
			// Enum columns are described as strings restricted to the enum's member names. No
			// netTypeName is written for them.
			if (column.DataType.IsEnum)
			{
				var schema = new JObject { { "type", "string" } };
				schema.Add("enum", new JArray(Enum.GetNames(column.DataType)));

				if (column.ReadOnly)
				{
					schema.Add("readOnly", true);
				}

				if (!string.IsNullOrEmpty(column.Caption) && !column.Caption.EqualsIgnoreCase(column.ColumnName))
				{
					schema.Add("displayName", column.Caption);
				}

				if (column.ExtendedProperties.ContainsKey("excludeFromAutoMapping") && (bool)column.ExtendedProperties["excludeFromAutoMapping"])
				{
					schema.Add("excludeFromAutoMapping", true);
				}

				return schema;
			}
			else
			{
				// Facets the type description leaves null are skipped by AddProperty, so only the
				// facets that apply appear in the schema.
				var typeDescription = JsonSchemaTypeDescription.Get(column.DataType);

				var propertySchema = new JObject { { "type", typeDescription.Type } };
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
				if (column.ExtendedProperties.ContainsKey("excludeFromAutoMapping") && (bool)column.ExtendedProperties["excludeFromAutoMapping"])
				{
					propertySchema.Add("excludeFromAutoMapping", true);
				}

				return propertySchema;
			}
		}

		/// <summary>
		/// Any existing columns are removed first, so the table ends up with exactly one column per
		/// schema property, in schema order.
		/// </summary>
		public static void FillSchema(this DataTable table, string schemaString)
		{
			table.Columns.Clear();

			var schema = JObject.Parse(schemaString);
			var properties = schema["properties"].Value<JObject>().Properties();

			foreach (var property in properties)
			{
				var column = table.Columns.Add();
				var value = property.Value;

				column.ColumnName = property.Name;
				string netTypeName = value["netTypeName"]?.Value<string>();
				column.DataType = JsonSchemaTypeDescription.FindType(GetValue(value, "type"), GetValue(value, "format"), GetValue(value, "minimum"), GetValue(value, "maximum"), GetValue(value, "maxLength"), netTypeName);
				column.ReadOnly = value["readOnly"]?.Value<bool>() ?? false;

				// The name is matched against "required" ignoring case. When "required" is
				// missing, the null result falls through to true, so the column allows nulls.
				column.AllowDBNull = !(schema["required"]?.Values<string>()?.Contains(property.Name, StringComparer.CurrentCultureIgnoreCase)) ?? true;

				if (value["displayName"] != null)
				{
					column.Caption = value["displayName"].Value<string>();
				}

				if (value["excludeFromAutoMapping"] != null)
				{
					column.ExtendedProperties["excludeFromAutoMapping"] = value["excludeFromAutoMapping"].Value<bool>();
				}

				// The .NET type name is kept on the column as "OriginalTypeName", as well as being
				// passed to FindType.
				if (!string.IsNullOrEmpty(netTypeName))
				{
					column.ExtendedProperties["OriginalTypeName"] = netTypeName;
				}
			}
		}

		private static void AddProperty(JObject propertySchema, string propertyName, JToken propertyValue)
		{
			if (propertyValue == null)
			{
				return;
			}

			propertySchema.Add(propertyName, propertyValue);
		}
	}
}
