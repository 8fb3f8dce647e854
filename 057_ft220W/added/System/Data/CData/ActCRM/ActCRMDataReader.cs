/*
 * Wraps an engine result set as a forward-only ADO.NET reader, and supplies the parameter object
 * and parameter list that a command sends with a statement. The reader reads the column metadata
 * once, in its constructor, and resolves every ordinal and name through that snapshot. Each typed
 * getter goes through GetValue, which turns an engine null into DBNull, and then converts the
 * value. Once Close has run, Read returns false, and the result set is closed only the first time.
 * Parameters are kept in insertion order and looked up by name without regard to case;
 * ActCRMCommand.Execute copies only their names and values into the engine's query parameters.
 */
namespace System.Data.CData.ActCRM {
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;
	using EvdeFen.Sql;

	/// <summary>The rows of a statement (an engine result set), read forward.</summary>
	public sealed class ActCRMDataReader : DbDataReader {
		/// <summary>
		/// Supplies every row move and every value; Close passes its close on to this result set.
		/// </summary>
		private readonly IResultSet result;
		/// <summary>
		/// Metadata snapshot taken once; an empty array when the engine gave none.
		/// </summary>
		private readonly ColumnInfo[] columns;
		/// <summary>
		/// Set only by Close; once true, Read no longer calls Next.
		/// </summary>
		private bool closed;

		internal ActCRMDataReader(IResultSet result) {
			this.result = result;
			// A null from GetMetadata becomes zero columns, so FieldCount, GetOrdinal and
			// GetSchemaTable never work on a null array.
			columns = result.GetMetadata() ?? new ColumnInfo[0];
		}

		private string Name(int ordinal) {
			ColumnInfo column = columns[ordinal];
			// A non-empty alias wins. Example: name "FirstName" with alias "fn" gives "fn"; with
			// alias "" or null it gives "FirstName". An ordinal out of range throws
			// IndexOutOfRangeException from the array.
			return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
		}

		public override bool Read() {
			// The closed test comes first and short-circuits, so Next is never called on a result
			// set that Close has closed.
			return !closed && result.Next();
		}

		public override object GetValue(int ordinal) {
			// Does not check that the reader is open or that a row is current; it relies on the
			// result set for that.
			return result.GetValue(ordinal) ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			// Fills min(array length, FieldCount) slots. Example: 5 slots and 3 columns fill slots
			// 0 to 2 and return 3, leaving slots 3 and 4 untouched.
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override int FieldCount {
			get { return columns.Length; }
		}

		public override string GetName(int ordinal) {
			return Name(ordinal);
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				// Linear search over display names (alias or name), ignoring case; when two
				// columns share a name, the lower ordinal wins.
				if (string.Equals(Name(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			// An unknown name throws IndexOutOfRangeException, with the name in the message.
			throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
		}

		public override string GetDataTypeName(int ordinal) {
			return columns[ordinal].GetDataTypeName();
		}

		public override Type GetFieldType(int ordinal) {
			// Reports object for every column whatever its engine type, so DataTable.Load and
			// similar code build untyped columns.
			return typeof(object);
		}

		public override object this[int ordinal] {
			get { return GetValue(ordinal); }
		}

		public override object this[string name] {
			get { return GetValue(GetOrdinal(name)); }
		}

		public override bool IsDBNull(int ordinal) {
			// Tests the raw engine value, so the answer matches GetValue returning DBNull.
			return result.GetValue(ordinal) == null;
		}

		/// <summary>
		/// On a null value GetString gives "", because DBNull converts to an empty string, while
		/// the numeric, bool and date getters throw InvalidCastException.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		/// <summary>
		/// Goes through the string form: a null value gives "", which the Guid constructor rejects
		/// with FormatException.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			// Any value that is not a byte array, DBNull included, throws InvalidCastException.
			byte[] value = (byte[])GetValue(ordinal);
			// Example: for a 10-byte value with dataOffset 4 and length 8, min(8, 6) gives 6; an
			// offset past the end gives 0.
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			// With a null buffer nothing is copied, and the same clamped count is returned.
			if (buffer != null) {
				Array.Copy(value, dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			// Works on the string form, so any value type is accepted and a null reads as empty.
			string value = GetString(ordinal);
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			if (buffer != null) {
				value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override DataTable GetSchemaTable() {
			// Has only three columns (name, ordinal, size), with one row per column in ordinal
			// order.
			DataTable schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName");
			schema.Columns.Add("ColumnOrdinal", typeof(int));
			schema.Columns.Add("ColumnSize", typeof(int));
			for (int i = 0; i < columns.Length; i++) {
				schema.Rows.Add(Name(i), i, columns[i].GetColumnSize());
			}
			return schema;
		}

		public override bool NextResult() {
			return false;
		}

		public override int Depth {
			get { return 0; }
		}

		public override bool IsClosed {
			get { return closed; }
		}

		public override int RecordsAffected {
			// Asks the result set on every read; nothing is cached.
			get { return result.GetRowsAffected(); }
		}

		public override bool HasRows {
			// True even when there are no rows, so only Read tells whether a row exists.
			get { return true; }
		}

		public override void Close() {
			// The guard makes a second Close do nothing; the flag is set before result.Close runs.
			if (!closed) {
				closed = true;
				result.Close();
			}
		}

		public override IEnumerator GetEnumerator() {
			// DbEnumerator advances by calling Read and yields a record for each row.
			return new DbEnumerator(this);
		}
	}

	/// <summary>A value of a statement's @name parameter.</summary>
	public sealed class ActCRMParameter : DbParameter {
		/// <summary>
		/// Defaults: String, Input, nullable, Current; ResetDbType returns DbType to String.
		/// </summary>
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; } = true;
		public override string ParameterName { get; set; }
		public override string SourceColumn { get; set; }
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		/// <summary>
		/// ActCRMCommand.Execute sends only ParameterName and Value; it does not send the other
		/// properties.
		/// </summary>
		public override object Value { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override int Size { get; set; }

		public override void ResetDbType() {
			DbType = DbType.String;
		}
	}

	/// <summary>The parameters of a command.</summary>
	public sealed class ActCRMParameters : DbParameterCollection {
		/// <summary>
		/// Keeps insertion order and allows duplicate parameters and names.
		/// </summary>
		private readonly List<ActCRMParameter> items = new List<ActCRMParameter>();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return items; } }

		/// <summary>
		/// Any object that is not an ActCRMParameter throws InvalidCastException; the return value
		/// is the new item's index, Count - 1.
		/// </summary>
		public override int Add(object value) {
			items.Add((ActCRMParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			// Adds items one at a time, so a bad item partway through leaves the items before it
			// in the list.
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((ActCRMParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((ActCRMParameter)value); }
		/// <summary>
		/// Ignores case and returns the first match, or -1 when none matches.
		/// </summary>
		public override int IndexOf(string parameterName) { return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
		public override void Insert(int index, object value) { items.Insert(index, (ActCRMParameter)value); }
		public override void Remove(object value) { items.Remove((ActCRMParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		/// <summary>
		/// An unknown name gives index -1, and RemoveAt then throws ArgumentOutOfRangeException;
		/// the by-name GetParameter and SetParameter below fail the same way.
		/// </summary>
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = (ActCRMParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (ActCRMParameter)value; }
	}
}
