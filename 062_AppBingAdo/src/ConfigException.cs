/*
 * An exception carrying a numeric error code, whose constructors can wrap another exception and
 * derive both the code and the message from it.
 */
using System;
using System.Net.Sockets;
namespace App.BingAdo {
  sealed class ConfigException : Exception {
    private const int CONNECTION_FAILURE = 700;

    public static String ExceptionMessage(Exception a) {
      return a.Message;
    }
    /// <summary>
    /// The code comes from a wrapped ConfigException or SocketException, else 700; e.g. wrapping an
    /// ArgumentException yields 700.
    /// </summary>
    private static int PARSE_EXCEPTIONGetErrorCode(Exception a) {
      if (a is ConfigException) {
        return ((ConfigException)a).GetErrorCode();
      } else if (a is SocketException) {
        return ((SocketException)a).ErrorCode;
      }
      return CONNECTION_FAILURE;
    }
    /// <summary>
    /// A cause that is not a ConfigException gets a "System error: " prefix before its own message.
    /// </summary>
    private static String PARSE_EXCEPTIONGetErrorMessage(Exception a) {
      if (a is ConfigException) {
        return ((ConfigException)a).GetMessageText();
      } else {
        return "System error: " + ExceptionMessage(a);
      }
    }

    int _errorCode = 0;
    public ConfigException(Exception e, int errorCode, String msg) : base(msg, e) {
      _errorCode = errorCode;
    }
    public ConfigException(int errorCode, String msg) : this(null, errorCode, msg) {}
    /// <summary>
    /// A message-only exception has code 0.
    /// </summary>
    public ConfigException(String str) : this(0, str) {}
    public ConfigException(Exception e, String msg) : this(e,PARSE_EXCEPTIONGetErrorCode(e), msg) {}
    /// <summary>
    /// The single-argument form derives both the message and the code from e.
    /// </summary>
    public ConfigException(Exception e) : this(e, PARSE_EXCEPTIONGetErrorMessage(e)) {}
    public int GetErrorCode() {
      return _errorCode;
    }
    public String GetMessageText() {
      return Message;
    }
  }
}
