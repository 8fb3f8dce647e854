namespace djo250e {
	/// <summary>
	/// The log levels the part's loggers take: a level converts to the int that the engine's ILogger.Log takes
	/// (1 errors, 2 information, 3 debug: a message is logged at the logger's level or lower).
	/// </summary>
	internal struct LogLevel {
		public static readonly LogLevel ERROR = new LogLevel(1);
		public static readonly LogLevel INFO = new LogLevel(2);
		public static readonly LogLevel DEBUG = new LogLevel(3);

		private readonly int level;

		private LogLevel(int level) {
			this.level = level;
		}

		public static implicit operator int(LogLevel level) {
			return level.level;
		}

		public static explicit operator LogLevel(int level) {
			return new LogLevel(level);
		}
	}
}
