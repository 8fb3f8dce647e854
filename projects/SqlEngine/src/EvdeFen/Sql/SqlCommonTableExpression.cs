namespace EvdeFen.Sql {
	/// <summary>
	/// A WITH (common table expression) entry of a query.
	/// </summary>
	public class SqlCommonTableExpression {
	}
}
