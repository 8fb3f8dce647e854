/*
 * Builds the provider's ActiveDirectoryException objects and localized message text. Numeric codes
 * map to default English messages. A shared instance, created in the static constructor, holds a
 * table of message replacements that FormatMessage uses through Localization.A. Every exception
 * builder searches the inner-exception chain for the first ErrorInfoException and copies its q()
 * and W() results into the new exception.
 */
using System;
using System.Data.Common;
using System.Data.CData.ActiveDirectory;

namespace ActiveDirectoryProvider.Settings
{
  internal class ProviderErrors : ErrorResourceBase
  {
    private KeyValueMap<String, String> replacements;
    /// <summary>
    /// Maps English message text to its replacement; Localize uses the table only for the
    /// Localization.Q language.
    /// </summary>
    public ProviderErrors()
    {
      replacements = new KeyValueMap<String, String>();
      replacements.A("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
      replacements.A("The command could not be executed within the specified timeout.", "TBD");
      replacements.A("The connection is already open.", "TBD");
      replacements.A("Cannot execute a command on a closed connection.", "TBD");
      replacements.A("You must specify a connection object before executing the command.", "TBD");
      replacements.A("Cannot read a closed data reader.", "TBD");
      replacements.A("Cannot access values on result set without calling Read() at least once.", "TBD");
      replacements.A("Cannot read past the last record in the result set.", "TBD");
      replacements.A("This method or property cannot be called on Null values.", "TBD");
      replacements.A("The specified command cannot be executed when offline.", "TBD");
      replacements.A("", "TBD");
      replacements.A("A connection must be opened before it can be tested.", "TBD");
      replacements.A("Invalid attempt to call NextResult when reader is closed.", "TBD");
      replacements.A("The requested collection ({0}) is not defined.", "TBD");
      replacements.A("The provider does not support bytes type now.", "TBD");
      replacements.A("Invalid parameters.", "TBD");
    }
      
    private static ProviderErrors instance;
    
    static ProviderErrors() {
      instance = new ProviderErrors();
    }

    /// <summary>
    /// Unknown codes, and code 500, give an empty string.
    /// </summary>
    private static String GetDefaultMessage(int code)
    {
      switch (code)
      {
        case 101:
          return "The command could not be executed within the specified timeout.";
        case 200:
          return "The connection is already open.";
        case 201:
          return "Cannot execute a command on a closed connection.";
        case 240:
          return "You must specify a connection object before executing the command.";
        case 300:
          return "Cannot read a closed data reader.";
        case 301:
          return "Cannot access values on result set without calling Read() at least once.";
        case 302:
          return "Cannot read past the last record in the result set.";
        case 401:
          return "This method or property cannot be called on Null values.";
        case 450:
          return "The specified command cannot be executed when offline.";
        case 500:
          return "";
      }
      return "";
    }

    /// <summary>
    /// The walk starts at inex itself and stops at the first ErrorInfoException. The result always
    /// carries 500 as its code and inex.Message as its text, with 0 and empty details when no
    /// ErrorInfoException is found.
    /// </summary>
    public static Exception WrapException(Exception inex)
    {
      int errorCode = 0;
      String errorDetails = "";
      
      Exception current = inex;
      do {
        if (current == null) {
          break;
        } else if (current is ErrorInfoException) {
          errorCode = ((ErrorInfoException)current).q();
          errorDetails = ((ErrorInfoException)current).W();
          break;
        }
        current = current.InnerException;
      } while (current != null);

      return new ActiveDirectoryException(500, errorCode, errorDetails, inex.Message, inex);
    }

    /// <summary>
    /// A message is returned unchanged when replacements.I returns null for it, and every message
    /// is returned unchanged for other languages.
    /// </summary>
    public String Localize(String language, String message)
    {
      String result = message;
      if (language.Equals(Localization.Q))
      {
        String replacement = replacements.I(message);
        if (replacement != null)
        {
          result = replacement;
        }
      }

      return result;
    }

    public static String FormatMessage(String message, params Object[] args)
    {
      return Localization.A(instance, message, args);
    }

    /// <summary>
    /// The first argument becomes the inner exception only when it is an Exception. Example: code
    /// 201 with message cmd gives 'Cannot execute a command on a closed connection.--cmd'.
    /// </summary>
    public static System.Data.Common.DbException CreateDbException(int code, String message, params Object[] args)
    {
      Exception inner = (args != null && args.Length > 0) 
                  ? args[0] as Exception 
                  : null;
                  
      return BuildException(code, GetDefaultMessage(code) + "--" + message, inner);
    }

    /// <summary>
    /// Uses only the default text for the code, with no inner exception.
    /// </summary>
    public static ActiveDirectoryException CreateError(int code)
    {
      return BuildException(code, GetDefaultMessage(code), null);
    }

    public static ActiveDirectoryException CreateErrorWithMessage(int code, String message)
    {
      return BuildException(code, message, null);
    }

    /// <summary>
    /// With a null inner the loop exits at once, leaving 0 and empty details.
    /// </summary>
    public static ActiveDirectoryException BuildException(int code, String message, Exception inner)
    {
      int errorCode = 0;
      String errorDetails = "";

      Exception current = inner;
      do {
        if (current == null) {
          break;
        }
        ErrorInfoException errorInfo = current as ErrorInfoException;
        if (errorInfo != null) {
          errorCode = errorInfo.q();
          errorDetails = errorInfo.W();
          break;
        }
        current = current.InnerException;
      } while (current != null);

      return new ActiveDirectoryException(code, errorCode, errorDetails, message, inner);
    }
  }
}
