using System;
using System.Globalization;

namespace EvdeFen.Sql {
	/// <summary>
	/// A literal value of a statement: its kind (SqlValueType) and the value as written (a NUMBER or DATETIME is
	/// usually its text). The GetValueAs... readers convert it, giving the fallback for a NULL/null value or one that
	/// does not convert.
	/// </summary>
	public class SqlValue {
		private static readonly SqlValue NullValue = new SqlValue(SqlValueType.NULL, null);

		private readonly SqlValueType _valueType;
		private readonly object _value;

		public SqlValue(SqlValueType valueType, object value) {
			_valueType = valueType;
			_value = value;
		}

		/// <summary>A text value of a column type (a System.Data.DbType code); the format provider is not used.</summary>
		public SqlValue(int dataType, string value, IFormatProvider format) {
			_value = value;
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: _valueType = SqlValueType.BOOLEAN; break;
				case System.Data.DbType.Byte: case System.Data.DbType.SByte: case System.Data.DbType.Int16: case System.Data.DbType.Int32:
				case System.Data.DbType.Int64: case System.Data.DbType.UInt16: case System.Data.DbType.UInt32: case System.Data.DbType.UInt64:
				case System.Data.DbType.Decimal: case System.Data.DbType.Double: case System.Data.DbType.Single: case System.Data.DbType.Currency:
				case System.Data.DbType.VarNumeric: _valueType = SqlValueType.NUMBER; break;
				case System.Data.DbType.Date: case System.Data.DbType.DateTime: case System.Data.DbType.DateTime2: case System.Data.DbType.DateTimeOffset:
				case System.Data.DbType.Time: _valueType = SqlValueType.DATETIME; break;
				default: _valueType = value == null ? SqlValueType.NULL : SqlValueType.STRING; break;
			}
			if(value == null) {
				_valueType = SqlValueType.NULL;
			}
		}

		/// <summary>
		/// A value of the kind its CLR type gives (text, number, boolean, date-time, bytes; NULL for null/DBNull).
		/// </summary>
		public static SqlValue Of(object value) {
			if(value == null || value is DBNull) {
				return NullValue;
			}
			if(value is string || value is char || value is Guid) {
				return new SqlValue(SqlValueType.STRING, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			if(value is bool) {
				return new SqlValue(SqlValueType.BOOLEAN, value);
			}
			if(value is DateTime) {
				return new SqlValue(SqlValueType.DATETIME, value);
			}
			if(value is byte[]) {
				return new SqlValue(SqlValueType.BINARY, value);
			}
			return value is IConvertible ? new SqlValue(SqlValueType.NUMBER, value) : new SqlValue(SqlValueType.STRING, value.ToString());
		}

		public static SqlValue GetNullValueInstance() {
			return NullValue;
		}

		public SqlValueType GetValueType() {
			return _valueType;
		}

		public object GetOriginalValue() {
			return _value;
		}

		private bool IsNull() {
			return _valueType == SqlValueType.NULL || _value == null || _value is DBNull;
		}

		/// <summary>The value as text, numbers and dates written in the given culture.</summary>
		public string GetValueAsString(string nullValue, IFormatProvider culture) {
			if(IsNull()) {
				return nullValue;
			}
			if(_value is DateTime) {
				return ((DateTime)_value).ToString("yyyy-MM-dd HH:mm:ss", culture);
			}
			return _value is IFormattable ? ((IFormattable)_value).ToString(null, culture) : Convert.ToString(_value, culture);
		}

		public string GetValueAsString(string nullValue) {
			if(IsNull()) {
				return nullValue;
			}
			if(_value is DateTime) {
				return ((DateTime)_value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(_value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// true/false, or a number (non-zero is true).
		/// </summary>
		public bool GetValueAsBool(bool nullValue) {
			if(IsNull()) {
				return nullValue;
			}
			if(_value is bool) {
				return (bool)_value;
			}
			string text = GetValueAsString(null).Trim();
			bool b;
			if(bool.TryParse(text, out b)) {
				return b;
			}
			double d;
			if(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
				return d != 0;
			}
			return nullValue;
		}

		public double GetValueAsNumber(double nullValue) {
			if(IsNull()) {
				return nullValue;
			}
			if(_value is IConvertible && !(_value is string) && !(_value is DateTime)) {
				return Convert.ToDouble(_value, CultureInfo.InvariantCulture);
			}
			double d;
			return double.TryParse(GetValueAsString(null).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : nullValue;
		}

		/// <summary>The value as an integer, or nullValue when it is null or no number.</summary>
		public int GetValueAsInt(int nullValue) {
			double number = GetValueAsNumber(double.NaN);
			return double.IsNaN(number) ? nullValue : (int)number;
		}

		/// <summary>
		/// The value as a DateTime (text read in the invariant culture), or nullValue.
		/// </summary>
		public object GetValueAsDate(object nullValue) {
			if(IsNull()) {
				return nullValue;
			}
			if(_value is DateTime) {
				return _value;
			}
			DateTime dt;
			return DateTime.TryParse(GetValueAsString(null).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? (object)dt : nullValue;
		}

		/// <summary>The data type (System.Data.DbType code) of the value's kind.</summary>
		public int GetDataType() {
			switch(_valueType) {
				case SqlValueType.BOOLEAN: return (int)System.Data.DbType.Boolean;
				case SqlValueType.NUMBER: return _value is int || _value is long || _value is short ? (int)System.Data.DbType.Int64 : (int)System.Data.DbType.Double;
				case SqlValueType.DATETIME: return (int)System.Data.DbType.DateTime;
				case SqlValueType.BINARY: return (int)System.Data.DbType.Binary;
				default: return (int)System.Data.DbType.String;
			}
		}

		public override string ToString() {
			return GetValueAsString("NULL");
		}

		/// <summary>A value as text (nullValue for null, dates in dateFormat when given, numbers in the culture).</summary>
		public static string GetValueAsString(object value, string nullValue, string dateFormat, IFormatProvider culture) {
			if (value == null || value is DBNull) {
				return nullValue;
			}
			if (value is DateTime && dateFormat != null) {
				return ((DateTime)value).ToString(dateFormat, culture);
			}
			return value is IFormattable ? ((IFormattable)value).ToString(null, culture) : Convert.ToString(value, culture);
		}
	}
}
