/*
 * Builds connector exceptions and localizes their messages. GetErrorMessage maps a numeric code to
 * fixed English text, and CreateException, CreateDbException and CreateExceptionWithMessage pass
 * that text or caller text to BuildException. BuildException walks the inner-exception chain for a
 * CodedException to supply kind and sql state. Format sends text through MessageTranslator.T with
 * the shared instance, which calls back into Localize.
 */
using FacebookConnector;
namespace FacebookConnector {
internal class FacebookErrors : IMessageTable {
    /// <summary>
    /// The single shared instance is created by the static constructor. Format passes it to MessageTranslator.T.
    /// </summary>
    private static FacebookErrors instance;

    /// <summary>
    /// Filled once by the instance constructor and only read afterwards, by Localize.
    /// </summary>
    private ParameterMap<string,string> translations = null;

    /// <summary>
    /// Runs before any static member is first used, so Format never sees a null instance.
    /// </summary>
    static FacebookErrors () {
        instance = new FacebookErrors();
    }

    /// <summary>
    /// Every known message maps to "TBD". The table is only consulted when Localize gets the
    /// language MessageTranslator.U.
    /// </summary>
    public FacebookErrors () {
        translations = new ParameterMap<string,string>();
        // The '{0}' placeholders are kept in the keys, so lookups must use the unformatted
        // template text.
        translations.F("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
        translations.F("The command could not be executed within the specified timeout.", "TBD");
        translations.F("The connection is already open.", "TBD");
        translations.F("Cannot execute a command on a closed connection.", "TBD");
        translations.F("You must specify a connection object before executing the command.", "TBD");
        translations.F("Cannot read a closed data reader.", "TBD");
        translations.F("Cannot access values on result set without calling Read() at least once.", "TBD");
        translations.F("Cannot read past the last record in the result set.", "TBD");
        translations.F("This method or property cannot be called on Null values.", "TBD");
        translations.F("The specified command cannot be executed when offline.", "TBD");
        translations.F("", "TBD");
        translations.F("A connection must be opened before it can be tested.", "TBD");
        translations.F("Invalid attempt to call NextResult when reader is closed.", "TBD");
        translations.F("The requested collection ({0}) is not defined.", "TBD");
        translations.F("The provider does not support bytes type now.", "TBD");
        translations.F("Invalid parameters.", "TBD");
    }

    /// <summary>
    /// Codes 500 and unlisted codes, such as 999, both give an empty message, so callers that
    /// prefix this text get nothing before their own part.
    /// </summary>
    private static string GetErrorMessage (int code) {
        string message                      = null                                      ;
        switch (code) {
        case                            101: message = "The command could not be executed within the specified timeout."; break;
        case                            200: message = "The connection is already open."; break;
        case                            201: message = "Cannot execute a command on a closed connection."; break;
        case                            240: message = "You must specify a connection object before executing the command."; break;
        case                            300: message = "Cannot read a closed data reader."; break;
        case                            301: message = "Cannot access values on result set without calling Read() at least once."; break;
        case                            302: message = "Cannot read past the last record in the result set."; break;
        case                            401: message = "This method or property cannot be called on Null values."; break;
        case                            450: message = "The specified command cannot be executed when offline."; break;
        case                            500: message = ""                               ; break;
        default                            : message = ""                               ; break;
        }
        string result                       = message                                   ;
        return                  result                                                  ;
    }

    /// <summary>
    /// Searches the inner-exception chain for the first CodedException and copies its kind and sql state. If
    /// none is found, kind stays 0 and sqlState stays "". The code is always 500, and error must
    /// not be null.
    /// </summary>
    public static System.Exception WrapInnerException (System.Exception error) {
        int             kind                = 0                                         ;
        string          sqlState            = ""                                        ;
        // The search starts at error itself, so an error that is already a CodedException supplies
        // its own kind and sql state.
        System.Exception current            = error                                     ;
        while (current != null) {
            if (current is CodedException) {
                kind = ((CodedException)current).y(); sqlState = ((CodedException)current).N(); break;
            }
            current = current.InnerException;
        }
        // The new exception takes error's message unchanged and keeps error as its inner
        // exception.
        System.Exception result             = new System.Data.CData.Facebook.FacebookException(500, kind, sqlState, error.Message, error);
        return                  result                                                  ;
    }

    /// <summary>
    /// Returns text unchanged unless language equals MessageTranslator.U and translations.i returns
    /// a non-null value for text. A null language throws, because Equals is called on it.
    /// </summary>
    public string Localize (string language, string text) {
        string localized                    = text                                      ;
        if (language.Equals(MessageTranslator.U)) {
            string            translation   = translations.i(text)                      ;
            if (translation != null) {localized = translation;}
        }
        string                  result      = localized                                 ;
        return                  result                                                  ;
    }

    public static string Format (string format, params object[] args) {
        // The shared instance is passed so that MessageTranslator.T can call back into Localize
        // for the format text.
        string result = MessageTranslator.T(instance, format, args);
        return result;
    }

    public static System.Data.Common.DbException CreateDbException (int code, string message, params object[] args) {
        // The text is the code's message, then "--", then message. For example, code 200 with "x"
        // gives "The connection is already open.--x", and an unknown code gives "--x". Only
        // args[0] is used, and only as the inner exception when it is an Exception. A null or
        // empty args gives no inner exception, and args is never used for formatting.
        System.Data.Common.DbException result = BuildException(code, GetErrorMessage(code) + "--" + message, args != null && args.Length > 0 ? args[0] as System.Exception : null);
        return result;
    }

    public static System.Data.CData.Facebook.FacebookException CreateException (int code) {
        // No inner exception is attached, so kind is 0 and sqlState is "".
        System.Data.CData.Facebook.FacebookException result = BuildException(code, GetErrorMessage(code), null);
        return result;
    }

    public static System.Data.CData.Facebook.FacebookException CreateExceptionWithMessage (int code, string message) {
        // The caller's message is used as it is, without any code text in front.
        System.Data.CData.Facebook.FacebookException result = BuildException(code, message, null);
        return result;
    }

    /// <summary>
    /// Kind and sqlState come from the first CodedException found in inner's chain. They default to 0 and "".
    /// </summary>
    public static System.Data.CData.Facebook.FacebookException BuildException (int code, string message, System.Exception inner) {
        int             kind                = 0                                         ;
        string          sqlState            = ""                                        ;
        // The search starts at inner itself, and a null inner skips the loop. The break keeps the
        // first CodedException found, which is the one nearest the outer exception.
        System.Exception current            = inner                                     ;
        while (current != null) {
            if (current is CodedException) {
                kind = ((CodedException)current).y(); sqlState = ((CodedException)current).N(); break;
            }
            current = current.InnerException;
        }
        System.Data.CData.Facebook.FacebookException result = new System.Data.CData.Facebook.FacebookException(code, kind, sqlState, message, inner);
        return result;
    }
}
}
