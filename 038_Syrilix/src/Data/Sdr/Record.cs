/*
 * A record maps field names to values in a case-insensitive dictionary, and nested dictionaries
 * become nested Records when one is constructed. Convert walks a Schema and rewrites each present
 * field to its declared type. Sequences become typed arrays, nested Records recurse into a
 * sub-schema, and scalars go through TryConvert. Equality and hashing treat the fields as an
 * unordered set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Common;

namespace Syrilix.Data.Sdr
{
	public class Record : IEnumerable<KeyValuePair<string, object>>
	{
		private readonly IDictionary<string, object> _internalRecord;
		public Record(IDictionary<string, object> record)
		{
			ErrorHandling.CheckForNull("record", record);
			// Copied with a case-insensitive comparer, so Id and ID name the same field.
			_internalRecord = new Dictionary<string, object>(record, StringComparer.CurrentCultureIgnoreCase);
			CreateSubRecords(_internalRecord);
		}

		/// <summary>
		/// Each value that is an IDictionary is replaced by a Record, whose own constructor repeats
		/// this for deeper levels. ToList allows values to be replaced while iterating.
		/// </summary>
		private static void CreateSubRecords(IDictionary<string, object> recordData)
		{
			foreach (var field in recordData.ToList())
			{
				var subRecord = field.Value as IDictionary<string, object>;
				if (subRecord == null)
				{
					continue;
				}
				CreateSubRecords(new Dictionary<string, object>(subRecord, StringComparer.CurrentCultureIgnoreCase));
				recordData[field.Key] = new Record(subRecord);
			}
		}

		public Record()
		{
			_internalRecord = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
		}

		public void Convert(Schema schema)
		{
			foreach (IField field in schema.Fields)
			{
				if (Contains(field.Name))
				{
					this[field.Name] = Convert(schema, field);
				}
			}
		}

		private object Convert(Schema schema, IField field)
		{
			var value = this[field.Name];
			var values = value as IEnumerable;
			if (values != null && !(value is string))
			{
				return Convert(schema, field, values);
			}

			return Convert(schema, field, value);
		}

		/// <summary>
		/// A Record is itself enumerable, so it is routed back to the Record overload here. Other
		/// sequences become arrays of field.DataType. If an element cannot be stored, SetValue
		/// throws InvalidCastException and the original sequence is kept.
		/// </summary>
		private static IEnumerable Convert(Schema schema, IField field, IEnumerable values)
		{
			Record subRecord = values as Record;
			if (subRecord != null)
			{
				return Convert(schema, field, subRecord);
			}
			try
			{
				var listValues = values.Cast<object>().Select(x => Convert(schema, field, x)).ToArray();
				var array = Array.CreateInstance(field.DataType, listValues.Length);
				for (int i = 0; i < listValues.Length; i++)
				{
					array.SetValue(listValues[i], i);
				}
				return array;
			}
			catch (InvalidCastException)
			{
				return values;
			}
		}

		private static object Convert(Schema schema, IField field, object value)
		{
			Record rec = value as Record;
			if (rec != null)
			{
				return Convert(schema, field, rec);
			}
			if (field.IsNullable && value == null)
			{
				return null;
			}
			object result;
			if (value.TryConvert(field.DataType, out result))
			{
				return result;
			}

			return value;
		}

		/// <summary>
		/// Nested conversion happens only when the schema's entry for this field is itself a
		/// Schema.
		/// </summary>
		private static Record Convert(Schema schema, IField field, Record record)
		{
			var subSchema = schema[field.Name] as Schema;
			if (subSchema != null)
			{
				record.Convert(subSchema);
			}

			return record;
		}

		public object this[string name]
		{
			get { return _internalRecord[name]; }
			set { _internalRecord[name] = value; }
		}

		public IEnumerable<string> FieldNames
		{
			get
			{
				return _internalRecord.Keys;
			}
		}

		/// <summary>
		/// Positions follow the dictionary's enumeration order, so setting by index replaces the
		/// value of whichever key sits there.
		/// </summary>
		public object this[int index]
		{
			get { return _internalRecord.Values.ElementAt(index); }
			set
			{
				string activeKey = _internalRecord.ElementAt(index).Key;
				_internalRecord[activeKey] = value;
			}
		}

		public bool Contains(string name)
		{
			return _internalRecord.ContainsKey(name);
		}

		public void Remove(string name)
		{
			_internalRecord.Remove(name);
		}

		/// <summary>
		/// Counts must match, then each of the other record's fields must exist here with an equal
		/// value, null matching only null. Nested Records compare through this same method.
		/// </summary>
		public override bool Equals(object obj)
		{
			Record objRecord = obj as Record;
			if (objRecord == null)
			{
				return false;
			}
			if (FieldNames.Count() != objRecord.FieldNames.Count())
			{
				return false;
			}
			foreach (var item in objRecord.FieldNames)
			{
				if (!Contains(item))
				{
					return false;
				}
				if (this[item] == null)
				{
					if (objRecord[item] != null)
					{
						return false;
					}
					continue;
				}
				if (!this[item].Equals(objRecord[item]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// XOR makes the result independent of field order; a null value adds only its key's hash.
		/// </summary>
		public override int GetHashCode()
		{
			int result = 0;
			foreach (string item in FieldNames)
			{
				result ^= item.GetHashCode();
				object value = this[item];
				if (value == null)
				{
					continue;
				}
				result ^= value.GetHashCode();
			}
			return result;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Setting through the indexer keeps the stored key's casing, so the entry is removed and
		/// re-added; e.g. a stored NAME becomes Name.
		/// </summary>
		public void CorrectCasing(string correctlyCasedFieldName)
		{
			if (!Contains(correctlyCasedFieldName))
			{
				return;
			}
			var value = _internalRecord[correctlyCasedFieldName];
			_internalRecord.Remove(correctlyCasedFieldName);
			_internalRecord.Add(correctlyCasedFieldName, value);
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return _internalRecord.GetEnumerator();
		}

		public override string ToString()
		{
			return "Record(" + _internalRecord
				.Select(x => string.Format("{0}={1}<{2}>", x.Key, x.Value, x.Value == null ? "null" : x.Value.GetType().ToString()))
				.ToHumanReadable(JoinWord.None) + ")";
		}

		public bool Contains(IEnumerable<string> fieldNames)
		{
			return fieldNames.All(x => _internalRecord.ContainsKey(x));
		}

		public void Add(string fieldName, object value)
		{
			_internalRecord.Add(fieldName, value);
		}

		/// <summary>
		/// The dictionary is copied, but nested Records are not IDictionary, so the clone shares
		/// them with the original.
		/// </summary>
		public Record Clone()
		{
			return new Record(_internalRecord);
		}
	}
}
