namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the parsed expressions (values, columns, operations, sub-queries).
	/// </summary>
	public abstract class SqlExpression {
	}
}
