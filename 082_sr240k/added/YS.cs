using System;

namespace sr240k {
  /// <summary>
  /// The provider's error: a short code naming where it arose ("Handshake", "DataContext",
  /// "QueryResult"...) and the message; the inner exception is kept when one caused it.
  /// </summary>
  internal class YS : Exception {
    private readonly string code;

    public YS(string code, string message) : base(message) {
      this.code = code;
    }

    public YS(string code, string message, Exception inner) : base(message, inner) {
      this.code = code;
    }
  }

  /// <summary>
  /// A server error that ends the session (error 1053, server shutdown in progress); callers
  /// catch it apart from other errors.
  /// </summary>
  internal class ServerShutdownException : YS {
    public ServerShutdownException(string code, string message) : base(code, message) {
    }
  }

  /// <summary>
  /// A socket error raised while connecting; the transport adds the endpoint to its message.
  /// </summary>
  internal class XZA : Exception {
    public XZA(string message) : base(message) {
    }

    public XZA(string message, Exception inner) : base(message, inner) {
    }
  }
}

namespace sr240k {
  /// <summary>
  /// An error the data access may recover from by reconnecting; w gives its tag ("[RETRY]").
  /// </summary>
  internal class WO : YS {
    private readonly string tag;

    public WO(string tag, string message) : base(tag, message) {
      this.tag = tag;
    }

    public string w() {
      return tag;
    }
  }
}
