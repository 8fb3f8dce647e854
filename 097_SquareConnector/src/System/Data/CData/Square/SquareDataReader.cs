using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;

using SquareConnector;
using global::EvdeFen.Sql;

namespace System.Data.CData.Square {
	/// <summary>
	/// Reads a forward-only stream of rows from a Square data source.
	/// </summary>
	public class SquareDataReader : DataReaderBase {
		/// <summary>
		/// Constructed only inside the provider; behavior holds the command behavior flags as an
		/// int.
		/// </summary>
		internal SquareDataReader(IResultSet results, string schemaTableName, int behavior)
		: base(results, schemaTableName, behavior) {}
		
		/// <summary>
		/// Occurs when the reader is closed.
		/// </summary>
		public event EventHandler Closed{
			add {
				// Handlers are stored in the base class field that fires when the reader closes.
				closedHandler+=value;
			}
			remove {
				closedHandler-=value;
			}
			
		}
		
		/// <summary>
		/// Gets the value of the specified column given the column ordinal.
		/// </summary>
		public override object this[int ordinal] {
			get {
				return GetValue(ordinal);
			}
		}

		/// <summary>
		/// Gets the value of the specified column given the column name.
		/// </summary>
		public override object this[string name] {
			get {
				// An unknown name fails inside GetOrdinal before any value is read.
				return this[GetOrdinal(name)];
			}
		}

		/// <summary>
		/// Gets the depth of nesting for the current row.
		/// </summary>
		public override int Depth {
			get {
				return this.GetDepth();
			}
		}

		/// <summary>
		/// Gets the number of columns in the current row.
		/// </summary>
		public override int FieldCount {
			get {
				return this.GetFieldCount();
			}
		}

		/// <summary>
		/// Gets a value indicating whether SquareDataReader contains one or more rows.
		/// </summary>
		public override bool HasRows {
			get {
				return this.GetHasRows();
			}
		}

		/// <summary>
		/// Indicates whether the reader is closed.
		/// </summary>
		public override bool IsClosed {
			get {
				return this.GetIsClosed();
			}
		}

		/// <summary>
		/// Gets the number of rows affected by the query.
		/// </summary>
		public override int RecordsAffected {
			get {
				return this.GetRecordsAffected();
			}
		}
		
		/// <summary>
		/// Gets the number of visible columns in the current row.
		/// </summary>
		public override int VisibleFieldCount {
			get {
				return base.VisibleFieldCount;
			}
		}
		
		/// <summary>
		/// Advances the reader to the next record in a result set.
		/// </summary>
		public override bool Read() {
			return base.Read();
		}

		/// <summary>
		/// Advances to the next result set when reading from the results of a batch SQL statement.
		/// </summary>
		public override bool NextResult() {
			return base.NextResult();
		}

		/// <summary>
		/// Returns a DataTable that describes the column metadata of the SquareDataReader.
		/// </summary>
		public override DataTable GetSchemaTable() {
			return base.GetSchemaTable();
		}

