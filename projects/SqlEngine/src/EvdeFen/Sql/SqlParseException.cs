using System;

namespace EvdeFen.Sql {
	/// <summary>
	/// A SQL text the parser can not read; SqlParser keeps it (GetFailedParseException) instead of throwing.
	/// </summary>
	public class SqlParseException : Exception {
		public SqlParseException(string message) : base(message) {
		}
	}
}
