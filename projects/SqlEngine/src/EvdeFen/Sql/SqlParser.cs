namespace EvdeFen.Sql {
	/// <summary>
	/// Parses a SQL text into its statements (SqlStatement) for a dialect.
	/// </summary>
	public class SqlParser {
	}
}
