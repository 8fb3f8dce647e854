/*
 * Base forward-only reader over ItemCount items in a single result set. Read advances a position
 * that starts at -1, and derived classes use CurrentPosition to serve GetValue. Every typed getter
 * just unboxes the value from GetValue, so a column that holds another type throws
 * InvalidCastException. Schema, ordinal lookup, byte and char streaming, and enumeration are not
 * supported.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Syrilix.Data.ProviderBase
{
	public abstract class BaseDataReader : DbDataReader
	{
		private int _position = -1;
		protected int CurrentPosition => _position;

		public sealed override object this[int ordinal] => GetValue(ordinal);

		public abstract override object this[string name] { get; }

		public override int Depth => 1;

		public override bool HasRows => ItemCount > 0;

		public abstract int ItemCount { get; }

		public override bool IsClosed => false;

		public override int RecordsAffected => -1;

		public abstract override int FieldCount { get; }

		public abstract override Type GetFieldType(int ordinal);

		public abstract override string GetName(int ordinal);

		public abstract override object GetValue(int ordinal);

		public override void Close()
		{
		}

		public override string GetDataTypeName(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override IEnumerator GetEnumerator()
		{
			throw new NotSupportedException();
		}

		public override int GetOrdinal(string name)
		{
			throw new NotSupportedException("GetOrdinal");
		}

		public override DataTable GetSchemaTable()
		{
			// Returns null instead of a schema table, so callers that rely on schema information
			// get nothing.
			return null;
		}

		public sealed override bool GetBoolean(int ordinal)
		{
			return (bool)this[ordinal];
		}

		public sealed override byte GetByte(int ordinal)
		{
			return (byte)this[ordinal];
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public sealed override char GetChar(int ordinal)
		{
			return (char)this[ordinal];
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public sealed override DateTime GetDateTime(int ordinal)
		{
			return (DateTime)this[ordinal];
		}

		public sealed override decimal GetDecimal(int ordinal)
		{
			return (decimal)this[ordinal];
		}

		public sealed override double GetDouble(int ordinal)
		{
			return (double)this[ordinal];
		}

		public sealed override float GetFloat(int ordinal)
		{
			return (float)this[ordinal];
		}

		public sealed override Guid GetGuid(int ordinal)
		{
			return (Guid)this[ordinal];
		}

		public sealed override short GetInt16(int ordinal)
		{
			return (short)this[ordinal];
		}

		public sealed override int GetInt32(int ordinal)
		{
			return (int)this[ordinal];
		}

		public sealed override long GetInt64(int ordinal)
		{
			// Direct unboxing: a boxed int read through GetInt64 throws rather than widening.
			return (long)this[ordinal];
		}

		public sealed override string GetString(int ordinal)
		{
			return (string)this[ordinal];
		}

		public sealed override bool IsDBNull(int ordinal)
		{
			// Both null and DBNull count as null; GetValue is called a second time when the first
			// result is not null.
			return this[ordinal] == null || this[ordinal] == DBNull.Value;
		}

		public override bool NextResult()
		{
			return false;
		}

		public override int GetValues(object[] values)
		{
			// Fills exactly values.Length entries, asking GetValue for every index of the array,
			// and returns that length rather than FieldCount.
			for (int current = 0; current < values.Length; ++current)
			{
				values[current] = GetValue(current);
			}

			return values.Length;
		}

		public override bool Read()
		{
			// The first call moves the position to 0. With ItemCount 2, successive calls return
			// true, true, false, and the position keeps rising on later calls.
			++_position;
			return _position < ItemCount;
		}
	}
}
