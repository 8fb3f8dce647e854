namespace EvdeFen.Sql {
	/// <summary>The data types a result set converts a value to (IResultSet.GetValue(int, int)), as DbType numbers.</summary>
	public static class EvdeFenTypeCode {
		public const int Boolean = (int)global::System.Data.DbType.Boolean;
		public const int String = (int)global::System.Data.DbType.String;
	}
}
