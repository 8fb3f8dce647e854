namespace EvdeFen.Sql {
	/// <summary>
	/// The unit of an INTERVAL (MINUTE, DAY, ...) with its precision values, if any (SECOND(3)).
	/// </summary>
	public class SqlIntervalField {
		private readonly SqlIntervalFieldTypes _type;
		private readonly SqlValue[] _precision;

		public SqlIntervalField(SqlIntervalFieldTypes type, SqlValue[] precision) {
			_type = type;
			_precision = precision ?? new SqlValue[0];
		}

		public SqlIntervalFieldTypes GetFieldType() { return _type; }
		public SqlValue[] GetPrecision() { return _precision; }

		public override string ToString() {
			string text = _type.ToString();
			for(int i = 0; i < _precision.Length; i++) {
				text += (i == 0 ? "(" : ", ") + _precision[i].GetValueAsString("");
			}
			return _precision.Length > 0 ? text + ")" : text;
		}
	}
}
