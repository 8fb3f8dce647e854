/*
 * Keeps a list of records under one schema. Each record added through the constructor, AddRecord
 * or AddRecords is first converted in place to the schema's field types. Stored records therefore
 * match the schema that was current when they were added.
 */
using System.Collections;
using System.Collections.Generic;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr
{
	public class RecordSet : IEnumerable<Record>
	{
		private readonly IList<Record> _records = new List<Record>();

		public RecordSet()
		{
			Schema = new Schema();
		}
		public Schema Schema { get; private set; }

		public RecordSet(Schema schema)
			: this()
		{
			Schema = schema;
		}

		public RecordSet(Schema schema, IEnumerable<Record> records)
			: this()
		{
			Schema = schema;
			AddRecords(records);
		}

		public IEnumerator<Record> GetEnumerator()
		{
			return _records.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static RecordSet Empty
		{
			get { return new RecordSet(); }
		}

		public void RemoveRecord(Record record)
		{
			_records.Remove(record);
		}

		public void ClearRecords()
		{
			_records.Clear();
		}

		public void AddRecord(Record record)
		{
			// Conversion changes the caller's record object itself, not a copy.
			record.Convert(Schema);
			_records.Add(record);
		}

		public void AddRecords(IEnumerable<Record> records)
		{
			foreach (var record in records)
			{
				AddRecord(record);
			}
		}
	}
}
