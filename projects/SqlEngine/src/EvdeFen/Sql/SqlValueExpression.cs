namespace EvdeFen.Sql {
	/// <summary>
	/// A literal value, or a parameter when made from a name (@p, :p, $1 or ?): GetParameterName gives the name as
	/// written, with its prefix.
	/// </summary>
	public class SqlValueExpression : SqlExpression {
		private SqlValue _value;
		private readonly string _parameterName;
		private bool _bound;

		private static readonly SqlValueExpression NullValueInstance = new SqlValueExpression(SqlValue.GetNullValueInstance());

		public static SqlValueExpression GetNullValueInstance() {
			return NullValueInstance;
		}

		public SqlValueExpression(SqlValue value) {
			_value = value ?? SqlValue.GetNullValueInstance();
		}

		/// <summary>
		/// A literal of that kind; an UNKNOWN text is written bare (a keyword such as a date part).
		/// </summary>
		public SqlValueExpression(SqlValueType valueType, string text) {
			_value = new SqlValue(valueType, text);
		}

		public SqlValueExpression(string parameterName) {
			_parameterName = parameterName;
			_value = SqlValue.GetNullValueInstance();
		}

		/// <summary>
		/// A parameter with the value it stands for until one is bound.
		/// </summary>
		public SqlValueExpression(string parameterName, object value) {
			_parameterName = parameterName;
			_value = value == null ? SqlValue.GetNullValueInstance() : SqlValue.Of(value);
		}

		public bool IsParameter() {
			return _parameterName != null;
		}

		public string GetParameterName() {
			return _parameterName;
		}

		public SqlValue GetValue() {
			return _value;
		}

		/// <summary>
		/// Binds a value to a parameter (rebuilt as that value when the options resolve parameter values).
		/// </summary>
		public void SetParameterValue(object value) {
			_value = value == null || value is System.DBNull ? SqlValue.GetNullValueInstance()
				: value as SqlValue ?? SqlValue.Of(value);
			_bound = true;
		}

		/// <summary>
		/// A literal, or a parameter with a bound value.
		/// </summary>
		public override bool IsEvaluatable() {
			return !IsParameter() || _bound;
		}

		/// <summary>
		/// The literal or bound value as text (null for NULL or an unbound parameter).
		/// </summary>
		public string GetParameterValueAsString() {
			return IsEvaluatable() ? _value.GetValueAsString(null) : null;
		}

		public bool IsNull() {
			return !IsParameter() && _value.GetValueType() == SqlValueType.NULL;
		}

		public override SqlValue Evaluate() {
			return _value;
		}
	
		/// <summary>The data type of the value (its DbType number; String for a parameter that is not bound).</summary>
		public int GetParameterDataType() {
			object value = IsEvaluatable() ? GetParameterValue() : null;
			if(value is bool) return (int)global::System.Data.DbType.Boolean;
			if(value is int) return (int)global::System.Data.DbType.Int32;
			if(value is long) return (int)global::System.Data.DbType.Int64;
			if(value is decimal) return (int)global::System.Data.DbType.Decimal;
			if(value is double || value is float) return (int)global::System.Data.DbType.Double;
			if(value is global::System.DateTime) return (int)global::System.Data.DbType.DateTime;
			if(value is byte[]) return (int)global::System.Data.DbType.Binary;
			return (int)global::System.Data.DbType.String;
		}

		/// <summary>The value (a parameter's bound value or the literal's), as it was given.</summary>
		public object GetParameterValue() {
			return Evaluate().GetOriginalValue();
		}
	
		/// <summary>The parameter as a named parameter ("@name"); the options do not change it (058).</summary>
		public string GetValueAsNamedParameter(object options) {
			string name = GetParameterName();
			return name == null || name.StartsWith("@") ? name : "@" + name;
		}
	}
}
