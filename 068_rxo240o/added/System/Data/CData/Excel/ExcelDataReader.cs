/*
 * Wraps another DbDataReader and passes every read, navigation and typed getter through to it,
 * adding only a fixed RecordsAffected count given at construction. Enumeration is built over the
 * wrapper itself, and disposing the wrapper disposes the wrapped reader, so the wrapper owns it.
 */
using System.Collections;
using System.Data.Common;

namespace System.Data.CData.Excel {
	/// <summary>
	/// The rows of an ExcelCommand's result (ExcelCommand.ExecuteReader), typed as the sheet's columns are; after a
	/// statement that gives no rows, RecordsAffected is the number of rows it changed.
	/// </summary>
	public class ExcelDataReader : DbDataReader {
		/// <summary>
		/// Supplies every row, column and schema answer; the wrapper keeps no row state of its own.
		/// </summary>
		private readonly DbDataReader rows;
		/// <summary>
		/// Fixed at construction and never taken from the wrapped reader.
		/// </summary>
		private readonly int recordsAffected;

		/// <summary>
		/// Used for results with rows: RecordsAffected then reports -1, the ADO.NET convention for
		/// SELECT statements.
		/// </summary>
		internal ExcelDataReader(DbDataReader rows) : this(rows, -1) {
		}

		internal ExcelDataReader(DbDataReader rows, int recordsAffected) {
			this.rows = rows;
			this.recordsAffected = recordsAffected;
		}

		public override int Depth { get { return rows.Depth; } }
		public override int FieldCount { get { return rows.FieldCount; } }
		public override bool HasRows { get { return rows.HasRows; } }
		public override bool IsClosed { get { return rows.IsClosed; } }
		/// <summary>
		/// Comes from the constructor, not from rows, so it stays the same after Read, NextResult
		/// or Close.
		/// </summary>
		public override int RecordsAffected { get { return recordsAffected; } }
		public override object this[int ordinal] { get { return rows[ordinal]; } }
		public override object this[string name] { get { return rows[name]; } }

		/// <summary>
		/// Advancing happens only in the wrapped reader; the indexers and getters read whatever row
		/// it is positioned on.
		/// </summary>
		public override bool Read() { return rows.Read(); }
		public override bool NextResult() { return rows.NextResult(); }
		public override void Close() { rows.Close(); }
		public override DataTable GetSchemaTable() { return rows.GetSchemaTable(); }
		public override string GetName(int ordinal) { return rows.GetName(ordinal); }
		public override int GetOrdinal(string name) { return rows.GetOrdinal(name); }
		public override string GetDataTypeName(int ordinal) { return rows.GetDataTypeName(ordinal); }
		public override Type GetFieldType(int ordinal) { return rows.GetFieldType(ordinal); }
		public override object GetValue(int ordinal) { return rows.GetValue(ordinal); }
		public override int GetValues(object[] values) { return rows.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return rows.IsDBNull(ordinal); }
		public override bool GetBoolean(int ordinal) { return rows.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return rows.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return rows.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return rows.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return rows.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override DateTime GetDateTime(int ordinal) { return rows.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return rows.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return rows.GetDouble(ordinal); }
		public override float GetFloat(int ordinal) { return rows.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return rows.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return rows.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return rows.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return rows.GetInt64(ordinal); }
		public override string GetString(int ordinal) { return rows.GetString(ordinal); }
		/// <summary>
		/// DbEnumerator is given the wrapper, so each enumerated record is read through these
		/// overrides.
		/// </summary>
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

		protected override void Dispose(bool disposing) {
			if(disposing) {
				// Only a disposing call releases the wrapped reader; the finalizer path leaves it
				// alone.
				rows.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
