namespace EvdeFen.Sql {
	/// <summary>Statement helpers of the engine that the part's system tables call: whether a table name is a temporary table's ("#name").</summary>
	internal static class SqlUtilities {
		public static bool IsTempTable(string tableName) {
			return tableName != null && tableName.StartsWith("#");
		}
	}
}
