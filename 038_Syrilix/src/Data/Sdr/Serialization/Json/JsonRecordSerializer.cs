using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Syrilix.Data.Sdr.Serialization.Json
{
	/// <summary>
	/// Serializes/Deserializes records as json elements.
	/// </summary>
	internal class JsonRecordSerializer : IRecordSerializer
	{
		private readonly bool _ieee754CompatibleFormat;
		private readonly bool _ieee754CompatibleHeader;
		private readonly string _dateTimeFormatString;
		private readonly IEnumerable<string> _jsonPaths;

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonRecordSerializer"/> class.
		/// </summary>
		/// <param name="ieee754CompatibleFormat">if set to <c>true</c> numbers will be in IEEE 754 compatible format.</param>
		/// <param name="ieee754CompatibleHeader">if set to <c>true</c> IEEE 754 compatible part will be added to the header.</param>
		/// <param name="dateTimeFormatString">The date time format string.</param>
		public JsonRecordSerializer(bool ieee754CompatibleFormat, bool ieee754CompatibleHeader, string dateTimeFormatString)
			: this(ieee754CompatibleFormat, ieee754CompatibleHeader, dateTimeFormatString, new[] { "$" })
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonRecordSerializer"/> class.
		/// </summary>
		/// <param name="ieee754CompatibleFormat">if set to <c>true</c> numbers will be in IEEE 754 compatible format.</param>
		/// <param name="ieee754CompatibleHeader">if set to <c>true</c> IEEE 754 compatible part will be added to the header.</param>
		/// <param name="dateTimeFormatString">The date time format string.</param>
		/// <param name="jsonPaths">The json paths.</param>
		public JsonRecordSerializer(bool ieee754CompatibleFormat, bool ieee754CompatibleHeader, string dateTimeFormatString, params string[] jsonPaths)
		{
			_ieee754CompatibleFormat = ieee754CompatibleFormat;
			_ieee754CompatibleHeader = ieee754CompatibleHeader;
			_dateTimeFormatString = dateTimeFormatString;
			_jsonPaths = jsonPaths;
		}

		public string MediaType
		{
			get
			{
				var mediaType = "application/json";
				if (_ieee754CompatibleHeader)
					mediaType += string.Format("; IEEE754Compatible={0}", _ieee754CompatibleFormat
						? "True"
						: "False");
				return mediaType;
			}
		}

		/// <summary>
		/// Deserializes records from json.
		/// </summary>
		/// <param name="serializedRecords">The records as Json string.</param>
		/// <returns>The deserialized records.</returns>
		public IEnumerable<Record> Deserialize(string serializedRecords)
		{
			// A null or empty payload yields one empty record, not an empty sequence, unlike the
			// XML serializer.
			if (string.IsNullOrEmpty(serializedRecords))
				return new[] { new Record() };
			// Paths are tried in order and the first one that selects a token decides the result;
			// later paths are never consulted, even if that token has the wrong type.
			foreach (var jsonPath in _jsonPaths)
			{
				// The whole payload is parsed again for every path tried.
				var rootObject = JsonConvert.DeserializeObject<JToken>(serializedRecords).SelectToken(jsonPath);
				if (rootObject == null)
					continue;
				if (rootObject.Type == JTokenType.Array)
					return rootObject.Children<JObject>()
						.Select(CreateRecord);
				if (rootObject.Type == JTokenType.Object)
					return new[] { CreateRecord(rootObject as JObject) };
				throw ErrorHandling.CreateException("Error parsing json-record: Unexpected token '{0}' of type {1} at '{2}'! Expected is either an array of objects or an object!",
					rootObject, rootObject.Type, jsonPath);
			}
			// Reached when no path selected anything, including when the path list is empty.
			throw ErrorHandling.CreateException("The record could not be deserialized from Json: '{0}'!", serializedRecords);
		}

		/// <summary>
		/// Serializes records into a json string.
		/// </summary>
		/// <param name="records">The records to be serialized.</param>
		/// <returns>The records as Json string.</returns>
		public string Serialize(IEnumerable<Record> records)
		{
			var root = new JArray();
			foreach (var record in records)
			{
				var jsonValue = SerializeRecord(record);
				root.Add(jsonValue);
			}
			// A single record is written as a bare object, so one record and a one-element list
			// produce the same text; Deserialize accepts both forms.
			return root.Count == 1
				? root[0].ToString()
				: root.ToString();
		}

		private Record CreateRecord(JObject recordObject)
		{
			return new Record(CreateRecordDictionary(recordObject));
		}

		private IDictionary<string, object> CreateRecordDictionary(JObject recordObject)
		{
			var dictionary = new Dictionary<string, object>();
			foreach (var property in recordObject.Properties())
			{
				var jsonValue = property.Value;
				// Duplicate property names cannot occur in a parsed JObject, so Add never meets a
				// duplicate key here.
				dictionary.Add(property.Name, CreateNetValue(jsonValue));
			}
			return dictionary;
		}

		private object CreateNetValue(JToken jsonValue)
		{
			// Nested objects become nested records and arrays become object arrays, recursively,
			// so a record can hold records and arrays at any depth.
			if (jsonValue.Type == JTokenType.Object)
				return CreateRecord((JObject) jsonValue);
			if (jsonValue.Type == JTokenType.Array)
				return ((JArray) jsonValue).Select(CreateNetValue).ToArray();
			return jsonValue.ToObject<object>();
		}

		private JObject SerializeRecord(Record record)
		{
			var recordObject = new JObject();
			foreach (var fieldName in record.FieldNames)
				recordObject.Add(fieldName, CreateJsonValue(record[fieldName]));
			return recordObject;
		}

		private JToken CreateJsonValue(object value)
		{
			// Returning null makes JObject.Add store a JSON null for the field.
			if (value == null)
				return null;

			if (value is DateTime)
			{
				try
				{
					var dateValue = (DateTime) value;
					// Dates are always converted to UTC before formatting; a Local or Unspecified
					// kind is treated as local time.
					dateValue = dateValue.ToUniversalTime();
					return dateValue.ToString(_dateTimeFormatString);
				}
				catch (Exception ex)
				{
					// An invalid format string surfaces as FormatException, rewrapped here so the
					// caller sees which format string failed.
					throw new SyntaxErrorException(string.Format("The date/time format string {0} is invalid.", _dateTimeFormatString), ex);
				}
			}

			// In this mode long and decimal are written as strings so that readers limited to
			// double precision do not lose digits, for example 9007199254740993 stays exact.
			if (_ieee754CompatibleFormat)
			{
				/* 
				taken from http://www.ietf.org/rfc/rfc4627.txt: 
				... all implementations are required to be able to accept any
				JSON number that conforms to the grammar. However, some
				implementations that process JSON numbers might be
				defined to only accept numbers that are consistent with
				those of ECMAScript and I-JSON...
				... prudent implementations will accept numbers
				with a larger range and/or finer granularity than defined
				in this specification...
				... may set limits on the range and
				precision of numbers accepted...
			*/

				if (value is long || value is decimal)
					return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", value);
			}

			// Checked after the number handling, since a Record is neither long nor decimal.
			var record = value as Record;
			if (record != null)
				return SerializeRecord(record);

			return JToken.FromObject(value);
		}
	}
}
