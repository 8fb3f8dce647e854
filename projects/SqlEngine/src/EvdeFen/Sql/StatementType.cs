namespace EvdeFen.Sql {
	/// <summary>
	/// The kind of a parsed statement (SqlStatement); UNKNOWN for a text the parser does not know, UNPARSED for one
	/// not parsed yet, UNDEFINED when no statement is set.
	/// </summary>
	public enum StatementType {
		UNDEFINED,
		UNKNOWN,
		UNPARSED,
		SELECT,
		SELECTINTO,
		INSERT,
		UPDATE,
		DELETE,
		UPSERT,
		GETDELETED,
		SP,
		CALL,
		EXEC,
		CREATE,
		CREATEVIEW,
		ALTERTABLE,
		ALTERVIEW,
		DROP,
		COPYFROM,
		CACHE
	}
}
