/*
 * Converts sequences of Record objects to and from XML shaped as records/record/field. Serialize
 * writes one field element per value, marking it with isNull, with a type name, or with type
 * "Record" and nested field children. Deserialize reverses this by resolving the type name and
 * parsing the text. ConvertToString and ParseValue must stay paired so that each value's text
 * round-trips in the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.Serialization.Xml
{
	/// <summary>
	/// Serializes/Deserializes records as xml elements.
	/// </summary>
	internal class XmlRecordSerializer : IRecordSerializer
	{
		public string MediaType
		{
			get { return "application/xml"; }
		}

		/// <summary>
		/// Deserializes records from xml.
		/// </summary>
		/// <param name="serializedRecords">The records as Xml string.</param>
		/// <returns>The deserialized records.</returns>
		public IEnumerable<Record> Deserialize(string serializedRecords)
		{
			// Null or empty input returns an empty sequence instead of causing a parse error.
			if (string.IsNullOrEmpty(serializedRecords))
				return new Record[] { };
			var records = new List<Record>();
			var document = XDocument.Parse(serializedRecords);
			// Descendants finds record elements at any depth, but nested records are stored as
			// field elements, so they are not picked up twice.
			var recordElements = document.Descendants("record");
			foreach (var recordElement in recordElements)
				records.Add(DeserializeRecord(recordElement));
			return records;
		}

		private static Record DeserializeRecord(XContainer recordElement)
		{
			var record = new Record();
			var fieldElements = recordElement.Elements("field");
			foreach (var fieldElement in fieldElements)
			{
				var fieldName = fieldElement.Attribute("name").Value;
				var fieldValue = (object)null;
				var isNullAttribute = fieldElement.Attribute("isNull");
				// A missing isNull attribute counts as not null, so only an isNull of true leaves
				// the value null.
				if (isNullAttribute == null || !bool.Parse(isNullAttribute.Value))
				{
					var value = fieldElement.Value;
					var typeName = fieldElement.Attribute("type").Value;
					// The comparison ignores case, so "record" also marks a nested record, whose
					// fields are the children of this field element.
					var isRecord = typeName.EqualsIgnoreCase("Record");
					if (isRecord)
						fieldValue = DeserializeRecord(fieldElement);
					else
					{
						// Because it throws on error, an unknown type name fails the whole parse
						// instead of yielding null.
						var type = Type.GetType(typeName, true, true);
						fieldValue = ParseValue(value, type);
					}
				}
				record.Add(fieldName, fieldValue);
			}
			return record;
		}

		private static object ParseValue(string stringValue, Type type)
		{
			if (type == typeof(byte[]))
				return Convert.FromBase64String(stringValue);
			if (type == typeof(DateTime))
				return DateTime.Parse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			// Convert.ChangeType uses the invariant culture, matching the format written by
			// ConvertToString.
			return Convert.ChangeType(stringValue, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Serializes records into a xml string.
		/// </summary>
		/// <param name="records">The records to be serialized.</param>
		/// <returns>The records as Xml string.</returns>
		public string Serialize(IEnumerable<Record> records)
		{
			var document = new XDocument();
			var rootElement = new XElement("records");
			document.Add(rootElement);
			foreach (var record in records)
			{
				var recordElement = new XElement("record");
				SerializeRecord(record, recordElement);
				rootElement.Add(recordElement);
			}
			return document.ToString();
		}

		private static void SerializeRecord(Record record, XContainer rootElement)
		{
			var fieldNames = record.FieldNames;
			foreach (var fieldName in fieldNames)
			{
				var fieldElement = new XElement("field");
				fieldElement.Add(new XAttribute("name", fieldName));
				var fieldValue = record[fieldName];
				if (fieldValue != null)
				{
					var subRecord = fieldValue as Record;
					if (subRecord != null)
					{
						fieldElement.Add(new XAttribute("type", "Record"));
						SerializeRecord(subRecord, fieldElement);
					}
					else
					{
						// The attribute holds the name of the runtime type, which ParseValue later
						// resolves with Type.GetType.
						fieldElement.Add(new XAttribute("type", fieldValue.GetType()));
						fieldElement.Value = ConvertToString(fieldValue);
					}
				}
				else
					fieldElement.Add(new XAttribute("isNull", true));
				rootElement.Add(fieldElement);
			}
		}

		private static string ConvertToString(object value)
		{
			var byteArrayValue = value as byte[];
			// The Base64 text is a string, not IFormattable, so it is returned through
			// value.ToString() below.
			if (byteArrayValue != null)
				value = Convert.ToBase64String(byteArrayValue);
			// Values are written in the invariant culture; dates and floating-point numbers use
			// round-trip formats.
			if (value is DateTime)
				return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
			// "R" keeps enough digits to parse back to the same double or float, and the invariant
			// culture writes 1.5 rather than 1,5.
			if (value is double || value is float)
				return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
			var formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}
	}
}
