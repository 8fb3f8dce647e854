using EvdeFen.Sql;

namespace sr240k {
  /// <summary>Something that can tell whether its connection is open.</summary>
  internal interface VUc {
    bool ss();
  }

  /// <summary>
  /// The connection's log: writes through the connection's logger with a code ("Handshake",
  /// "Error"...) at a level; messages above the verbosity (S, default 1) are dropped. R and x
  /// keep the log file and its size limit named by the connection string; t() ends the log.
  /// </summary>
  internal sealed class ConnectionLog {
    private ILogger logger;
    private int verbosity = 1;
    private string logFile;
    private string maxLogFileSize;

    public ConnectionLog(ILogger logger) {
      this.logger = logger;
    }

    public void R(string file) {
      logFile = file;
    }

    public void S(int level) {
      verbosity = level;
    }

    public void x(string size) {
      maxLogFileSize = size;
    }

    /// <summary>True when there is a logger and anything is logged at all.</summary>
    public bool P() {
      return logger != null && verbosity > 0;
    }

    public void H(int level, string code, string message) {
      if (logger != null && level <= verbosity) logger.Log(level, code, message);
    }

    public void t(int level, string code, string format, string[] args) {
      if (logger != null && level <= verbosity) logger.Log(level, code, format, args);
    }

    public void O(int level, string code, string message, int value) {
      if (logger != null && level <= verbosity) logger.Log(level, code, message + value);
    }

    public void t() {
      logger = null;
    }
  }
}
