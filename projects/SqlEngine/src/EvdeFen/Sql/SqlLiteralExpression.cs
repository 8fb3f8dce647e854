namespace EvdeFen.Sql {
	/// <summary>
	/// A bare word standing as a function argument, such as the date part of DATEADD(minute, 5, d) or
	/// TIMESTAMPADD(SQL_TSI_DAY, ...): GetLiteralValue gives it in lower case; it is written back bare.
	/// </summary>
	public class SqlLiteralExpression : SqlExpression {
		private readonly string _literal;

		public SqlLiteralExpression(string literal) {
			_literal = literal == null ? null : literal.ToLowerInvariant();
		}

		public string GetLiteralValue() {
			return _literal;
		}

		public override SqlValue Evaluate() {
			return new SqlValue(SqlValueType.UNKNOWN, _literal);
		}
	}
}
