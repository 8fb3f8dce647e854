namespace MailChimpConnector {
  /// <summary>An error of the provider: a code beside the message (the engine's exception base).</summary>
  internal class MailChimpException : rxo240o.hU {
    public MailChimpException(string code, string message) : base(code, message) {
    }
  }

  /// <summary>A request the service did not answer in time.</summary>
  internal class ServiceTimeoutException : MailChimpException {
    public ServiceTimeoutException(string message) : base("Timeout", message) {
    }
  }

  /// <summary>The service does not hold what the request names (HTTP 404).</summary>
  internal class NotFoundException : MailChimpException {
    public NotFoundException(string detail) : base("404", "404 Not Found" + (StringUtil.oN(detail) ? "" : ": " + detail)) {
    }
  }
}
