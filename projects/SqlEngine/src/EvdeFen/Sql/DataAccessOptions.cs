namespace EvdeFen.Sql {
	/// <summary>
	/// How a provider builds its IDataAccess (the providers' CreateDataAccess): None gives the plain access,
	/// EnhancedQuery the one that evaluates what the source cannot.
	/// </summary>
	public enum DataAccessOptions {
		None,
		EnhancedQuery
	}
}
