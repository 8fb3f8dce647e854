namespace EvdeFen.Sql {
	/// <summary>An option of a CACHE or REPLICATE statement: its name and value.</summary>
	public class SqlCacheOption {
		private readonly string _name;
		private readonly SqlExpression _value;

		public SqlCacheOption(string name, SqlExpression value) {
			_name = name;
			_value = value;
		}

		public string GetOpName() {
			return _name;
		}

		public SqlExpression GetOpValue() {
			return _value;
		}
	}
}
