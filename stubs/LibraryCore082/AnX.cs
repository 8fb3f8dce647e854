// Stand-in for the error type of the runtime core that part 082's embedded SSH, XML and AWS libraries share.
using System;

namespace sr240k {
  /// <summary>
  /// An error of the libraries: a number (S) and a text (x). Y gives the text of any exception.
  /// </summary>
  public class AnX : Exception {
    private readonly int code;

    public AnX(int code, string message) : base(message) {
      this.code = code;
    }

    /// <summary>Wraps another exception: its code when it is one of these, else 0; its text.</summary>
    public AnX(Exception inner) : base(Y(inner), inner) {
      AnX other = inner as AnX;
      this.code = other != null ? other.code : 0;
    }

    public AnX(Exception inner, int code, string message) : base(message, inner) {
      this.code = code;
    }

    /// <summary>The error number.</summary>
    public int S() {
      return code;
    }

    /// <summary>The error text.</summary>
    public string x() {
      return Message;
    }

    /// <summary>The text of an exception (its type's name where it has none).</summary>
    public static string Y(Exception error) {
      if (error == null) return "";
      return string.IsNullOrEmpty(error.Message) ? error.GetType().Name : error.Message;
    }
  }
}