		/// <summary>
		/// Gets the name of the specified column.
		/// </summary>
		public override string GetName(int ordinal) {
			return base.GetName(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as an instance of Object.
		/// </summary>
		public override object GetValue(int ordinal) {
			return base.GetValue(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as an instance of Object.
		/// </summary>
		public object GetValue(string name) {
			return GetValue(GetOrdinal(name));
		}

		/// <summary>
		/// Gets all of the column values for the current row.
		/// </summary>
		public override int GetValues(object[] values) {
			return base.GetValues(values);
		}

		/// <summary>
		/// Gets a value indicating whether the specified column contains nonexistent or missing values. Use DBNull.Value to test for null values.
		/// </summary>
		public override bool IsDBNull(int ordinal) {
			return base.IsDBNull(ordinal);
		}

		/// <summary>
		/// Gets a value indicating whether the column contains nonexistent or missing values.
		/// </summary>
		public bool IsDBNull(string name) {
			return IsDBNull(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the Type information corresponding to the type of Object that would be returned from GetValue.
		/// </summary>
		public override Type GetFieldType(int ordinal) {
			return base.GetFieldType(ordinal);
		}

		/// <summary>
		/// Gets the Type information corresponding to the type of Object that would be returned from GetValue.
		/// </summary>
		public Type GetFieldType(string name) {
			return GetFieldType(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the data type information for the specified field.
		/// </summary>
		public override string GetDataTypeName(int ordinal) {
			return base.GetDataTypeName(ordinal);
		}

		/// <summary>
		/// Gets the data type information for the specified field.
		/// </summary>
		public string GetDataTypeName(string name) {
			return GetDataTypeName(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Boolean.
		/// </summary>
		public override bool GetBoolean(int ordinal) {
			return base.GetBoolean(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Boolean.
		/// </summary>
		public bool GetBoolean(string name) {
			return GetBoolean(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Byte.
		/// </summary>
		public override byte GetByte(int ordinal) {
			return base.GetByte(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Byte.
		/// </summary>
		public byte GetByte(string name) {
			return GetByte(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a SByte.
		/// </summary>
		public sbyte GetSByte(int ordinal) {
			// Reads the value as a byte and reinterprets it, so 200 becomes -56.
			return (sbyte)base.GetByte(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a SByte.
		/// </summary>
		public sbyte GetSByte(string name) {
			// Same reinterpretation as the ordinal overload.
			return (sbyte)GetByte(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Char.
		/// </summary>
		public override char GetChar(int ordinal) {
			return base.GetChar(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Char.
		/// </summary>
		public char GetChar(string name) {
			return GetChar(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a DateTime object.
		/// </summary>
		public override DateTime GetDateTime(int ordinal) {
			return base.GetDateTime(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a DateTime object.
		/// </summary>
		public DateTime GetDateTime(string name) {
			return GetDateTime(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a TimeSpan object.
		/// </summary>
		public TimeSpan GetTimeSpan(int ordinal) {
			// TimeSpan is not part of DbDataReader, so it is read through the base class helper.
			return ReadTimeSpan(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a TimeSpan object.
		/// </summary>
		public TimeSpan GetTimeSpan(string name) {
			return ReadTimeSpan(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Decimal object.
		/// </summary>
		public override decimal GetDecimal(int ordinal) {
			return base.GetDecimal(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Decimal object.
		/// </summary>
		public decimal GetDecimal(string name) {
			return GetDecimal(GetOrdinal(name));
		}
		
		/// <summary>
		/// Gets the value of the specified column as a Double.
		/// </summary>
		public override double GetDouble(int ordinal) {
			return base.GetDouble(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Double.
		/// </summary>
		public double GetDouble(string name) {
			return GetDouble(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Float.
		/// </summary>
		public override float GetFloat(int ordinal) {
			return base.GetFloat(ordinal);
		}
		
		/// <summary>
		/// Gets the value of the specified column as a Float.
		/// </summary>
		public float GetFloat(string name) {
			return GetFloat(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Guid object.
		/// </summary>
		public override Guid GetGuid(int ordinal) {
			return base.GetGuid(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Guid object.
		/// </summary>
		public Guid GetGuid(string name) {
			return GetGuid(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a Short.
		/// </summary>
		public override short GetInt16(int ordinal) {
			return base.GetInt16(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a Short.
		/// </summary>
		public short GetInt16(string name) {
			return GetInt16(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as an Integer.
		/// </summary>
		public override int GetInt32(int ordinal) {
			return base.GetInt32(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as an Integer.
		/// </summary>
		public int GetInt32(string name) {
			return GetInt32(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as an Long.
		/// </summary>
		public override long GetInt64(int ordinal) {
			return base.GetInt64(ordinal);
		}
		
		/// <summary>
		/// Gets the value of the specified column as an Long.
		/// </summary>
		public long GetInt64(string name) {
			return GetInt64(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as an unsigned short.
		/// </summary>
		public ushort GetUInt16(int ordinal) {
			// Unsigned types have no DbDataReader getter and use the base class readers.
			return ReadUInt16(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as an unsigned short.
		/// </summary>
		public ushort GetUInt16(string name) {
			return GetUInt16(GetOrdinal(name));
		}
    
		/// <summary>
		/// Gets the value of the specified column as an unsigned 32 bit int.
		/// </summary>
		public uint GetUInt32(int ordinal) {
			return ReadUInt32(ordinal);
		}
    
		/// <summary>
		/// Gets the value of the specified column as an unsigned 32 bit int.
		/// </summary>
		public uint GetUInt32(string name) {
			return GetUInt32(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as an unsigned 64 bit int.
		/// </summary>
		public ulong GetUInt64(int ordinal) {
			return ReadUInt64(ordinal);
		}
    
		/// <summary>
		/// Gets the value of the specified column as an unsigned 64 bit int.
		/// </summary>
		public ulong GetUInt64(string name) {
			return GetUInt64(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the value of the specified column as a String.
		/// </summary>
		public override string GetString(int ordinal) {
			return base.GetString(ordinal);
		}

		/// <summary>
		/// Gets the value of the specified column as a String.
		/// </summary>
		public string GetString(string name) {
			return GetString(GetOrdinal(name));
		}

		/// <summary>
		/// Gets the ordinal of the specified column.
		/// </summary>
		public override int GetOrdinal(string name) {
			return base.GetOrdinal(name);
		}

		/// <summary>
		/// Reads a stream of bytes into the given buffer.
		/// </summary>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Reads a stream of bytes into the given buffer.
		/// </summary>
		public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Reads a stream of bytes into the given buffer.
		/// </summary>
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Reads a stream of bytes into the given buffer.
		/// </summary>
		public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length) {
			return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}

    /// <summary>
    /// Gets a value of the specified column as an Object of type CDataBigDataDecimal.
    /// </summary>
    public CDataBigDecimal GetBigDecimal(int ordinal) {
      // Wraps the provider value so callers see only scale, precision, sign and text.
      return new CDataBigDecimal(ReadBigDecimal(ordinal));
    }

    /// <summary>
    /// Gets a value of the specified column as an Object of type CDataBigDataDecimal.
    /// </summary>
    public CDataBigDecimal GetBigDecimal(string name) {
      return GetBigDecimal(GetOrdinal(name));
    }

		/// <summary>
		/// Return warning in the collection.
		/// </summary>
		/// <returns>A list of SQLWarning containing warning returned from the last command.</returns>
		public override List<SQLWarning> GetWarnings() {
			return base.GetWarnings();
		}

		/// <summary>
		/// Clear warnings.
		/// </summary>
		public override void ClearWarnings() {
			base.ClearWarnings();
		}
	}
  
  /// <summary>
  /// Represents a big decimal value.
  /// </summary>
  public class CDataBigDecimal {
	  /// <summary>
	  /// Set once in the constructor; every member forwards to it.
	  /// </summary>
	  private global::SquareConnector.BigDecimalValue _bigDecimal;

	  internal CDataBigDecimal(global::SquareConnector.BigDecimalValue bigDecimal) {
		  _bigDecimal = bigDecimal;
	  }
	  
	  /// <summary>
	  /// Returns the scale of the number.
	  /// </summary>
	  public int GetScale() {
		  return _bigDecimal.GetScale();
	  }

	  /// <summary>
	  /// Returns the precision of the number.
	  /// </summary>
	  public int GetPrecision() {
		  return _bigDecimal.GetPrecision();
	  }

	  /// <summary>
	  /// Returns true if the number is positive and false if it's negative.
	  /// </summary>
	  public bool IsPositive() {
		  // Sign check as given by the wrapped value; zero is reported however that value reports
		  // it.
		  return _bigDecimal.IsPositive();
	  }

	  /// <summary>
	  /// Returns the value of the number as a string.
	  /// </summary>
	  public override string ToString() {
		  return _bigDecimal.ToString();
	  }
  }
}
