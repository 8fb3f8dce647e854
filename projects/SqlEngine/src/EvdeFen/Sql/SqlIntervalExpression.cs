namespace EvdeFen.Sql {
	/// <summary>
	/// INTERVAL [-]value field [TO toField] (INTERVAL 5 MINUTE), as DATE_ADD and the like take it; positive false
	/// negates the value.
	/// </summary>
	public class SqlIntervalExpression : SqlExpression {
		private readonly bool _positive;
		private SqlExpression _value;
		private readonly SqlIntervalField _field;
		private readonly SqlIntervalField _toField;

		public SqlIntervalExpression(bool positive, SqlExpression value, SqlIntervalField field, SqlIntervalField toField) {
			_positive = positive;
			_value = value;
			_field = field;
			_toField = toField;
		}

		public bool IsPositive() { return _positive; }
		public SqlExpression GetIvValue() { return _value; }
		public SqlIntervalField GetField() { return _field; }
		public SqlIntervalField GetToField() { return _toField; }

		public override object Clone() {
			SqlIntervalExpression c = (SqlIntervalExpression)MemberwiseClone();
			c._value = CloneOf(_value);
			return c;
		}
	}
}
