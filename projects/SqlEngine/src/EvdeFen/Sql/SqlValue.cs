namespace EvdeFen.Sql {
	/// <summary>
	/// A literal or parameter value in a statement, with its SqlValueType.
	/// </summary>
	public class SqlValue {
	}
}
