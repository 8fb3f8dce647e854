/*
 * Converts Record objects to and from JSON text using Newtonsoft.Json. Deserialize parses the
 * text, tries each configured JSON path in order and turns the first token found into one record
 * or a sequence of records, recursing through CreateNetValue for nested objects and arrays.
 * Serialize goes the other way through SerializeRecord and CreateJsonValue, writing a lone record
 * as a bare object and any other count as an array. The two IEEE754 flags set the media type
 * parameter and whether long and decimal values are written as strings.
 */
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Syrilix.Data.Sdr.Serialization.Json
{
    public class JsonRecordSerializer : IRecordSerializer
    {
        #region Fields

        private readonly bool                    _ieee754CompatibleFormat;
        private readonly bool                    _ieee754CompatibleHeader;
        private readonly string                  _dateTimeFormatString;
        private readonly IEnumerable<string>     _jsonPaths;

        #endregion

        #region Constructors

        /// <summary>
        /// Uses the root path "$", so the whole document is read as the record or record array.
        /// </summary>
        public JsonRecordSerializer(bool ieee754CompatibleFormat, bool ieee754CompatibleHeader, string dateTimeFormatString)
            : this(ieee754CompatibleFormat, ieee754CompatibleHeader, dateTimeFormatString, "$")
        {}


        public JsonRecordSerializer(bool ieee754CompatibleFormat, bool ieee754CompatibleHeader, string dateTimeFormatString, params string[] jsonPaths)
        {
            _ieee754CompatibleFormat = ieee754CompatibleFormat;
            _ieee754CompatibleHeader = ieee754CompatibleHeader;
            _dateTimeFormatString    = dateTimeFormatString;
            _jsonPaths               = jsonPaths;
        }

        #endregion

        #region IRecordSerializer members

        /// <summary>
        /// With the header flag on and the format flag off this yields "application/json;
        /// IEEE754Compatible=False"; without the header flag the format flag does not change the
        /// media type.
        /// </summary>
        public string               MediaType { get {
            var result = "application/json";
            if (_ieee754CompatibleHeader)
                result += string.Format("; IEEE754Compatible={0}", _ieee754CompatibleFormat ? "True" : "False");
            return result;
        }}


        public IEnumerable<Record>  Deserialize(string serializedRecords)
        {
            // Null or empty input yields a single empty record rather than an error.
            if (string.IsNullOrEmpty(serializedRecords))
                return new[] { new Record() };

            foreach (var jsonPath in _jsonPaths)
            {
                // The text is parsed again for each path, and a path that selects nothing falls
                // through to the next one.
                var token = JsonConvert.DeserializeObject<JToken>(serializedRecords).SelectToken(jsonPath);
                if (token != null)
                {
                    if (token.Type == JTokenType.Array)
                        return token.Children<JObject>().Select(CreateRecord);
                    if (token.Type == JTokenType.Object)
                        return new[] { CreateRecord(token as JObject) };
                    // A path that selects a scalar ends the search with an error at once, even if
                    // a later path would match.
                    throw ErrorHandling.CreateException("Error parsing json-record: Unexpected token '{0}' of type {1} at '{2}'! Expected is either an array of objects or an object!", token, token.Type, jsonPath);
                }
            }

            throw ErrorHandling.CreateException("The record could not be deserialized from Json: '{0}'!", serializedRecords);
        }


        public string               Serialize(IEnumerable<Record> records)
        {
            var serialized = new JArray();
            foreach (var record in records)
            {
                var child = SerializeRecord(record);
                serialized.Add(child);
            }

            // Zero records serialize as "[]" and two or more as an array, but exactly one is
            // written without brackets, which the default "$" path reads back as a single record.
            if (serialized.Count != 1)
                return serialized.ToString();

            return serialized[0].ToString();
        }

        #endregion

        #region Private members

        private Record                       CreateRecord(JObject recordObject)
        {
            return new Record(CreateRecordDictionary(recordObject));
        }


        private IDictionary<string, object>  CreateRecordDictionary(JObject recordObject)
        {
            var result = new Dictionary<string, object>();

            foreach (var p in recordObject.Properties())
            {
                var jsonValue = p.Value;
                result.Add(p.Name, CreateNetValue(jsonValue));
            }
            return result;
        }


        private object                       CreateNetValue(JToken jsonValue)
        {
            if (jsonValue.Type == JTokenType.Object)
                return CreateRecord((JObject)jsonValue);
            if (jsonValue.Type == JTokenType.Array)
                return ((JArray)jsonValue).Select(CreateNetValue).ToArray();
            return jsonValue.ToObject<object>();
        }


        private JObject                      SerializeRecord(Record record)
        {
            var result = new JObject();

            foreach (var fn in record.FieldNames)
                result.Add(fn, CreateJsonValue(record[fn]));

            return result;
        }


        private JToken                       CreateJsonValue(object value)
        {
            // A null field value yields a null token instead of going through FromObject.
            if (value == null)
                return null;

            if (value is DateTime)
            {
                try
                {
                    var date = (DateTime)value;
                    // Dates are converted to UTC before formatting, and ToUniversalTime treats an
                    // Unspecified kind as local time.
                    date = date.ToUniversalTime();
                    return date.ToString(_dateTimeFormatString);
                }
                catch (Exception e)
                {
                    // Failures from ToString with the configured format string are rewrapped here
                    // with that format string named in the message.
                    throw new SyntaxErrorException(string.Format("The date/time format string {0} is invalid.", _dateTimeFormatString), e);
                }
            }

            // With the format flag on, long and decimal values become invariant-culture strings,
            // so 12.5m is written as "12.5" in quotes rather than as a JSON number.
            if (_ieee754CompatibleFormat)
                if (value is long || value is decimal)
                    return string.Format(CultureInfo.InvariantCulture, "{0}", value);

            // Nested records are checked before FromObject so they are written as JSON objects of
            // their fields.
            if (value is Record)
                return SerializeRecord((Record)value);

            return JToken.FromObject(value);
        }
        #endregion
    }
}
