namespace rxo240o {
	/// <summary>
	/// The log levels of EvdeFen.Sql.ILogger messages beyond errors (LogLevel.ERROR is 1): VERBOSE for
	/// the details of reading a workbook.
	/// </summary>
	internal static class MessageLevel {
		public const int VERBOSE = 3;
	}
}
