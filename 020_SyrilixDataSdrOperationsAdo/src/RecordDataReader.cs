/*
 * Reader over a record set that is copied into arrays when the reader is built. The schema's
 * fields supply the ordinals, names and types, and values come from the record at the base
 * reader's current position.
 */
using System;
using System.Linq;

using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordDataReader : BaseDataReader
	{
		readonly Sdr.Record[] _records;
		readonly IField[] _fields;
		private readonly Sdr.Schema _schema;

		Sdr.Record CurrentRecord
		{
			get { return _records[CurrentPosition]; }
		}
		IField GetField(int ordinal)
		{
			return _fields[ordinal];
		}

		public RecordDataReader(RecordSet records)
		{
			_records = records.ToArray();
			_schema = records.Schema;
			_fields = records.Schema.Fields.ToArray();
		}

		internal Sdr.Schema Schema
		{
			get { return _schema; }
		}

		public override int ItemCount
		{
			get { return _records.Length; }
		}

		public override int FieldCount
		{
			get { return _fields.Length; }
		}

		public override Type GetFieldType(int ordinal)
		{
			return GetField(ordinal).DataType;
		}

		public override object this[string name]
		{
			get
			{
				// A field that is in the schema but absent from the current record reads as null,
				// which GetValue turns into DBNull.
				if (CurrentRecord.FieldNames.Contains(name))
					return CurrentRecord[name];

				return null;
			}

		}
		public override string GetName(int ordinal)
		{
			return GetField(ordinal).Name;
		}
		public override object GetValue(int ordinal)
		{
			var fieldName = GetField(ordinal).Name;
			return this[fieldName] ?? DBNull.Value;
		}
	}
}
