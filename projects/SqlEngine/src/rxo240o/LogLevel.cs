namespace rxo240o {
	/// <summary>
	/// The verbose levels that EvdeFen.Sql.ILogger takes (an int: a message is logged when the logger's level is this
	/// or higher); 1 is errors, the least verbose.
	/// </summary>
	public static class LogLevel {
		public const int ERROR = 1;
	}
}
