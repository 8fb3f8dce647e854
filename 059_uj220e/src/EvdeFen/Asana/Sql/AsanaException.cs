/*
 * Provides one shared AsanaException whose FormatMessage lets EvdeFenException look up a
 * replacement text for known bad-request message templates.
 */
using System;

using EvdeFen.Sql;

namespace EvdeFen.Asana.Sql {

  class AsanaException : Exception {
    RMap<String, String> formattedMessages;

    private AsanaException() {
      formattedMessages = new RMap<String, String>();
      // Each known template is a key mapped to an empty replacement, and FormatMessage looks
      // entries up by the template text itself.
      formattedMessages.Add("Column {0} is required to retrieve the results from {1} table", "");
      formattedMessages.Add("Operator {0} not supported", "");
      formattedMessages.Add("The query field is not specified.", "");
      formattedMessages.Add("When specifying the {0} you should also specify a search term.", "");
    }

    /// <summary>
    /// Builds the exception through EvdeFenException using the single shared instance, so
    /// formatting goes through FormatMessage.
    /// </summary>
    public static Exception Offending(string code, string message, params object[] args) {
      Exception ex = EvdeFenException.NewException(instance, code, message, args);
      return ex;
    }

    public String FormatMessage(String code, String message) {
      String msg = message;
      // Only bad-request codes are looked up. For any other code, or when the map gives a value
      // QueryUtils.isNull rejects, the message comes back unchanged.
      if(code.Equals(EvdeFenException.BadRequest)) {
        String bdMessage = formattedMessages.Get(message);
        if(!QueryUtils.isNull(bdMessage)) {
          msg = bdMessage;
        }
      }
      return msg;
    }

    public static AsanaException instance = new AsanaException();
  }
}
