namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the nodes of a WHERE/HAVING/ON criteria tree.
	/// </summary>
	public abstract class SqlConditionNode {
	}
}
