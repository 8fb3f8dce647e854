namespace EvdeFen.Sql {
	/// <summary>
	/// Where an error record comes from (ErrorRecord.Source); ErrorRecord maps the code groups of ErrorCodes onto it.
	/// </summary>
	public enum ErrorSource {
		INIT,
		CORE,
		SQL,
		STMT,
		QUERY,
		METADATA,
		DATA_SOURCE,
		TCP,
		TLS,
		OAUTH,
		HTTP,
		MIROREL
	}
}
