/*
 * Builds the provider's ServiceNowException objects and supplies their message texts. Error codes
 * map to fixed English messages through GetDefaultMessage. The Create overloads, CreateException
 * and CreateDbException all end in Create(code, message, innerException), which walks the inner
 * exception chain to copy an error kind and SQL state. A single shared instance, built by the
 * static constructor, holds a table keyed by English messages that LocalizeMessage consults, and
 * FormatMessage hands that instance to LocalizationSetup.g.
 */
using System;
using System.Data.Common;
using System.Data.CData.ServiceNow;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace App.Data {
  internal class ErrorFactory: ProviderBase {
    private static readonly ErrorFactory instance;

    static ErrorFactory() {
      instance = new ErrorFactory();
    }
    /// <summary>
    /// Keyed by English message text; filled once in the constructor and afterwards only read, by
    /// LocalizeMessage.
    /// </summary>
    private readonly LookupTable<string, string> messages = null;

    public ErrorFactory():
      base() {

      messages = new LookupTable<string, string>();
      messages.sK("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
      messages.sK("The command could not be executed within the specified timeout.", "TBD");
      messages.sK("The connection is already open.", "TBD");
      messages.sK("Cannot execute a command on a closed connection.", "TBD");
      messages.sK("You must specify a connection object before executing the command.", "TBD");
      messages.sK("Cannot read a closed data reader.", "TBD");
      messages.sK("Cannot access values on result set without calling Read() at least once.", "TBD");
      messages.sK("Cannot read past the last record in the result set.", "TBD");
      messages.sK("This method or property cannot be called on Null values.", "TBD");
      messages.sK("The specified command cannot be executed when offline.", "TBD");
      messages.sK("", "TBD");
      messages.sK("A connection must be opened before it can be tested.", "TBD");
      messages.sK("Invalid attempt to call NextResult when reader is closed.", "TBD");
      messages.sK("The requested collection ({0}) is not defined.", "TBD");
      messages.sK("The provider does not support bytes type now.", "TBD");
      messages.sK("Invalid parameters.", "TBD");
    }

    /// <summary>
    /// Codes 101, 200, 201, 240, 300, 301, 302, 401 and 450 have their own text, while 500 and
    /// every unlisted code get the same text as the default branch. Several of these texts also
    /// appear as keys in messages, so a result from here can be passed to LocalizeMessage.
    /// </summary>
    private static string GetDefaultMessage(int code) {
      string message;
      switch (code) {
      case 101: {
        message = "The command could not be executed within the specified timeout.";
        break;
      }
      case 200: {
        message = "The connection is already open.";
        break;
      }
      case 201: {
        message = "Cannot execute a command on a closed connection.";
        break;
      }
      case 240: {
        message = "You must specify a connection object before executing the command.";
        break;
      }
      case 300: {
        message = "Cannot read a closed data reader.";
        break;
      }
      case 301: {
        message = "Cannot access values on result set without calling Read() at least once.";
        break;
      }
      case 302: {
        message = "Cannot read past the last record in the result set.";
        break;
      }
      case 401: {
        message = "This method or property cannot be called on Null values.";
        break;
      }
      case 450: {
        message = "The specified command cannot be executed when offline.";
        break;
      }
      case 500: {
        message = "";
        break;
      }
      default:
        message = "";
        break;
      }
      return message;
    }

    /// <summary>
    /// Always produces code 500, keeps the caller's message and uses exception as the inner
    /// exception. The loop checks exception itself and then each InnerException in turn. The first
    /// one that implements IServiceNowError supplies kind and SQL state through U() and b(). If
    /// none does, they stay 0 and empty.
    /// </summary>
    public static Exception ToServiceNowException(Exception exception) {
      int errorKind = 0;
      string sqlState = "";
      Exception current = exception;
      do {
        if (current == null) {
          break;
        }
        if (current is IServiceNowError) {
          errorKind = ((IServiceNowError)current).U();
          sqlState = ((IServiceNowError)current).b();
          break;
        }
        current = current.InnerException;
      }
      while (current != null);
      Exception result = new ServiceNowException(500, errorKind, sqlState, exception.Message, exception);
      return result;
    }

    /// <summary>
    /// message is passed to messages.h only when language equals LocalizationSetup.E. A null
    /// result, or any other language, returns message unchanged.
    /// </summary>
    public string LocalizeMessage(string language, string message) {
      string localized = message;
      if (language.Equals(LocalizationSetup.E)) {
        string translation = messages.h(message);
        if (translation != null) {
          localized = translation;
        }
      }
      string result = localized;
      return result;
    }

    /// <summary>
    /// Relies on the static constructor having created instance, which is passed to
    /// LocalizationSetup.g together with key and args.
    /// </summary>
    public static string FormatMessage(string key, params object[] args) {
      string result = LocalizationSetup.g(instance, key, args);
      return result;
    }
    
    /// <summary>
    /// The default text for code and message are joined by "--". For example, code 201 with message
    /// "x" gives "Cannot execute a command on a closed connection.--x", and the exception
    /// constructor then prefixes "[201] ". Only args[0] is looked at, and only when it is an
    /// Exception, to become the inner exception; other arguments never reach the text.
    /// </summary>
    public static DbException CreateDbException(int code, string message, params object[] args) {
      DbException result = Create(code, GetDefaultMessage(code) + "--" + message, args != null && args.Length > 0 ? args[0] as Exception : null);
      return result;
    }

    public static ServiceNowException CreateException(int code) {
      ServiceNowException result = Create(code, GetDefaultMessage(code), null);
      return result;
    }

    public static ServiceNowException Create(int code, string message) {
      ServiceNowException result = Create(code, message, null);
      return result;
    }

    /// <summary>
    /// Walks the chain the same way as ToServiceNowException, but keeps the caller's code and
    /// message. A null innerException gives kind 0 and an empty SQL state.
    /// </summary>
    public static ServiceNowException Create(int code, string message, Exception innerException) {
      int errorKind = 0;
      string sqlState = "";
      Exception current = innerException;
      do {
        if (current == null) {
          break;
        }
        if (current is IServiceNowError) {
          errorKind = ((IServiceNowError)current).U();
          sqlState = ((IServiceNowError)current).b();
          break;
        }
        current = current.InnerException;
      }
      while (current != null);
      ServiceNowException result = new ServiceNowException(code, errorKind, sqlState, message, innerException);
      return result;
    }
  }
}
