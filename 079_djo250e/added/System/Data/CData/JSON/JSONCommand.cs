/*
 * Gives ADO.NET callers a command, its parameter list and a forward-only reader over a
 * JSONConnection. ExecuteDbDataReader, ExecuteNonQuery and ExecuteScalar all go through Run. Run
 * needs the connection open, copies the parameters into a QueryParameterCollection and hands the
 * text to the connection's ExecuteQuery, which returns an IResultSet. JSONDataReader wraps that
 * result set: it takes the column metadata once when it is built, then reads each row's values
 * straight from the result set.
 */
namespace System.Data.CData.JSON {
	using System.Collections.Generic;
	using System.Data.Common;

	using EvdeFen.Sql;
	using djo250e;

	/// <summary>
	/// A statement on a JSONConnection: it runs through the connection's data access (after the
	/// connection's licence check, which its Open runs).
	/// </summary>
	public class JSONCommand : DbCommand {
		/// <summary>
		/// Set by the two-argument constructor or the DbConnection setter. The setter casts, so
		/// assigning any other DbConnection type throws InvalidCastException, while null is stored
		/// as is.
		/// </summary>
		private JSONConnection connection;
		/// <summary>
		/// Read afresh by Run on each execution, so parameters added or removed between calls take
		/// effect on the next one.
		/// </summary>
		private readonly JSONParameterCollection parameters = new JSONParameterCollection();

		public JSONCommand() {
		}

		public JSONCommand(string commandText, JSONConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		/// <summary>
		/// Of these settings, Run reads only CommandText; it is passed unchanged to the
		/// connection's ExecuteQuery.
		/// </summary>
		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (JSONConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new JSONParameter();
		}

		/// <summary>
		/// The behaviour flags travel on as an int through the connection to the data access. The
		/// reader takes ownership of the result set, and closing the reader closes it.
		/// </summary>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return new JSONDataReader(Run((int)behavior));
		}

		/// <summary>
		/// Zero is CommandBehavior.Default. The count is whatever the result set reports as rows
		/// affected.
		/// </summary>
		public override int ExecuteNonQuery() {
			return Run(0).GetRowsAffected();
		}

		/// <summary>
		/// Returns the first column of the first row, or null when there is no row or no column. A
		/// null cell comes back as null, not DBNull as the reader would give it.
		/// </summary>
		public override object ExecuteScalar() {
			IResultSet result = Run(0);
			return result.Next() && result.GetColumnCount() > 0 ? result.GetValue(0) : null;
		}

		/// <summary>
		/// Throws InvalidOperationException when there is no connection or its State is not Open,
		/// before any parameter is read.
		/// </summary>
		private IResultSet Run(int behavior) {
			if (connection == null || connection.State != ConnectionState.Open) {
				throw new InvalidOperationException("The command needs an open connection.");
			}
			// Names get a leading @ when they lack one: "id" is sent as "@id" and "@id" stays
			// "@id". Parameters are added in list order and duplicate names are all sent. A null
			// ParameterName fails on StartsWith.
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (DbParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName, parameter.Value));
			}
			return connection.ExecuteQuery(CommandText, values, behavior);
		}
	}

	/// <summary>
	/// A parameter of an JSONCommand (@name in the statement).
	/// </summary>
	public class JSONParameter : DbParameter {
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType() {
			DbType = DbType.String;
		}
	}

	/// <summary>
	/// The parameters of an JSONCommand.
	/// </summary>
	public class JSONParameterCollection : DbParameterCollection {
		/// <summary>
		/// Positions in this list are the indexes that Add returns and that GetParameter(int)
		/// reads.
		/// </summary>
		private readonly List<DbParameter> items = new List<DbParameter>();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return items; } }

		/// <summary>
		/// The cast throws InvalidCastException for anything that is not a DbParameter. The new
		/// item's index is Count - 1, so the first parameter added gets 0.
		/// </summary>
		public override int Add(object value) {
			items.Add((DbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((Collections.ICollection)items).CopyTo(array, index); }
		public override Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
		public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
		public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { items.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
	}

	/// <summary>
	/// The rows of an JSONCommand's result (values of their columns' types).
	/// </summary>
	public class JSONDataReader : DbDataReader {
		private readonly IResultSet result;
		/// <summary>
		/// Taken from the result set once, in the constructor. FieldCount, GetName, GetOrdinal and
		/// GetFieldType all use this snapshot.
		/// </summary>
		private readonly ColumnInfo[] columns;
		private bool closed;

		internal JSONDataReader(IResultSet result) {
			this.result = result;
			columns = result.GetMetadata();
		}

		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return true; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override int Depth { get { return 0; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		/// <summary>
		/// Each call moves the result set to its next row and returns false when no row is left.
		/// </summary>
		public override bool Read() { return result.Next(); }
		public override bool NextResult() { return false; }
		public override void Close() { closed = true; result.Close(); }
		/// <summary>
		/// The alias wins when it is set: a column named "price" with alias "p" reads as "p", and
		/// with an empty alias it reads as "price".
		/// </summary>
		public override string GetName(int ordinal) { return string.IsNullOrEmpty(columns[ordinal].GetColumnAlias()) ? columns[ordinal].GetColumnName() : columns[ordinal].GetColumnAlias(); }
		/// <summary>
		/// Compares case-insensitively against GetName, so aliases take part. The first match wins,
		/// and a miss throws IndexOutOfRangeException carrying the name.
		/// </summary>
		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException(name);
		}
		/// <summary>
		/// A null cell becomes DBNull.Value. IsDBNull, below, checks the raw null.
		/// </summary>
		public override object GetValue(int ordinal) { return result.GetValue(ordinal) ?? (object)DBNull.Value; }
		/// <summary>
		/// Fills only as many slots as both the array and the columns allow: a 3-slot array over 5
		/// columns gets columns 0 to 2, and the method returns 3.
		/// </summary>
		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}
		public override bool IsDBNull(int ordinal) { return result.GetValue(ordinal) == null; }
		public override string GetDataTypeName(int ordinal) { return GetFieldType(ordinal).Name; }
		/// <summary>
		/// The CLR type comes from RowResultSet.ClrType applied to the column's data type.
		/// GetDataTypeName returns that type's Name.
		/// </summary>
		public override Type GetFieldType(int ordinal) { return RowResultSet.ClrType(columns[ordinal].GetDataType()); }
		/// <summary>
		/// Casts the raw value: a null cell gives null, and a non-string value throws
		/// InvalidCastException.
		/// </summary>
		public override string GetString(int ordinal) { return (string)result.GetValue(ordinal); }
		/// <summary>
		/// These typed getters convert the value from GetValue. A null cell arrives as DBNull, and
		/// converting DBNull to any of these types throws InvalidCastException.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		/// <summary>
		/// Parses the cell's text, so a null cell or text that is not a Guid throws.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		/// <summary>
		/// DbEnumerator walks this reader with Read, so enumerating uses up the same rows.
		/// </summary>
		public override Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
	}
}
