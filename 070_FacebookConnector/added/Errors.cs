using System;
using System.Globalization;

namespace FacebookConnector {
  /// <summary>A table of message translations (ErrorMessages, FacebookErrors).</summary>
  internal interface IMessageTable {
    string Localize(string language, string message);
  }

  /// <summary>
  /// Message formatting through a translation table in the language of the current UI culture: U is the language the
  /// tables translate into (Japanese).
  /// </summary>
  internal static class MessageTranslator {
    public const string U = "ja";

    public static string T(IMessageTable table, string format, object[] args) {
      string text = table.Localize(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, format);
      return args == null || args.Length == 0 ? text : string.Format(text, args);
    }

    public static LookupException u(IMessageTable table, string code, string message, object[] args) {
      return new LookupException(code, T(table, message, args));
    }
  }

  /// <summary>An error with a code: the service's error code or the operation's own.</summary>
  internal class LookupException : Exception {
    public readonly string Code;

    public LookupException(string code, string message) : base(message) {
      Code = code;
    }

    public LookupException(string code, string message, Exception inner) : base(message, inner) {
      Code = code;
    }
  }

  /// <summary>An error of a query: the message of its cause.</summary>
  internal class QueryException : Exception {
    public QueryException(string message) : base(message) {
    }

    public QueryException(Exception inner) : base(inner.Message, inner) {
    }
  }

  /// <summary>An error that carries its kind and SQL state (FacebookErrors copies them into the provider's exception).</summary>
  internal class CodedException : Exception {
    private readonly int kind;
    private readonly string sqlState;

    public CodedException(string message, int kind, string sqlState) : base(message) {
      this.kind = kind;
      this.sqlState = sqlState;
    }

    public int y() {
      return kind;
    }

    public string N() {
      return sqlState;
    }
  }
}
