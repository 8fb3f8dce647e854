using System;

namespace EvdeFen.Sql {
	/// <summary>
	/// One parameter of a statement: name, value as given, engine type code (0 when not given), direction code
	/// (as the provider sets it) and the date-time format its text value is read with.
	/// </summary>
	public class QueryParameter {
		private string _name;
		private object _value;
		private int _dataType;
		private int _direction;
		private string _datetimeFormat;
		private string[] _sourceDateTimeFormats;

		public QueryParameter(string name, object value) {
			_name = name;
			_value = value;
		}

		public QueryParameter(string name, int dataType, object value) : this(name, value) {
			_dataType = dataType;
		}

		public QueryParameter(string name, int dataType, int direction, object value) : this(name, dataType, value) {
			_direction = direction;
		}

		/// <summary>
		/// A large value (a stream or a long text) with the size the command gives; the value is read as a whole.
		/// </summary>
		public QueryParameter(string name, int dataType, int direction, object value, int size) : this(name, dataType, direction, value) {
		}

		public string GetName() { return _name; }
		public void SetName(string name) { _name = name; }
		public object GetOriginalValue() { return _value; }
		public void SetValue(object value) { _value = value; }
		public void SetValue(object value, int size) { _value = value; }
		public int GetDataType() { return _dataType; }
		public void SetDataType(int dataType) { _dataType = dataType; }
		public int GetDirection() { return _direction; }
		public void SetDirection(int direction) { _direction = direction; }
		public string GetDatetimeFormat() { return _datetimeFormat; }
		public void SetDatetimeFormat(string format) { _datetimeFormat = format; }

		/// <summary>The formats a text date value of the parameter is read with.</summary>
		public void SetSourceDateTimeFormats(string[] formats) { _sourceDateTimeFormats = formats; }

		/// <summary>
		/// The value as text (dates in the parameter's format when it has one); nullValue for a null or DBNull value.
		/// </summary>
		public string GetValueAsString(string nullValue) {
			if(_value == null || _value is DBNull) {
				return nullValue;
			}
			if(_value is DateTime && !string.IsNullOrEmpty(_datetimeFormat)) {
				return ((DateTime)_value).ToString(_datetimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			}
			return Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public string GetValueAsString() {
			return GetValueAsString(null);
		}

		public QueryParameter Clone() {
			return (QueryParameter)MemberwiseClone();
		}
	}
}
