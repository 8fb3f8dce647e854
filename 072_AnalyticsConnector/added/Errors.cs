using System;
using System.Data.Common;

/// <summary>
/// An error of the provider's operations: its code (a) and message (F, K).
/// </summary>
internal class ApiException : Exception {
  private readonly string code;

  public ApiException(string code, string message) : base(message) {
    this.code = code;
  }

  public ApiException(string code, string[] values) : this(code, string.Join(", ", values)) {
  }

  public ApiException(string code, string message, Exception inner) : base(message, inner) {
    this.code = code;
  }

  public string a() {
    return code;
  }

  public string F() {
    return Message;
  }

  public string K() {
    return Message;
  }
}

namespace AnalyticsConnector {
  /// <summary>An error the service answered with a code of its own.</summary>
  internal class ServerResponseException : ApiException {
    public ServerResponseException(string code, string message) : base(code, message) {
    }
  }

  /// <summary>The service did not find what was asked for.</summary>
  internal class NotFoundException : ApiException {
    public NotFoundException(string message) : base("404", message) {
    }
  }

  /// <summary>The provider's error as the public classes throw it (a DbException with the provider's code).</summary>
  internal class ProviderException : DbException {
    public ProviderException(string message, int code) : base(message, code) {
    }

    public ProviderException(string message, Exception inner) : base(message, inner) {
    }
  }

  /// <summary>
  /// Makes the provider's public errors: ProcessException and p give an error as a DbException (one that is already
  /// stays as it is), y makes one of a code.
  /// </summary>
  internal static class ExceptionFactory {
    public static DbException ProcessException(Exception ex) {
      return ex as DbException ?? new ProviderException(ex.Message, ex);
    }

    public static DbException p(Exception ex) {
      return ProcessException(ex);
    }

    /// <summary>The error of a code: 240, a command without a connection.</summary>
    public static DbException y(int code) {
      return new ProviderException(code == 240 ? "The command's Connection property has not been set." : "Error " + code + ".", code);
    }

    public static DbException y(int code, string message) {
      return new ProviderException(message, code);
    }

    public static DbException y(int code, string message, Exception inner) {
      return new ProviderException(message, inner);
    }
  }

  /// <summary>A table of the provider's messages in another language (LocalizedMessages).</summary>
  internal interface ConnectorBase {
    string Localize(string locale, string key);
  }

  /// <summary>The language of the provider's messages (V: Japanese) and the errors made with them (J).</summary>
  internal static class MessageCatalog {
    public const string V = "ja";
    private static string language = "en";

    public static void SetLanguage(string value) {
      language = value;
    }

    public static ApiException J(ConnectorBase messages, string code, string key, object[] args) {
      return new ApiException(code, MessageFormatter.v(messages.Localize(language, key), args));
    }
  }
}
