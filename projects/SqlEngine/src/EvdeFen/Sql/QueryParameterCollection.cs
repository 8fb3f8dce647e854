namespace EvdeFen.Sql {
	/// <summary>
	/// The parameters of a statement (name, value, type), as given to the parser and the executors.
	/// </summary>
	public class QueryParameterCollection {
	}
}
